/*
 * Moves its GameObject in a straight line at constant velocity so it reaches a target in a given
 * time. The collider is disabled while flying and re-enabled on arrival. Each SetLocation call
 * replaces the target and velocity.
 */
using UnityEngine;

namespace Assets.Scripts.PickABug {
	public class FlyToPoint : MonoBehaviour {

		bool isFlying;

		Vector3 target = Vector3.zero;
		Vector3 velocity = Vector3.zero;

		Collider col;

        void Awake() {
            col = this.gameObject.GetComponent<Collider>();
        }

        public void SetLocation(Transform point, float time) {
			SetLocation (position: point.position, time: time);
		}


		public void SetLocation(Vector3 position, float time) {
			target = position;

			// The velocity covers the whole distance in `time` seconds; for example, 10 units in
			// 0.5 s gives 20 units per second. `time` must be positive.
			velocity = (target - this.gameObject.transform.position) / time;
			isFlying = true;

            col.enabled = false;
		}

		void Update() {
			if (isFlying) {

				Vector3 deltaP = velocity * Time.deltaTime;
				bool willOvershoot = WillOvershoot(distance: deltaP);

				// Snapping to the target prevents oscillating past it on the final frame.
				if (willOvershoot) {
					this.transform.position = target;
				} else {
					this.transform.position += deltaP;
				}

				// The exact equality holds because an overshoot assigns `target` directly.
				if (this.transform.position == target) {
					isFlying = false;
                    col.enabled = true;
				}
			}
		}

		/// <summary>
		/// Only x and y are checked, and z is ignored. The step counts as an overshoot if it covers
		/// the remaining distance on either axis. For example, with 0.3 left on x and 2 left on y,
		/// a step of (0.4, 0.4) snaps.
		/// </summary>
		bool WillOvershoot(Vector3 distance) {
			float xMag = Mathf.Abs (distance.x);
			float yMag = Mathf.Abs (distance.y);

			Vector3 trueDisplacement = target - this.transform.position;
			float realXMag = Mathf.Abs (trueDisplacement.x);
			float realYMag = Mathf.Abs (trueDisplacement.y);

			bool xOvershot = xMag >= realXMag;
			bool yOvershot = yMag >= realYMag;


			return (xOvershot || yOvershot);
		}
	}
}

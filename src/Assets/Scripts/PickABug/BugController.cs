/*
 * Spawns one bug per formation point, each a random prefab carrying a rolled reward, placed away
 * from the formation and flown into its point. Later, ShooBugs sends unsquished bugs flying off
 * and removes squished ones after a delay. GenerateBugs must run before ShooBugs, because it is
 * the only place bugInstances is filled.
 */
using UnityEngine;
using System.Collections;

using Assets.Scripts.Common;
using Assets.Scripts.Rewards;

namespace Assets.Scripts.PickABug {
	public class BugController : MonoBehaviour {

        [SerializeField]
        private SquishableBug[] bugPrefabs;

        [SerializeField]
        private GameObject bugContainer;

        [SerializeField]
        private Transform[] formationPoints;

        [SerializeField]
        private RewardDistribution[] rewards;

		SquishableBug[] bugInstances;

		[SerializeField]
		private float flyTime = 0.5f;

		[SerializeField]
		private float stainTime = 0.5f;

		public void GenerateBugs() {
			// One slot per formation point, so the number of bugs always equals
			// formationPoints.Length.
			bugInstances = new SquishableBug[formationPoints.Length];

			for (int i = 0; i < formationPoints.Length; i++) {
				// The integer Random.Range excludes its max, so any index from 0 to Length-1 can
				// be picked. An empty bugPrefabs array would throw here.
				GameObject prefab = bugPrefabs[Random.Range(0, bugPrefabs.Length)].gameObject;
				bugInstances[i] = GenerateBugHelper(prefab: prefab, point: formationPoints[i]);
			}
		}

		public void ShooBugs() {

			// Disable all colliders
			for (int i = 0; i < bugInstances.Length; i++) {
				// Every bug loses its collider, squished or not.
				bugInstances[i].GetComponent<Collider>().enabled = false;

				if (bugInstances[i].IsSquished == false) {
					// Should be able to access flyToPoint for this instance
					FlyToPoint flier = bugInstances[i].GetComponent<FlyToPoint>();

					// point it to some super random point.  Bugs fly like fucking fireflies.
					// Specify a square centered at zero like this to avoid zoning off the screen
					flier.SetLocation(position: GeneratePointInSquare.GeneratePoint(min: 10, max: 15, z: 0), time: flyTime);
				} else {
					// A squished bug stays in place for stainTime seconds before its GameObject is
					// destroyed.
					StartCoroutine(WaitAndDestroy(target: bugInstances[i].gameObject, wait: stainTime));
				}
			}

			
		}


		SquishableBug GenerateBugHelper(Transform point, GameObject prefab) {
			GameObject instance = GameObject.Instantiate(prefab);
			SquishableBug bug = instance.GetComponent<SquishableBug>();
			FlyToPoint flier = instance.GetComponent<FlyToPoint>();
			

            instance.transform.parent = bugContainer.transform;
			// Each axis lands 10 to 15 units from the container's origin, with a random sign, so
			// the bug starts outside the formation and flies in.
			instance.transform.localPosition = GeneratePointInSquare.GeneratePoint(min: 10, max: 15, z: 0);
			bug.Items = RewardGenerator.Generate(rewards);
            // SetLocation measures the distance from the current position, so it has to come after
            // localPosition is set.
            flier.SetLocation(point: point, time: flyTime);

            return bug;
		}



		IEnumerator WaitAndDestroy(GameObject target, float wait) {
			yield return new WaitForSeconds (wait);

			Destroy (target);
		}
	}
}

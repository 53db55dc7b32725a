/*
 * Spins the object about z at a fixed degrees-per-second rate in one of two directions while
 * rotation is on. StartRotation and StopRotation toggle it, and rotateOnStart turns it on in
 * Start.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Widgets
{
    public class RotatingItem : MonoBehaviour
    {
        // Inspector set-ables
        [SerializeField] private RotationParity direction;
        [SerializeField] private bool rotateOnStart = true;
        [SerializeField] private float speed;

        // State
        private bool rotate;
        /// <summary>
        /// Refreshed every frame even while stopped, so restarting does not turn through the whole
        /// paused interval at once.
        /// </summary>
        private float previousTimeStamp;

        void Start()
        {
            if(this.rotateOnStart == true)
            {
                StartRotation();
            }

            this.previousTimeStamp = Time.realtimeSinceStartup;
        }

        void Update()
        {
            if (this.rotate == true)
            {
                this.RotateOurObject();
            }

            this.previousTimeStamp = Time.realtimeSinceStartup;
        }

        private void RotateOurObject()
        {
            // Real time ignores Time.timeScale, so the spin continues when the game is time-scaled
            // to zero.
            float timeStep = Time.realtimeSinceStartup - this.previousTimeStamp;
            // The sign of speed is ignored; direction picks it. Example: speed 90 over a 0.02 s
            // frame turns 1.8 degrees.
            float rotationProportion = Mathf.Abs(this.speed) * timeStep;

            Vector3 tempOrientation = this.transform.localEulerAngles;

            if (this.direction == RotationParity.Clockwise)
            {
                tempOrientation.z -= rotationProportion;
            }
            else
            {
                tempOrientation.z += rotationProportion;
            }

            this.transform.localEulerAngles = tempOrientation;
        }

        private enum RotationParity
        {
            Clockwise = 0,
            CounterClockwise = 1
        }

        public void StartRotation()
        {
            this.rotate = true;
        }

        public void StopRotation()
        {
            this.rotate = false;
        }
    }
}

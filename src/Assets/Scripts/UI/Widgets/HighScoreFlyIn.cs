/*
 * Slides the object's local x toward its parent's origin over a given time after FlyIn is called.
 * Its y and z are held at zero. Timing uses realtimeSinceStartup, so Time.timeScale does not
 * affect the motion.
 */
namespace Assets.Scripts.UI.Widgets
{
    using UnityEngine;

    public class HighScoreFlyIn : MonoBehaviour
    {
        private Vector3 startingPos = Vector3.zero;

        private bool flying = false;
        private float tripTime = 0.0f;
        private float startStamp = 0.0f;

        public void FlyIn(float flightTime)
        {
            this.flying = true;
            // The start point is captured at the moment of the call, so calling again restarts the
            // flight from wherever the object is.
            this.startingPos = this.transform.localPosition;
            this.tripTime = flightTime;
            this.startStamp = Time.realtimeSinceStartup;
        }

        // Update is called once per frame
        private void Update()
        {
            if(this.flying)
            {
                this.UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            var currentTime = Time.realtimeSinceStartup;
            // The fraction of the trip done: with a tripTime of 2 and 1 second elapsed it is 0.5.
            // It is clamped so the object finishes exactly at the target.
            var percentage = Mathf.Clamp((currentTime - this.startStamp)/this.tripTime, 0.0f, 1.0f);

            // The final frame still places the object at the target before flying stops.
            if(percentage >= 1.0f)
            {
                this.flying = false;
            }

            var newPos = Vector3.Slerp(this.startingPos, Vector3.zero, percentage);
			// Only the x of the slerped point is kept, so the object travels along x alone.
			this.transform.localPosition = new Vector3(newPos.x, 0.0f, 0.0f);
        }
    } 
}

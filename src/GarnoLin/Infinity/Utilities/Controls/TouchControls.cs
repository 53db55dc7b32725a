/*
 * Tap steering: while the screen is held, the half it is held on gives the direction, -1 on the
 * left and 1 on the right; released, the direction is 0.
 */
using Assets.Utilities;
using UnityEngine;

namespace GarnoLin.Infinity.Utilities.Controls
{
    public class TouchControls : IControls
    {
        private float lastDirection;

        public float Direction
        {
            get
            {
                float direction = 0f;
                if (Input.GetMouseButton(0))
                {
                    direction = Input.mousePosition.x < Screen.width / 2f ? -1f : 1f;
                }
                if (direction != lastDirection)
                {
                    Logger.Log("TouchControls", "Direction", "Steering " + direction, Logger.Level.Verbose);
                    lastDirection = direction;
                }
                return direction;
            }
        }
    }
}

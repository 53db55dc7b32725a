/*
 * Tilt steering: the phone's sideways tilt (the x of the accelerometer), scaled by sensitivity
 * and clamped to -1..1; tilts inside the dead zone count as 0.
 */
using UnityEngine;

namespace GarnoLin.Infinity.Utilities.Controls
{
    public class GyroscopicControls : IControls
    {
        private const float DeadZone = 0.05f;
        private const float Sensitivity = 2f;

        public float Direction
        {
            get
            {
                float tilt = Input.acceleration.x;
                if (Mathf.Abs(tilt) < DeadZone)
                {
                    return 0f;
                }
                return Mathf.Clamp(tilt * Sensitivity, -1f, 1f);
            }
        }
    }
}

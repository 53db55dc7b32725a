/*
 * Names the tap and gyroscope input modes, with MAX equal to 2, and exposes a steering direction
 * value.
 */
using UnityEngine;

namespace GarnoLin.Infinity.Utilities.Controls
{
    public enum InputType
    {
        TAP,
        GYROSCOPIC,
        MAX
    }

    public interface IControls
    {
        float Direction
        {
            get;
        }
    }
}

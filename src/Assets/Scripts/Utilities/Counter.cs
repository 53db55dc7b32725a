/*
 * Interpolates between two integers with a clamped Lerp and rounds the float back to an int.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public static class Counter
    {
        public static int Interpolate(int start, int finish, float proportion)
        {
            float value = ContinuousInterpolationHelper(start, finish, proportion);
            return RoundToNearestInt(value);
        }

        private static float ContinuousInterpolationHelper(float start, float finish, float proportion)
        {
            return Mathf.Lerp(start, finish, proportion);
        }

        private static int RoundToNearestInt(float value)
        {
            // Halves round to even: 0 to 10 at 0.25 gives 2.5, returned as 2.
            return (int) Mathf.Round(value);
        }
    }
}

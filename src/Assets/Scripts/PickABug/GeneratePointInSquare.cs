/*
 * Returns a point whose x and y magnitudes each fall between min and max, with independent random
 * signs, so it lies in one of four bands around the origin.
 */
using UnityEngine;

namespace Assets.Scripts.PickABug {
	public static class GeneratePointInSquare  {

		public static Vector3 GeneratePoint(float min, float max, float z) {
			bool xPositive = (Random.Range (0, 2) == 0);
			bool yPositive = (Random.Range (0, 2) == 0);

			float magX = Random.Range (min, max);
			float magY = Random.Range (min, max);

			magX = xPositive ? magX : -magX;
			magY = yPositive ? magY : -magY;

			return new Vector3 (magX, magY, z);
		}
	}
}

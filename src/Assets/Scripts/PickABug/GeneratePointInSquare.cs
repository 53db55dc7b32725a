using UnityEngine;

namespace Assets.Scripts.PickABug {
	public static class GeneratePointInSquare  {

		public static Vector3 GeneratePoint(float min, float max, float z) {
			bool xNeg = (Random.Range (0, 2) == 0);
			bool yNeg = (Random.Range (0, 2) == 0);

			float magX = Random.Range (min, max);
			float magY = Random.Range (min, max);

			magX = xNeg ? magX : -magX;
			magY = yNeg ? magY : -magY;

			return new Vector3 (magX, magY, z);
		}
	}
}

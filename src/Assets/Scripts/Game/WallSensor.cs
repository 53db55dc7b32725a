/*
 * Reports when this object's trigger starts and stops touching solid colliders on the Path or
 * Obstacle layers. Enter fires TriggerEnterCB at once. Exit fires TriggerExitCB only after a 0.75
 * second cooldown, and a new enter within that time cancels it, so short gaps between colliders
 * produce no exit.
 */
namespace Assets.Scripts.Game
{
	using System;
	using System.Collections;
	using UnityEngine;

	public class WallSensor : MonoBehaviour
	{
		private const float cooldownTime = 0.75f;

		public Action TriggerEnterCB;
		public Action TriggerExitCB;
		private int wallLayer, obstacleLayer;
#region UNITY_CB
		private void Awake()
		{
			wallLayer = LayerMask.NameToLayer("Path");
			obstacleLayer = LayerMask.NameToLayer("Obstacle");
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if(other.gameObject.layer != wallLayer && other.gameObject.layer != obstacleLayer)
				return;
			// Other triggers are ignored, so only solid colliders count.
			if(other.isTrigger)
				return;
			// Cancels any pending delayed exit.
			StopAllCoroutines();
			if(TriggerEnterCB != null)
				TriggerEnterCB();
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			if(other.gameObject.layer != wallLayer && other.gameObject.layer != obstacleLayer)
				return;
			if(other.isTrigger)
				return;
			StartCoroutine(ExitWithCooldown());
		}

		private IEnumerator ExitWithCooldown()
		{
			yield return new WaitForSeconds(cooldownTime);
			if(TriggerExitCB != null)
				TriggerExitCB();
		}
#endregion
	}
}

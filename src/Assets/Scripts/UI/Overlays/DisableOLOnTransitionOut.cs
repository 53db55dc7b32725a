/*
 * Deactivates its game object a set delay after its own overlay's TransitionOutDoneMessage,
 * reading the overlay type from OverlayBase in Start.
 */
using UnityEngine;
using System.Collections;
using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Overlays
{
	[RequireComponent(typeof(OverlayBase))]
	public class DisableOLOnTransitionOut : MonoBehaviour
	{
		OverlayType target;
		
		[SerializeField]
		float delay = 0.5f;

		void Start()
		{
			target = GetComponent<OverlayBase>().TypeOfOverlay;
			MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}
	
		void OnDestroy()
		{
			MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}

		private void ProcessSystemEvents(Message msg)
		{
			if (msg is TransitionOutDoneMessage)
			{
				OverlayType ot = (msg as TransitionOutDoneMessage).Type;
				if (ot == target)
					StartCoroutine(DelayedDisable());
			}
		}

		private IEnumerator DelayedDisable()
		{
			// Timed with realtimeSinceStartup, so Time.timeScale does not stretch it; with delay
			// 0.5 the object is disabled at the first end of frame at least 0.5 s after the exit
			// finished.
			float threshold = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < threshold)
				yield return new WaitForEndOfFrame();
			gameObject.SetActive(false);
			yield break;
		}
	}
}

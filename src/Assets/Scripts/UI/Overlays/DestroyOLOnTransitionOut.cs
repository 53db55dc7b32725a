/*
 * Destroys its game object when the TransitionOutDoneMessage for its own overlay type arrives.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Overlays
{
	[RequireComponent(typeof(OverlayBase))]
	public class DestroyOLOnTransitionOut : MonoBehaviour
	{
		OverlayType target;

		void Start()
		{
			// Read in Start, after Awake has run on this object, so a subclass Awake that sets
			// TypeOfOverlay is already reflected.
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
					Destroy(gameObject);
			}
		}
	}
}

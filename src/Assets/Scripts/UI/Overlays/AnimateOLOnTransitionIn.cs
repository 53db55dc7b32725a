/*
 * Plays one serialized animation clip whenever a TransitionInDoneMessage arrives for the overlay
 * type set in the inspector; RequireComponent guarantees the Animation that Awake caches, and the
 * bus subscription lasts from Start to OnDestroy.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Overlays
{
	[RequireComponent(typeof(Animation))]
	public class AnimateOLOnTransitionIn : MonoBehaviour
	{
		[SerializeField]
		private OverlayType typeToListenFor;

		[SerializeField]
		private string clipName;

		private Animation anim;

		void Awake()
		{
			anim = GetComponent<Animation>();
		}

		void Start()
		{
			MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}

		void OnDestroy()
		{
			MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}

		private void ProcessSystemEvents(Message msg)
		{
			if (msg is TransitionInDoneMessage && (msg as TransitionInDoneMessage).Type == typeToListenFor)
			{
				anim.Play(clipName);
			}
		}
	}
}

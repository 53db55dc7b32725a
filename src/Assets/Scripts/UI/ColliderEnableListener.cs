/*
 * Turns a set of colliders on or off when a ColliderEnableMessage arrives on the message bus, or
 * when EnableColliders or DisableColliders is called. It registers with the bus in Start and
 * unregisters in OnDestroy.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using Assets.Scripts.UI.Overlays;

namespace Assets.Scripts.UI
{
public class ColliderEnableListener : MonoBehaviour {

	[SerializeField] 
	OverlayType targetType;

	[SerializeField]
	Collider[] colliderList;

	[SerializeField]
	bool acceptUntargetedMessages = true;

	// Use this for initialization
	void Start () 
	{
		MessageBus.Instance.AddReceiver (Message.MessageType.SystemEvent,this.ProcessSystemEvents);
	}
	
	void OnDestroy()
	{
		MessageBus.Instance.RemoveReceiver (Message.MessageType.SystemEvent, this.ProcessSystemEvents);
	}
	
	private void ProcessSystemEvents(Message msg)
	{
		if (msg is ColliderEnableMessage) 
		{
			OverlayType t = (msg as ColliderEnableMessage).Target;
			bool turnOn = (msg as ColliderEnableMessage).TurnOn;
				
			// A message applies when its target matches this listener's type, or when it has no
			// target (Unspecified) and untargeted messages are accepted.
			if (t == targetType || (t == OverlayType.Unspecified && acceptUntargetedMessages))
				AffectColliders(turnOn);
		}
	}

	public void EnableColliders()
	{
		AffectColliders(true);
	}

	public void DisableColliders()
	{
		AffectColliders(false);
	}

	/* Private Methods */
	private void AffectColliders(bool turnOn)
	{
		for (int i = 0; i < colliderList.Length; ++i)
		{
			colliderList[i].enabled = turnOn;
		}
	}
}
}

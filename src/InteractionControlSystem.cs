/*
 * Switches the drag panel's and ppbutton's box colliders together in response to DragPopMessage
 * events on the system channel: OpenPopDrag true enables both, and false disables both. Other
 * messages are ignored, and the subscription lasts from Start until OnDestroy.
 */
using UnityEngine;

using Assets.Utilities.MessageBus;

public class InteractionControlSystem : MonoBehaviour 
{
	#region Serialized field

	[SerializeField]
	private BoxCollider dragPanelBoxCollider;
	[SerializeField]
	private BoxCollider ppbuttonBoxCollider;

	#endregion
	#region Unity event

	private void Start()
	{
		MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, InteractiveFunctionControl);
	}

	private void OnDestroy()
	{
		MessageBus.Instance.RemoveReceiver (Message.MessageType.SystemEvent, InteractiveFunctionControl);
	}
	#endregion

	#region Public Method

	public void InteractiveFunctionControl( Message message )
	{
		if( message is DragPopMessage)
		{
			DragPopMessage msg = message as DragPopMessage;
			if(msg.OpenPopDrag)
			{
				ppbuttonBoxCollider.enabled = true;
				dragPanelBoxCollider.enabled = true;
			}
			else
			{
				ppbuttonBoxCollider.enabled = false;
				dragPanelBoxCollider.enabled = false;
			}
		}
	}
	#endregion
}

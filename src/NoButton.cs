/*
 * Publishes DragPopMessage(gameObject, true), then moves parentObject to the inspector-set
 * position thisLocation.
 */
using UnityEngine;

using Assets.Utilities.MessageBus;

public class NoButton : MonoBehaviour 
{
	[SerializeField]
	private Vector3 thisLocation;
	[SerializeField]
	private GameObject parentObject;
	
	public void OnClick ( )
	{
		DragPopMessage msg = new DragPopMessage( gameObject, true);
		MessageBus.Instance.PublishMessage(msg);
		parentObject.transform.position = thisLocation;
	}	
}

/*
 * Publishes a BuyMessage for EquipmentType, then DragPopMessage(gameObject, true), then moves
 * Parentobject to thisLocation. The BuyMessage is published first, so receivers get it before the
 * popup message.
 */
using UnityEngine;

using Assets.Utilities.MessageBus;

public class OkButton : MonoBehaviour 
{
	#region Private Fields

	[SerializeField]
	private Vector3 thisLocation;
	public GameObject Parentobject;
	private EquipmentTypes.VirtualEquipmentTypes equipmentType;

	#endregion
	#region Public Fields

	public EquipmentTypes.VirtualEquipmentTypes EquipmentType
	{
		set { equipmentType = value; }
		get { return equipmentType; }
	}

	#endregion
	#region Public Methods

	public void OnClick( )
	{
		MessageBus.Instance.PublishMessage( new BuyMessage( EquipmentType ) );
		MessageBus.Instance.PublishMessage( new DragPopMessage( gameObject, true ) );
		Parentobject.transform.position = thisLocation;
	}	
	#endregion
}

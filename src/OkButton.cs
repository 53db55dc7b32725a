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
		BuyMessage msg = new BuyMessage( EquipmentType );
		MessageBus.Instance.PublishMessage( msg );
		DragPopMessage msg2 = new DragPopMessage( gameObject, true );
		MessageBus.Instance.PublishMessage( msg2 );
		Parentobject.transform.position = thisLocation;
	}	
	#endregion
}

/*
 * Switches an object between a colored form and a grey form. EquipmentLevelCellAndPriceControl
 * uses it for filled and empty level cells.
 */
using UnityEngine;

public class ObjectColorControl : MonoBehaviour {
	//color on
	[SerializeField]
	GameObject colorObject;

	//grey off
	[SerializeField]
	GameObject greyObject;

	public void ToPerform()
	{
		colorObject.SetActive(true);
		greyObject.SetActive(false);
	}
	public void BackStage()
	{
		colorObject.SetActive(false);
		greyObject.SetActive(true);
	}
}

/*
 * Shows an equipment item's upgrade level. It lights one indicator per level reached and moves the
 * current level's object into the first slot's position. It also puts the next upgrade's price on
 * both the UpgradePriceButton and the price text. Start finds the sibling button and the
 * "PPButton" child, then asks EquipmentCommoditySystem for EquipmentType's level.
 */
using UnityEngine;

public class EquipmentLevelShow : MonoBehaviour 
{
	#region Private Fields
	private UpgradePriceButton upgradePriceButton;
	[SerializeField]
	private GameObject[] indicatorLight;
	[SerializeField]
	private GameObject[] levelObject;
	[SerializeField]
	private int[] levelPrice;
	[SerializeField]
	private tk2dTextMesh priceText;

	private enum Level
	{
		NoUpgrade = 0,
		Level1 = 1,
		Level2 = 2,
		Level3 = 3
	}

	private GameObject buyButton;
	private Level level;
	#endregion
	#region Public Fields
	public EquipmentTypes.VirtualEquipmentTypes EquipmentType;
	#endregion
	#region Unity Methods

	private void Start () 
	{
		upgradePriceButton = GetComponent<UpgradePriceButton> ();
		buyButton = transform.FindChild("PPButton").gameObject;
		EquipmentLevelDisplay( EquipmentCommoditySystem.Instance.LevelShow(EquipmentType) );
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Callers need Start to have run first, as it assigns upgradePriceButton and buyButton.
	/// </summary>
	public void EquipmentLevelDisplay( int levels )
	{
		// For example, levels = 2 lights indicators 0 and 1, moves levelObject[2] to
		// levelObject[0]'s position, hides objects 0 and 1, and prices the next upgrade at
		// levelPrice[2]. Values above 3 look like level 3 and hide the buy button without setting
		// a price. Negative values match no case.
		level = (Level)levels; 
		switch ( level ) 
		{
		case Level.NoUpgrade:
			upgradePriceButton.CommodityPrices = levelPrice[0];
			priceText.text = levelPrice[0].ToString();
			break;
		case Level.Level1:
			indicatorLight[0].SetActive(true);
			levelObject[1].transform.position = levelObject[0].transform.position;
			levelObject[0].SetActive(false);
			upgradePriceButton.CommodityPrices = levelPrice[1];
			priceText.text = levelPrice[1].ToString();
			break;
		case Level.Level2:
			indicatorLight[0].SetActive(true);
			indicatorLight[1].SetActive(true);
			levelObject[2].transform.position = levelObject[0].transform.position;
			levelObject[0].SetActive(false);
			levelObject[1].SetActive(false);
			upgradePriceButton.CommodityPrices = levelPrice[2];
			priceText.text = levelPrice[2].ToString();
			break;
		case Level.Level3:
			indicatorLight[0].SetActive(true);
			indicatorLight[1].SetActive(true);
			indicatorLight[2].SetActive(true);
			levelObject[2].transform.position = levelObject[0].transform.position;
			levelObject[0].SetActive(false);
			levelObject[1].SetActive(false);
			buyButton.SetActive(false);
			break;
		default:
			if (levels > 3)
			{
			indicatorLight[0].SetActive(true);
			indicatorLight[1].SetActive(true);
			indicatorLight[2].SetActive(true);
			levelObject[2].transform.position = levelObject[0].transform.position;
			levelObject[0].SetActive(false);
			levelObject[1].SetActive(false);
			buyButton.SetActive(false);
			}
			break;
		}
	}
	#endregion
}

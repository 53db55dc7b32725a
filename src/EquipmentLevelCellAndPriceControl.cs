/*
 * Shows an equipment upgrade as a row of level cells and an upgrade price button. UpgradeLevelShow
 * stores the maximum level and sets cell visibility, cell colors and the price.
 * ShowNowUpgradeLevel then refreshes colors and price against that stored maximum. Cells come from
 * child ObjectColorControls in Start, which must run before either call.
 */
using UnityEngine;

public class EquipmentLevelCellAndPriceControl : MonoBehaviour {
	ObjectColorControl[] cellColorControl;

	[SerializeField]
	int[] upgradePrice;

	[SerializeField]
	ButtonStateControl upgradeButtonControl;

	int maxLevel;

	void Start()
	{
		cellColorControl = transform.GetComponentsInChildren<ObjectColorControl>();
	}

	public bool SetUpgradeButtonEnable
	{
		set
		{
			if(value)upgradeButtonControl.gameObject.SetActive(true);
			else upgradeButtonControl.gameObject.SetActive(false);
		}
	}

	void DisplayMaxLevel(int maxlevel)
	{
		for (int i=0; i<cellColorControl.Length; i++) 
		{
			if(i<=maxlevel-1)cellColorControl[i].gameObject.SetActive(true);
			else cellColorControl[i].gameObject.SetActive(false);
		}
	}

	void LevelGuage(int level)
	{
		for (int i=0; i<cellColorControl.Length; i++) 
		{
			if(i<=level-1)cellColorControl[i].ToPerform();
			else cellColorControl[i].BackStage();
		}
	}

	void LevelPriceShow(int level,int maxlevel)
	{
		if(level<maxlevel)
		{
			upgradeButtonControl.gameObject.SetActive(true);
			// The price of the next level sits at index level. At level 2 of 5 the button shows
			// upgradePrice[2], and at level 5 it is hidden, so the array needs at least maxlevel
			// entries.
			upgradeButtonControl.Price = upgradePrice[level];
		}
		else 
		{
			upgradeButtonControl.gameObject.SetActive(false);
		}
	}

	public void UpgradeLevelShow(int level,int maxlevel)
	{
		maxLevel = maxlevel;
		LevelPriceShow(level,maxlevel);
		LevelGuage(level);
		DisplayMaxLevel(maxlevel);
	}

	public void ShowNowUpgradeLevel(int level)
	{
		LevelPriceShow(level,maxLevel);
		LevelGuage(level);
	}
}

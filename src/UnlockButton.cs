/*
 * Runs the purchase flow for a locked character. SetButtonActive stores the character's price and
 * potential and disables the play button. A click checks the coins and either opens the unlock
 * dialog or publishes a not-enough-money message. ConfirmPurchase spends the money, unlocks the
 * character, copies its levels into CharacterState and restores the play button, while
 * PurchaseCancel only closes the dialog.
 */
using UnityEngine;
using Assets.Scripts.SoundEffects;
using Assets.Utilities;

public class UnlockButton : MonoBehaviour {

	[SerializeField]
	UnlockCharacterUIControl unlockCharactersUI;

	[SerializeField]
	CharacterAttributesControlSystem characterAttributesControl;

	[SerializeField]
	PlayButtonControl playButton;

	[SerializeField]
	UIAlphaFade uiAlphaFade;



	CharacterPotential potentialScratchPad;

	Collider collider;
	
	int characterPrice;
	

	void Awake()
	{
		collider = gameObject.GetComponent<Collider>();
	}
	
	protected void OnClick()
	{
		CharacterSelectSoundEffects.Instance.PlayButtonClick();
		// Coins equal to the price pass: 500 coins for a price of 500 leaves 0, which is allowed.
		// The button's own collider is turned off so it cannot reopen the dialog while the dialog
		// is showing.
		if((GarnoLin.Infinity.Utilities.PlayerState.Instance.CoinsInBank - characterPrice) >= 0)
		{			
			unlockCharactersUI.ShowUnlockCharacterUI(potentialScratchPad);
			uiAlphaFade.FadeIn();
			collider.enabled = false;
		}
		else Assets.Utilities.MessageBus.MessageBus.Instance.PublishMessage(new Assets.Utilities.MessageBus.CharacterSceneMoneyNotEnoughMessage());
	}

	public void ConfirmPurchase()
	{
		PlayerWallet.Instance.SpendMoney(characterPrice);
		CharacterSelectSoundEffects.Instance.PlayPurchase();				
		
		GarnoLin.Infinity.Utilities.CharacterState.Instance.CharacterLocked = false;		
		// Copies the max levels, then the initial levels, from the stored potential into
		// CharacterState.
		GarnoLin.Infinity.Utilities.CharacterState.Instance.MaxSpeedLevel = potentialScratchPad.WeaponSpeed.MaxLevel;
		GarnoLin.Infinity.Utilities.CharacterState.Instance.MaxPowerLevel = potentialScratchPad.AttackDamage.MaxLevel;
		GarnoLin.Infinity.Utilities.CharacterState.Instance.MaxBombLevel = potentialScratchPad.PlayerHealth.MaxLevel;			
		
		GarnoLin.Infinity.Utilities.CharacterState.Instance.WeaponSpeedLevel = potentialScratchPad.WeaponSpeed.InitialLevel;
		GarnoLin.Infinity.Utilities.CharacterState.Instance.WeaponPowerLevel = potentialScratchPad.AttackDamage.InitialLevel;
		GarnoLin.Infinity.Utilities.CharacterState.Instance.BombDamageLevel = potentialScratchPad.PlayerHealth.InitialLevel;
		
		gameObject.SetActive(false);
		playButton.SetButtonActive();
		characterAttributesControl.LoadCharacterAttributes(potentialScratchPad);
		ClosePurchaseUI();
		uiAlphaFade.FadeOut();
	}

	public void PurchaseCancel()
	{
		CharacterSelectSoundEffects.Instance.PlayButtonClick();
		uiAlphaFade.FadeOut();
		ClosePurchaseUI();
	}

	void ClosePurchaseUI()
	{
		unlockCharactersUI.CloseUnlockCharacterUI();
		// Turns the collider that OnClick disabled back on, after both confirm and cancel.
		collider.enabled = true;
	}

	public void SetButtonActive(CharacterPotential characterPotential)
	{
		gameObject.SetActive(true);
		characterPrice = characterPotential.CharacterPrice;
		potentialScratchPad = characterPotential;
		playButton.SetButtonDisabled();
	}

	public void SetButtonDisabled()
	{
		playButton.SetButtonActive();
		gameObject.SetActive(false);
	}
}

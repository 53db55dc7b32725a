/*
 * Shows a not-enough-money panel with a fade when a CharacterSceneMoneyNotEnoughMessage arrives on
 * the bus, and hides it when the player cancels. It extends MainMenuButton and calls the base
 * Start and OnDestroy, so the base setup and teardown still run.
 */
using UnityEngine;
using Assets.Scripts.SoundEffects;
using Assets.Utilities;
using Assets.Utilities.MessageBus;

public class MoneyNotEnoughUiControl : MainMenuButton {
	[SerializeField]
	GameObject moneyNotEnoughUI;	

	[SerializeField]
	UIAlphaFade uiAlphaFade;

	BoxCollider uiCollider;

	protected override void Start ()
	{
		base.Start();
		MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent,ProcessSystemEvents);
		uiCollider = uiAlphaFade.GetComponent<BoxCollider>();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
	}

	void ProcessSystemEvents(Message msg)
	{
		if(msg is CharacterSceneMoneyNotEnoughMessage)
		{
			ShowMoneyNotEnoughUI();
		}
	}

	void ShowMoneyNotEnoughUI()
	{
		uiAlphaFade.FadeIn();
		// This collider is on the fade object and is turned on each time the panel shows.
		uiCollider.enabled = true;
		moneyNotEnoughUI.SetActive(true);
	}

	void CloseUI()
	{
		moneyNotEnoughUI.SetActive(false);
		uiAlphaFade.FadeOut();
	}

	public void CancelToStorePress()
	{
		CharacterSelectSoundEffects.Instance.PlayButtonClick();
		CloseUI();
	}
}

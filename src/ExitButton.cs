/*
 * Closes the settings panel: on click it plays a click sound and a panel sound, runs the panel's
 * SettingsExit animation and publishes a MainMenuSettingsMessage with false.
 */
using UnityEngine;
using Assets.Scripts.SoundEffects;
using Assets.Utilities.MessageBus;

public class ExitButton : MonoBehaviour 
{
	[SerializeField]
	GameObject panel;

	UISoundEffectManager sfx;
	SoundEffectsBase properSfx;
	Animation anim;

	private void Awake()
	{
		sfx = Object.FindObjectOfType(typeof(UISoundEffectManager)) as UISoundEffectManager;
		properSfx = Object.FindObjectOfType(typeof(SoundEffectsBase)) as SoundEffectsBase;
		anim = panel.GetComponent<Animation>();
	}

	private void OnClick()
	{
		PlayButtonClick();
		if (properSfx != null) properSfx.PlayPanelEffect();
		anim.Play("SettingsExit");
		MessageBus.Instance.PublishMessage(new MainMenuSettingsMessage(false));
	}

	private void PlayButtonClick()
	{
		// Prefers the SoundEffectsBase found in Awake and falls back to the UISoundEffectManager.
		// If neither exists, it logs an error in the editor.
		if (properSfx != null)properSfx.PlayButtonClick();
		else if (sfx != null)sfx.PlayButtonClickSFX();
		else if (Application.isEditor) Debug.LogError("No Standard Sound Effects object in-scene!");
	}
}

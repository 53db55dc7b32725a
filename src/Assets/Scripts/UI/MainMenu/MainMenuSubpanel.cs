/*
 * Abstract base for main-menu panels: Start looks up the scene's MainMenuSFXManager once, so
 * subclasses can call PlayButtonClickedSFX only after Start has run.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using Assets.Scripts.SoundEffects;

namespace Assets.Scripts.UI.MainMenu
{
	public abstract class MainMenuSubpanel : MonoBehaviour
	{
		private MainMenuSFXManager sfx;
		
		protected virtual void Start()
		{
			sfx = GameObject.FindObjectOfType<MainMenuSFXManager>();
		}
		
		protected void PlayButtonClickedSFX()
		{
			sfx.PlayButtonClickSFX();
		}
	}
}

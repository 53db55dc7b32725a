/*
 * Abstract base for menu buttons: Start finds the UISoundEffectManager, and OnClick plays the
 * click, so overrides should call base.OnClick after Start to keep the sound.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Menus
{
	public abstract class MenuButton : MonoBehaviour
	{
		private UISoundEffectManager sfx;
		private Collider col;
		
		protected virtual void Start()
		{
			sfx = GameObject.FindObjectOfType<UISoundEffectManager>();
			col = gameObject.GetComponent<Collider>();
		}
		
		protected virtual void OnClick()
		{
			sfx.PlayButtonClickSFX();
		}
	}
}

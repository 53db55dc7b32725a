/*
 * The character select scene's sound effects: the button click of the base, the swoosh of a hero
 * sliding into view and the chime of a purchase. The scene holds one; Instance finds it.
 */
using UnityEngine;

namespace Assets.Scripts.SoundEffects
{
	public class CharacterSelectSoundEffects : SoundEffectsBase
	{
		private static CharacterSelectSoundEffects instance;

		[SerializeField] private AudioClip swoosh;
		[SerializeField] private AudioClip purchase;

		public static CharacterSelectSoundEffects Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<CharacterSelectSoundEffects>();
				}
				return instance;
			}
		}

		public void PlaySwoosh()
		{
			AudioHelper.Instance.PlayUiSfx(swoosh);
		}

		public void PlayPurchase()
		{
			AudioHelper.Instance.PlayUiSfx(purchase);
		}
	}
}

/*
 * Swaps the required UI Image's sprite to the translation's object; with no translation it uses
 * FallbackSprite only if AllowFallback is set, and otherwise the current sprite stays.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lean
{
	/// <summary>This component allows you to easily swap the image based on the current language.</summary>
	[RequireComponent(typeof(Image))]
	[ExecuteInEditMode]
	[AddComponentMenu("Lean/Localized Image")]
	public class LeanLocalizedImage : LeanLocalizedBehaviour
	{
		public bool   AllowFallback;
		public Sprite FallbackSprite;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var image = GetComponent<Image>();

			if (translation != null)
			{
				// An object that is not a Sprite makes the as cast yield null, which clears the
				// sprite.
				image.sprite = translation.Object as Sprite;
			}
			else
			{
				if (AllowFallback == true)
				{
					image.sprite = FallbackSprite;
				}
			}
		}
	}
}

/*
 * Swaps the required SpriteRenderer's sprite to the translation's object, or to FallbackSprite
 * when there is no translation and AllowFallback is set; otherwise nothing changes.
 */
using UnityEngine;

namespace Lean
{
	/// <summary>This component allows you to easily swap the sprite based on the current language..</summary>
	[RequireComponent(typeof(SpriteRenderer))]
	[ExecuteInEditMode]
	[AddComponentMenu("Lean/Localized Sprite Renderer")]
	public class LeanLocalizedSpriteRenderer : LeanLocalizedBehaviour
	{
		public bool   AllowFallback;
		public Sprite FallbackSprite;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var spriteRenderer = GetComponent<SpriteRenderer>();

			if (translation != null)
			{
				// If the object is not a Sprite, the as cast sets the sprite to null.
				spriteRenderer.sprite = translation.Object as Sprite;
			}
			else
			{
				if (AllowFallback == true)
				{
					spriteRenderer.sprite = FallbackSprite;
				}
			}
		}
	}
}

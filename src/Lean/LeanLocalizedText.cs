/*
 * Writes the translation's Text string into the required UI Text; with no translation it writes
 * FallbackText only if AllowFallback is set, and otherwise the shown text stays.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lean
{
	/// <summary>This component allows you to easily set any Text component value, based on the current language.</summary>
	[RequireComponent(typeof(Text))]
	[ExecuteInEditMode]
	[AddComponentMenu("Lean/Localized Text")]
	public class LeanLocalizedText : LeanLocalizedBehaviour
	{
		public bool   AllowFallback;
		public string FallbackText;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var text = GetComponent<Text>();

			if (translation != null)
			{
				// Unlike the image, sprite and audio components, this reads Text, not Object.
				text.text = translation.Text;
			}
			else
			{
				if (AllowFallback == true)
				{
					text.text = FallbackText;
				}
			}
		}
	}
}

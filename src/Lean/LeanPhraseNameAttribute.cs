using UnityEngine;

namespace Lean
{
	/// <summary>This attribute allows you to specify the key of the translation inside a LeanLocalizedBehaviour.</summary>
	public class LeanPhraseNameAttribute : PropertyAttribute
	{
	}
}

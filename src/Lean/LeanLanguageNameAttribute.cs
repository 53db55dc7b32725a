using UnityEngine;

namespace Lean
{
	/// <summary>This attribute marks a field that holds a language name.</summary>
	public class LeanLanguageNameAttribute : PropertyAttribute
	{
	}
}

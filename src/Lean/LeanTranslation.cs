/*
 * Pairs a language name with a text string and a Unity object, such as a sprite or an audio clip.
 */
using UnityEngine;
using System;

namespace Lean
{
	/// <summary>This class allows you to store a translation object based on a language.</summary>
	[Serializable]
	public class LeanTranslation
	{
		public string Language;
		public string Text;
		public UnityEngine.Object Object;
	}
}

/*
 * Swaps the required AudioSource's clip to the translation's object; with no translation it uses
 * FallbackAudioClip only if AllowFallback is set, and otherwise leaves the clip as it is.
 */
using UnityEngine;

namespace Lean
{
	/// <summary>This component allows you to easily make AudioSource swap their audio clip based on the current language..</summary>
	[RequireComponent(typeof(AudioSource))]
	[ExecuteInEditMode]
	[AddComponentMenu("Lean/Localized Audio Source")]
	public class LeanLocalizedAudioSource : LeanLocalizedBehaviour
	{
		public bool            AllowFallback;
		public AudioClip FallbackAudioClip;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var audioSource = GetComponent<AudioSource>();

			if (translation != null)
			{
				// An object that is not an AudioClip makes the as cast yield null, which clears
				// the clip.
				audioSource.clip = translation.Object as AudioClip;
			}
			else
			{
				if (AllowFallback == true)
				{
					audioSource.clip = FallbackAudioClip;
				}
			}
		}
	}
}

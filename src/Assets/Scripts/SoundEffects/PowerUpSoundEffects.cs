/*
 * Plays the assigned audio source each time the PowerUpIcon on the same object raises
 * OnAnimationPlay. It subscribes while enabled and unsubscribes when disabled.
 */
using UnityEngine;

namespace Assets.Scripts.SoundEffects
{
	[RequireComponent (typeof(Assets.Scripts.Game.PowerUpIcon))]
	public class PowerUpSoundEffects : MonoBehaviour {
		[SerializeField] AudioSource soundEffect;

		Assets.Scripts.Game.PowerUpIcon icon;

		#region Unity Lifecycle
		void Awake()
		{
			icon = GetComponent<Assets.Scripts.Game.PowerUpIcon>();
		}

		void OnEnable()
		{
			icon.OnAnimationPlay += PlaySingleEffect;
		}

		void OnDisable()
		{
			icon.OnAnimationPlay -= PlaySingleEffect;
		}
		#endregion

		/// <summary>
		/// A sound that is still playing is stopped first, so every trigger restarts the clip from
		/// its start.
		/// </summary>
		void PlaySingleEffect()
		{
			if (soundEffect.isPlaying)
			{
				soundEffect.Stop();
			}
			soundEffect.Play();
		}
	}
}

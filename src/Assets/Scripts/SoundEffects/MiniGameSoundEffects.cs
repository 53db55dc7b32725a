/*
 * The sound effects of the pick-a-bug mini-game: the button click and panel effect of every
 * scene's sound effects, and the clip played when a squished bug gives its reward. One instance,
 * the scene's, answers through Instance.
 */
using UnityEngine;

namespace Assets.Scripts.SoundEffects
{
	public class MiniGameSoundEffects : SoundEffectsBase
	{
		[SerializeField] private AudioClip rewardClip;

		public static MiniGameSoundEffects Instance { get; private set; }

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}

		public void PlayRewardClip()
		{
			AudioHelper.Instance.PlayUiSfx(rewardClip);
		}
	}
}

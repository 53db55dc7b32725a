/*
 * The in-game sound effects: the button and panel sounds of SoundEffectsBase and the run's own
 * cues, each played once through the UI sound effects channel.
 */
using UnityEngine;

namespace Assets.Scripts.SoundEffects
{
    public class GameSoundEffects : SoundEffectsBase
    {
        /// <summary>
        /// Set by Awake and cleared by OnDestroy, so it is null before this scene's object has
        /// woken and after it is gone.
        /// </summary>
        public static GameSoundEffects Instance { get; private set; }

        [SerializeField] private AudioClip attackWarning;
        [SerializeField] private AudioClip bannerEntrance;
        [SerializeField] private AudioClip difficultyUp;
        [SerializeField] private AudioClip pause;
        [SerializeField] private AudioClip sizeUpText;
        [SerializeField] private AudioClip victory;

        private void Awake()
        {
            // An instance that wakes later replaces an earlier one here.
            Instance = this;
        }

        private void OnDestroy()
        {
            // Only the registered instance clears it, so destroying a replaced one leaves the
            // newer instance in place.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Each cue plays once over the UI effects source, and AudioHelper skips a null clip or
        /// muted effects.
        /// </summary>
        public void PlayAttackWarning() { AudioHelper.Instance.PlayUiSfx(attackWarning); }

        public void PlayBannerEntrance() { AudioHelper.Instance.PlayUiSfx(bannerEntrance); }

        public void PlayDifficultyUp() { AudioHelper.Instance.PlayUiSfx(difficultyUp); }

        public void PlayPauseEffect() { AudioHelper.Instance.PlayUiSfx(pause); }

        public void PlaySizeUpTextEffect() { AudioHelper.Instance.PlayUiSfx(sizeUpText); }

        public void PlayVictoryEffect() { AudioHelper.Instance.PlayUiSfx(victory); }
    }
}

/*
 * Shared base for UI overlays that animate in and out with an Animation clip and announce
 * completion on the message bus. TransitionIn and TransitionOut set IsTransitioning and start one
 * coroutine through AnimatedTransitionHelper. That coroutine waits a real-time delay, plays an
 * optional panel sound and the clip, then clears the flag. It then publishes a
 * TransitionInDoneMessage or TransitionOutDoneMessage and runs transInDoneCB or transOutDoneCB.
 * Subclasses supply the clip names and TypeOfOverlay, and some hook callbacks in Initiate, which
 * GetOverlay calls before TransitionIn. Return stops any running transition before handing the
 * object back to GameObjectManager.
 */
namespace Assets.Scripts.UI.Overlays
{
    using GarnoLin.Infinity.InGame.Utilities;
    using GarnoLin.Infinity.Utilities;
    using Assets.Scripts.SoundEffects;
    using Assets.Utilities.MessageBus;
    using System.Collections;
    using UnityEngine;
    using Message = Assets.Utilities.MessageBus.Message;

    /// <summary>
    /// Base class for all UI overlays.
    /// </summary>
    public abstract class OverlayBase : DynamicObjectBase, IOverlay
    {
        #region Fields
        [SerializeField]
        protected bool shouldPlayEntranceEffect = true;

        [SerializeField]
        protected bool shouldPlayExitEffect = true;

        [SerializeField]
        protected float entranceDelay;

        [SerializeField]
        protected float exitDelay;

        protected Animation anim;
        /// <summary>
        /// These callbacks run after the matching transition finishes. Their value is read when the
        /// transition starts, so a change made mid-transition only affects the next one.
        /// </summary>
        protected System.Action transInDoneCB;
        protected System.Action transOutDoneCB;

        private SoundEffectsBase soundEffects;
        #endregion


        #region Properties
        protected abstract string EntranceClipName { get; }
        protected abstract string ExitClipName { get; }
        #endregion

        #region IOverlay
        public OverlayType TypeOfOverlay { get; protected set; }
        public bool IsTransitioning { get; protected set; }

        #region Unity Methods
        protected virtual void Awake()
        {
            this.anim = this.GetComponent<Animation>();
            // This may find nothing; each use of soundEffects checks for null first.
            this.soundEffects = Object.FindObjectOfType<SoundEffectsBase>();
        }

        public virtual void TransitionIn()
        {
            // The call is ignored while any transition, in or out, is running. The flag is cleared
            // by AnimatedTransitionHelper or StopAllTransitions.
            if (IsTransitioning)
                return;
            
            IsTransitioning = true;
            StartCoroutine(this.TransitionInHelper());
        }

        public virtual void TransitionOut()
        {
            if (IsTransitioning)
                return;
            // StartCoroutine cannot run on an inactive object, so an overlay that is inactive in
            // the hierarchy returns without setting IsTransitioning.
            if (!this.gameObject.activeInHierarchy)
                return;
             
            IsTransitioning = true;
            StartCoroutine(this.TransitionOutHelper());
        }

        public virtual void StopAllTransitions()
        {
            // This stops every coroutine on the component, not just transitions, and resets the
            // flag so the next transition request is accepted.
            this.StopAllCoroutines();
            this.IsTransitioning = false;
        }
        #endregion


        #region Protected Methods
        protected void PlayButtonClick()
        {
            if (this.soundEffects != null)
            {
                this.soundEffects.PlayButtonClick();
            }
        }
        #endregion


        #region Protected Coroutines

        protected virtual IEnumerator TransitionInHelper()
        {
            return this.AnimatedTransitionHelper(
                entranceDelay,
                this.EntranceClipName,
                new TransitionInDoneMessage(
                    this.TypeOfOverlay,
                    this.gameObject),
                this.soundEffects != null ? (System.Action)this.soundEffects.PlayPanelEffect : null,
                this.shouldPlayEntranceEffect,
                this.transInDoneCB);
        }

        protected virtual IEnumerator TransitionOutHelper()
        {
            return this.AnimatedTransitionHelper(
                exitDelay,
                this.ExitClipName,
                new TransitionOutDoneMessage(
                    this.TypeOfOverlay,
                    this.gameObject),
                this.soundEffects != null ? (System.Action)this.soundEffects.PlayPanelEffect : null,
                this.shouldPlayExitEffect,
                this.transOutDoneCB);
        }

        // NOTE: Parameter explosin
        protected IEnumerator AnimatedTransitionHelper(
            float delay,
            string clipName,
            Message message,
            System.Action soundEffect,
            bool shouldPlaySoundEffect,
            System.Action finishedCallback = null)
        {
            // Real time ignores Time.timeScale, so the delay runs out even at timeScale 0. For
            // example, delay 0.5 at 10.0 s gives a threshold of 10.5; delay 0 skips the loop
            // without yielding a frame.
            float threshold = Time.realtimeSinceStartup + delay; // Switched to realtime
            while (Time.realtimeSinceStartup < threshold)
            {
                yield return new WaitForEndOfFrame();
            }

            if (soundEffect != null && shouldPlaySoundEffect)
                soundEffect();

            this.anim.Play(clipName);

            while (this.anim != null && this.anim.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }

            // The flag is cleared before the message goes out so a listener can start the next
            // transition at once. ScreenSplatterOverlay and ZoneBannerBase call TransitionOut on
            // TransitionInDoneMessage, and that call would otherwise be ignored.
            this.IsTransitioning = false;
            MessageBus.Instance.PublishMessage(message);

            if (finishedCallback != null)
                finishedCallback();
        }
        #endregion


        #region DynamicObjectBase
        public override void Return()
        {
            this.StopAllTransitions();
            GameObjectManager.Instance.Return(this.gameObject);
        }

        public override void Initiate()
        {
            // Scale is reset on every Initiate, so a reused pooled instance starts at unit scale.
            this.transform.localScale = Vector3.one;
        }
        #endregion
        #endregion
    }
}

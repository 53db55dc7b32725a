/*
 * A screen splatter overlay that layers a tk2dSpriteAnimator clip over OverlayBase's Animation
 * clip and removes itself as soon as its entrance ends. TransitionIn and TransitionOut start the
 * base transition and, alongside it, a coroutine that waits the same delay and plays a splatter
 * clip picked by ID. While enabled, the overlay listens for a TransitionInDoneMessage from its own
 * GameObject and answers with TransitionOut. A single TransitionIn therefore runs both entrance
 * and exit. TurnOff stops and hides the splatter sprite, and the next clip shows it again.
 */
namespace Assets.Scripts.UI.Overlays
{
	using Assets.Scripts.SoundEffects;
	using System.Collections;
	using UnityEngine;
	using Assets.Utilities.MessageBus;

    public class ScreenSplatterOverlay : OverlayBase
	{
		#region Fields
		/// <summary>
		/// Name of the splatter entrance clip
		/// </summary>
        private const string EntranceClip = "ScreenSplatter_OL_Entrance";

		/// <summary>
		/// Name of the splatter exit clip
		/// </summary>
        private const string ExitClip    = "ScreenSplatter_OL_Exit";
        
        [SerializeField]
		private tk2dSpriteAnimator splatterAnimation;

        [SerializeField]
        private int exitClipID;

        /// <summary>
        /// Clip IDs index the animator's clip library through GetClipById.
        /// </summary>
        [SerializeField]
        private int entranceClipID = 6;
		#endregion

        #region Properties
        protected override string EntranceClipName
        {
            get { return ScreenSplatterOverlay.EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return ScreenSplatterOverlay.ExitClip; }
        }
        #endregion

		#region Public Methods
		/// <summary>
		/// Begins the splatter's entrance clip
		/// </summary>
		public override void TransitionIn()
		{
			base.TransitionIn();
            // This runs beside the base coroutine. Both wait entranceDelay, so the sprite clip and
            // the Animation clip start after the same delay.
            StartCoroutine(this.PlaySplatterEntrance());
		}

		/// <summary>
		/// Begins the splatter's exit clip
		/// </summary>
		public override void TransitionOut()
		{
			base.TransitionOut();
            StartCoroutine(this.PlaySplatterExit());
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Coroutine to delay the entrance and start the clip
		/// </summary>
        private IEnumerator PlaySplatterEntrance()
        {
            return PlaySplatterHelper(entranceClipID, this.entranceDelay);
        }

		/// <summary>
		/// Coroutine to delay the exit and start the clip
		/// </summary>
		private IEnumerator PlaySplatterExit()
		{
            return PlaySplatterHelper(exitClipID, this.exitDelay);
		}

        private IEnumerator PlaySplatterHelper(int clipID, float delay)
        {
            // This is the same real-time wait as AnimatedTransitionHelper, so the splatter keeps
            // pace with the base clip when Time.timeScale changes.
            float threshold = Time.realtimeSinceStartup+delay; // Switched to realtime
            while (Time.realtimeSinceStartup < threshold)
            {
                yield return new WaitForEndOfFrame();
            }

            // TurnOff may have deactivated the sprite object, so it is re-activated before Play.
            if (this.splatterAnimation.gameObject.activeInHierarchy == false)
                this.splatterAnimation.gameObject.SetActive(true);

            this.splatterAnimation.Play(this.splatterAnimation.GetClipById(clipID));
            
            yield break;
        }
		#endregion

        #region Unity Methods
        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means an inactive instance receives
            // no messages and re-subscribes when enabled again.
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDisable()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        #endregion


        #region Overrides
        protected override void Awake()
        {
            base.Awake();

            this.TypeOfOverlay = OverlayType.ScreenSplatter;
        }
        #endregion


        #region Public Methods
        public void TurnOff()
        {
            splatterAnimation.Stop();
            splatterAnimation.gameObject.SetActive(false);
        }
        #endregion

        #region Private Methods
        private void ProcessSystemEvents(Message msg)
        {
            if (msg is TransitionInDoneMessage)
            {
                GameObject sender = (msg as TransitionInDoneMessage).Sender;
                // Matching on Sender rather than type keeps other splatter overlays' entrances
                // from closing this one. IsTransitioning is already clear when the message
                // arrives, so the exit is accepted.
                if (sender == this.gameObject)
                {
                    this.TransitionOut();
                }
            }
        }
        #endregion
    }
}

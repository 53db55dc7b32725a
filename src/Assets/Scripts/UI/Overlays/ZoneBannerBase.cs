/*
 * Base for zone banners: two text meshes for zone name and subtitle, an entrance that plays the
 * banner sound, and an automatic exit. When any TransitionInDoneMessage of type ZoneBanner
 * arrives, the banner transitions out. A RetryMessage sends it straight back to the pool through
 * Return. The subscription lives from Start to OnDestroy; both are virtual, so an override that
 * skips the base call loses it.
 */
namespace Assets.Scripts.UI.Overlays
{
    using GarnoLin.Infinity.InGame.Utilities;
    using GarnoLin.Infinity.Utilities;
    using Assets.Scripts.SoundEffects;
    using Assets.Utilities.MessageBus;
    using System;
    using System.Collections;
    using UnityEngine;

    public abstract class ZoneBannerBase : OverlayBase
    {
        #region Fields
        private const string EpisodeAct = "Episode {0}, Act {1}";
        private const string SubtitleKey = "EpisodeAct";

        [SerializeField]
        private tk2dTextMesh zoneNameDisplay;

        [SerializeField]
        private tk2dTextMesh subtitleDisplay;
        #endregion

        #region Properties
        public static string DefaultSubtitle
        {
            get
            {
                string episode = WorldState.Instance.SceneNumber.ToString();
                string act = WorldState.Instance.ActNumber.ToString();
                // With the fallback format, SceneNumber 2 and ActNumber 3 give "Episode 2, Act 3".
                string message = Lean.DynamicTranslator.GetLocalizedText(ZoneBannerBase.SubtitleKey, EpisodeAct);
                return string.Format(message, episode, act);
            }
        }

        public string ZoneName
        {
            get { return this.zoneNameDisplay.text; }
            set { this.zoneNameDisplay.text = value; }
        }

        public string Subtitle
        {
            get { return this.subtitleDisplay.text; }
            set { this.subtitleDisplay.text = value; }
        }
        #endregion


        #region Overrides
        protected override void Awake()
        {
            base.Awake();
            this.TypeOfOverlay = OverlayType.ZoneBanner;
        }

        protected virtual void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        protected virtual void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }


        #region Message Processing
        protected virtual void ProcessSystemEvents(Message msg)
        {
            if (msg is TransitionInDoneMessage)
            {
                OverlayType type = (msg as TransitionInDoneMessage).Type;
                // The check is by type, not sender, and TransitionInHelper always sends
                // ZoneBanner. Any banner's finished entrance therefore makes every subscribed
                // banner transition out.
                if (type == OverlayType.ZoneBanner)
                {
                    this.TransitionOut();
                }
            }
            else if (msg is RetryMessage)
            {
                // Return stops running transitions before handing the object back to
                // GameObjectManager, so a banner mid-animation is pulled at once.
                this.Return();
            }
        }
        #endregion

        #region Coroutines
        protected override IEnumerator TransitionInHelper()
        {
            // Unlike OverlayBase, the type here is fixed to ZoneBanner and the sound comes from
            // GameSoundEffects.Instance. No finished callback is passed, so transInDoneCB does not
            // run for banners.
            return base.AnimatedTransitionHelper(
                entranceDelay,
                this.EntranceClipName,
                new TransitionInDoneMessage(
                    OverlayType.ZoneBanner,
                    this.gameObject),
                GameSoundEffects.Instance.PlayBannerEntrance,
                this.shouldPlayEntranceEffect);
        }
        #endregion
        #endregion
    }
}

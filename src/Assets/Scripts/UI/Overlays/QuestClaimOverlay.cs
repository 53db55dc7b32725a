/*
 * Overlay for claiming a finished quest's reward. Awake finds the scene's QuestManagerBase, and
 * Start shows that manager's reward type and quantity in the RewardsDisplay. The claim button
 * claims through the manager and starts the exit. It then publishes a message turning colliders
 * back on and a MainMenuSettingsMessage with false.
 */
namespace Assets.Scripts.UI.Overlays
{
    using GarnoLin.Infinity.Utilities;
    using Assets.Scripts.Rewards;
    using Assets.Scripts.SoundEffects;
    using Assets.Scripts.UI.Quests;
    using Assets.Utilities.MessageBus;
    using UnityEngine;

    /// <summary>
    /// An overlay used to claim a completed quest.
    /// </summary>
    public class QuestClaimOverlay : OverlayBase
    {
        #region Fields
        // Animation clips
        private const string EntranceClip = "QuestClaimOL_Entrance";
        private const string ExitClip     = "QuestClaimOL_Exit";

        [SerializeField]
        private RewardsDisplay display;
        
        private QuestManagerBase manager;
        #endregion


        #region Properties
        protected override string EntranceClipName
        {
            get { return QuestClaimOverlay.EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return QuestClaimOverlay.ExitClip; }
        }
        #endregion

        #region Unity Methods
        protected override void Awake()
        {
            base.Awake();
            this.TypeOfOverlay = OverlayType.QuestClaim;

            // Start reads this manager, so it relies on Awake having found one. In a scene without
            // a manager it stays null, and Start throws.
            this.manager = FindObjectOfType<QuestManagerBase>();
        }

        private void Start()
        {
            RewardType type = this.manager.TypeOfReward;
            int count       = this.manager.RewardQuantity;
            this.display.UpdateDisplay(type, count);
        }
        #endregion

        #region Events
        public void ClaimButtonPressed()
        {
            this.PlayButtonClick();
            // The reward is claimed before the exit starts. The two messages follow whether or not
            // TransitionOut actually began.
            this.manager.ClaimReward();
            this.TransitionOut();

            MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true));
            MessageBus.Instance.PublishMessage(new MainMenuSettingsMessage(false));
        }
        #endregion
    }
}

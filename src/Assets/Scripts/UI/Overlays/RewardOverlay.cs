/*
 * Shows which reward the player got, as an icon and a localized line such as "You got 50 coins!".
 * SetTypeAndCount picks the sprite from the reward type. It builds the text by formatting a
 * localized predicate with a localized item phrase chosen by type and, for coins, count. Dismiss
 * plays a click and starts the exit.
 */
namespace Assets.Scripts.UI.Overlays
{
    using Assets.Scripts.Rewards;
    using Assets.Scripts.SoundEffects;
    using UnityEngine;

    /// <summary>
    /// Overlay that is used when the game needs to give the player a reward.
    /// </summary>
    public class RewardOverlay : OverlayBase
    {
        #region Fields
        // Animation clips
        private const string Entrance = "Reward_OL_Entrance";
        private const string Exit     = "Reward_OL_Exit";

        // Predicate constants
        private const string BombIcon    = "Bomb";
        private const string CoinsIcon   = "CoinsIcon";
        private const string LifeIcon    = "1Up";
        private const string BoostIcon   = "044 portal UI"; // NOTE: Magical string - THis sprite is ugly and shouldnt be reused lols
        private const string PredicateKey     = "YouGot";
        /// <summary>
        /// The fallback predicate has one slot, which ResolveMessage fills with the item phrase.
        /// </summary>
        private const string PredicateDefault = "You got {0}!";

        [SerializeField]
        private tk2dSprite icon;

        [SerializeField]
        private tk2dTextMesh count;
        #endregion

        #region Properties
        protected override string EntranceClipName
        {
            get { return RewardOverlay.Entrance; }
        }

        protected override string ExitClipName
        {
            get { return RewardOverlay.Exit; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Informs the overlay what item the player should get.
        /// </summary>
        /// <param name="type"></param>
        public void SetTypeAndCount(RewardType type, int count)
        {
            // Icon and text are set independently; the text is written even for types that SetIcon
            // has no case for.
            this.SetIcon(type);
            this.SetMessage(type, count);
        }
        #endregion

        #region Private Methods
        private void SetIcon(RewardType type)
        {
            // A type without a case leaves the current sprite in place, so a reused overlay keeps
            // its previous icon.
            switch (type)
            {
                case RewardType.Bomb:
                    this.icon.SetSprite(RewardOverlay.BombIcon);
                    break;
                case RewardType.Coins:
                    this.icon.SetSprite(RewardOverlay.CoinsIcon);
                    break;
                case RewardType.Life:
                    this.icon.SetSprite(RewardOverlay.LifeIcon);
                    break;
                case RewardType.Portal:
                    this.icon.SetSprite(RewardOverlay.BoostIcon);
                    break;
            }
        }

        private void SetMessage(RewardType type, int count)
        {
            this.count.text = ResolveMessage(type, count);
        }

        private string ResolveMessage(RewardType type, int count)
        {
            string pred = Lean.DynamicTranslator.GetLocalizedText(RewardOverlay.PredicateKey, RewardOverlay.PredicateDefault);
            string item = ResolveItem(type, count);
            // Using the fallback texts, Coins with count 50 gives the item "50 coins" and then
            // "You got 50 coins!".
            return string.Format(pred, item);
        }

        private string ResolveItem(RewardType type, int count)
        {
            string item = string.Empty;
            switch (type)
            {
                case RewardType.Bomb:
                    // The bomb phrase is fixed text; count is not used for it.
                    item = Lean.DynamicTranslator.GetLocalizedText("ThreeBombs", "three bombs");
                    break;
                case RewardType.Life:
                    if (1 == count)
                        item = Lean.DynamicTranslator.GetLocalizedText("OneLife", "one life");
                    else if (3 == count)
                        item = Lean.DynamicTranslator.GetLocalizedText("ThreeLives", "three lives");
                    break;
                case RewardType.Portal:
                    item = Lean.DynamicTranslator.GetLocalizedText("OnePortal", "one portal");
                    break;

                case RewardType.Coins:
                    string rawCoins = Lean.DynamicTranslator.GetLocalizedText("Coins", "{0} coins");
                    // Only the coins phrase takes count as a format argument; for example, 120
                    // gives "120 coins" from the fallback.
                    item = string.Format(rawCoins, count);
                    break;
                default:
                    // This is reached for any RewardType without a case above.
                    item = Lean.DynamicTranslator.GetLocalizedText("AReward", "a reward");
                    break;
            }

            return item;
        }
        #endregion

        #region Overrides
        protected override void Awake()
        {
            base.Awake();
            this.TypeOfOverlay = OverlayType.Reward;
        }
        #endregion


        #region Events
        public void Dismiss()
        {
            // The click goes through the MiniGameSoundEffects singleton rather than
            // OverlayBase.PlayButtonClick, so it does not depend on a SoundEffectsBase having been
            // found in Awake.
            MiniGameSoundEffects.Instance.PlayButtonClick();
            this.TransitionOut();
        }
        #endregion
    }
}

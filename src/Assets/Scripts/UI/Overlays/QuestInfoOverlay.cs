/*
 * Shows the current quest in an overlay. On Start it copies the description, count, progress,
 * expiry and reward from the scene's QuestManagerBase into its widgets, and it copies them again
 * whenever an UpdateQuestInfoMessage arrives on the SystemEvent channel. Entrance and exit play as
 * named clips on the required Animation component. Exit plays a click, starts the exit clip and
 * publishes messages that turn colliders back on and report the main-menu settings as off.
 * RewardsDisplay, in the same file, turns a reward type and an amount into an icon and a count
 * text.
 */
using System;
using UnityEngine;
using Assets.Scripts.UI.Quests;

namespace Assets.Scripts.UI.Overlays
{
    [RequireComponent(typeof(Animation))]
    public class QuestInfoOverlay : MonoBehaviour, IOverlay
    {
        private const string EntranceClipName = "SettingsEntrance";
        private const string ExitClipName = "SettingsExit";

        [SerializeField]
        tk2dTextMesh descriptionDisplay = default(tk2dTextMesh);
        [SerializeField]
        Widgets.ProgressBar progressBar = default(Widgets.ProgressBar);
        [SerializeField]
        tk2dTextMesh countDisplay = default(tk2dTextMesh);
        [SerializeField]
        Widgets.ExpiryCountdown expiryDisplay = default(Widgets.ExpiryCountdown);
        [SerializeField]
        RewardsDisplay rewards = default(RewardsDisplay);

        QuestManagerBase questManager = null;
        Assets.Scripts.SoundEffects.SoundEffectsBase sfx = null;
        Animation anim = null;

        /// <summary>
        /// The references are looked up in Awake so they are ready before Start calls
        /// UpdateQuestInfo, which reads questManager at once; a QuestManagerBase must already be in
        /// the scene.
        /// </summary>
        void Awake()
        {
            questManager = FindObjectOfType<QuestManagerBase>();
            sfx = FindObjectOfType<Assets.Scripts.SoundEffects.SoundEffectsBase>();
            anim = GetComponent<Animation>();
        }

        void Start()
        {
            UpdateQuestInfo();
            // The first refresh runs before subscribing, so the widgets are filled even if no
            // update message ever arrives; OnDestroy removes this same delegate from the bus.
            Assets.Utilities.MessageBus.MessageBus.Instance.AddReceiver(Assets.Utilities.MessageBus.Message.MessageType.SystemEvent, ProcessSystemMessages);
        }

        void OnDestroy()
        {
            Assets.Utilities.MessageBus.MessageBus.Instance.RemoveReceiver(Assets.Utilities.MessageBus.Message.MessageType.SystemEvent, ProcessSystemMessages);
        }

        private void ProcessSystemMessages(Assets.Utilities.MessageBus.Message msg)
        {
            if (msg is Assets.Utilities.MessageBus.UpdateQuestInfoMessage)
                UpdateQuestInfo();
        }

        /// <summary>
        /// Pulls every value from questManager each time rather than caching it, so one call after
        /// any quest change brings all widgets up to date.
        /// </summary>
        private void UpdateQuestInfo()
        {
            descriptionDisplay.text = questManager.QuestDescription;
            countDisplay.text = questManager.CurrentCountDisplay;
            // MaxValue and Progress are both set before UpdateDisplay, so the bar redraws once
            // with the new ratio, for example 7 of 20.
            progressBar.MaxValue = questManager.RequiredAmount;
            progressBar.Progress = questManager.CurrentCount;
            progressBar.UpdateDisplay();
            expiryDisplay.Expiry = questManager.Expiry;
            expiryDisplay.HasClaimedToday = questManager.HasClaimedToday;

            Rewards.RewardType reward = questManager.TypeOfReward;
            int amount = questManager.RewardQuantity;
            // RewardsDisplay only reacts to Bomb and Coins, so any other reward type leaves the
            // previous icon and count on screen.
            rewards.UpdateDisplay(reward, amount);
        }

        public void TransitionIn()
        {
            anim.Play(EntranceClipName);
        }

        public void TransitionOut()
        {
            anim.Play(ExitClipName);
        }

        public void Exit()
        {
            sfx.PlayButtonClick();
            TransitionOut();
            // The exit clip is started before the messages go out, so the overlay animates away
            // while the colliders come back and the settings state is switched off.
            Assets.Utilities.MessageBus.MessageBus.Instance.PublishMessage(new Assets.Utilities.MessageBus.ColliderEnableMessage(true));
            Assets.Utilities.MessageBus.MessageBus.Instance.PublishMessage(new Assets.Utilities.MessageBus.MainMenuSettingsMessage(false));
        }
    }

    /// <summary>
    /// Maps a reward to an icon sprite name and a count label; a type it does not match changes
    /// nothing.
    /// </summary>
    public class RewardsDisplay : MonoBehaviour
    {
        const string BombSpriteName = "BombIcon";
        const string CoinSpriteName = "CoinsIcon";

        [SerializeField]
        tk2dSprite icon = default(tk2dSprite);
        [SerializeField]
        tk2dTextMesh count = default(tk2dTextMesh);

        public void UpdateDisplay(Rewards.RewardType type, int amount)
        {
            if (type == Rewards.RewardType.Bomb)
            {
                SetBombInfo(amount);
            }
            else if (type == Rewards.RewardType.Coins)
            {
                SetCoinInfo(amount);
            }
        }

        private void SetBombInfo(int quantity)
        {
            icon.SetSprite(BombSpriteName);
            // Bombs get a trailing multiplier mark, so 3 shows as "3 x", while coins show the bare
            // number "3".
            count.text = quantity.ToString() + " x";
        }

        private void SetCoinInfo(int quantity)
        {
            icon.SetSprite(CoinSpriteName);
            count.text = quantity.ToString();
        }
    }
}

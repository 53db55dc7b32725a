/*
 * Describes one active quest: its text, progress against a target amount, expiry, whether it is
 * done or claimed today, and its reward, with calls to claim that reward and to process a new
 * quest.
 */
using System;
using Assets.Scripts.Rewards;

namespace Assets.Scripts.UI.Quests
{
    public interface IQuestManager
    {
        string QuestDescription { get; }

        int CurrentCount { get; }

        int RequiredAmount { get; }

        string CurrentCountDisplay { get; }

        string ExpiryDisplay { get; }

        DateTime Expiry { get; }

        RewardType TypeOfReward { get; }

        int RewardQuantity { get; }

        bool IsQuestComplete { get; }

        bool IsExpired { get; }

        bool HasClaimedToday { get; }

        void ClaimReward();

        void ProcessNewQuest();
    }
}

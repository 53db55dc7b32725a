// The main menu's part of the daily quests and the bug bonus: the quest manager with the
// distributions its quests and rewards are drawn from.
using Assets.Scripts.QuestSystem;
using Assets.Scripts.Rewards;
using Assets.Scripts.UI.Quests;
using UnityEngine;

public static class MainMenuQuests
{
    public static readonly QuestDistribution[] Quests =
    {
        Quest(QuestType.EnemyQuest, 30, 50, 150),
        Quest(QuestType.BlackFlyQuest, 15, 10, 30),
        Quest(QuestType.MosquitoQuest, 15, 10, 30),
        Quest(QuestType.AphidQuest, 10, 10, 25),
        Quest(QuestType.AntQuest, 10, 10, 25),
        Quest(QuestType.BombQuest, 10, 3, 6),
        Quest(QuestType.BossQuest, 10, 1, 3),
    };

    public static readonly RewardDistribution[] Rewards =
    {
        Prize(RewardType.Coins, 500, 50),
        Prize(RewardType.Coins, 1000, 20),
        Prize(RewardType.Bomb, 3, 30),
    };

    public static void Build()
    {
        Make.Add<QuestManager>(Make.Object("QuestManager"), new { questDistributions = Quests, rewardDistributions = Rewards });
    }

    private static QuestDistribution Quest(QuestType type, int weight, int min, int max)
    {
        return new QuestDistribution { Type = type, Weight = weight, RangeMin = min, RangeMax = max };
    }

    public static RewardDistribution Prize(RewardType type, int quantity, int weight)
    {
        return new RewardDistribution { Items = new Reward { Type = type, Quantity = quantity }, Weight = weight };
    }
}

// The main menu's part of the daily quests and the bug bonus: the quest manager with the
// distributions its quests and rewards are drawn from, the quest panel and the claim panel the
// quest button summons, the bug bonus button with its countdown, and the transition that takes
// the bug bonus to the PickABug scene.
using Assets.Scripts.QuestSystem;
using Assets.Scripts.Rewards;
using Assets.Scripts.UI.Overlays;
using Assets.Scripts.UI.Quests;
using Assets.Scripts.UI.Widgets;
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
        Quest(QuestType.PointsQuest, 10, 5000, 20000),
        Quest(QuestType.DistanceQuest, 10, 200, 800),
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

        QuestPanel();
        QuestClaim();

        var transition = Make.Object("MiniGameTransition");
        Clips(transition, "Transition_OL_Entrance", "Transition_OL_Exit");
        Make.Add<TransitionManager>(transition);

        var bonus = Make.Object("BugBonusButton");
        var locked = Make.Object("BugBonusLocked", bonus);
        Make.Add<BugBonusButton>(bonus, new
        {
            enabledButton = Make.Object("BugBonus", bonus),
            disabledButton = locked,
            countdown = Make.Add<MiniGameCountdown>(locked, new { display = Make.Text("Countdown", locked) }),
        });
        Scenes.Wiring["BugBonus"] = "MiniGameTransition/ToMiniGame";
    }

    /// <summary>The quest panel: the goal, the progress, the expiry countdown and the reward; it goes with its exit.</summary>
    public static GameObject QuestPanel()
    {
        var panel = Make.Prefab("QuestPanel");
        Clips(panel, "SettingsEntrance", "SettingsExit")["SettingsExit"].clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "OnExitComplete" });
        Make.Add<SettingsAnimationReciever>(panel);
        var progress = Make.Object("Progress", panel);
        var expiry = Make.Object("Expiry", panel);
        Make.Add<QuestInfoOverlay>(panel, new
        {
            descriptionDisplay = Make.Text("Goal", panel),
            progressBar = Make.Add<ProgressBar>(progress, new { bar = Make.Add<tk2dSprite>(progress) }),
            countDisplay = Make.Text("Count", panel),
            expiryDisplay = Make.Add<ExpiryCountdown>(expiry, new { textDisplay = Make.Text("Time", expiry) }),
            rewards = RewardBox(panel),
        });
        Make.Object("CloseQuest", panel);
        Scenes.Wiring["CloseQuest"] = "QuestPanel/Exit";
        return panel;
    }

    /// <summary>The claim panel of a finished quest: its reward and the claim button.</summary>
    public static GameObject QuestClaim()
    {
        var panel = Make.Prefab("QuestClaim");
        Clips(panel, "QuestClaimOL_Entrance", "QuestClaimOL_Exit");
        Make.Text("Title", panel, "Quest complete!");
        Make.Add<QuestClaimOverlay>(panel, new { display = RewardBox(panel) });
        Make.Add<DestroyOLOnTransitionOut>(panel);
        Make.Object("Claim", panel);
        Scenes.Wiring["Claim"] = "QuestClaim/ClaimButtonPressed";
        return panel;
    }

    private static RewardsDisplay RewardBox(GameObject panel)
    {
        var rewards = Make.Object("Reward", panel);
        return Make.Add<RewardsDisplay>(rewards, new { icon = Make.Add<tk2dSprite>(rewards), count = Make.Text("RewardCount", rewards) });
    }

    /// <summary>An Animation holding blank clips of half a second with the given names.</summary>
    public static Animation Clips(GameObject go, params string[] clips)
    {
        var anim = Make.Add<Animation>(go);
        foreach (var c in clips) anim.AddClip(new AnimationClip { length = 0.5f }, c);
        return anim;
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

// The PickABug scene, the daily bug bonus: under the transition overlay, the mini-game's overlay
// with its ribbon, the prompt, the bugs that fly to their formation points with the rewards they
// may hold, the reward pop-up and the reward overlay; the reward processor applies what a
// squished bug gives.
using Assets.Scripts.Common;
using Assets.Scripts.PickABug;
using Assets.Scripts.Rewards;
using Assets.Scripts.SoundEffects;
using Assets.Scripts.UI.Overlays;
using Assets.Scripts.UI.PickABug;
using UnityEngine;

public static class PickABugScene
{
    public static readonly RewardDistribution[] BugRewards =
    {
        MainMenuQuests.Prize(RewardType.Coins, 50, 40),
        MainMenuQuests.Prize(RewardType.Coins, 100, 25),
        MainMenuQuests.Prize(RewardType.Bomb, 3, 15),
        MainMenuQuests.Prize(RewardType.Life, 1, 12),
        MainMenuQuests.Prize(RewardType.Portal, 1, 8),
    };

    public static void Build()
    {
        Make.Add<MiniGameSoundEffects>(Make.Object("MiniGameSoundEffects"), new
        {
            buttonClick = Make.Clip("ButtonClick", 0.2f),
            panelIntroOutro = Make.Clip("PanelEffect", 0.4f),
            rewardClip = Make.Clip("RewardChime", 0.6f),
        });
        Make.Add<RewardProcessor>(Make.Object("RewardProcessor"));

        var popup = Make.Prefab("RewardPopup");
        Make.Add<RewardPopup>(popup, new { icon = Make.Add<tk2dSprite>(Make.Object("Icon", popup)), count = Make.Text("Count", popup) });
        Make.Add<RewardPopupListener>(Make.Object("RewardPopupListener"), new { prefab = popup.GetComponent<RewardPopup>() });

        var root = Make.Object("PickABug");
        var transition = Make.Object("Transition", root);
        MainMenuQuests.Clips(transition, "Transition_OL_Entrance", "Transition_OL_Exit");
        Make.Add<TransitionManager>(transition);
        var loading = Make.Object("Loading", root);
        Make.Text("Text", loading, "Loading...");

        var main = Make.Prefab("PickABugOverlay");
        MainMenuQuests.Clips(main, "PickABug_OL_Entrance", "PickABug_OL_Exit");
        Make.Add<PickABugOverlay>(main);
        var ribbon = Make.Object("Ribbon", main);
        Make.Text("Title", ribbon, "Daily Bug Bonus");
        Make.Add<RibbonListener>(ribbon, new { anim = MainMenuQuests.Clips(ribbon, "Ribbon_RollOut") });

        var prompt = Make.Prefab("Prompt");
        MainMenuQuests.Clips(prompt, "PlayerPrompt_OL_Entrance", "PlayerPrompt_OL_Exit");
        Make.Add<PlayerPromptOverlay>(prompt);
        Make.Text("Text", prompt, "Squish a bug for a prize!");

        var reward = Make.Prefab("Reward");
        MainMenuQuests.Clips(reward, "Reward_OL_Entrance", "Reward_OL_Exit");
        Make.Add<RewardOverlay>(reward, new { icon = Make.Add<tk2dSprite>(Make.Object("Icon", reward)), count = Make.Text("Message", reward) });
        Make.Object("Collect", reward);
        Scenes.Wiring["Collect"] = "Reward/Dismiss";

        var bugs = Make.Object("Bugs", root);
        var points = new Transform[3];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Make.Object("Point" + (i + 1), bugs).transform;
            points[i].localPosition = new Vector3(-3f + 3f * i, 1f, 0f);
        }
        var controller = Make.Add<BugController>(Make.Object("BugController", root), new
        {
            bugPrefabs = new[] { Bug("Ladybug"), Bug("Beetle"), Bug("Firefly") },
            bugContainer = bugs,
            formationPoints = points,
            rewards = BugRewards,
        });

        Make.Add<PickABugChoreographer>(root, new
        {
            transitionOverlay = transition,
            mainOverlayPrefab = main.GetComponent<OverlayBase>(),
            playerPromptPrefab = prompt.GetComponent<OverlayBase>(),
            bugController = controller,
            rewardOverlayPrefab = reward.GetComponent<OverlayBase>(),
            loadingOverlay = loading,
        });
    }

    private static SquishableBug Bug(string name)
    {
        var bug = Make.Prefab(name);
        Make.Add<BoxCollider>(bug);
        Make.Add<FlyToPoint>(bug);
        return Make.Add<SquishableBug>(bug, new { sprite = Make.Add<tk2dSprite>(bug, new { spriteName = name }) });
    }
}

// The menu area's overlays that the results of a run place (the PLAY scene's builder calls these):
// the rate prompt and its coin reward, and the sharing manager with its screenshot panel.
using Assets.Scripts.UI;
using Assets.Scripts.UI.Overlays;
using UnityEngine;

public static class MenuRating
{
    /// <summary>The rating reward: Accept takes the coins.</summary>
    public static OverlayInformation RatingReward()
    {
        var overlay = Make.Prefab("RatingRewardOverlay");
        MainMenuScene.Clip(overlay, "InGame_ConnectionFailed_OL_Entrance", 0.5f);
        MainMenuScene.Clip(overlay, "InGame_ConnectionFailed_OL_Exit", 0.5f);
        var accept = Make.Add<BoxCollider>(Make.Object("AcceptReward", overlay));
        Make.Add<ColliderEnableListener>(overlay, new { targetType = OverlayType.Reward, colliderList = new Collider[] { accept } });
        var reward = Make.Add<RatingRewardOverlay>(overlay, new { coinCountDisplay = Make.Text("RewardText", overlay) });
        Make.Add<ReturnOLOnTransitionOut>(overlay);
        Scenes.Wiring["AcceptReward"] = "RatingRewardOverlay/OnAcceptPressed";
        return new OverlayInformation { OverlayPrefab = reward };
    }

    /// <summary>The sharing manager on the UI camera, with the panel that shows the screenshot (its second child).
    /// Screenshot captures the screen; the results' share button shares it.</summary>
    public static SharingManager Sharing(GameObject uiCamera)
    {
        var panel = Make.Prefab("ScreenshotPanel");
        Make.Object("Frame", panel);
        Make.Add<ScreenshotDisplay>(Make.Object("Picture", panel));
        Make.Add<MeshRenderer>(panel.transform.GetChild(1).gameObject);
        var manager = Make.Add<SharingManager>(Make.Object("SharingManager", uiCamera), new { uiCamera, referenceCamera = uiCamera.GetComponent<Camera>() ?? Make.Add<Camera>(uiCamera), screenshotPrefab = panel, imageWidth = 64, imageHeight = 96 });
        Make.Object("Screenshot", manager.gameObject);
        Scenes.Wiring["Screenshot"] = "SharingManager/TakeScreenshot";
        return manager;
    }
}

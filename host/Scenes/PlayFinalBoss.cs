// The overlay of the final boss's defeat in the PLAY scene: ReturnOverlay, pooled by its
// controller and summoned when King Goo dies, swinging until it plays out.
using Assets.Scripts.UI.Overlays;
using UnityEngine;

public static class PlayFinalBoss
{
    public static void Build(GameObject ui)
    {
        var solved = Make.Object("ReturnOverlay", null, false);
        Make.Add<Animation>(solved, new { playAutomatically = false }).clips = new[]
        {
            PlayBosses.Clip("SoveFinalBossIn", 1f), PlayBosses.Clip("SoveFinalBossOut", 1f), PlayBosses.Clip("SoveFinalBossSwingAnimation", 1f),
        };
        var overlay = Make.Add<ReturnOverlay>(solved);
        Make.Add<ReturnOLOnTransitionOut>(solved);
        Make.Add<ReturnOverlayController>(Make.Object("ReturnOverlayController", ui), new { uiContainer = ui, returnOverlay = new OverlayInformation { OverlayPrefab = overlay } });
    }
}

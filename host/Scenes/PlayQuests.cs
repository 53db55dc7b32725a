// The PLAY scene's part of the daily quests: the quest manager, which counts the run's quest
// tokens, and the portal button offered after the zone banner to a player holding portals.
using Assets.Scripts.UI;
using Assets.Scripts.UI.Overlays;
using Assets.Scripts.UI.Quests;
using UnityEngine;

public static class PlayQuests
{
    public static void Build()
    {
        Make.Add<QuestManager>(Make.Object("QuestManager"), new { questDistributions = MainMenuQuests.Quests, rewardDistributions = MainMenuQuests.Rewards });

        var portal = Make.Object("PortalOverlay", null, false);
        MainMenuQuests.Clips(portal, "Portal_OL_Entrance", "Portal_OL_Exit");
        var use = Make.Object("UsePortal", portal);
        Make.Add<ColliderEnableListener>(portal, new { targetType = OverlayType.Portal, colliderList = new Collider[] { Make.Add<BoxCollider>(use) } });
        Make.Add<PortalOverlay>(portal, new { display = Make.Text("PortalCount", portal) });
        Scenes.Wiring["UsePortal"] = "PortalOverlay/UsePortal";

        var controller = Make.Object("PortalButtonController");
        Make.Add<PortalButtonController>(controller, new { uiContainer = controller, portalButton = new OverlayInformation { OverlayPrefab = portal.GetComponent<OverlayBase>() } });
    }
}

// J6: a run reaching the zone's boss distance meets the boss; its death leads into the next zone.
using System.Collections.Generic;
using Assets.InGame.Scripts.States;
using Assets.Scripts.UI.Overlays;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using UnityEngine;
using Xunit;

public class BossesTests
{
    private static List<Message> Listen()
    {
        var seen = new List<Message>();
        foreach (var t in new[] { Message.MessageType.NpcEvent, Message.MessageType.SystemEvent, Message.MessageType.PlayerEvent })
            MessageBus.Instance.AddReceiver(t, m => seen.Add(m));
        return seen;
    }

    [Fact]
    public void RunMeetsTheZoneBossAndItsDeathLeadsIntoTheNextZone()
    {
        var phone = Support.NewPhone("PLAY");
        var seen = Listen();
        float warning = 0f;
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m =>
        {
            if (m is TransitionInDoneMessage && (m as TransitionInDoneMessage).Type == OverlayType.BossComic)
                warning = GameObject.Find("BossWarning").GetComponent<tk2dSprite>().color.a;
        });
        while (!(GameManager.Instance.CurrentState is BossState)) phone.Wait(1f);
        Assert.Contains(seen, m => m is BossFightStartMessage);
        phone.Wait(8f);
        Assert.Contains(seen, m => m is ShowBossComicMessage);
        Assert.True(warning > 0.9f);
        var boss = Object.FindObjectOfType<BossJetpackGeneral>();
        Assert.True(boss.IsAlive);
        Assert.Contains(seen, m => m is BossSpawnSuccessMessage);
        for (int i = 0; i < 600 && boss.IsAlive; i++)
        {
            var player = GarnoLin.Infinity.InGame.Player.PlayerController.Instance.transform.position;
            float dx = GarnoLin.Infinity.InGame.Path.PathController.Instance.GetCenterLinePos(player).x - player.x;
            phone.Execute("steer " + Mathf.Clamp(dx, -1f, 1f).ToString(System.Globalization.CultureInfo.InvariantCulture));
            phone.Wait(0.1f);
            if (boss.IsActive && boss.CurrHealth > 2f) boss.CurrHealth = 2f;  // shot down before it shoots the hero down
        }
        Assert.Contains(seen, m => m is BossDeathMessage);
        Assert.False(boss.IsAlive);
        phone.Wait(3f);
        Assert.NotNull(GameObject.Find("VictoryBanner(Clone)"));
        phone.Wait(4f);
        Assert.Contains(seen, m => m is PlayerGrowMessage);
        Assert.Contains(seen, m => m is TransitionToLightSpeedMessage);
        Assert.Equal(ZoneName.Bedroom, GameManager.Instance.CurrentZone.Id);
        Assert.IsType<ZoneTransitionState>(GameManager.Instance.CurrentState);
    }
}

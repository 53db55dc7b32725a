// The False Queen, King Goo and the Soldier Ant boss: each one's own attack cycle, phase changes
// and death, each boss put in front of the hero by the SpawnBossMessage the boss comic sends.
using System.Collections.Generic;
using System.Linq;
using Assets.InGame.Enemies;
using Assets.Scripts.Game;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Player;
using UnityEngine;
using Xunit;

public class BossesQueenGooAntTests
{
    private static Phone phone;
    private static readonly List<Message> seen = new List<Message>();

    /// <summary>A run in the first zone, then the given boss template spawned before the hero.</summary>
    private static T Spawn<T>(System.Func<Zone[], GameObject> boss) where T : EnemyBase
    {
        phone = Support.NewPhone("PLAY");
        phone.Wait(1f);
        seen.Clear();
        foreach (var t in new[] { Message.MessageType.NpcEvent, Message.MessageType.SystemEvent })
            MessageBus.Instance.AddReceiver(t, m => seen.Add(m));
        MessageBus.Instance.PublishMessage(new SpawnBossMessage(boss(GameManager.Instance.zones)));
        return Object.FindObjectOfType<T>();
    }

    private static GameObject ZoneBoss(Zone[] zones, ZoneName id) { return zones.First(z => z.Id == id).boss; }

    /// <summary>Waits up to seconds in short steps, keeping the hero shielded, recording each new clip of the animators.</summary>
    private static void Watch(float seconds, List<string> clips, System.Func<bool> until = null, params tk2dSpriteAnimator[] animators)
    {
        for (float t = 0f; t < seconds && (until == null || !until()); t += 0.05f)
        {
            PlayerController.Instance.ActivateShield();
            phone.Wait(0.05f);
            foreach (var a in animators)
                if (a.gameObject.activeInHierarchy && a.Playing && a.CurrentClip != null && (clips.Count == 0 || clips[clips.Count - 1] != a.CurrentClip.name)) clips.Add(a.CurrentClip.name);
        }
    }

    private static bool EnemyShots() { return Object.FindObjectsOfType<Bullet>().Any(b => b.bulletOwner == Bullet.BulletOwner.Enemy && b.gameObject.activeInHierarchy); }

    private static void Shoot(Component target, float damage)
    {
        var go = new GameObject("Shot");
        go.layer = LayerMask.NameToLayer("Projectile");
        var c = go.AddComponent<CircleCollider2D>();
        var b = go.AddComponent<Bullet>();
        Make.Set(b, "damage", damage);
        b.bulletOwner = Bullet.BulletOwner.Player;
        target.SendMessage("OnTriggerEnter2D", c);
    }

    /// <summary>Hands the boss back as the zone transition after its death does, and sees its controller back in the pool.</summary>
    private static void AssertControllerPooled(EnemyBase boss)
    {
        var controller = boss.Owner;
        MessageBus.Instance.PublishMessage(new EnterZoneTransitionMessage(ZoneName.Bedroom));
        phone.Wait(0.1f);
        Assert.False(controller.gameObject.activeSelf);
        Assert.Equal("CachedGameObjects", controller.transform.parent.name);
        Assert.False(boss.gameObject.activeSelf);
    }

    [Fact]
    public void FalseQueenSummonsHerSoldierBeesThenClearsThemAndSendsWorkerBees()
    {
        var queen = Spawn<BossFalseQueenAi>(z => ZoneBoss(z, ZoneName.Garden));
        var clips = new List<string>();
        var animator = queen.GetComponent<tk2dSpriteAnimator>();
        bool shots = false;
        Watch(12f, clips, () => (shots |= EnemyShots()) && clips.LastOrDefault() == "loopLaugh" && clips.Contains("loopSummon"), animator);
        Assert.True(shots);
        Assert.Equal(new[] { "loopLaugh", "summonTransition", "loopSummon", "loopLaugh" }, clips);
        Assert.Contains(Object.FindObjectsOfType<FalseQueenSoldierBeeAi>(), b => b.FirstRow && b.GetComponent<tk2dSpriteAnimator>().CurrentClip.name == "loopShoot");

        float health = queen.CurrHealth;
        Shoot(queen, 1f);
        Assert.Equal(health - 1f, queen.CurrHealth);
        Watch(10f, clips, () => clips.Last() == "loopPoint" && Object.FindObjectsOfType<FalseQueenWorkerBee>().Any(), animator);
        Assert.Equal(new[] { "clearSoldiersTransition", "loopClearSoldiers", "pointTransition", "loopPoint" }, clips.Skip(4));
        Assert.DoesNotContain(Object.FindObjectsOfType<FalseQueenSoldierBeeAi>(), b => b.EnemySetActive);
        Watch(8f, clips, () => clips.Last() == "loopLaugh", animator);
        Assert.Equal("loopLaugh", clips.Last());

        queen.CurrHealth = 1f;
        Shoot(queen, 1f);
        Assert.Single(seen.OfType<BossDeathMessage>());
        Assert.False(queen.IsAlive);
        Assert.Equal("death", animator.CurrentClip.name);
        phone.Wait(3f);
        Assert.Empty(Object.FindObjectsOfType<FalseQueenSoldierBeeAi>());
        AssertControllerPooled(queen);
    }
}

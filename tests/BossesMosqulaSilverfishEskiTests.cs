// J6 for Count Mosqula, the Silverfish and the Eski mouse: each zone's boss spawns, is hurt only by
// the player's bullets and explosions, dies and goes back to its pool, and fights with its own cycle.
using System;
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

public class BossCycles
{
    /// <summary>
    /// Publishes SpawnBossMessage with the boss template of the zone whose Id matches, then returns
    /// the one living SoldierAntBossEntity; Single fails the test if none or several are alive, so
    /// each zone boss AI must be that type or derive from it.
    /// </summary>
    private static EnemyBase Spawn(ZoneName zone, out Phone phone)
    {
        phone = Support.NewPhone("PLAY");
        phone.Wait(1f);
        MessageBus.Instance.PublishMessage(new SpawnBossMessage(GameManager.Instance.zones.First(z => z.Id == zone).boss));
        return UnityEngine.Object.FindObjectsOfType<SoldierAntBossEntity>().Single(b => b.IsAlive);
    }

    /// <summary>Plays up to seconds with the hero shielded, noting each new clip of the animators, until done says so.</summary>
    private static List<string> Watch(Phone phone, float seconds, Func<bool> done, params tk2dSpriteAnimator[] animators)
    {
        var clips = new List<string>();
        // The done check runs before each 0.1 s step; a clip is noted only when it differs from
        // the last one noted from any animator, so grow, grow, loopLaugh, grow gives grow,
        // loopLaugh, grow.
        for (float t = 0f; t < seconds && !done(); t += 0.1f)
        {
            PlayerController.Instance.ActivateShield();
            phone.Wait(0.1f);
            foreach (var a in animators)
                if (a.gameObject.activeInHierarchy && a.Playing && a.CurrentClip != null && (clips.Count == 0 || clips[clips.Count - 1] != a.CurrentClip.name)) clips.Add(a.CurrentClip.name);
        }
        return clips;
    }

    /// <summary>
    /// A weapon counts as having fired once its lastShotTime field, read by name through Make.Get,
    /// is above zero.
    /// </summary>
    private static bool Fired(WeaponSystem gun) { return Make.Get<float>(gun, "lastShotTime") > 0f; }

    /// <summary>Clips starting with the names, in this order, among the clips seen.</summary>
    private static void InOrder(List<string> clips, params string[] names)
    {
        int at = 0;
        foreach (var n in names)
        {
            // Each search starts at the previous match's index, not after it, and matches by
            // prefix, so loopLaugh is also met by loopLaughWing; names grow, fire on [grow,
            // loopLaugh, fire] match at 0 and 2.
            at = clips.FindIndex(at, c => c.StartsWith(n));
            Assert.True(at >= 0, n + " missing after its forerunner in " + string.Join(",", clips));
        }
    }

    private static Collider2D Hit(string layer, Action<GameObject> setUp)
    {
        // Builds a collider on the named layer that setUp fits out as a bullet or explosion; the
        // tests hand it to the boss's OnTriggerEnter2D as if it had touched the boss.
        var go = new GameObject("Hit");
        go.layer = LayerMask.NameToLayer(layer);
        var c = go.AddComponent<CircleCollider2D>();
        setUp(go);
        return c;
    }

    private static Collider2D Shot(Bullet.BulletOwner owner)
    {
        // Each shot deals 5 damage, written by Make into the bullet's damage field.
        return Hit("Projectile", go => { var b = go.AddComponent<Bullet>(); Make.Set(b, "damage", 5f); b.bulletOwner = owner; });
    }

    [Theory]
    [InlineData(ZoneName.Bedroom, typeof(CountMosqulaAi))]
    [InlineData(ZoneName.Bathroom, typeof(BossSilverfishAi))]
    [InlineData(ZoneName.Kitchen, typeof(EskiMouseAi))]
    public void ZoneBossIsHurtOnlyByPlayerBulletsAndExplosionsAndDiesBackToItsPool(ZoneName zone, Type ai)
    {
        var boss = Spawn(zone, out var phone);
        Assert.IsType(ai, boss);
        var controller = boss.Owner;
        Assert.True(controller.IsBoss);
        var seen = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, m => seen.Add(m));
        phone.Wait(2f);
        float health = boss.CurrHealth;
        // An enemy-owned bullet must leave health unchanged, a player bullet takes 5, and the Bomb
        // explosion initialized with 3 takes 3 more, hence health − 8.
        boss.SendMessage("OnTriggerEnter2D", Shot(Bullet.BulletOwner.Enemy));
        Assert.Equal(health, boss.CurrHealth);
        boss.SendMessage("OnTriggerEnter2D", Shot(Bullet.BulletOwner.Player));
        Assert.Equal(health - 5f, boss.CurrHealth);
        var blast = Hit("Explosion", go => go.AddComponent<Explosion>().Initialize(3f, 1f, Explosion.Source.Bomb));
        boss.SendMessage("OnTriggerEnter2D", blast);
        Assert.Equal(health - 8f, boss.CurrHealth);

        // With health set to 1 the same blast kills the boss, and exactly one BossDeathMessage
        // must be recorded.
        boss.CurrHealth = 1f;
        boss.SendMessage("OnTriggerEnter2D", blast);
        Assert.Single(seen.OfType<BossDeathMessage>());
        Assert.False(boss.IsAlive);
        phone.Wait(3f);
        // Entering another zone hands the dead boss back: afterwards its controller's
        // NpcDisposeMessage must be recorded, and the boss and controller must both be inactive
        // under CachedGameObjects.
        MessageBus.Instance.PublishMessage(new EnterZoneTransitionMessage(ZoneName.Bathroom));
        Assert.Contains(seen, m => m is NpcDisposeMessage && (m as NpcDisposeMessage).Entity == controller.gameObject);
        foreach (var pooled in new Component[] { boss, controller })
        {
            Assert.False(pooled.gameObject.activeSelf);
            Assert.Equal("CachedGameObjects", pooled.transform.parent.name);
        }
    }

    [Fact]
    public void CountMosqulaGrowsLaughsShootsThenSweepsHisWingsAndLetsHisMosquitoesLoose()
    {
        var boss = (CountMosqulaAi)Spawn(ZoneName.Bedroom, out var phone);
        bool aimedBeforeWings = false;
        int mosquitoes = 0;
        // The callback only samples state and always returns false, so the watch runs the full 16
        // s over both animators.
        var clips = Watch(phone, 16f, () =>
        {
            // Marks the aimed shot: while AnimatorOne's object is shown, the middle weapon has
            // fired but the left wing weapon has not yet.
            if (boss.AnimatorOne.gameObject.activeSelf && Fired(boss.MiddleWeapon) && !Fired(boss.LeftWeaponSystem.WeaponSystemObject)) aimedBeforeWings = true;
            // Keeps the peak number of mosquito move states running at once; exactly 5 is
            // expected.
            mosquitoes = Math.Max(mosquitoes, UnityEngine.Object.FindObjectsOfType<MosqulaMosquitoMoveState>().Count(m => m.IsRunning));
            return false;
        }, boss.AnimatorOne, boss.AnimatorTwo);
        InOrder(clips, "grow", "loopLaugh", "fire", "loopLaugh", "leftWing", "rightWing", "bothWing", "loopLaughWing", "closeWings", "fire");
        Assert.True(aimedBeforeWings);
        Assert.True(Fired(boss.RightWeaponSystem.WeaponSystemObject));
        Assert.Equal(5, mosquitoes);
    }

    [Fact]
    public void SilverfishSurfacesShootsBigBulletsThenDivesAndRaisesTentacles()
    {
        var boss = (BossSilverfishAi)Spawn(ZoneName.Bathroom, out var phone);
        var collider = boss.GetComponent<Collider2D>();
        bool hurtUnderWater = false, bigBulletBurst = false, tentacleShot = false;
        var clips = Watch(phone, 14f, () =>
        {
            // Fails the test if the collider is ever enabled while the clip is loopUnderWater, so
            // the submerged boss must be unhittable.
            if (collider.enabled && boss.Animator.CurrentClip.name == "loopUnderWater") hurtUnderWater = true;
            bigBulletBurst |= UnityEngine.Object.FindObjectsOfType<SilverfishBigBullet>().Any(b => Fired(b.GetComponentInChildren<WeaponSystem>()));
            tentacleShot |= UnityEngine.Object.FindObjectsOfType<BossSilverfishTentacle>().Any(b => Fired(b.GetComponentInChildren<WeaponSystem>()));
            return false;
        }, boss.Animator);
        InOrder(clips, "loopUnderWater", "outWater", "loopOutWater", "inWater", "loopUnderWater", "outWater");
        Assert.False(hurtUnderWater);
        Assert.True(bigBulletBurst);
        Assert.True(tentacleShot);
    }

    [Fact]
    public void EskiMouseTalksWalksAndFiresSideToSideThenJumpsDroppingHazards()
    {
        var boss = (EskiMouseAi)Spawn(ZoneName.Kitchen, out var phone);
        var animator = boss.GetComponent<tk2dSpriteAnimator>();
        var guns = boss.GetComponentInChildren<EskiGunControl>();
        // Stops once the boss plays jump and the EnemyManager has an active child with no
        // EnemyController, counted here as a dropped hazard.
        var clips = Watch(phone, 14f, () => animator.CurrentClip.name == "jump" &&
            EnemyManager.Instance.transform.Cast<Transform>().Any(t => t.gameObject.activeSelf && t.GetComponent<EnemyController>() == null), animator);
        InOrder(clips, "loopTalk", "loopWalk", "loopFireWalk", "loopWalk", "loopFireWalk", "loopWalk", "jump");
        Assert.True(Fired(guns.LeftGun.WeaponSystemObject) && Fired(guns.RightGun.WeaponSystemObject));
        Assert.DoesNotContain(guns.MiddleGun, g => Fired(g));
    }
}

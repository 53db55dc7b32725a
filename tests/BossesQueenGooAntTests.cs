// The False Queen, King Goo and the Soldier Ant boss: each one's own attack cycle, phase changes
// and death, each boss put in front of the hero by the SpawnBossMessage the boss comic sends.
using System.Collections.Generic;
using System.Linq;
using Assets.InGame.Enemies;
using Assets.Scripts.Game;
using Assets.Utilities.MessageBus;
using Assets.Scripts.UI.Overlays;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Player;
using UnityEngine;
using Xunit;

public class BossesQueenGooAntTests
{
    /// <summary>
    /// Static, so shared by every test here; Spawn replaces the phone and clears seen, and xUnit
    /// runs one class's tests one at a time.
    /// </summary>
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

    /// <summary>Waits up to seconds in short steps, keeping the hero shielded and his gun quiet (only the test's shots hurt the boss), recording each new clip of the animators.</summary>
    private static void Watch(float seconds, List<string> clips, System.Func<bool> until = null, params tk2dSpriteAnimator[] animators)
    {
        // Steps 0.05 s at a time; with until null the watch runs the full time. A clip is added
        // only when it differs from the last one added, so repeats of one clip in a row count
        // once.
        for (float t = 0f; t < seconds && (until == null || !until()); t += 0.05f)
        {
            PlayerController.Instance.ActivateShield();
            PlayerController.Instance.StopShooting();
            phone.Wait(0.05f);
            foreach (var a in animators)
                if (a.gameObject.activeInHierarchy && a.Playing && a.CurrentClip != null && (clips.Count == 0 || clips[clips.Count - 1] != a.CurrentClip.name)) clips.Add(a.CurrentClip.name);
        }
    }

    /// <summary>
    /// True while any active bullet owned by the enemy side exists, whoever fired it.
    /// </summary>
    private static bool EnemyShots() { return Object.FindObjectsOfType<Bullet>().Any(b => b.bulletOwner == Bullet.BulletOwner.Enemy && b.gameObject.activeInHierarchy); }

    /// <summary>
    /// Builds a player-owned bullet on the Projectile layer with the given damage and hands its
    /// collider to the target's OnTriggerEnter2D, as a hit would.
    /// </summary>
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
        // shots |= EnemyShots() comes first so it is sampled every step and latches once any enemy
        // bullet is seen; the watch stops at the first loopLaugh after loopSummon, and exactly
        // these four clips must have played.
        Watch(12f, clips, () => (shots |= EnemyShots()) && clips.LastOrDefault() == "loopLaugh" && clips.Contains("loopSummon"), animator);
        Assert.True(shots);
        Assert.Equal(new[] { "loopLaugh", "summonTransition", "loopSummon", "loopLaugh" }, clips);
        Assert.Contains(Object.FindObjectsOfType<FalseQueenSoldierBeeAi>(), b => b.FirstRow && b.GetComponent<tk2dSpriteAnimator>().CurrentClip.name == "loopShoot");

        float health = queen.CurrHealth;
        Shoot(queen, 1f);
        Assert.Equal(health - 1f, queen.CurrHealth);
        // After one point of player damage the clips following the first four must be the
        // clear-soldiers and point stages, watched until a worker bee exists.
        Watch(10f, clips, () => clips.Last() == "loopPoint" && Object.FindObjectsOfType<FalseQueenWorkerBee>().Any(), animator);
        Assert.Equal(new[] { "clearSoldiersTransition", "loopClearSoldiers", "pointTransition", "loopPoint" }, clips.Skip(4));
        Assert.DoesNotContain(Object.FindObjectsOfType<FalseQueenSoldierBeeAi>(), b => b.EnemySetActive);
        Watch(8f, clips, () => clips.Last() == "loopLaugh", animator);
        Assert.Equal("loopLaugh", clips.Last());

        // At 1 health a 1-damage shot kills her: one BossDeathMessage, IsAlive false and the death
        // clip at once, then after 3 s her own NpcDisposeMessage and no soldier bees left.
        queen.CurrHealth = 1f;
        Shoot(queen, 1f);
        Assert.Single(seen.OfType<BossDeathMessage>());
        Assert.False(queen.IsAlive);
        Assert.Equal("death", animator.CurrentClip.name);
        phone.Wait(3f);
        Assert.Contains(seen, m => m is NpcDisposeMessage && (m as NpcDisposeMessage).Entity == queen.gameObject);
        Assert.Empty(Object.FindObjectsOfType<FalseQueenSoldierBeeAi>());
        AssertControllerPooled(queen);
    }

    [Fact]
    public void KingGooGrowsFliersThenFiresHisSideGunsThenRisesForHisMiddleGunsByHealth()
    {
        var goo = Spawn<KingGoo>(z => ZoneBoss(z, ZoneName.Garage));
        var clips = new List<string>();
        // Fliers are the FireFly and Wasp enemies under King Goo's parent; the lambda re-queries
        // the scene on each call.
        var fliers = new System.Func<EnemyBase[]>(() => Object.FindObjectsOfType<EnemyBase>().Where(e => e is FireFlyAi || e is WaspAi).Where(e => e.transform.parent == goo.transform.parent).ToArray());
        // Waits until three fliers exist and all have grown to localScale.x of at least 1, with
        // only the phase-one head and hand clips played meanwhile.
        Watch(8f, clips, () => fliers().Length == 3 && fliers().All(e => e.transform.localScale.x >= 1f), goo.P1HeadAnimator, goo.P1LeftHandAnimator);
        Assert.Equal(new[] { "loopBodyIdle", "loopHandPoint" }, clips.Distinct());
        Assert.Equal(3, fliers().Length);
        Assert.False(goo.P2HeadAnimator.gameObject.activeSelf);

        float health = goo.CurrHealth;
        var enemyShot = new GameObject("EnemyShot") { layer = LayerMask.NameToLayer("Projectile") };
        var shot = enemyShot.AddComponent<CircleCollider2D>();
        enemyShot.AddComponent<Bullet>().bulletOwner = Bullet.BulletOwner.Enemy;
        goo.SendMessage("OnTriggerEnter2D", shot);
        Assert.Equal(health, goo.CurrHealth);

        var guns = goo.GetComponentInChildren<KingGooGunControl>();
        // Just over a third of the health read above: at 100 this deals 34.5, leaving 65.5, after
        // which both side guns, enemy bullets and loopP2Attack are expected, with the phase-one
        // hand and the fliers gone.
        Shoot(goo, health * 0.34f + 0.5f);
        Watch(5f, clips, () => guns.LeftGun.IsRunning && guns.RightGun.IsRunning && EnemyShots(), goo.P2HeadAnimator);
        Assert.True(guns.LeftGun.IsRunning && guns.RightGun.IsRunning && EnemyShots());
        Assert.Equal("loopP2Attack", clips.Last());
        Assert.False(goo.P1LeftHandAnimator.gameObject.activeSelf);
        Assert.DoesNotContain(fliers(), e => e.gameObject.activeSelf);

        // A further 0.33 of that same health: at 100 the total dealt is 67.5, leaving 32.5, and
        // the phase-one head must return on loopP3Attack with the phase-two head hidden.
        Shoot(goo, health * 0.33f);
        Watch(8f, clips, () => goo.P1HeadAnimator.gameObject.activeSelf && goo.P1HeadAnimator.CurrentClip.name == "loopP3Attack", goo.P1HeadAnimator);
        Assert.Equal("loopP3Attack", clips.Last());
        Assert.False(goo.P2HeadAnimator.gameObject.activeSelf || guns.LeftGun.IsRunning);
        // No animators are passed, so this watch records nothing and only waits for either middle
        // gun to start.
        Watch(5f, clips, () => guns.MiddleRotationGun.IsRunning || guns.MiddleGun[0].autoFire);
        Assert.True(guns.MiddleRotationGun.IsRunning || guns.MiddleGun[0].autoFire);

        // IsAlive is false at once, but the BossDeathMessage is waited for up to 10 s and must
        // come once, with the final-boss overlay messages.
        Shoot(goo, goo.CurrHealth);
        Assert.False(goo.IsAlive);
        Watch(10f, clips, () => seen.OfType<BossDeathMessage>().Any());
        Assert.Contains(seen, m => m is ShowFinalBossDieOverlayMessage);
        Assert.Contains(seen, m => m is TransitionInDoneMessage && (m as TransitionInDoneMessage).Type == OverlayType.SolveFinalBoss);
        Assert.Single(seen.OfType<BossDeathMessage>());
        AssertControllerPooled(goo);
    }

    [Fact]
    public void SoldierAntBossWalksAndFiresVolleysUntilAnExplosionKillsIt()
    {
        // The ant comes from PlayBossesB.SoldierAnt, so the zones argument is ignored.
        var ant = Spawn<SoldierAntBossEntity>(z => PlayBossesB.SoldierAnt());
        var gun = ant.GetComponent<WeaponSystem>();
        var clips = new List<string>();
        int volleys = 0;
        bool shooting = false;
        // Counts volleys as off-to-on changes in EnemyShots: samples false, true, true, false,
        // true give 2; the watch stops at the second while the ant is active.
        Watch(6f, clips, () =>
        {
            bool now = EnemyShots();
            if (now && !shooting) volleys++;
            shooting = now;
            return volleys >= 2 && ant.IsActive;
        }, ant.GetComponent<tk2dSpriteAnimator>());
        Assert.True(volleys >= 2 && ant.IsActive && gun.enabled);
        Assert.Equal(new[] { "loopMove" }, clips);
        Assert.True(Mathf.Abs(ant.transform.position.y - PlayerController.Instance.transform.position.y - 7f) < 1.5f);  // its controller follows the hero, lagging behind its spring

        // An explosion whose damage equals the ant's current health kills it in one hit, which
        // must also disable its gun.
        var blast = new GameObject("Blast") { layer = LayerMask.NameToLayer("Explosion") };
        var collider = blast.AddComponent<CircleCollider2D>();
        blast.AddComponent<Explosion>().Initialize(ant.CurrHealth, 1f, Explosion.Source.Bomb);
        ant.SendMessage("OnTriggerEnter2D", collider);
        Assert.Single(seen.OfType<BossDeathMessage>());
        Assert.False(ant.IsAlive || gun.enabled);
        phone.Wait(3f);
        Assert.Contains(seen, m => m is NpcDisposeMessage && (m as NpcDisposeMessage).Entity == ant.gameObject);
        AssertControllerPooled(ant);
    }
    [Fact]
    public void FalseQueenWorkerBeesTurnBeforeTheyStingAndHerNextBeePhaseHoldsUntilASoldierBeeFalls()
    {
        var queen = Spawn<BossFalseQueenAi>(z => ZoneBoss(z, ZoneName.Garden));
        var clips = new List<string>();
        var animator = queen.GetComponent<tk2dSpriteAnimator>();
        Watch(12f, clips, () => clips.LastOrDefault() == "loopLaugh" && clips.Contains("loopSummon"), animator);
        Shoot(queen, 1f);
        // The lambda assigns bee as it checks, so afterwards bee holds the first worker bee found,
        // or null if none came within 10 s.
        FalseQueenWorkerBee bee = null;
        Watch(10f, clips, () => (bee = Object.FindObjectsOfType<FalseQueenWorkerBee>().FirstOrDefault()) != null, animator);
        var beeClips = new List<string>();
        Watch(4f, beeClips, () => beeClips.Contains("shoot"), bee.GetComponent<tk2dSpriteAnimator>());
        Assert.Equal(new[] { "loopFly", "transition", "shoot" }, beeClips);

        // Cleared so the second summon cycle is matched alone; leading loopPoint clips left from
        // the worker-bee stage are skipped in the compare.
        clips.Clear();
        Watch(20f, clips, () => clips.Contains("loopSummon") && clips.Last() == "loopLaugh", animator);
        Assert.Equal(new[] { "loopLaugh", "summonTransition", "loopSummon", "loopLaugh" }, clips.SkipWhile(c => c == "loopPoint"));
        // In this cycle a hit alone must leave her laughing for 2 s; only after a living front-row
        // soldier bee is killed does the next hit bring clearSoldiersTransition.
        Shoot(queen, 1f);
        Watch(2f, clips, null, animator);
        Assert.Equal("loopLaugh", clips.Last());
        var soldier = Object.FindObjectsOfType<FalseQueenSoldierBeeAi>().First(b => b.FirstRow && b.IsAlive);
        Shoot(soldier, soldier.CurrHealth);
        Shoot(queen, 1f);
        Watch(2f, clips, () => clips.Last() == "clearSoldiersTransition", animator);
        Assert.Equal("clearSoldiersTransition", clips.Last());
    }
}

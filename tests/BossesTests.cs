// J6: a run reaching the zone's boss distance meets the boss; its death leads into the next zone.
using System.Collections.Generic;
using System.Linq;
using Assets.InGame.Scripts.States;
using Assets.Scripts.UI.Overlays;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using UnityEngine;
using Xunit;

public class BossesTests
{
    /// <summary>
    /// Registers one receiver per message type (NPC, system and player events), all appending to
    /// the same list. A test can then use Assert.Contains to check that a given message kind was
    /// published at any point after this call.
    /// </summary>
    private static List<Message> Listen()
    {
        var seen = new List<Message>();
        foreach (var t in new[] { Message.MessageType.NpcEvent, Message.MessageType.SystemEvent, Message.MessageType.PlayerEvent })
            MessageBus.Instance.AddReceiver(t, m => seen.Add(m));
        return seen;
    }

    /// <summary>Steers the hero towards the middle of the path.</summary>
    private static void Steer(Phone phone)
    {
        var player = GarnoLin.Infinity.InGame.Player.PlayerController.Instance.transform.position;
        // The horizontal offset from the hero to the path's center line at the hero's current
        // position. For example, a center at x = 2.5 and the hero at x = 1 gives dx = 1.5, which
        // is clamped to 1 on the next line.
        float dx = GarnoLin.Infinity.InGame.Path.PathController.Instance.GetCenterLinePos(player).x - player.x;
        // Invariant culture keeps the decimal point a dot whatever the machine's locale, so the
        // command reads "steer -0.5" and not "steer -0,5".
        phone.Execute("steer " + Mathf.Clamp(dx, -1f, 1f).ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    [Fact]
    public void RunMeetsTheZoneBossAndItsDeathLeadsIntoTheNextZone()
    {
        var phone = Support.NewPhone("PLAY");
        var seen = Listen();
        // Holds the alpha of the BossWarning sprite at the moment the boss-comic overlay finishes
        // transitioning in. It stays 0 if that message never arrives, which makes the check
        // further down fail.
        float warning = 0f;
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m =>
        {
            // Only the BossComic overlay's transition counts; every other TransitionInDoneMessage
            // is ignored.
            if (m is TransitionInDoneMessage && (m as TransitionInDoneMessage).Type == OverlayType.BossComic)
                warning = GameObject.Find("BossWarning").GetComponent<tk2dSprite>().color.a;
        });
        // Allows at most 240 half-second waits, i.e. 120 seconds of game time, and stops as soon
        // as the game manager enters BossState.
        for (int i = 0; i < 240 && !(GameManager.Instance.CurrentState is BossState); i++)
        {
            // The shield is switched on again every step so that the hero is still alive when the
            // boss distance is reached.
            GarnoLin.Infinity.InGame.Player.PlayerController.Instance.ActivateShield();
            phone.Wait(0.5f);
        }
        // Fails here if all 240 steps ran out without the boss state starting.
        Assert.IsType<BossState>(GameManager.Instance.CurrentState);
        Assert.Contains(seen, m => m is BossFightStartMessage);
        // Eight seconds for the boss comic to show and the boss to spawn before the later checks.
        phone.Wait(8f);
        Assert.Contains(seen, m => m is ShowBossComicMessage);
        // A value above 0.9 means the warning sprite was almost fully opaque when the comic
        // finished coming in.
        Assert.True(warning > 0.9f);
        var boss = Object.FindObjectOfType<BossJetpackGeneral>();
        Assert.True(boss.IsAlive);
        Assert.Contains(seen, m => m is BossSpawnSuccessMessage);
        // Allows at most 600 steps of 0.1 seconds, i.e. 60 seconds, ending early once the boss
        // dies.
        for (int i = 0; i < 600 && boss.IsAlive; i++)
        {
            Steer(phone);
            phone.Wait(0.1f);
            if (boss.IsActive && boss.CurrHealth > 2f) boss.CurrHealth = 2f;  // shot down before it shoots the hero down
        }
        Assert.Contains(seen, m => m is BossDeathMessage);
        Assert.False(boss.IsAlive);
        phone.Wait(3f);
        // Unity names an instantiated prefab copy with a "(Clone)" suffix, so this finds the
        // banner spawned after the boss's death.
        Assert.NotNull(GameObject.Find("VictoryBanner(Clone)"));
        phone.Wait(4f);
        Assert.Contains(seen, m => m is PlayerGrowMessage);
        Assert.Contains(seen, m => m is TransitionToLightSpeedMessage);
        // After the first zone's boss the current zone has already switched to Bedroom, while the
        // game manager is still in the transition state.
        Assert.Equal(ZoneName.Bedroom, GameManager.Instance.CurrentZone.Id);
        Assert.IsType<ZoneTransitionState>(GameManager.Instance.CurrentState);
        phone.Wait(15f);
        Assert.IsType<GamePlayState>(GameManager.Instance.CurrentState);
    }
}

public class BossRules
{
    /// <summary>
    /// Starts a PLAY run, waits one second, then publishes a SpawnBossMessage for the current
    /// zone's boss. The boss is looked up right after publishing, so the test relies on the spawn
    /// happening inside the publish call. The phone is handed back so the caller can keep advancing
    /// time.
    /// </summary>
    private static BossJetpackGeneral SpawnBoss(out Phone phone)
    {
        phone = Support.NewPhone("PLAY");
        phone.Wait(1f);
        MessageBus.Instance.PublishMessage(new SpawnBossMessage(GameManager.Instance.CurrentZone.boss));
        return Object.FindObjectOfType<BossJetpackGeneral>();
    }

    /// <summary>
    /// Builds a bare object on the named layer with a circle collider, then lets setUp add the
    /// component under test. The collider is returned so a test can pass it straight to the boss's
    /// OnTriggerEnter2D, with no physics step in between.
    /// </summary>
    private static Collider2D Hit(string layer, System.Action<GameObject> setUp)
    {
        var go = new GameObject("Hit");
        go.layer = LayerMask.NameToLayer(layer);
        var c = go.AddComponent<CircleCollider2D>();
        setUp(go);
        return c;
    }

    [Fact]
    public void BossIsHurtOnlyByPlayerBulletsAndExplosions()
    {
        var boss = SpawnBoss(out var phone);
        // Starting health, H. With 5-damage bullets and a 3-damage bomb the expected values are H,
        // then H − 5, then H − 8.
        float health = boss.CurrHealth;
        var enemyShot = Hit("Projectile", go => { var b = go.AddComponent<Assets.Scripts.Game.Bullet>(); Make.Set(b, "damage", 5f); b.bulletOwner = Assets.Scripts.Game.Bullet.BulletOwner.Enemy; });
        // An enemy-owned bullet must leave the boss's health unchanged.
        boss.SendMessage("OnTriggerEnter2D", enemyShot);
        Assert.Equal(health, boss.CurrHealth);
        var playerShot = Hit("Projectile", go => { var b = go.AddComponent<Assets.Scripts.Game.Bullet>(); Make.Set(b, "damage", 5f); b.bulletOwner = Assets.Scripts.Game.Bullet.BulletOwner.Player; });
        boss.SendMessage("OnTriggerEnter2D", playerShot);
        Assert.Equal(health - 5f, boss.CurrHealth);
        // A player bullet that hits is deactivated.
        Assert.False(playerShot.gameObject.activeSelf);
        var blast = Hit("Explosion", go => go.AddComponent<Assets.Scripts.Game.Explosion>().Initialize(3f, 1f, Assets.Scripts.Game.Explosion.Source.Bomb));
        // The explosion was initialised with 3 as its first argument; the following assert expects
        // exactly 3 more damage.
        boss.SendMessage("OnTriggerEnter2D", blast);
        Assert.Equal(health - 8f, boss.CurrHealth);
        boss.CurrHealth = 1f;
        // The receiver is added only now, so the earlier hits cannot put messages in this list.
        var seen = new System.Collections.Generic.List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, m => seen.Add(m));
        // The same blast collider is reused. With health at 1 it must kill the boss and publish
        // exactly one BossDeathMessage.
        boss.SendMessage("OnTriggerEnter2D", blast);
        Assert.Single(seen.OfType<BossDeathMessage>());
        Assert.False(boss.IsAlive);
    }

    [Fact]
    public void JetpackGeneralShootsBurstsThenChargesSpinsAndRecharges()
    {
        var boss = SpawnBoss(out var phone);
        var clips = new System.Collections.Generic.List<string>();
        var animator = boss.GetComponent<tk2dSpriteAnimator>();
        // 400 samples, 0.05 seconds apart, cover 20 seconds of the fight.
        for (int i = 0; i < 400; i++)
        {
            phone.Wait(0.05f);
            // A clip name is appended only when it differs from the last one recorded. Repeated
            // frames of one clip collapse into one entry, but a clip that comes back later is
            // appended again.
            if (animator.CurrentClip != null && (clips.Count == 0 || clips[clips.Count - 1] != animator.CurrentClip.name)) clips.Add(animator.CurrentClip.name);
        }
        var cycle = new[] { "loopMove", "rightShoot", "leftShoot", "loopChargeUp", "loopRotate" };
        // Where keeps the order of the cycle array, so this only proves that all five clips
        // appeared at least once. The order is checked by the IndexOf asserts below.
        Assert.Equal(cycle, cycle.Where(clips.Contains).ToArray());
        Assert.True(clips.IndexOf("loopChargeUp") < clips.IndexOf("loopRotate"));
        // Recharge may not be reached within the 20 seconds. If it was, its first appearance must
        // come after the first spin.
        Assert.True(!clips.Contains("loopRecharge") || clips.IndexOf("loopRotate") < clips.IndexOf("loopRecharge"));
    }
    [Fact]
    public void JetpackGeneralMovesAndSpinFiresFasterOnALaterLevelCycle()
    {
        var phone = Support.NewPhone("PLAY");
        phone.Wait(1f);
        // Two calls move the game to a later level cycle before the boss is spawned.
        GameManager.Instance.IncreaseLevelCycle();
        GameManager.Instance.IncreaseLevelCycle();
        MessageBus.Instance.PublishMessage(new SpawnBossMessage(GameManager.Instance.CurrentZone.boss));
        var boss = Object.FindObjectOfType<BossJetpackGeneral>();
        var speeds = new System.Collections.Generic.List<float>();
        var shots = new System.Collections.Generic.List<float>();
        float x = boss.transform.position.x;
        // Steps one frame at a time, at most 1500 frames, until the boss's private jetpackState
        // reports RechargeState, i.e. through one move-and-spin round.
        for (int i = 0; i < 1500 && Make.Get<object>(boss, "jetpackState").ToString() != "RechargeState"; i++)
        {
            GarnoLin.Infinity.InGame.Player.PlayerController.Instance.ActivateShield();
            phone.Frame();
            string state = Make.Get<object>(boss, "jetpackState").ToString();
            // The speed in each moving frame is the horizontal distance moved divided by that
            // frame's deltaTime. For example, 0.04 units in 1/60 second gives 2.4.
            if (state == "MovingState") speeds.Add(Mathf.Abs(boss.transform.position.x - x) / Time.deltaTime);
            float shot = Make.Get<float>(boss.WeaponLeft, "lastShotTime");
            // Each distinct value of the left weapon's lastShotTime seen during the spin counts as
            // one shot fired.
            if (state == "SpinState" && !shots.Contains(shot)) shots.Add(shot);
            x = boss.transform.position.x;
        }
        speeds.Sort();
        // After sorting, index Count/2 is the median (index 3 of 7 entries), so a few odd frames
        // at state changes cannot move the checked speed.
        Assert.InRange(speeds[speeds.Count / 2], 2.35f, 2.45f);
        Assert.InRange(shots.Count, 30, 36);
    }
}

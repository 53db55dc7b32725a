// J5: the enemies of a run, through the host's PLAY scene; the rules they rest on (damage and death
// by health, the pools, the formation's attack order, the flea's hops, the ant's detours).
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;
using Xunit;

public class EnemiesTests
{
    /// <summary>A run whose zones spawn nothing, the scene's enemy templates by kind, the NPC messages seen.</summary>
    private static Dictionary<string, GameObject> QuietRun(out Phone phone, List<Message> messages, bool shooting = true)
    {
        phone = Support.NewPhone("PLAY");
        // Maps each template in zone 0's NPC list by its name minus "Controller", e.g.
        // "MosquitoController" becomes "Mosquito". ToDictionary throws if two names collide. The
        // templates are read before the next line empties the lists.
        var kinds = GameManager.Instance.zones[0].npcs.ToDictionary(n => n.npc.name.Replace("Controller", ""), n => n.npc);
        // Empties every zone's NPC list so that the run spawns no enemies of its own.
        foreach (var zone in GameManager.Instance.zones) zone.npcs = new EnemyManager.NpcInfo[0];
        MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, messages.Add);
        phone.Wait(3f);
        // With shooting off, only the bullets a test fires itself can hit the enemies.
        if (!shooting) PlayerController.Instance.StopShooting();
        return kinds;
    }

    /// <summary>Spawns a kind's controller ahead of the player as the EnemyManager does.</summary>
    private static GameObject Spawn(GameObject template, Vector3 offset)
    {
        // Registers the template with GameObjectManager, with 4 and 1 as arguments, so that Get
        // below can hand out an instance by the template's name.
        GameObjectManager.Instance.Register(template, 4, 1);
        // The instance is placed under the enemy manager's transform.
        var go = GameObjectManager.Instance.Get(template.name, EnemyManager.Instance.transform);
        var pos = PlayerController.Instance.transform.position + offset;
        go.transform.position = pos;
        go.GetComponent<DynamicObjectBase>().Initiate();
        // Initiate is called first, then the Spawn message is sent with the same world position
        // that was set on the transform.
        go.SendMessage("Spawn", pos);
        return go;
    }

    private static void Shoot(EnemyBase target, Bullet.BulletOwner owner)
    {
        // Takes a Normal1 bullet from the bullet pool and places it on the target so that its
        // collider overlaps the target. The owner passed to Fire decides whether the hit counts.
        var bullet = BulletPoolManager.instance.GetUsableBullet(WeaponSystem.BulletOption.Normal1);
        bullet.transform.position = target.transform.position;
        bullet.SetActive(true);
        bullet.GetComponent<Bullet>().Fire(Vector3.up, 0f, owner);
    }

    [Fact]
    public void PlayersBulletsKillAMosquitoForItsPointsWithADeathMessageAndItGoesBackToItsPool()
    {
        var messages = new List<Message>();
        var kinds = QuietRun(out var phone, messages);
        var controller = Spawn(kinds["Mosquito"], Vector3.up * 8f);
        // Index 1 of the EnemyBase components under the controller is the member that the death
        // message must name.
        var middle = controller.GetComponentsInChildren<EnemyBase>()[1];
        int scoreAtDeath = -1, scoreBefore = 0;
        // Records the score only at the first death message. scoreBefore, set just before each
        // frame, is then the score from before the killing frame, so the difference is the kill's
        // points.
        MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, m => { if (m is NpcDeathMessage && scoreAtDeath < 0) scoreAtDeath = GameManager.Instance.CurrentScore; });
        for (int i = 0; i < 300 && scoreAtDeath < 0; i++)
        {
            scoreBefore = GameManager.Instance.CurrentScore;
            phone.Frame();
        }
        var death = messages.OfType<NpcDeathMessage>().First();
        Assert.Same(middle, death.Npc);
        Assert.True(death.WorthPoints);
        // A mosquito is worth 10 points.
        Assert.Equal(10, scoreAtDeath - scoreBefore);
        Assert.Equal(1, GameManager.Instance.BugsKilled);
        phone.Wait(1f);
        Assert.False(middle.gameObject.activeSelf);
        // A pooled object goes back under CachedGameObjects and is deactivated.
        Assert.Equal("CachedGameObjects", middle.transform.parent.name);
        Assert.Contains(messages, m => m is NpcDisposeMessage d && d.Entity == middle.gameObject);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("Moth", 3)]
    [InlineData("Wasp", 3)]
    [InlineData("Flea", 2)]
    public void AnEnemyTakesPlayerBulletDamageAndFlashesUntilItsHealthIsGoneThenDiesForPoints(string kind, int shots)
    {
        var messages = new List<Message>();
        var kinds = QuietRun(out var phone, messages, shooting: false);
        var enemy = Spawn(kinds[kind], new Vector3(6f, 8f, 0f)).GetComponentInChildren<EnemyBase>();
        phone.Wait(0.1f);
        // An enemy-owned bullet does no damage, so the health still equals the parameter: 3 for
        // the moth and wasp, 2 for the flea.
        Shoot(enemy, Bullet.BulletOwner.Enemy);
        phone.Frame();
        Assert.Equal(shots, enemy.CurrHealth);
        // shots − 1 player bullets take the health down to 1. For a moth, two bullets take it from
        // 3 to 1.
        for (int i = 1; i < shots; i++)
        {
            Shoot(enemy, Bullet.BulletOwner.Player);
            phone.Frame();
        }
        Assert.Equal(1f, enemy.CurrHealth);
        Assert.True(enemy.IsAlive);
        phone.Frame();
        // One frame after a hit, the sprite is tinted away from white.
        Assert.NotEqual(Color.white, enemy.GetComponent<tk2dSprite>().color);
        Assert.DoesNotContain(messages, m => m is NpcDeathMessage);
        Shoot(enemy, Bullet.BulletOwner.Player);
        phone.Frame();
        // The last bullet publishes exactly one death message, and it is worth points.
        Assert.True(messages.OfType<NpcDeathMessage>().Single().WorthPoints);
        phone.Wait(1f);
        Assert.False(enemy.IsAlive);
        Assert.Contains(messages, m => m is NpcDisposeMessage d && d.Entity == enemy.gameObject);
    }

    [Fact]
    public void AMosquitoFormationAttacksOneMemberAtATimeInOrderEveryAttackDelay()
    {
        var messages = new List<Message>();
        var kinds = QuietRun(out var phone, messages, shooting: false);
        var members = Spawn(kinds["Mosquito"], new Vector3(6f, 8f, 0f)).GetComponentsInChildren<MosquitoEntity>();
        // Time of each member's first attack, counted from start; 0 means it has not attacked yet.
        var attackedAt = new float[members.Length];
        float start = Time.time;
        for (int i = 0; i < 400; i++)
        {
            phone.Frame();
            for (int m = 0; m < members.Length; m++)
                if (attackedAt[m] == 0f && Make.Get<bool>(members[m], "attacking")) attackedAt[m] = Time.time - start;
        }
        Assert.True(attackedAt[0] > 0f && attackedAt[1] > 0f, string.Join(",", attackedAt) + " " + Time.time);
        // The third member either has not attacked within the 400 frames or attacked after the
        // second.
        Assert.True(attackedAt[2] == 0f || attackedAt[2] > attackedAt[1]);
        // The first two members' attacks are 2 seconds apart, within 0.05.
        Assert.InRange(attackedAt[1] - attackedAt[0], 1.95f, 2.05f);
    }

    [Fact]
    public void AFleaWaitsThenHopsTowardThePlayerLaughsAndHopsBackMirrored()
    {
        var messages = new List<Message>();
        var kinds = QuietRun(out var phone, messages, shooting: false);
        // Index 1 of the flea AI components under the controller; positions below are local to the
        // controller.
        var flea = Spawn(kinds["Flea"], new Vector3(4f, 8f, 0f)).GetComponentsInChildren<FleaEnemyAi>()[1];
        var animator = flea.GetComponent<tk2dSpriteAnimator>();
        var start = flea.transform.localPosition;
        phone.Wait(0.4f);
        // For the first 0.4 seconds the flea does not move.
        Assert.Equal(start, flea.transform.localPosition);
        phone.Wait(0.8f);
        var afterHop = flea.transform.localPosition;
        // By 1.2 seconds it has hopped 2 left and 1 down, and its laugh clip is playing.
        Assert.InRange(afterHop.x - start.x, -2.1f, -1.9f);
        Assert.InRange(afterHop.y - start.y, -1.1f, -0.9f);
        Assert.True(animator.IsPlaying("laugh"));
        phone.Wait(0.5f);
        // Half a second later it is still at the same spot.
        Assert.Equal(afterHop, flea.transform.localPosition);
        phone.Wait(1.5f);
        var back = flea.transform.localPosition;
        // The hop back mirrors the first one horizontally: 2 right, and again 1 down.
        Assert.InRange(back.x - afterHop.x, 1.9f, 2.1f);
        Assert.InRange(back.y - afterHop.y, -1.1f, -0.9f);
    }

    [Fact]
    public void AFleaTouchingAnArmedHeroTakesAWeaponLevelWithAPowerDownPopup()
    {
        var kinds = QuietRun(out var phone, new List<Message>(), shooting: false);
        var flea = Spawn(kinds["Flea"], new Vector3(4f, 8f, 0f)).GetComponentsInChildren<FleaEnemyAi>()[1];
        phone.Wait(0.4f);
        var player = PlayerController.Instance;
        // With the shield off and one weapon upgrade, the flea's touch has a level to take away.
        player.DeactivateShield();
        player.UpgradeWeapon();
        int level = player.CurrentUpgradeLevel;
        // The trigger handler is called directly with the player's collider, with no physics step
        // in between.
        flea.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        phone.Wait(0.1f);
        Assert.Equal(level - 1, player.CurrentUpgradeLevel);
        Assert.Contains("PopupText: \"Power Down!\"", phone.Show());
    }

    [Fact]
    public void AnAntMeetingAnObstacleDetoursToTheClearSideAndWalksOnDown()
    {
        var messages = new List<Message>();
        var kinds = QuietRun(out var phone, messages, shooting: false);
        // The ant line is spawned 6 units left of and 12 units above the player.
        var line = Spawn(kinds["Ant"], new Vector3(-6f, 12f, 0f));
        var obstacle = Make.Object("Obstacle");
        obstacle.layer = LayerMask.NameToLayer("Obstacle");
        // The obstacle is 3 wide and 1 tall, 2.5 below the line's position.
        obstacle.transform.position = line.transform.position + Vector3.down * 2.5f;
        Make.Add<BoxCollider2D>(obstacle, new { size = new Vector2(3f, 1f) });
        phone.Wait(1f);
        var ant = line.GetComponentInChildren<AntEntity>();
        float x = ant.transform.position.x;
        phone.Wait(2.5f);
        Assert.True(ant.IsAlive);
        // The detour moves the ant 2 units to the right (±0.1), and it ends up more than 1 below
        // the obstacle's center.
        Assert.InRange(ant.transform.position.x - x, 1.9f, 2.1f);
        Assert.True(ant.transform.position.y < obstacle.transform.position.y - 1f);
    }

    [Fact]
    public void ABeetleDivesAtThePlayerLosesItsShellToBulletsThenDiesForPointsAndItAndItsControllerGoBackToTheirPools()
    {
        var messages = new List<Message>();
        var kinds = QuietRun(out var phone, messages, shooting: false);
        // An extra 1.5 seconds passes before the beetle is spawned.
        phone.Wait(1.5f);
        var controller = Spawn(kinds["Beetle"], Vector3.up * 6f);
        var beetle = controller.GetComponentInChildren<BasicBeetleAi>();
        PlayerController.Instance.ActivateShield();
        float lowest = 0f;
        for (int i = 0; i < 250; i++)
        {
            phone.Frame();
            // Tracks the lowest local y over 250 frames. The dive must bottom out at about −5,
            // after which the beetle still has its head shell and right wing.
            lowest = Mathf.Min(lowest, beetle.transform.localPosition.y);
        }
        Assert.InRange(lowest, -5.1f, -4.9f);
        Assert.True(beetle.IsAlive && beetle.Head.activeSelf && beetle.RightWing.activeSelf);
        int scoreAtDeath = -1, scoreBefore = 0;
        MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, m => { if (m is NpcDeathMessage && scoreAtDeath < 0) scoreAtDeath = GameManager.Instance.CurrentScore; });
        // Fires up to 10 bullets, each followed by up to 30 frames, stopping at the first death
        // message. scoreBefore again holds the score before the killing frame.
        for (int shot = 1; shot <= 10 && scoreAtDeath < 0; shot++)
        {
            Shoot(beetle, Bullet.BulletOwner.Player);
            for (int i = 0; i < 30 && scoreAtDeath < 0; i++)
            {
                scoreBefore = GameManager.Instance.CurrentScore;
                phone.Frame();
            }
            // After two hits both wings are gone, but the beetle is still alive.
            if (shot == 2) Assert.True(beetle.IsAlive && !beetle.LeftWing.activeSelf && !beetle.RightWing.activeSelf);
        }
        Assert.Same(beetle, messages.OfType<NpcDeathMessage>().Single().Npc);
        // A beetle is worth 30 points.
        Assert.Equal(30, scoreAtDeath - scoreBefore);
        phone.Wait(1.5f);
        // After 1.5 seconds both the beetle and its controller are inactive. The beetle is back
        // under CachedGameObjects, and the controller has its own dispose message.
        Assert.False(beetle.gameObject.activeSelf || controller.activeSelf);
        Assert.Equal("CachedGameObjects", beetle.transform.parent.name);
        Assert.Contains(messages, m => m is NpcDisposeMessage d && d.Entity == controller);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("FireFly")]
    [InlineData("SoldierBee")]
    [InlineData("WorkerBee")]
    [InlineData("Wasp")]
    public void MembersLeftWhenOneWasKilledAheadOfTheActiveZoneAreAllWokenWhenTheirFormationEntersIt(string kind)
    {
        var messages = new List<Message>();
        var kinds = QuietRun(out var phone, messages, shooting: false);
        // The formation is spawned 40 units above the player.
        var controller = Spawn(kinds[kind], Vector3.up * 40f);
        var members = controller.GetComponentsInChildren<EnemyBase>();
        // Reads each member's EnemySetActive property through reflection.
        System.Func<EnemyBase, bool> awake = e => (bool)e.GetType().GetProperty("EnemySetActive").GetValue(e);
        // Fires at the first member until a death message appears, with at most 10 bullets.
        for (int i = 0; i < 10 && !messages.OfType<NpcDeathMessage>().Any(); i++)
        {
            Shoot(members[0], Bullet.BulletOwner.Player);
            phone.Frame();
        }
        phone.Wait(1f);
        // The killed member is inactive, and the second member is still not awake.
        Assert.False(members[0].gameObject.activeSelf || awake(members[1]));
        // Moving the controller to 8 above the player must wake every remaining member within 0.1
        // seconds.
        controller.transform.position = PlayerController.Instance.transform.position + Vector3.up * 8f;
        phone.Wait(0.1f);
        Assert.All(members.Skip(1), e => Assert.True(awake(e)));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("Pillbug")]
    [InlineData("Boatman")]
    [InlineData("Cockroach")]
    [InlineData("Flea")]
    public void AGroupLeavingTheActiveZoneWithLiveMembersGoesBackToItsPoolOnce(string kind)
    {
        var messages = new List<Message>();
        var kinds = QuietRun(out var phone, messages, shooting: false);
        var controller = Spawn(kinds[kind], Vector3.up * 8f);
        var members = controller.GetComponentsInChildren<EnemyBase>();
        phone.Wait(0.5f);
        // Moves the group 40 below the player while its members are alive.
        controller.transform.position = PlayerController.Instance.transform.position + Vector3.down * 40f;
        phone.Wait(0.1f);
        Assert.False(controller.activeSelf);
        // Exactly one dispose message for the controller, plus one for each member's object.
        Assert.Single(messages, m => m is NpcDisposeMessage d && d.Entity == controller);
        Assert.All(members, e => Assert.Contains(messages, m => m is NpcDisposeMessage d && d.Entity == e.gameObject));
    }

    [Fact]
    public void RobberFliesLeftOfAShiftedCenterLineDropAcrossItOnTheirFirstEntry()
    {
        var kinds = QuietRun(out var phone, new List<Message>(), shooting: false);
        foreach (var segment in Object.FindObjectsOfType<GarnoLin.Infinity.InGame.Path.PathSegment>())
            segment.transform.position += Vector3.right * 6f;
        var player = PlayerController.Instance.transform.position;
        // The x offset 3 − player.x puts the fly at world x = 3, whatever the player's x is.
        var fly = Spawn(kinds["RobberFly"], new Vector3(3f - player.x, 8f, 0f)).GetComponentInChildren<RobberFlyAi>();
        phone.Wait(0.1f);
        // The first drop goes down and to the right.
        Assert.Equal(new Vector3(1f, -1f, 0f), fly.FirstDropDirection);
    }

    [Fact]
    public void ABombPushesTheChasingBugFartherBelowThePlayer()
    {
        QuietRun(out var phone, new List<Message>(), shooting: false);
        // The chasing NPC is created as a child of the player, so its local y is measured from the
        // player.
        var chaser = Make.Add<ChasingNPC>(Make.Object("ChasingNPC", PlayerController.Instance.gameObject));
        phone.Wait(1f);
        float y = chaser.transform.localPosition.y;
        Assert.True(y < 0f);
        chaser.Bomb();
        // A bomb moves it exactly 2 units lower, compared to 3 decimal places.
        Assert.Equal(y - 2f, chaser.transform.localPosition.y, 3);
    }

    /// <summary>A collider of the layer at the position, as the path's obstacles and pits are.</summary>
    private static GameObject Block(string layer, Vector3 position, Vector2 size)
    {
        // A plain object with a box collider of the given size, on the layer of the same name.
        var go = Make.Object(layer);
        go.layer = LayerMask.NameToLayer(layer);
        go.transform.position = position;
        Make.Add<BoxCollider2D>(go, new { size = size });
        return go;
    }

    [Fact]
    public void AnAntMeetingAnObstacleWithWallsCloseOnBothSidesKeepsWalkingStraightDown()
    {
        var kinds = QuietRun(out var phone, new List<Message>(), shooting: false);
        var line = Spawn(kinds["Ant"], new Vector3(-6f, 12f, 0f));
        var at = line.transform.position;
        Block("Obstacle", at + Vector3.down * 2.5f, new Vector2(3f, 1f));
        // Thin walls, 0.2 wide and 4 tall, stand 1.2 to each side of the line and 1 below it, next
        // to the 3-wide obstacle.
        Block("Obstacle", at + new Vector3(-1.2f, -1f, 0f), new Vector2(0.2f, 4f));
        Block("Obstacle", at + new Vector3(1.2f, -1f, 0f), new Vector2(0.2f, 4f));
        phone.Wait(0.5f);
        var ant = line.GetComponentInChildren<AntEntity>();
        float x = ant.transform.position.x;
        phone.Wait(3f);
        Assert.True(ant.IsAlive);
        // After 3 seconds the ant's x has changed by no more than 0.01.
        Assert.InRange(ant.transform.position.x - x, -0.01f, 0.01f);
    }

    [Fact]
    public void ABeetleWhoseHeadShellIsShotOffFiresNoMoreAfterItsNextDive()
    {
        var kinds = QuietRun(out var phone, new List<Message>(), shooting: false);
        phone.Wait(1.5f);
        var beetle = Spawn(kinds["Beetle"], Vector3.up * 6f).GetComponentInChildren<BasicBeetleAi>();
        var shooting = beetle.GetComponentInChildren<BeetleShootingState>();
        PlayerController.Instance.ActivateShield();
        phone.Wait(1f);
        // One second after spawning, the beetle's shooting state is running.
        Assert.True(shooting.IsRunning);
        // Fires up to three bullets, 0.1 seconds apart, stopping as soon as shooting stops.
        for (int shot = 0; shot < 3 && shooting.IsRunning; shot++)
        {
            Shoot(beetle, Bullet.BulletOwner.Player);
            phone.Wait(0.1f);
        }
        Assert.True(beetle.IsAlive && !shooting.IsRunning);
        // Seven more seconds take the beetle through its next dive. It must be back at local y ≈ 0
        // with shooting still off.
        phone.Wait(7f);
        Assert.True(beetle.IsAlive);
        Assert.InRange(beetle.transform.localPosition.y, -0.1f, 0.1f);
        Assert.False(shooting.IsRunning);
    }

    [Fact]
    public void ACockroachBumpingAnObstacleOnItsWayDownStopsDescendingAndOnlySwings()
    {
        var kinds = QuietRun(out var phone, new List<Message>(), shooting: false);
        var roach = Spawn(kinds["Cockroach"], new Vector3(0f, 8f, 0f)).GetComponentInChildren<CockroachAi>();
        float start = roach.transform.localPosition.y;
        // Steps frames, at most 100, until the cockroach is 0.3 below its start, so it is on its
        // way down.
        for (int i = 0; i < 100 && roach.transform.localPosition.y > start - 0.3f; i++) phone.Frame();
        // A flat obstacle, 1 wide and 0.2 tall, is placed 0.6 below it.
        Block("Obstacle", roach.transform.position + Vector3.down * 0.6f, new Vector2(1f, 0.2f));
        phone.Wait(0.2f);
        float y = roach.transform.localPosition.y;
        phone.Wait(1f);
        Assert.True(y > start - 1f);
        // Over the next second its local y changes by no more than 0.01, and it never got more
        // than 1 below its start.
        Assert.InRange(roach.transform.localPosition.y - y, -0.01f, 0.01f);
    }

    [Theory]
    [InlineData("Flea")]
    [InlineData("Pillbug")]
    public void ABugTakenBackFromItsPoolShrinksAwayInAPitAsSlowlyAsANewOne(string kind)
    {
        var kinds = QuietRun(out var phone, new List<Message>(), shooting: false);
        // Registers the bug template from the controller's Templates list with the pool, with the
        // same arguments that Spawn uses.
        GameObjectManager.Instance.Register(kinds[kind].GetComponent<Assets.InGame.Enemies.EnemyController>().Templates[0], 4, 1);
        AntEntity before = null;
        for (int round = 0; round < 2; round++)
        {
            var bug = Spawn(kinds[kind], new Vector3(4f, 8f, 0f)).GetComponentInChildren<AntEntity>();
            // In the second round the pool hands back the same bug object.
            Assert.True(round == 0 || bug == before);
            before = bug;
            phone.Wait(0.6f);
            // A pit the size of one unit is placed right under the bug.
            var pit = Block("Pitfall", bug.transform.position, Vector2.one);
            phone.Wait(0.5f);
            Assert.True(bug.gameObject.activeSelf);
            // Half a second in the pit leaves the bug still active and partly shrunk. This holds
            // in both rounds, so the reused bug shrinks no faster.
            Assert.InRange(bug.transform.localScale.x, 0.3f, 0.7f);
            Object.Destroy(pit);
            phone.Wait(1f);
            // One second after the pit is destroyed, the bug is inactive.
            Assert.False(bug.gameObject.activeSelf);
        }
    }

    [Theory]
    [InlineData(0.9f, 0f, 0)]
    [InlineData(3f, 0.5f, 10)]
    public void ASoldierAntWalksOnBetweenItsBarragesWhateverItsShotDelay(float shotDelay, float decreasePerCycle, int cycles)
    {
        var kinds = QuietRun(out var phone, new List<Message>(), shooting: false);
        var template = kinds["SoldierAnt"].GetComponent<Assets.InGame.Enemies.EnemyController>().Templates[0].GetComponent<SoldierAntEntity>();
        // The shot settings are changed on the template before spawning. The second case also runs
        // 10 level cycles with a per-cycle decrease of 0.5.
        template.ShotDelay = shotDelay;
        template.ShotDelayDecreaseInterval = decreasePerCycle;
        for (int i = 0; i < cycles; i++) GameManager.Instance.IncreaseLevelCycle();
        var line = Spawn(kinds["SoldierAnt"], new Vector3(-6f, 12f, 0f));
        phone.Wait(1f);
        var ant = line.GetComponentInChildren<SoldierAntEntity>();
        int walking = 0, alive = 0;
        // Counts at most 120 frames while the ant is alive, plus the frames in which its
        // currentMoveSpeed is positive.
        for (int i = 0; i < 120 && ant.IsAlive; i++, alive++)
        {
            phone.Frame();
            if (ant.currentMoveSpeed > 0f) walking++;
        }
        // The ant must live more than 60 frames and be walking in over a fifth of them: with 120
        // frames, more than 24.
        Assert.True(alive > 60 && walking > alive / 5, walking + " of " + alive);
    }
}

// J4: a run through the host's PLAY scene; the rules the run rests on: state transitions, score
// per distance, speed and its cap, difficulty intervals, path hand-over, weapon cool-down and
// upgrade levels, hits and death, continue, pause and the two control types.
using System.Collections.Generic;
using System.Linq;
using Assets.InGame.Scripts;
using Assets.InGame.Scripts.States;
using Assets.Scripts.UI.Overlays;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using GarnoLin.Infinity.Utilities;
using GarnoLin.Infinity.Utilities.Controls;
using UnityEngine;
using Xunit;

public class RunTests
{
    /// <summary>
    /// All the given message types feed the same list, which holds only messages published after
    /// this call.
    /// </summary>
    private static List<Message> Listen(params Message.MessageType[] types)
    {
        var heard = new List<Message>();
        foreach (var t in types) MessageBus.Instance.AddReceiver(t, heard.Add);
        return heard;
    }

    private static int ActiveBullets()
    {
        // Counts only bullets whose object is active in the hierarchy.
        return Object.FindObjectsOfType<Assets.Scripts.Game.Bullet>().Count(b => b.gameObject.activeInHierarchy);
    }

    private static string Text(string name)
    {
        // Throws if no active object has that name, so it also checks that the label exists.
        return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
    }

    /// <summary>The PLAY scene past its entrance: the zone state is running.</summary>
    private static Phone InZone()
    {
        // Two seconds take the scene past its entrance, and the assertion makes every test that
        // starts here fail early if the run is not yet in play.
        var phone = Support.NewPhone("PLAY");
        phone.Wait(2f);
        Assert.IsType<GamePlayState>(GameManager.Instance.CurrentState);
        return phone;
    }

    [Fact]
    public void ARunEntersTheZoneScrollsShootsScoresAndSteers()
    {
        var phone = Support.NewPhone("PLAY");
        var heard = Listen(Message.MessageType.SystemEvent);
        var player = PlayerController.Instance;
        // Right after loading, the run is still in its entrance.
        Assert.IsType<NewGameEntranceState>(GameManager.Instance.CurrentState);
        phone.Wait(1f);
        Assert.Equal(0, ActiveBullets());
        // After one second nothing has been fired yet, and the player is still above y 3.
        Assert.True(player.transform.position.y > 3f);

        phone.Wait(1f);
        Assert.IsType<GamePlayState>(GameManager.Instance.CurrentState);
        // Entering play sends exactly one zone banner, for the first zone.
        var banner = heard.OfType<ShowZoneBannerMessage>().Single();
        Assert.Equal("Living Room", banner.ZoneName);
        Assert.Equal("Episode 1, Act 1", banner.Subtitle);
        Assert.Contains(heard, m => m is StateChangeMessage && (m as StateChangeMessage).Name == IGameState.Name.ZoneState);

        phone.Wait(3f);
        Assert.Contains(heard, m => m is TransitionInDoneMessage && (m as TransitionInDoneMessage).Type == OverlayType.ZoneBanner);
        Assert.Contains(heard, m => m is TransitionOutDoneMessage && (m as TransitionOutDoneMessage).Type == OverlayType.ZoneBanner);
        // Once the banner has moved in and out, bullets are being fired and distance and score
        // have grown.
        Assert.True(ActiveBullets() > 0);
        int score = int.Parse(Text("Score"));
        Assert.True(score > 0 && GameManager.Instance.DistanceTravelled > 10f);
        // Steering fully left for a second carries the player past x -3 while the score keeps
        // rising.
        phone.Execute("steer -1");
        phone.Wait(1f);
        phone.Execute("steer 0");
        Assert.True(player.transform.position.x < -3f);
        Assert.True(int.Parse(Text("Score")) > score);

        float firstStart = PathController.Instance.Segments[0].startPos.position.y;
        phone.Wait(6f);
        // Six seconds later the first segment starts further up, so the path has moved on to later
        // segments.
        Assert.True(PathController.Instance.Segments[0].startPos.position.y > firstStart);
        Assert.Empty(Engine.Errors);
    }

    private class Recorder : IGameState
    {
        private readonly string name;
        private readonly List<string> log;
        public Recorder(string name, List<string> log) { this.name = name; this.log = log; }
        public override void TransitionIn() { log.Add(name + " in"); }
        public override void TransitionOut() { log.Add(name + " out"); }
        /// <summary>
        /// Logs only the first update of each unbroken run of updates, so the log shows the order
        /// of events rather than the number of frames.
        /// </summary>
        public override void Update() { if (log.LastOrDefault() != name + " update") log.Add(name + " update"); }
    }

    [Fact]
    public void StateTransitionsRunOutBeforeInAndOnlyTheCurrentStateUpdatesWhileTheGameRuns()
    {
        var phone = InZone();
        var log = new List<string>();
        var game = GameManager.Instance;
        game.StateTransition(new Recorder("a", log));
        phone.Wait(0.1f);
        game.StateTransition(new Recorder("b", log));
        phone.Wait(0.1f);
        game.PlayerDeath(CauseOfDeath.Projectile);
        int count = log.Count;
        phone.Wait(0.1f);
        // The old state runs out before the new one runs in, and each state updates only while it
        // is current.
        Assert.Equal(new[] { "a in", "a update", "a out", "b in", "b update" }, log);
        // After the death no state is updated again, so the log stays as it was.
        Assert.Equal(count, log.Count);
        Assert.False(game.GameIsRunning);
    }

    [Fact]
    public void ScoreFollowsTheDistanceAndTheSpeedRisesToItsCap()
    {
        var phone = InZone();
        var game = GameManager.Instance;
        float distance = game.DistanceTravelled;
        int score = game.CurrentScore;
        phone.Wait(2f);
        float travelled = game.DistanceTravelled - distance;
        int scored = game.CurrentScore - score;
        // The score gained is at most the distance gained times scorePerUnitTravelled, rounded
        // down, and at most 100 less. With 20 units at 10 points a unit, for example, 100 to 200
        // points pass.
        Assert.InRange(scored, (int)(travelled * game.scorePerUnitTravelled) - 100, (int)(travelled * game.scorePerUnitTravelled));
        // The scroll speed has risen above its base and is passed on to the player.
        Assert.True(game.CurrentScrollSpeed > game.verticalMoveSpeed);
        Assert.Equal(game.CurrentScrollSpeed, PlayerController.Instance.VerticalMoveSpeed);

        game.CurrentScrollSpeed = 7.99f;
        phone.Wait(1f);
        // Starting at 7.99, one second of rising must end at exactly 8, the cap.
        Assert.Equal(8f, game.CurrentScrollSpeed);
    }

    [Fact]
    public void DifficultyIntervalsStayPreloadedAndRaiseTheLevelCycleOnlyWhileIncreasing()
    {
        var phone = Support.NewPhone("PLAY");
        var heard = Listen(Message.MessageType.SystemEvent);
        int raised = 0;
        var game = GameManager.Instance;
        game.OnDifficultyIncreased += () => raised++;
        phone.Wait(2f);
        var intervals = heard.OfType<DifficultyIntervalMessage>().ToList();
        Assert.Equal(DifficultyManager.Instance.NumberOfPreloadedIntervals, intervals.Count);
        // The intervals are preloaded one after another, each starting where the one before ends.
        Assert.Equal(intervals[0].IntervalEnd, intervals[1].IntervalStart);

        game.DistanceTravelled = intervals[0].IntervalEnd + 1f;
        game.UpdateDifficultyIntervals(false);
        // Passing an interval without the increasing flag does not raise the level cycle.
        Assert.Equal(0, game.CurrentLevelCycle);
        game.DistanceTravelled = intervals[1].IntervalEnd + 1f;
        game.UpdateDifficultyIntervals(true);
        Assert.Equal(1, game.CurrentLevelCycle);
        // Passing the second interval with the flag raises the cycle once, fires the event once,
        // sends one increment message and makes the new interval's enemies harder.
        Assert.Equal(1, raised);
        Assert.Single(heard.OfType<LevelCycleDifficultyIncrementedMessage>());
        var last = heard.OfType<DifficultyIntervalMessage>().Last();
        Assert.True(last.EnemyDifficulty > intervals[0].EnemyDifficulty);

        for (int i = 0; i < 20; i++)
        {
            // Each pass moves the distance just past the newest interval's end and updates twice
            // at the same distance.
            game.DistanceTravelled = heard.OfType<DifficultyIntervalMessage>().Last().IntervalEnd + 1f;
            game.UpdateDifficultyIntervals(true);
            game.UpdateDifficultyIntervals(true);
        }
        // After twenty more passes the level cycle is expected to stand at 10.
        Assert.Equal(10, game.CurrentLevelCycle);
    }

    [Fact]
    public void ThePathHandsOverToTheNextSegmentAtThePreviousEndAndFollowsItsCentreLine()
    {
        InZone();
        var path = PathController.Instance;
        var before = path.Segments.ToList();
        var end = before.Last().endPos.position;
        path.Return();
        Assert.True(!before[0].gameObject.activeSelf || path.Segments.Last() == before[0]);  // back in its pool, or laid again from it
        // Sequence equality means the two segments left from before are now the first two and
        // there are exactly three segments.
        Assert.Equal(before.Skip(1), path.Segments.Take(2));
        // The newly laid segment starts where the old last one ended.
        Assert.Equal(end, path.Segments.Last().startPos.position);

        var bend = path.Segments.First(s => s.endPos.position.x != s.startPos.position.x);
        var a = bend.startPos.position; var b = bend.endPos.position;
        var mid = path.GetCenterLinePos(new Vector3(5f, (a.y + b.y) / 2f, 1f));
        // On a bent segment, a point at mid-height maps to mid-x between start and end; the given
        // x of 5 is ignored and the z of 1 is kept.
        Assert.Equal((a.x + b.x) / 2f, mid.x, 3);
        Assert.Equal(1f, mid.z);
        // A height far past the path gives the last segment's end x.
        Assert.Equal(path.Segments.Last().endPos.position.x, path.GetCenterLinePos(new Vector3(0f, 1000f, 0f)).x, 3);
    }

    [Fact]
    public void TheWeaponFiresOnceACoolDownAndItsLevelsRiseFallAndTakeHits()
    {
        var phone = InZone();
        var player = PlayerController.Instance;
        var weapon = player.Weapon;
        player.StopShooting();
        // Shooting stops and a second passes before the bullets are counted.
        phone.Wait(1f);
        Assert.Equal(CharacterState.Instance.WeaponUpgradeLevel, player.CurrentUpgradeLevel);

        weapon.EquipWeaponConfiguration(3, 99);
        Assert.Equal(3, weapon.bulletCount);
        // A level of 99 is past the list of fire rates, and the last rate is used.
        Assert.Equal(weapon.fireRates.Last(), weapon.currentFireRate);
        int before = ActiveBullets();
        weapon.ShootWithCoolDown();
        weapon.ShootWithCoolDown();
        // Two calls with no time between them fire one volley of three bullets.
        Assert.Equal(before + 3, ActiveBullets());
        // After waiting the fire rate plus a small margin, the next call fires again.
        phone.Wait(weapon.currentFireRate + 0.02f);
        weapon.ShootWithCoolDown();
        Assert.Equal(before + 6, ActiveBullets());

        for (int i = 0; i < 10; i++) player.UpgradeWeapon();
        // Ten upgrades go no higher than MaxUpgradeLevel.
        Assert.Equal(weapon.MaxUpgradeLevel, player.CurrentUpgradeLevel);
        player.ActivateShield();
        player.TakeHit(CauseOfDeath.Projectile);
        // A hit with the shield on uses up the shield and leaves the weapon level alone.
        Assert.False(player.IsShieldOn);
        Assert.Equal(weapon.MaxUpgradeLevel, player.CurrentUpgradeLevel);
        player.TakeHit(CauseOfDeath.Projectile);
        Assert.Equal(weapon.MaxUpgradeLevel - 1, player.CurrentUpgradeLevel);
        // The next hit lowers the level by one, and the bullet count follows the upgrade table for
        // that level.
        Assert.Equal(weapon.upgradeLevels[weapon.MaxUpgradeLevel - 1].bulletCount, weapon.bulletCount);

        var heard = Listen(Message.MessageType.SystemEvent, Message.MessageType.PlayerEvent);
        while (player.CurrentUpgradeLevel > 0) player.DowngradeWeapon();
        // A hit at level 0 kills, announces the death and summons the continue overlay.
        player.TakeHit(CauseOfDeath.Projectile);
        Assert.False(player.IsAlive);
        Assert.Contains(heard, m => m is PlayerDiedMessage);
        Assert.Contains(heard, m => m is UpdateChoreographyMessage && (m as UpdateChoreographyMessage).Summon == OverlayType.Continue);
    }

    [Fact]
    public void APitfallKillsAtOnceAndAContinueResumesTheRun()
    {
        var phone = InZone();
        var player = PlayerController.Instance;
        var heard = Listen(Message.MessageType.SystemEvent);
        var pit = new GameObject("Pitfall") { layer = LayerMask.NameToLayer("Pitfall") };
        // A 2 × 2 box on the Pitfall layer is put on top of the player.
        pit.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        pit.transform.position = player.transform.position;
        phone.Wait(0.1f);
        Assert.False(player.IsAlive);
        Assert.Equal(CauseOfDeath.Pitfall, player.CauseOfDeath);
        Assert.False(GameManager.Instance.GameIsRunning);
        float y = player.transform.position.y;
        phone.Wait(1f);
        // After a pitfall death the game stops and the player stays put for a full second.
        Assert.Equal(y, player.transform.position.y);

        // Accepting the continue revives the player, restarts the game and moves the player on up.
        MessageBus.Instance.PublishMessage(new ContinueMessage(true));
        phone.Wait(0.5f);
        Assert.True(player.IsAlive && GameManager.Instance.GameIsRunning);
        Assert.Contains(heard, m => m is ContinueAfterDeathMessage);
        Assert.True(player.transform.position.y > y);
    }

    [Fact]
    public void ThePauseButtonStopsTheGameUntilThePauseEnds()
    {
        var phone = InZone();
        var heard = Listen(Message.MessageType.SystemEvent);
        phone.Execute("tap PauseButton");
        // The tap itself publishes the pause start.
        Assert.Contains(heard, m => m is PauseMessage && (m as PauseMessage).StartPause);
        float y = PlayerController.Instance.transform.position.y;
        phone.Wait(1f);
        Assert.Equal(0f, Time.timeScale);
        // While paused, time scale is 0 and the player does not move.
        Assert.Equal(y, PlayerController.Instance.transform.position.y);
        MessageBus.Instance.PublishMessage(new PauseMessage(false));
        phone.Wait(0.5f);
        Assert.True(PlayerController.Instance.transform.position.y > y);
    }

    [Fact]
    public void TapControlsSteerFullyToTheHeldSideAndTiltControlsByTheTiltPastADeadZone()
    {
        var phone = InZone();
        Assert.IsType<TouchControls>(PlayerController.Instance.inputControls);
        phone.Execute("steer 0.3");
        // With touch controls, any hold to one side steers fully that way: 0.3 gives 1.
        Assert.Equal(1f, PlayerController.Instance.inputControls.Direction);
        phone.Execute("steer 0");
        Assert.Equal(0f, PlayerController.Instance.inputControls.Direction);

        MessageBus.Instance.PublishMessage(new ControlTypeSettingMessage(false));
        Assert.IsType<GyroscopicControls>(PlayerController.Instance.inputControls);
        phone.Execute("steer 0.02");
        // With tilt controls, 0.02 falls inside the dead zone and gives 0.
        Assert.Equal(0f, PlayerController.Instance.inputControls.Direction);
        phone.Execute("steer 0.3");
        // A tilt of 0.3 gives 0.6, and -0.9 is held to -1.
        Assert.Equal(0.6f, PlayerController.Instance.inputControls.Direction, 3);
        phone.Execute("steer -0.9");
        Assert.Equal(-1f, PlayerController.Instance.inputControls.Direction);
    }

    [Fact]
    public void AGrownPlayerGoesThroughLightspeedIntoTheNextZone()
    {
        var phone = InZone();
        var heard = Listen(Message.MessageType.SystemEvent, Message.MessageType.PlayerEvent);
        var game = GameManager.Instance;
        MessageBus.Instance.PublishMessage(new PlayerGrowMessage());
        phone.Wait(2f);
        Assert.IsType<ZoneTransitionState>(game.CurrentState);
        Assert.Equal(ZoneName.Bedroom, game.CurrentZone.Id);
        Assert.Equal(1, game.ZonesPastCount);
        // Two seconds after growing, the run is in transition to the Bedroom zone, counts one zone
        // passed and has no enemies left under the enemy manager.
        Assert.Equal(0, Object.FindObjectOfType<GarnoLin.Infinity.InGame.Enemy.EnemyManager>().transform.childCount);
        Assert.Contains(heard, m => m is ShowZoneBannerMessage && (m as ShowZoneBannerMessage).IsLightSpeed);

        phone.Wait(6f);
        Assert.IsType<GamePlayState>(game.CurrentState);
        var types = heard.Select(m => m.GetType().Name).ToList();
        var order = new[] { "PlayerGrowCompleteMessage", "TransitionToLightSpeedMessage", "EndLightSpeedZoneMessage", "AllNpcsClearedMessage",
            "DisplayNextZoneBannerMessage", "PlayerShrinkCompleteMessage", "FinishLightSpeedTransitionOutMessage", "SetUpNewZoneMessage" };
        // Where keeps only the listed types and Distinct keeps each one's first appearance, so
        // each must have been heard, first appearing in this order.
        Assert.Equal(order, types.Where(order.Contains).Distinct());
        Assert.Contains(heard, m => m is ShowZoneBannerMessage && (m as ShowZoneBannerMessage).ZoneName == "Bedroom");
        Assert.StartsWith("Bedroom", PathController.Instance.Segments[0].name);
        // In the new zone the path is the Bedroom's and the player is back to normal size.
        Assert.Equal(Vector3.one, PlayerController.Instance.transform.localScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASoldierBeeTakenBackMidDescentStaysStillWhenReusedUntilItsFormationReleasesIt()
    {
        var phone = InZone();
        var template = GameManager.Instance.zones[0].npcs.Single(n => n.npc.name == "SoldierBeeController").npc;
        var manager = EnemyManager.Instance.transform;
        GameObjectManager.Instance.Register(template, 4, 1);
        var controller = GameObjectManager.Instance.Get(template.name, manager);
        // The bee is placed 40 units above the player and spawned by hand through the pool.
        controller.transform.position = PlayerController.Instance.transform.position + Vector3.up * 40f;
        controller.GetComponent<DynamicObjectBase>().Initiate();
        controller.SendMessage("Spawn", controller.transform.position);
        var bee = controller.GetComponentInChildren<SoldierBeeAi>();
        // Waiting time 0 and the active flag let the bee start descending at once.
        bee.WaitPlayerTime = 0f;
        bee.EnemySetActive = true;
        phone.Wait(0.5f);
        bee.Return();  // as when it leaves the screen on its way down
        bee.gameObject.SetActive(true);
        bee.Initiate();  // as the pool's next formation spawns it
        var held = bee.transform.localPosition;
        phone.Wait(1f);
        // Reused in this way, the bee must stay at its position for a whole second.
        Assert.Equal(held, bee.transform.localPosition);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASingleObstaclePathRunsAgainWhenTheObstacleIsEnabledAgain()
    {
        var phone = InZone();
        var gpe = Make.Object("Obstacle", null, false);
        var end = Make.Object("End", gpe);
        end.transform.position = new Vector3(0f, 1f, 0f);
        var rock = Make.Object("Rock", gpe);
        Make.Add<Assets.InGame.Scripts.GPE.SelfPathingObstacle>(gpe, new
        {
            PathNodes = new[] { Make.Object("Start", gpe).transform, end.transform }, Obstacle = rock,
            Behavior = Assets.InGame.Scripts.GPE.SelfPathingObstacle.MovementBehavior.Single, MoveSpeed = 2f,
        });
        gpe.SetActive(true);
        phone.Wait(1f);
        // Moving 2 units a second from Start to End at y 1, the rock is at End after one second.
        Assert.Equal(end.transform.position, rock.transform.position);

        gpe.SetActive(false);
        gpe.SetActive(true);
        phone.Wait(0.25f);
        // Re-enabling runs the path again from the start: 0.25 s at 2 units a second covers 0.5,
        // so y lies between 0.3 and 0.7.
        Assert.InRange(rock.transform.position.y, 0.3f, 0.7f);
        phone.Wait(1f);
        Assert.Equal(end.transform.position, rock.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SpecialBulletsComeFromTheirOwnPools()
    {
        InZone();
        var pools = BulletPoolManager.instance;
        var hero = pools.Alex;  // the scene gives every hero the same bullets
        hero.SpecialNormalBulletPrefab = Make.Prefab("SpecialBullet");
        hero.SpecialNormalBulletsToSpawn = 2;
        hero.SpecialSmallBulletPrefab = Make.Prefab("SpecialSmallBullet");
        hero.SpecialSmallBulletsToSpawn = 2;
        // Initialize is rerun after the two special prefabs and counts are set.
        hero.Initialize();
        // Each special option draws from its own pool, and the normal options still from theirs,
        // judged by the bullet names.
        Assert.StartsWith("SpecialBullet", pools.GetUsableBullet(WeaponSystem.BulletOption.SpecialNormal).name);
        Assert.StartsWith("SpecialSmallBullet", pools.GetUsableBullet(WeaponSystem.BulletOption.SpecialSmall).name);
        Assert.StartsWith("NormalBullet", pools.GetUsableBullet(WeaponSystem.BulletOption.Normal7).name);
        Assert.StartsWith("SmallBullet", pools.GetUsableBullet(WeaponSystem.BulletOption.Small7).name);
    }

    [Fact]
    public void TheCameraFollowsWithItsSmoothAttachSetInTheSceneAndKeepsItsTiltWhileTurning()
    {
        var phone = InZone();
        var follower = Make.Object("FollowingCamera", null, false);
        follower.transform.position = PlayerController.Instance.transform.position + new Vector3(5f, 3f, 0f);
        Make.Add<GarnoLin.Infinity.InGame.Ui.CameraScript>(follower, new
        {
            Attached = true, smoothAttach = true, HorizontalSpringStrength = 1f, HorizontalSpringLength = 0.5f,
            VerticalSpringStrength = 1f, VerticalSpringLength = 0.25f, cameraDepth = 10f,
        });
        // The follower starts 5 units right of and 3 above the player and is switched on only
        // after its fields are set.
        follower.SetActive(true);
        phone.Wait(4f);
        // After four seconds it is between 0.5 and 4 units right of the player, closer than it
        // started.
        Assert.InRange(follower.transform.position.x - PlayerController.Instance.transform.position.x, 0.5f, 4f);

        var cam = GameObject.Find("Main Camera").transform;
        cam.rotation = Quaternion.Euler(10f, 0f, 0f);
        phone.Execute("steer 1");
        phone.Wait(0.5f);
        phone.Execute("steer 0");
        // While turning right, the main camera keeps its 10-degree tilt and turns more than 5
        // degrees about y.
        Assert.Equal(10f, cam.eulerAngles.x, 2);
        Assert.True(cam.eulerAngles.y > 5f);
        Assert.Empty(Engine.Errors);
    }
}

// The False Queen, King Goo and the Soldier Ant boss of the PLAY scene, as inactive templates built
// with PlayBosses' helpers. The False Queen holds her soldier bees in two companies (front row
// armed, back row behind it) and instantiates her worker bees from their own template; King Goo
// holds his phase-one head and hands, his phase-two head, his guns and the factory that grows
// fireflies and wasps at its docks, which his controller registers beside him. Nothing in the
// game names the Soldier Ant boss for a zone (BossToken has no member for it), so its template is
// built on request and handed to no zone.
using System.Linq;
using Assets.InGame.Enemies;
using GarnoLin.Infinity.InGame.Enemy;
using UnityEngine;

/// <summary>
/// Every builder here assembles an inactive template from PlayBosses' helpers and returns the
/// object that the boss's controller sits on, not the boss body itself.
/// </summary>
public static class PlayBossesB
{
    /// <summary>The body parts every small flier of these bosses has: collider, sounds, sprite animation and flash.</summary>
    private static NPCSoundHelper Flier<TCollider>(GameObject go, tk2dSpriteAnimation library) where TCollider : Collider2D
    {
        // Puts the flier on the layer named "Enemy", so anything that filters collisions or
        // queries by layer treats it as an enemy.
        go.layer = LayerMask.NameToLayer("Enemy");
        // The collider is a trigger, so hits are reported as overlaps without the flier being
        // pushed by physics. Callers that need a size or radius set it afterwards on this same
        // collider.
        Make.Add<TCollider>(go).isTrigger = true;
        // The buzz loops but does not start on awake, so it plays only when something starts the
        // source. The clip name comes from the object's name: a soldier bee with id 10 gets
        // "SoldierBee10Buzz".
        var audio = Make.Add<AudioSource>(go, new { playOnAwake = false, clip = Make.Clip(go.name + "Buzz", 1f), loop = true });
        // The same AudioSource serves both as the helper's NPC source and as its only background
        // source.
        var sounds = Make.Add<NPCSoundHelper>(go, new
        {
            NPCAudioSource = audio, AudioClips = PlayBosses.Clips(go.name + "Sound", 1), DeathAudio = PlayBosses.Clips(go.name + "Death", 1),
            HitAudioClip = Make.Clip(go.name + "Hit", 0.1f), BackGroundAudioSource = new[] { audio },
        });
        Make.Add<tk2dSprite>(go);
        Make.Add<tk2dSpriteAnimator>(go, new { Library = library });
        Make.Add<FlashOnHit>(go, new { HitFlashDuration = 0.2f, HitTintColor = Color.red, DefaultTint = Color.white });
        // The sound helper is returned so the caller can pass it on to PlayBosses.Ai.
        return sounds;
    }

    // ---- The False Queen ----

    internal static GameObject FalseQueen()
    {
        // Clip ids follow the order of these names: 0 loopClearSoldiers, 1
        // clearSoldiersTransition, 2 death, 3 loopLaugh, 4 loopPoint, 5 pointTransition, 6
        // summonTransition, 7 loopSummon. MoveAnimationClip and P1LaughLoopAnimationClip both use
        // id 3.
        var library = PlayBosses.Library("loopClearSoldiers", "clearSoldiersTransition", "death", "loopLaugh", "loopPoint", "pointTransition", "summonTransition", "loopSummon");
        var queen = PlayBosses.Entity<BossFalseQueenAi>("FalseQueen", NpcType.FalseQueen, 30f, 1500, library, new
        {
            MoveAnimationClip = 3, ClearSoldiersloopAnimationClip = 0, ClearSoldierstransitionAnimationClip = 1, DeathAnimationClip = 2,
            P1LaughLoopAnimationClip = 3, P2pointLoopAnimationClip = 4, PointTransitionAnimationClip = 5, SummonTransitionAnimationClip = 6, SummonloopAnimationClip = 7,
            WaitPlayerTime = 2f, Phase1HorizontalMovementspeed = 1.5f, Phase1HorizontalMovementSpeedIncrementor = 0.2f, Phase1HorizontalMovementSpeedMax = 3f,
            Phase1BeeShotFireRate = 2f, Phase1BeeShotFireRateDecrementor = 0.2f, Phase1BeeShotFireRateMin = 1f,
            Phase1BeeBulletCount = 3f, Phase1BeeBulletCountIncrementor = 1f, Phase1BeeBulletCountMax = 5f, Phase1BeeHP = 2f, Phase1BeeHPIncrementor = 1f,
            Phase2Time = 6f, Phase2TimeDecrementor = 0.5f, Phase2TimeMin = 4f, Phase2BeeSummonFrequency = 1.5f, Phase2BeeSummonFrequencyDecrementor = 0.1f,
            Phase2BeeSummonFrequencyMin = 1f, Phase2BeeHP = 1f, Phase2BeeHPIncrementor = 0.5f,
        });
        // The body's components are added below; the queen object is later handed to Controller as
        // it stands.
        var go = queen.gameObject;
        queen.BossSoundHelpers = PlayBosses.BossSounds(go, "FalseQueen", 8);
        Make.Add<EnemyMoveBaseState>(go, new { MovingObject = go.transform });
        Make.Add<PhaseTimeBaseHelper>(go);
        // A child named SoldierBees holds both companies and the controller that drives them, so
        // the bees move with the queen.
        var bees = Make.Object("SoldierBees", go);
        var beeLibrary = PlayBosses.Library("loopFly", "transition", "loopShoot", "transitionBack", "splat");
        // With firstColumn 0 the left company takes Columns[0..2], which is x = -3.75, -2.5 and
        // -1.25, and bee ids 0-2 in front and 6-8 behind.
        var left = Company(bees, "LeftCompany", 0, beeLibrary);
        // With firstColumn 3 the right company takes x = 1.25, 2.5 and 3.75, and ids 3-5 in front
        // and 9-11 behind.
        var right = Company(bees, "RightCompany", 3, beeLibrary);
        // The swing state gets the two company transforms as well as the queen's own transform.
        Make.Add<FalseQueenSwingState>(go, new
        {
            MovingObject = go.transform, MobileDistance = 2f, SingleMovingDirection = Vector3.right, LeftBeeCompany = left.transform, RightBeeCompany = right.transform,
        });
        // WorkerBee() builds a fresh worker template each time it is called, and this controller
        // gets that one as its source for summoned bees.
        Make.Add<FalseQueenSoldierBeeController>(bees, new
        {
            WorkerBee = WorkerBee(), SoldierBeeCompanyLeftMoveState = left, SoldierBeeCompanyRightMoveState = right, SoldierBeeCompanyDic = 5.6f,
            SoldierBeeCompanyMoveSpeed = 4f, WorkerBeeNumber = 5, WorkerBeeHorizontalDistancePlayer = 2f, WorkerBeeVerticalDistancePlayer = -1f,
        });
        // The returned object is the one that carries BossFalseQueenController, which is wrapped
        // around the queen built above.
        return PlayBosses.Controller<BossFalseQueenController>("FalseQueenBoss", queen, new { VerticalOffsetFromPlayer = 8f });
    }

    /// <summary>
    /// These are six x positions, symmetric about 0, with a 2.5-wide gap in the middle between
    /// -1.25 and 1.25. Each company indexes three consecutive entries.
    /// </summary>
    private static readonly float[] Columns = { -3.75f, -2.5f, -1.25f, 1.25f, 2.5f, 3.75f };

    /// <summary>Three columns of soldier bees, the front row (ids 0-5) armed, the back row (ids 6-11) behind it.</summary>
    private static EnemyMoveBaseState Company(GameObject parent, string name, int firstColumn, tk2dSpriteAnimation library)
    {
        var company = Make.Object(name, parent);
        // Row 0, the front row, sits at y = -3 and row 1 at y = -2. A bee's id is column + row *
        // 6, so column 4 in row 1 gets id 10.
        for (int row = 0; row < 2; row++)
            for (int column = firstColumn; column < firstColumn + 3; column++)
            {
                // The number in the object's name is the same as its SoldierBeeID, so
                // "SoldierBee10" has id 10.
                var bee = PlayBosses.Part(company, "SoldierBee" + (column + row * 6), new Vector3(Columns[column], row == 0 ? -3f : -2f, 0f));
                var sounds = Flier<CircleCollider2D>(bee, library);
                // The radius is set after Flier has added the collider, since Flier creates it
                // with its default size.
                bee.GetComponent<CircleCollider2D>().radius = 0.5f;
                // The gun sits 0.3 below the bee's centre and its bullets fly at 5.
                PlayBosses.Gun(bee, "Gun", new Vector3(0f, -0.3f, 0f)).bulletSpeed = 5f;
                // Soldier bees are typed NpcType.WorkerBee. The values 2 and 25 go in the same
                // argument slots that GooEnemy fills with health and worth. With two rows, exactly
                // one of FirstRow and LastRow is true for each bee.
                PlayBosses.Ai<FalseQueenSoldierBeeAi>(bee, library, sounds, NpcType.WorkerBee, 2f, 25, new
                {
                    AnimationClipId = 0, FlyAnimationclip = 0, TransitionAnimationclip = 1, ShootAnimationclip = 2, TransitionBackAnimationclip = 3,
                    SoldierBeeID = column + row * 6, FirstRow = row == 0, LastRow = row == 1,
                });
            }
        // The company's move state is returned. The caller uses its transform for the swing state
        // and the state itself for the bee controller.
        return Make.Add<EnemyMoveBaseState>(company, new { MovingObject = company.transform });
    }

    /// <summary>The worker bee the False Queen summons in her second phase: it dives at the hero, stings once and dies.</summary>
    private static GameObject WorkerBee()
    {
        // Clip ids are 0 loopFly, 1 transition, 2 shoot, 3 die and 4 splat, which is why
        // DieAnimationclip is 3.
        var library = PlayBosses.Library("loopFly", "transition", "shoot", "die", "splat");
        // The worker bee is parented under PlayBosses.templates rather than under the queen, so it
        // stays a separate template for the controller to instantiate.
        var bee = Make.Object("FalseQueenWorkerBee", PlayBosses.templates);
        // The box collider keeps its default size, unlike the soldiers' circle and King Goo's
        // minions' 0.8 box.
        var sounds = Flier<BoxCollider2D>(bee, library);
        Make.Add<WorkerBeeMoveState>(bee, new { MovingObject = bee.transform });
        Make.Add<CurveMotionStateMachineState>(bee, new { MoveGameObject = bee.transform, SeekStrength = 2f });
        PlayBosses.Gun(bee, "Gun", Vector3.zero).bulletSpeed = 5f;
        // This takes health 1 and worth 20 in the same slots as the soldiers' 2 and 25.
        PlayBosses.Ai<FalseQueenWorkerBee>(bee, library, sounds, NpcType.WorkerBee, 1f, 20, new
        {
            AnimationClipId = 0, FlyAnimationclip = 0, TransitionAnimationclip = 1, ShootAnimationclip = 2, DieAnimationclip = 3,
            MovementSpeed = 4f, VerticalDistanceToPlayer = 3f,
        });
        return bee;
    }

    // ---- King Goo ----

    internal static GameObject KingGoo()
    {
        // Clip ids are 0 loopBodyIdle, 1 loopHandPoint, 2 loopP2Attack, 3 loopP3Attack and 4
        // death. The head and hand animators below share this library.
        var library = PlayBosses.Library("loopBodyIdle", "loopHandPoint", "loopP2Attack", "loopP3Attack", "death");
        var goo = PlayBosses.Entity<KingGoo>("KingGoo", NpcType.KingGoo, 45f, 2000, library, new
        {
            GooP1BodyIdleAnimationClip = 0, GooP1HandPointAnimationClip = 1, GooP2AttackAnimationClip = 2, GooP3AttackAnimationClip = 3, DeathAnimationClip = 4,
            WaitPlayerTime = 1f, Phase1SummonFrequency = 4f, Phase1SummonFrequencyDecrementor = 0.2f, Phase1SummonFrequencyMin = 3f,
            Phase2HorizontalMovementspeed = 1.5f, Phase2HorizontalMovementSpeedIncrementor = 0.2f, Phase2HorizontalMovementSpeedMax = 3f, Phase2HealthPercentage = 0.66f,
            Phase2BigFireInterval = 2f, Phase2BigFireIntervalDecrementor = 0.1f, Phase2BigFireIntervalMin = 1.5f,
            Phase2ShotFireInterval = 0.3f, Phase2ShotFireIntervalDecrementor = 0.02f, Phase2ShotFireIntervalMin = 0.2f,
            Phase2BulletCount = 3f, Phase2BulletCountIncrementor = 1f, Phase2BulletCountMax = 5f, Phase2BulletSpread = 15f, Phase2BulletSpreadIncrementor = 2f,
            Phase2BulletSpreadMax = 20f, Phase3HealthPercentage = 0.33f, Phase3Movementspeed = 3f, Phase3MovementSpeedIncrementor = 0.2f, Phase3MovementSpeedMax = 5f,
            Phase3BulletCount = 6f, Phase3BulletCountIncrementor = 1f, Phase3BulletCountMax = 10f, Phase3BulletShotSpreadFireTime = 2f, Phase3GunRotationSpeed = 180f,
            RandomHorizontal = 3f, RandomVertical = 2f,
        });
        var go = goo.gameObject;
        // King Goo gets 4 boss sound sets, where the False Queen gets 8.
        goo.BossSoundHelpers = PlayBosses.BossSounds(go, "KingGoo", 4);
        // The phase-one and phase-two heads share the spot one unit above the body, and the hands
        // sit 2 units to either side.
        goo.P1HeadAnimator = Animated("P1Head", go, new Vector3(0f, 1f, 0f), library);
        goo.P1LeftHandAnimator = Animated("P1LeftHand", go, new Vector3(-2f, 0f, 0f), library);
        goo.P1RightHandAnimator = Animated("P1RightHand", go, new Vector3(2f, 0f, 0f), library);
        goo.P2HeadAnimator = Animated("P2Head", go, new Vector3(0f, 1f, 0f), library);
        Make.Add<EnemyMoveBaseState>(go, new { MovingObject = go.transform });
        // This swing state carries its own speed of 2 over a distance of 2 along the x axis.
        Make.Add<SwingDicBaseState>(go, new { MovingObject = go.transform, MobileDistance = 2f, SingleMovingDirection = Vector3.right, MovementSpeed = 2f });

        // All of King Goo's weapons live under one Guns child, which the gun control component
        // also sits on.
        var guns = Make.Object("Guns", go);
        // The two middle guns sit 0.5 to either side of centre, one unit below the body. Each has
        // its fire rate set to 0.3 right after creation.
        var middle = new[] { PlayBosses.Gun(guns, "MiddleGunLeft", new Vector3(-0.5f, -1f, 0f)), PlayBosses.Gun(guns, "MiddleGunRight", new Vector3(0.5f, -1f, 0f)) };
        foreach (var gun in middle) gun.currentFireRate = 0.3f;
        // The side rotary guns are given opposite directions, forward and back, so they turn
        // against each other. The middle rotary gun sits lower, at y = -1.5.
        Make.Add<KingGooGunControl>(guns, new
        {
            LeftGun = RotaryGun(guns, "LeftGun", new Vector3(-2f, -1f, 0f), Vector3.forward), RightGun = RotaryGun(guns, "RightGun", new Vector3(2f, -1f, 0f), Vector3.back),
            MiddleRotationGun = RotaryGun(guns, "MiddleRotationGun", new Vector3(0f, -1.5f, 0f), Vector3.forward), MiddleGun = middle,
        });

        var factory = Make.Object("Factory", go);
        // Both minion templates are built under PlayBosses.templates and are listed both in the
        // factory and in the controller's Templates.
        var fly = GooFireFly();
        var wasp = GooWasp();
        // The enemies are taken by their EnemyBase component, firefly first and then wasp.
        Make.Add<KingGooProductionFactory>(factory, new
        {
            KingGoosEnemys = new EnemyBase[] { fly.GetComponent<EnemyBase>(), wasp.GetComponent<EnemyBase>() },
            Docks = new[] { new Vector3(-2f, -1f, 0f), new Vector3(0f, -2f, 0f), new Vector3(2f, -1f, 0f) }.Select((at, i) => PlayBosses.Part(factory, "Dock" + i, at).transform).ToArray(),
            GrowSpeed = 1.5f,
        });
        var controller = PlayBosses.Controller<KingGooSController>("KingGooBoss", goo, new { VerticalOffsetFromPlayer = 8f });
        // Controller returns a GameObject, so the controller component is fetched from it. Its
        // Templates hold King Goo's body followed by the firefly and wasp templates.
        controller.GetComponent<KingGooSController>().Templates = new[] { go, fly, wasp };
        return controller;
    }

    private static tk2dSpriteAnimator Animated(string name, GameObject parent, Vector3 at, tk2dSpriteAnimation library)
    {
        // This makes a positioned child part and gives it an animator on the shared library.
        return PlayBosses.Animator(PlayBosses.Part(parent, name, at), library);
    }

    /// <summary>A gun on a pivot that sweeps it round from straight down, firing at each step.</summary>
    private static WeaponRotationBaseState RotaryGun(GameObject parent, string name, Vector3 at, Vector3 direction)
    {
        // The named pivot holds the rotation state, and the barrel sits at the pivot's origin, so
        // turning the pivot turns the barrel with it.
        var pivot = PlayBosses.Part(parent, name, at);
        var gun = PlayBosses.Gun(pivot, name + "Barrel", Vector3.zero);
        // The state gets the pivot as the object to turn and the barrel's weapon as the system to
        // fire.
        return Make.Add<WeaponRotationBaseState>(pivot, new { GunObject = pivot.transform, WeaponSystemObject = gun, RotationDirection = direction });
    }

    /// <summary>A small enemy King Goo's factory grows: its own controller beside it answers for its death.</summary>
    private static GameObject GooEnemy<T>(string name, string[] clips, NpcType type, float health, int worth, object fields) where T : FlyingEntityBase
    {
        // Clip ids follow the order of the names passed in, as the callers' clip fields rely on.
        var library = PlayBosses.Library(clips);
        var go = Make.Object(name, PlayBosses.templates);
        var sounds = Flier<BoxCollider2D>(go, library);
        // This resizes the box that Flier added, down to 0.8 by 0.8.
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        // A kinematic Rigidbody2D moves only by code, but it still lets the trigger collider
        // report overlaps.
        Make.Add<Rigidbody2D>(go, new { isKinematic = true });
        PlayBosses.Ai<T>(go, library, sounds, type, health, worth, fields);
        // Each minion carries its own controller, which points at the minion itself and holds no
        // templates of its own.
        Make.Add<KingGooEnemyController>(go, new { Enemy = go, Templates = new GameObject[0] });
        Make.Add<EnemyMoveBaseState>(go, new { MovingObject = go.transform });
        // The gun sits at the minion's centre and its bullets fly at 5.
        PlayBosses.Gun(go, "Gun", Vector3.zero).bulletSpeed = 5f;
        return go;
    }

    private static GameObject GooFireFly()
    {
        // Clip ids are 0 loopFly, 1 loopTilt and 2 splat. The firefly takes health 2 and worth 20.
        var go = GooEnemy<FireFlyAi>("GooFireFly", new[] { "loopFly", "loopTilt", "splat" }, NpcType.FireFly, 2f, 20, new
        {
            AnimationClipId = 0, FlyAnimationclip = 0, FlightTiltAnimationclip = 1, WaitPlayerTime = 0.5f, MovementSpeed = 3f, MovementSpeedIncrementor = 0.2f,
            MovementSpeedMax = 5f, FireDelay = 1.5f, FireDelayDecrementor = 0.1f, FireDelayMin = 0.8f, SeekStrength = 2f, OffTrackVertical = 2f, FireStageTime = 1.5f,
        });
        // The curve motion's seek strength and speed are set both here and in the AI's fields
        // above, each with 2 and 3.
        Make.Add<CurveMotionStateMachineState>(go, new { MoveGameObject = go.transform, SeekStrength = 2f, Speed = 3f });
        return go;
    }

    private static GameObject GooWasp()
    {
        // Clip ids are 0 loopFly, 1 loopDive and 2 splat. The wasp takes health 3 and worth 25.
        var go = GooEnemy<WaspAi>("GooWasp", new[] { "loopFly", "loopDive", "splat" }, NpcType.Wasp, 3f, 25, new
        {
            AnimationClipId = 0, FlyAnimationclip = 0, WaspDiveAnimationclip = 1, WaitPlayerTime = 0.5f, MovementSpeed = 2f, LungeSpeed = 6f,
            LungeSpeedIncrementor = 0.5f, LungeSpeedMax = 9f, HoverTime = 1.5f, ReadyAttackTime = 0.5f, FireDelay = 1.5f, FireDelayDecrementor = 0.1f, FireDelayMin = 0.8f,
        });
        // The wasp moves with its own curve-motion state at speed 4.
        Make.Add<WaspCurveMotionState>(go, new { MoveGameObject = go.transform, SeekStrength = 2f, Speed = 4f });
        return go;
    }

    // ---- The Soldier Ant boss ----

    /// <summary>The Soldier Ant boss: it walks on its move clip, following the hero once in view, and its own gun fires volleys at the hero while it lives.</summary>
    public static GameObject SoldierAnt()
    {
        // The library has the single clip loopMove, so MoveAnimationClip is 0.
        var boss = PlayBosses.Entity<SoldierAntBossEntity>("SoldierAntBoss", NpcType.SoldierAntBoss, 25f, 800, PlayBosses.Library("loopMove"), new { MoveAnimationClip = 0 });
        // The target is looked up when this method runs. GameObject.Find returns null when no
        // active object is named "Player", and reading .transform then throws, so the hero must
        // already exist.
        Make.Add<WeaponSystem>(boss.gameObject, new
        {
            autoFire = true, target = GameObject.Find("Player").transform, bulletCount = 3, spreadAngle = 15f, bulletSpeed = 5f, currentFireRate = 1.2f,
        });
        // The controller's vertical offset from the player is 7, where the other two bosses use 8.
        return PlayBosses.Controller<SoliderAntBossController>("SoldierAntBossController", boss, new { verticalOffsetFromPlayer = 7f });
    }
}

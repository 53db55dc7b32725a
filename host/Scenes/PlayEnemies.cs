// The enemies of the PLAY scene: one inactive template (prefab) for each enemy kind, a controller
// holding its formation or line and the pooled entity it spawns, each entity with its collider,
// sound helper (blank clips), flash, sprite animation and the child states its AI looks for; the
// flight paths of the splined fliers; and the NPC list of every zone. The starting zone lists
// every kind, so that a run meets each of them; the later zones list their own kinds.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.InGame.Enemies;
using Assets.Scripts.Game;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using UnityEngine;

/// <summary>
/// Builds, on each Build call, a shared sprite animation library and, for every enemy kind, an
/// entity template wrapped in a controller template, then gives each zone a weighted NPC list drawn
/// from them. The order inside Build matters: the library has to exist before any Entity call,
/// since every entity, animator and explosion reads it, and templates has to exist before any
/// object is parented under it. Entity and Controller lay down the components common to every kind,
/// and each per-kind method adds its child states, guns, formations and flights. Some of those are
/// set through reflection on field and nested type names. The two static fields are shared by all
/// helpers and replaced on every Build.
/// </summary>
public static class PlayEnemies
{
    /// <summary>Clip ids of the shared enemy animation library.</summary>
    public const int WalkLeft = 0, WalkRight = 1, WalkUp = 2, WalkDown = 3, Fly = 4, Attack = 5, Transition = 6,
        TransitionBack = 7, Die = 8, Fall = 9, Splat = 10, Explode = 11, Shoot = 12, Laugh = 13, Jump = 14, Curled = 15, Dig = 16;

    /// <summary>
    /// Indexed by the clip id constants above: Build turns entry i into clip i of the library, so
    /// each name must stay at the position of its constant, and inserting a name shifts every later
    /// id.
    /// </summary>
    private static readonly string[] ClipNames =
    {
        "walkLeft", "walkRight", "walkUp", "walkDown", "fly", "attack", "transition", "transitionBack", "die", "fall", "splat",
        "Explosion", "shoot", "laugh", "jump", "curled", "dig",
    };

    /// <summary>
    /// Build checks each clip's index against this list; listed ids loop and every other id plays
    /// once. For example, index 5 (attack) loops, while 8 (die) and 11 (Explosion) play once.
    /// </summary>
    private static readonly int[] Looping = { WalkLeft, WalkRight, WalkUp, WalkDown, Fly, Attack, Laugh, Jump, Dig };

    /// <summary>
    /// Read by every entity, animator and explosion built below; a factory called before Build
    /// would find it null.
    /// </summary>
    private static tk2dSpriteAnimation library;
    /// <summary>
    /// Parent of every entity, controller, cave, bomb and popup template built below.
    /// </summary>
    private static GameObject templates;

    /// <summary>Builds the templates and fills each zone's NPC list; the FlightPathController gets the flight paths.</summary>
    public static void Build(Zone[] zones)
    {
        // Each clip gets four frames with sprite ids 0 to 3 at 10 fps, so a clip that plays once
        // lasts about 0.4 seconds.
        library = new tk2dSpriteAnimation
        {
            clips = ClipNames.Select((n, i) => new tk2dSpriteAnimationClip
            {
                name = n, fps = 10f,
                frames = Enumerable.Range(0, 4).Select(f => new tk2dSpriteAnimationFrame { spriteId = f }).ToArray(),
                wrapMode = Looping.Contains(i) ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once,
            }).ToArray(),
        };
        // Has to exist before FlightPaths and the kind factories, which parent their objects under
        // it.
        templates = Make.Object("EnemyTemplates", null, false);
        // The paths reach only a FlightPathController already present in the scene; see
        // FlightPaths.
        FlightPaths();

        // Each factory runs exactly once here, so a kind listed by several zones, such as
        // Cockroach in Bathroom and Kitchen, shares one controller template. A repeated key would
        // make this initializer throw.
        var kinds = new Dictionary<string, GameObject>
        {
            { "Ant", Ants() }, { "FireAnt", FireAnts() }, { "SoldierAnt", SoldierAnts() }, { "Aphid", Aphids() },
            { "BlackFly", BlackFlies() }, { "Mosquito", Mosquitoes() }, { "Bedbug", Bedbugs() }, { "Flea", Fleas() },
            { "Moth", Moths() }, { "Tick", Ticks() }, { "Boatman", Boatmen() }, { "Cockroach", Cockroaches() },
            { "Pillbug", Pillbugs() }, { "FireFly", FireFlies() }, { "RobberFly", RobberFlies() }, { "SoldierBee", SoldierBees() },
            { "WorkerBee", WorkerBees() }, { "Wasp", Wasps() }, { "Beetle", Beetles() },
        };
        // Every name here has to be a key of kinds, because the lookup below indexes kinds
        // directly and throws on an unknown name.
        var byZone = new Dictionary<ZoneName, string[]>
        {
            { ZoneName.Bedroom, new[] { "Bedbug", "Flea", "Moth", "Tick", "Mosquito", "Beetle" } },
            { ZoneName.Bathroom, new[] { "Boatman", "Cockroach", "Pillbug", "BlackFly" } },
            { ZoneName.Kitchen, new[] { "Ant", "FireAnt", "Cockroach", "Aphid", "Flea" } },
            { ZoneName.Garden, new[] { "SoldierBee", "WorkerBee", "Wasp", "FireFly", "RobberFly", "Aphid" } },
            { ZoneName.Garage, new[] { "SoldierAnt", "FireAnt", "Tick", "RobberFly", "Moth" } },
        };
        foreach (var zone in zones)
        {
            string[] names;
            // A zone without an entry, such as the starting zone, gets all 19 kinds in the
            // dictionary's key order.
            if (!byZone.TryGetValue(zone.Id, out names)) names = kinds.Keys.ToArray();
            // Every kind gets weight 1, so all kinds listed for a zone are weighted alike;
            // Bathroom, for example, yields four entries of weight 1.
            zone.npcs = names.Select(n => new EnemyManager.NpcInfo { npc = kinds[n], weight = 1f }).ToArray();
        }
        // Built after the zones, and parented under templates like the enemies.
        Popups();
    }

    /// <summary>The pop-up messages an enemy raises (the flea's power-down): a pooled text with its Display clip.</summary>
    private static void Popups()
    {
        var popup = Make.Object("GamePopup", templates);
        // The Display clip lasts one second and does not play automatically, so the popup animates
        // only when started.
        Make.Add<Animation>(popup, new { playAutomatically = false }).clips = new[] { new AnimationClip { name = "Display", length = 1f } };
        Make.Add<Assets.Scripts.Game.GamePopup>(popup, new { display = Make.Text("PopupText", popup) });
        // The controller object is made without a parent and receives the template's GamePopup
        // component as its template.
        Make.Add<Assets.Scripts.Game.PopupController>(Make.Object("PopupController"), new { popupTemplate = popup.GetComponent<Assets.Scripts.Game.GamePopup>() });
    }

    /// <summary>A controller template: a trigger box the active zone wakes, and its fields.</summary>
    public static GameObject Controller<T>(string name, GameObject entity, object fields) where T : EnemyController
    {
        // Named from the kind, e.g. "AntController", and parented under templates.
        var go = Make.Object(name + "Controller", templates);
        go.layer = LayerMask.NameToLayer("Enemy");
        // The 2 by 2 trigger box is much larger than the 0.8 box of an entity. The kinematic body
        // lets trigger contacts register without physics moving the controller.
        Make.Add<BoxCollider2D>(go, new { isTrigger = true, size = new Vector2(2f, 2f) });
        Make.Add<Rigidbody2D>(go, new { isKinematic = true });
        var c = Make.Add<T>(go, fields);
        // Each controller gets exactly one entity template. Fields are applied when T is added,
        // and this line then sets Templates after them.
        c.Templates = new[] { entity };
        return go;
    }

    /// <summary>A pooled entity: collider, kinematic body, audio with its sound helper, sprite animation, flash and AI.</summary>
    public static GameObject Entity<T>(string name, NpcType type, float health, int worth, bool trigger, object fields) where T : EnemyBase
    {
        // The entity keeps the kind's bare name, e.g. "Ant", and its sound clip names are derived
        // from that name.
        var go = Make.Object(name, templates);
        go.layer = LayerMask.NameToLayer("Enemy");
        // Of all the kinds, only the flea passes trigger as true; every other kind gets a solid
        // 0.8 box.
        Make.Add<BoxCollider2D>(go, new { isTrigger = trigger, size = new Vector2(0.8f, 0.8f) });
        Make.Add<Rigidbody2D>(go, new { isKinematic = true });
        var audio = Make.Add<AudioSource>(go, new { playOnAwake = false });
        // Clip names join the kind name, a role and an index. For "Ant" they are AntSound0–1,
        // AntDeath0–1, AntEffect0–2, AntShot0, and an AntHit clip of 0.1 s. The single AudioSource
        // serves as both the NPC source and the only background source.
        var sounds = Make.Add<NPCSoundHelper>(go, new
        {
            NPCAudioSource = audio, AudioClips = Clips(name + "Sound", 2), DeathAudio = Clips(name + "Death", 2),
            AudioEffects = Clips(name + "Effect", 3), SmallShotAudio = Clips(name + "Shot", 1),
            HitAudioClip = Make.Clip(name + "Hit", 0.1f), BackGroundAudioSource = new[] { audio },
        });
        Make.Add<tk2dSpriteAnimator>(go, new { Library = library });
        Make.Add<FlashOnHit>(go, new { HitFlashDuration = 0.2f, HitTintColor = Color.red, DefaultTint = Color.white });
        // The AI is added last, once the collider, audio, animator and flash already exist. The
        // common values below are written after its fields, so they win over any same-named member
        // in fields.
        var ai = Make.Add<T>(go, fields);
        ai.Type = type;
        ai.Health = health;
        ai.Worth = worth;
        // A default of 1; Aphids and Beetles raise it to 3 and 2 after this call returns.
        ai.DorvodorUnits = 1f;
        ai.AnimationLibrary = library;
        ai.EnemySoundHelper = sounds;
        return go;
    }

    private static AudioClip[] Clips(string name, int count)
    {
        // Each clip lasts 0.3 seconds; a count of 0 yields an empty array.
        return Enumerable.Range(0, count).Select(i => Make.Clip(name + i, 0.3f)).ToArray();
    }

    /// <summary>A gun child aiming down (its up direction points at the player's side of the screen).</summary>
    private static WeaponSystem Gun(GameObject parent, string name = "Gun", float rate = 1.5f)
    {
        var go = Make.Object(name, parent);
        // A half turn about z flips the child's up axis to point down the screen. A caller that
        // sets the rotation afterwards, like the soldier ant, replaces this turn.
        go.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        Make.Add<AudioSource>(go, new { playOnAwake = false });
        // Bullets travel at speed 5. The rate defaults to 1.5; the soldier ant, soldier bee and
        // boatman pass 0.1.
        return Make.Add<WeaponSystem>(go, new { bulletSpeed = 5f, currentFireRate = rate });
    }

    private static T State<T>(GameObject parent, object fields = null) where T : MonoBehaviour
    {
        // One child per call, named after the state's type, e.g. "BedbugMoveState". fields may be
        // null when the state needs no settings.
        return Make.Add<T>(Make.Object(typeof(T).Name, parent), fields);
    }

    /// <summary>An array of a controller's formation entries (its own nested FormationInfo class).</summary>
    private static Array Formation(Type controller, params Vector3[] positions)
    {
        // Reads the element type of the controller's public Formation array field, so each
        // controller can use its own entry class. A controller without that field makes this line
        // throw.
        var type = controller.GetField("Formation").FieldType.GetElementType();
        // One entry per position: Row3 gives three, Pair gives two, and a lone Vector3.zero gives
        // one.
        var array = Array.CreateInstance(type, positions.Length);
        for (int i = 0; i < positions.Length; i++)
        {
            var info = Activator.CreateInstance(type);
            // Only Position is set; every other field keeps the default of a newly created
            // instance.
            Make.Set(info, "Position", positions[i]);
            array.SetValue(info, i);
        }
        return array;
    }

    /// <summary>The flights a splined controller may take into formation: start offset, base time and path number.</summary>
    private static Array Flights(Type declaring, params object[] flights)
    {
        // The type must be a non-public nested class named Flight on the given type; otherwise
        // GetNestedType returns null and CreateInstance throws.
        var type = declaring.GetNestedType("Flight", System.Reflection.BindingFlags.NonPublic);
        // The arguments come in triples of start offset, base time and path number, and integer
        // division drops any trailing partial triple. Six arguments give two flights.
        var array = Array.CreateInstance(type, flights.Length / 3);
        for (int i = 0; i < array.Length; i++)
        {
            var flight = Activator.CreateInstance(type);
            Make.Set(flight, "StartOffset", flights[i * 3]);
            Make.Set(flight, "BaseTraversalTime", flights[i * 3 + 1]);
            Make.Set(flight, "PathNumber", flights[i * 3 + 2]);
            array.SetValue(flight, i);
        }
        return array;
    }

    /// <summary>Two flight paths, each a list of control points the fliers sweep through.</summary>
    private static void FlightPaths()
    {
        var holder = Make.Object("FlightPaths");
        // Path 0 runs from the upper left (-4, 3) down through (0, -2) to (4, 1); path 1 is its
        // mirror in x.
        var paths = new[]
        {
            new[] { new Vector3(-4f, 3f, 0f), new Vector3(0f, -2f, 0f), new Vector3(4f, 1f, 0f) },
            new[] { new Vector3(4f, 3f, 0f), new Vector3(0f, -2f, 0f), new Vector3(-4f, 1f, 0f) },
        }.Select((points, i) =>
        {
            var path = Make.Object("FlightPath" + i, holder);
            // Each control point becomes a child named Point at its local position, added in the
            // listed order.
            foreach (var p in points) Make.Object("Point", path).transform.localPosition = p;
            return path.transform;
        }).ToArray();
        var controller = UnityEngine.Object.FindObjectOfType<FlightPathController>();
        // If the scene has no FlightPathController, the paths are still built but handed to
        // nothing.
        if (controller != null) Make.Set(controller, "flightPaths", paths);
    }

    /// <summary>
    /// Three slots 1.5 apart, used by every Splined and Flying formation.
    /// </summary>
    private static readonly Vector3[] Row3 = { new Vector3(-1.5f, 0f, 0f), Vector3.zero, new Vector3(1.5f, 0f, 0f) };
    /// <summary>
    /// Two slots 2 apart, used by bedbugs, ticks, fleas, boatmen and cockroaches.
    /// </summary>
    private static readonly Vector3[] Pair = { new Vector3(-1f, 0f, 0f), new Vector3(1f, 0f, 0f) };

    private static object AntFields(float speed)
    {
        // The maximum is always speed plus 2: the plain ant runs from 2 up to 4, and the fire and
        // soldier ants from 1.5 up to 3.5.
        return new
        {
            MoveLeftClip = WalkLeft, MoveRightClip = WalkRight, MoveUpClip = WalkUp, MoveDownClip = WalkDown, FallDownClip = Fall,
            MoveSpeed = speed, MoveSpeedDifficultyScale = 0.2f, MoveSpeedMax = speed + 2f,
        };
    }

    private static GameObject AntLine(string name, GameObject ant)
    {
        // Four ants per line, spawned 0.5 s apart, each taking 0.5 s to scale in.
        var go = Controller<MarchingAntLineController>(name, ant, new { AntsInLine = 4, TimeBetweenAnts = 0.5f, SpawnScaleTime = 0.5f });
        // A looping 2-second march clip on a second AudioSource of the controller, stored into
        // antAudioSource by name.
        Make.Set(go.GetComponent<MarchingAntLineController>(), "antAudioSource", Make.Add<AudioSource>(go, new { clip = Make.Clip(name + "March", 2f), loop = true, playOnAwake = false }));
        return go;
    }

    private static GameObject Ants()
    {
        // Plain ants get 2 health and are worth 10, with no gun.
        return AntLine("Ant", Entity<AntEntity>("Ant", NpcType.MarchingAnt, 2f, 10, false, AntFields(2f)));
    }

    private static GameObject FireAnts()
    {
        var ant = Entity<FireAntEntity>("FireAnt", NpcType.FireAnt, 3f, 15, false, AntFields(1.5f));
        Make.Add<FireAntEntity>(ant, new { ShootAnimationClip = Shoot, ShotDelay = 2f, ShotDelayDecreaseInterval = 0.1f, ShotDelayDecreaseMin = 1f, ShotMoveDelay = 0.5f });
        // One gun on the ant itself, aimed down.
        Gun(ant);
        return AntLine("FireAnt", ant);
    }

    private static GameObject SoldierAnts()
    {
        var ant = Entity<SoldierAntEntity>("SoldierAnt", NpcType.SoldierAnt, 4f, 20, false, AntFields(1.5f));
        // The CircleCenter child carries the aim, turned 150 degrees about z. The gun under it is
        // reset to identity, so it points where its parent points rather than keeping Gun's own
        // half turn.
        var center = Make.Object("CircleCenter", ant);
        center.transform.localRotation = Quaternion.Euler(0f, 0f, 150f);
        Gun(center, "Gun", 0.1f).transform.localRotation = Quaternion.identity;
        Make.Add<SoldierAntEntity>(ant, new
        {
            ShootAnimationClip = Shoot, LeftshootAnimationClip = Shoot, RightshootAnimationClip = Shoot, ShotDelay = 3f, ShotDelayDecreaseInterval = 0.1f,
            ShotDelayDecreaseMax = 1f, ShotMoveDelay = 1f, ShotMoveDelayDecreaseInterval = 0.05f, BarrageRange = 60f, FireAngleInterval = 15f, CircleCenter = center.transform,
        });
        // Unlike the other ants, it uses SoldierAntEntityController with three ants per line and
        // gets no march sound.
        return Controller<SoldierAntEntityController>("SoldierAnt", ant, new { AntsInLine = 3, TimeBetweenAnts = 0.5f, SpawnScaleTime = 0.5f });
    }

    private static GameObject Splined<T>(string name, GameObject entity, object fields) where T : SplinedFlyingEnemyBaseController
    {
        var go = Controller<T>(name, entity, fields);
        var c = go.GetComponent<T>();
        // Row3 gives three fliers. The cast holds as long as T's Formation entries are
        // FlyingEntityBaseController.FormationInfo.
        c.Formation = (FlyingEntityBaseController.FormationInfo[])Formation(typeof(T), Row3);
        // Two flights, from (-6, 4) and (6, 4), each with base time 2, on path numbers 0 and 1.
        // Flight is looked up on the shared base class.
        Make.Set(c, "possiblePaths", Flights(typeof(SplinedFlyingEnemyBaseController), new Vector3(-6f, 4f, 0f), 2f, 0, new Vector3(6f, 4f, 0f), 2f, 1));
        // The buzz plays from its own added AudioSource, with clips such as AphidBuzz0 and
        // AphidBuzz1.
        var sound = Make.Add<NPCSoundBaseState>(go, new { NPCAudioSource = Make.Add<AudioSource>(go), AudioClips = Clips(name + "Buzz", 2) });
        Make.Set(c, "SoundBaseState", sound);
        return go;
    }

    private static GameObject Aphids()
    {
        var aphid = Entity<AphidEntity>("Aphid", NpcType.Aphid, 2f, 15, false, new
        {
            AnimationClipId = Fly, AttackSpeed = 4f, RoamRadius = 0.2f, FireSpeed = 1f, FireSpeedDecrementor = 0.1f, FireSpeedMin = 0.5f,
        });
        // Must come after Entity, which has just set this value to 1.
        aphid.GetComponent<AphidEntity>().DorvodorUnits = 3f;
        // Two children, ShootingState0 and ShootingState1, each holding an AphidShootingState and
        // a gun of its own.
        for (int i = 0; i < 2; i++) Gun(Make.Add<AphidShootingState>(Make.Object("ShootingState" + i, aphid)).gameObject);
        return Splined<AphidController>("Aphid", aphid, new { AttackDelay = 2f });
    }

    private static GameObject BlackFlies()
    {
        // The weakest flier: 1 health, worth 10, and no gun.
        var fly = Entity<BlackFlyEntity>("BlackFly", NpcType.BlackFly, 1f, 10, false, new { AnimationClipId = Fly, AttackSpeed = 5f, RoamRadius = 0.2f });
        return Splined<BlackFlyController>("BlackFly", fly, new { AttackDelay = 2f });
    }

    private static GameObject Flying<T>(string name, GameObject entity, object fields) where T : FlyingEntityBaseController
    {
        var go = Controller<T>(name, entity, fields);
        // Like Splined, but with no flights and no buzz sound: only the three-slot Row3 formation.
        go.GetComponent<T>().Formation = (FlyingEntityBaseController.FormationInfo[])Formation(typeof(T), Row3);
        return go;
    }

    private static GameObject Mosquitoes()
    {
        var mosquito = Entity<MosquitoEntity>("Mosquito", NpcType.Mosquito, 1f, 10, false, new
        {
            AnimationClipId = Fly, AttackClipId = Attack, AttackSpeed = 3f, RoamRadius = 0.3f, RoamSpeed = 0.5f,
        });
        return Flying<MosquitoController>("Mosquito", mosquito, new { AttackDelay = 2f });
    }

    private static GameObject FireFlies()
    {
        var fly = Entity<FireFlyAi>("FireFly", NpcType.FireFly, 2f, 20, false, new
        {
            AnimationClipId = Fly, FlyAnimationclip = Fly, FlightTiltAnimationclip = Attack, WaitPlayerTime = 0.5f, MovementSpeed = 3f,
            MovementSpeedIncrementor = 0.2f, MovementSpeedMax = 5f, FireDelay = 1.5f, FireDelayDecrementor = 0.1f, FireDelayMin = 0.8f,
            SeekStrength = 2f, OffTrackVertical = 2f,
        });
        // The move state and the curve state are separate children. The curve state repeats the
        // AI's SeekStrength of 2, and its speed of 3 matches MovementSpeed.
        State<EnemyMoveBaseState>(fly, new { MovingObject = fly.transform });
        State<CurveMotionStateMachineState>(fly, new { MoveGameObject = fly.transform, SeekStrength = 2f, Speed = 3f });
        Gun(fly);
        return Flying<FireFlyController>("FireFly", fly, new { FireStageTime = new[] { 1f, 2f, 3f } });
    }

    private static GameObject SoldierBees()
    {
        var bee = Entity<SoldierBeeAi>("SoldierBee", NpcType.WorkerBee, 3f, 25, false, new
        {
            AnimationClipId = Fly, FlyAnimationclip = Fly, TransitionAnimationclip = Transition, ShootAnimationclip = Shoot,
            TransitionBackAnimationclip = TransitionBack, WaitPlayerTime = 1f, MovementSpeed = 2f, MovementSpeedIncrementor = 0.2f,
            MovementSpeedMax = 4f, FireDelay = 2f, FireAllAngle = 90f, FireAngle = 15f, FireDelayDecrementor = 0.1f, FireDelayMin = 1f,
            WeaponRotationSpeed = 90f,
        });
        State<EnemyMoveBaseState>(bee, new { MovingObject = bee.transform });
        // The gun hangs under a GunPivot child rather than the bee. The rotation state gets both
        // the pivot and the weapon and turns them about z.
        var pivot = Make.Object("GunPivot", bee);
        State<WeaponRotationBaseState>(bee, new { GunObject = pivot.transform, WeaponSystemObject = Gun(pivot, "Gun", 0.1f), RotationDirection = new Vector3(0f, 0f, 1f) });
        return Flying<SoldierBeeController>("SoldierBee", bee, new { MoveDownTime = new[] { 0.5f, 1f, 1.5f } });
    }

    private static GameObject WorkerBees()
    {
        var bee = Entity<WorkerBeeAi>("WorkerBee", NpcType.WorkerBee, 2f, 20, false, new
        {
            AnimationClipId = Fly, FlyAnimationclip = Fly, TransitionAnimationclip = Transition, ShootAnimationclip = Shoot, DieAnimationclip = Die,
            WaitPlayerTime = 1f, MovementSpeed = 2f, MovementSpeedIncrementor = 0.2f, MovementSpeedMax = 4f, FireDelay = 1.5f,
            FireDelayDecrementor = 0.1f, FireDelayMin = 0.8f, WaitDeathTime = 0.5f,
        });
        // Worker bees use their own move state and a fixed downward gun instead of a turning
        // pivot.
        State<WorkerBeeMoveState>(bee, new { MovingObject = bee.transform });
        Gun(bee);
        return Flying<WorkerBeeController>("WorkerBee", bee, new { MoveDownTime = new[] { 0.5f, 1f, 1.5f } });
    }

    private static GameObject Wasps()
    {
        var wasp = Entity<WaspAi>("Wasp", NpcType.Wasp, 3f, 25, false, new
        {
            AnimationClipId = Fly, FlyAnimationclip = Fly, WaspDiveAnimationclip = Attack, WaitPlayerTime = 0.5f, MovementSpeed = 2f,
            LungeSpeed = 6f, LungeSpeedIncrementor = 0.5f, LungeSpeedMax = 9f, ReadyAttackTime = 0.5f, FireDelay = 1.5f,
            FireDelayDecrementor = 0.1f, FireDelayMin = 0.8f,
        });
        State<EnemyMoveBaseState>(wasp, new { MovingObject = wasp.transform });
        // The curve speed of 4 lies between the move speed of 2 and the lunge speed of 6.
        State<WaspCurveMotionState>(wasp, new { MoveGameObject = wasp.transform, SeekStrength = 2f, Speed = 4f });
        Gun(wasp);
        return Flying<WaspController>("Wasp", wasp, new { HoverTime = new[] { 1f, 1.5f, 2f } });
    }

    private static GameObject Formed<T>(string name, GameObject entity, Vector3[] positions, object fields = null) where T : EnemyController
    {
        var go = Controller<T>(name, entity, fields);
        // T is known here only as an EnemyController, so Formation is set by name rather than
        // through a typed field.
        Make.Set(go.GetComponent<T>(), "Formation", Formation(typeof(T), positions));
        return go;
    }

    /// <summary>The hole a bedbug or tick digs: a pooled cave that grows and shrinks.</summary>
    private static GameObject Cave(string name)
    {
        // One cave template per call, so bedbugs and ticks each get a cave of their own.
        var go = Make.Object(name, templates);
        Make.Add<BedbugCave>(go);
        // The scale state is given the cave's own transform to grow and shrink.
        Make.Add<BedbugScaleState>(go, new { Object = go.transform });
        return go;
    }

    private static GameObject Bedbugs()
    {
        var bug = Entity<BedbugAi>("Bedbug", NpcType.Bedbug, 3f, 20, false, new
        {
            Cave = Cave("BedbugCave"), BedbugDigAnimationclip = Dig, BedbugWalkAnimationClip = WalkDown, MoveDownClip = WalkDown, FallDownClip = Fall,
            VerticalMoveSpeed = 1.5f, MobileSpeedIncrementor = 0.2f, MobileSpeedMax = 3f, AboveGroundTime = 3f, AboveGroundIncrimentor = 0.2f,
            AboveGroundMax = 5f, FiringSpeed = 1.5f, FireSpeedDecrementor = 0.1f, FireSpeedMin = 0.8f, ShrinkSpeed = 2f, EnlargeSpeed = 2f, WaitPlayerTime = 0.5f,
        });
        State<BedbugMoveState>(bug, new { MovingObject = bug.transform });
        State<ChangeSmallScaleState>(bug, new { Object = bug.transform });
        Gun(bug);
        // Two bedbugs, 2 units apart.
        return Formed<BedbugController>("Bedbug", bug, Pair);
    }

    private static GameObject Ticks()
    {
        // The bomb template sits under templates and is handed to the tick below as its TickBomb.
        var bomb = Make.Object("TickBomb", templates);
        // The bomb's trigger radius is 0.5; its Explosion child reaches twice as far, radius 1, on
        // the Explosion layer.
        Make.Add<CircleCollider2D>(bomb, new { isTrigger = true, radius = 0.5f });
        Make.Add<TickBomb>(bomb);
        var explosion = Make.Object("Explosion", bomb, false);
        explosion.layer = LayerMask.NameToLayer("Explosion");
        Make.Add<CircleCollider2D>(explosion, new { isTrigger = true, radius = 1f });
        Make.Add<tk2dSpriteAnimator>(explosion, new { Library = library });
        // ExplosionTime is 3 and ExplosionSize is 2. A looping one-second tick clip plays on the
        // bomb, and a 0.5-second blast clip on the explosion child. The Time text and Body are
        // children of the bomb.
        Make.Add<EnemyBomb>(bomb, new
        {
            TimeDisplay = Make.Text("Time", bomb), Explosion = Make.Add<Explosion>(explosion, new { AnimationLibrary = library, ExplosionClip = Explode }),
            ExplosionAudioSource = Make.Add<AudioSource>(explosion, new { clip = Make.Clip("TickBombExplosion", 0.5f), playOnAwake = false }),
            BombBody = Make.Object("Body", bomb), AudioSources = Make.Add<AudioSource>(bomb, new { clip = Make.Clip("TickBombTick", 1f), loop = true, playOnAwake = false }),
            ExplosionTime = 3f, ExplosionSize = 2f,
        });
        // Same movement and firing numbers as the bedbug, plus its own cave and the bomb template.
        var tick = Entity<TickAi>("Tick", NpcType.Bedbug, 3f, 20, false, new
        {
            Cave = Cave("TickCave"), TickBomb = bomb, DigAnimationclip = Dig, WalkAnimationClip = WalkDown, MoveDownClip = WalkDown, FallDownClip = Fall,
            VerticalMoveSpeed = 1.5f, MobileSpeedIncrementor = 0.2f, MobileSpeedMax = 3f, AboveGroundTime = 3f, AboveGroundIncrimentor = 0.2f,
            AboveGroundMax = 5f, FiringSpeed = 1.5f, FireSpeedDecrementor = 0.1f, FireSpeedMin = 0.8f, ShrinkSpeed = 2f, EnlargeSpeed = 2f, WaitPlayerTime = 0.5f,
        });
        State<EnemyMoveBaseState>(tick, new { MovingObject = tick.transform });
        State<ChangeSmallScaleState>(tick, new { Object = tick.transform });
        Gun(tick);
        return Formed<TickController>("Tick", tick, Pair);
    }

    private static GameObject Fleas()
    {
        // Starts heading down and to the left along (-1, -1).
        var flea = Entity<FleaEnemyAi>("Flea", NpcType.Flea, 2f, 15, true, new
        {
            JumpAnimationClip = Jump, LaughAnimationClip = Laugh, MoveDownClip = Jump, FallDownClip = Fall, InitialDirectionMovement = new Vector3(-1f, -1f, 0f),
            XMobileDistance = 2f, YMobileDistance = 1f, XMobileSpeed = 4f, YMobileSpeed = 2f, MobileSpeedIncrementor = 0.2f, MobileSpeedMax = 6f,
            TurnAroundTime = 1f, TurnAroundTimeDecrementor = 0.1f, TurnAroundTimeMin = 0.5f, WaitPlayerTime = 0.5f, DropSpeed = 4f,
        });
        State<FleaMoveState>(flea, new { MovingObject = flea.transform });
        return Formed<FleaEntityController>("Flea", flea, Pair);
    }

    private static GameObject Moths()
    {
        var moth = Entity<MothAiController>("Moth", NpcType.Moth, 3f, 20, false, new
        {
            MoveAnimationClip = Fly, ShootAnimationClip = Shoot, SuspensionAnimationClip = Fly, SpreadWingsAnimationClip = Attack, MoveDownClip = Fly,
            FallDownClip = Fall, MoveSpeed = 2f, MoveSpeedMax = 4f, FireSpeed = 1.5f, FireSpeedDecrementor = 0.1f, FireSpeedMin = 0.8f,
            MobileTime = 1f, SuspensionTime = 1f, WaitPlayerTime = 0.5f,
        });
        State<MothMoveState>(moth, new { MovingObject = moth.transform });
        // The swing state moves along Vector3.right at speed 1, for 1 second per sweep.
        State<MothSwingState>(moth, new { MovingObject = moth.transform, SingleMobileTime = 1f, SingleMovingDirection = Vector3.right, MovementSpeed = 1f });
        // The gun hangs under the MothShootingState child rather than on the moth.
        var shooting = State<MothShootingState>(moth);
        Gun(shooting.gameObject);
        // A single moth at the controller's origin.
        return Formed<MothEntityController>("Moth", moth, new[] { Vector3.zero });
    }

    private static GameObject Boatmen()
    {
        // Fires across a full 360 degrees; the angle step starts at 30 and narrows by 2 down to
        // 15.
        var boatman = Entity<BoatmanAi>("Boatman", NpcType.BlackBeetle, 4f, 25, false, new
        {
            MoveAnimationclip = WalkDown, DriftAnimationclip = Fly, ShootAnimationclip = Shoot, MoveDownClip = WalkDown, FallDownClip = Fall,
            WaitPlayerTime = 0.5f, MovementSpeed = 2f, MovementSpeedIncrementor = 0.2f, MovementSpeedMax = 4f, MovementDistance = 2f,
            DriftSpeed = 1f, DriftSpeedIncrementor = 0.1f, DriftSpeedMax = 2f, DriftDistance = 1f, FireAllAngle = 360f, FireAngle = 30f,
            FireAngleDecrementor = 2f, FireAngleMin = 15f, WeaponRotationSpeed = 360f, EnemyAnimation = library, BathroomBugAnimation = library,
        });
        State<EnemyMoveBaseState>(boatman, new { MovingObject = boatman.transform });
        var pivot = Make.Object("GunPivot", boatman);
        // Same pivot layout as the soldier bee, with a fast 0.1 fire rate.
        State<WeaponRotationBaseState>(boatman, new { GunObject = pivot.transform, WeaponSystemObject = Gun(pivot, "Gun", 0.1f), RotationDirection = new Vector3(0f, 0f, 1f) });
        return Formed<BoatmanController>("Boatman", boatman, Pair);
    }

    private static GameObject Cockroaches()
    {
        var roach = Entity<CockroachAi>("Cockroach", NpcType.Cockroach, 4f, 25, false, new
        {
            MoveAnimationclip = WalkDown, LeftMoveAnimationclip = WalkLeft, MoveDownClip = WalkDown, FallDownClip = Fall, WaitPlayerTime = 0.5f,
            MovementSpeed = 3f, MovementSpeedIncrementor = 0.2f, MovementSpeedMax = 5f, MovementDownDistance = 3f, SwingDistance = 3f,
        });
        State<EnemyMoveBaseState>(roach, new { MovingObject = roach.transform });
        // Moves with the move state and the swing state, and has no gun.
        State<SwingBaseState>(roach, new { MovingObject = roach.transform });
        return Formed<CockroachController>("Cockroach", roach, Pair);
    }

    private static GameObject Pillbugs()
    {
        var pillbug = Entity<PillbugAi>("Pillbug", NpcType.Pillbug, 4f, 25, false, new
        {
            PillbugWalkAnimationclip = WalkDown, PillbugCurledAnimationClip = Curled, PillbugScrollingAnimationClip = Attack, MoveDownClip = WalkDown,
            FallDownClip = Fall, MoveSpeed = 2f, MoveSpeedMax = 4f, WaitPlayerTime = 0.5f, MovementSpeed = 4f, MobileSpeedIncrementor = 0.2f,
            MobileSpeedMax = 6f, SeekStrength = 1f, OffTrackvertical = 2f, ReboundDistance = 2f,
        });
        State<EnemyMoveBaseState>(pillbug, new { MovingObject = pillbug.transform });
        // The curve state repeats the AI's values: a seek strength of 1 and a speed of 4 matching
        // MovementSpeed.
        State<CurveMotionStateMachineState>(pillbug, new { MoveGameObject = pillbug.transform, SeekStrength = 1f, Speed = 4f });
        return Formed<PillbugController>("Pillbug", pillbug, new[] { Vector3.zero });
    }

    private static GameObject RobberFlies()
    {
        var fly = Entity<RobberFlyAi>("RobberFly", NpcType.RobberFly, 3f, 25, false, new
        {
            AnimationClipId = Fly, FlyAnimationclip = Fly, WaitPlayerTime = 0.5f, MovementSpeed = 3f, MovementSpeedIncrementor = 0.2f,
            MovementSpeedMax = 5f, FireDelay = 1.5f, FireDelayDecrementor = 0.1f, FireDelayMin = 0.8f, HoverNumber = 2f, HoverNumberDecrementor = 0.2f,
            HoverNumberMin = 1f, DropHorizontalDistance = 2f, DropVerticalDistance = 2f,
        });
        State<EnemyMoveBaseState>(fly, new { MovingObject = fly.transform });
        State<HoverMoveBaseState>(fly, new { MovingObject = fly.transform, MovementSpeed = 2f, Distance = 2f });
        // Two guns, GunLeft and GunRight, both at the fly's origin and both aimed down.
        Gun(fly, "GunLeft");
        Gun(fly, "GunRight");
        var go = Formed<RobberFlyController>("RobberFly", fly, new[] { Vector3.zero });
        // Unlike Splined, the Flight type is taken from RobberFlyController itself, with the same
        // two flights.
        Make.Set(go.GetComponent<RobberFlyController>(), "possiblePaths", Flights(typeof(RobberFlyController), new Vector3(-6f, 4f, 0f), 2f, 0, new Vector3(6f, 4f, 0f), 2f, 1));
        return go;
    }

    /// <summary>A shelled beetle kept ahead of the player by its controller: body, head and wings (each with its
    /// sprite and animator), two head guns it fires in turn, its dive (move) and sideways swing states.</summary>
    private static GameObject Beetles()
    {
        var beetle = Entity<BasicBeetleAi>("Beetle", NpcType.BasicBeetle, 3f, 30, false, new
        {
            MoveDownClip = WalkDown, FallDownClip = Fall, BeetleWalkAnimationclip = WalkDown, BeetleFiringAnimationclip = Shoot,
            FallTimeInterval = 3f, DownMobileSpeed = 2f, MobileSpeedIncrementor = 0.2f, MobileSpeedMax = 4f, DownMobileDistance = 5f,
            ShellStrength = 1f, ShellStrengthIncrementor = 0.5f, ShellStrengthMax = 3f, FiringSpeed = 1.5f, FireSpeedDecrementor = 0.1f,
            FireSpeedMin = 0.8f, WaitPlayerTime = 0.5f,
        });
        var ai = beetle.GetComponent<BasicBeetleAi>();
        // Set after Entity, replacing its default of 1.
        ai.DorvodorUnits = 2f;
        // Each part is a child with its own sprite and an animator on the shared library. The
        // array order Body, Head, LeftWing, RightWing is the order the four assignments below rely
        // on.
        var parts = new[] { "Body", "Head", "LeftWing", "RightWing" }.Select(n =>
        {
            var part = Make.Object(n, beetle);
            Make.Add<tk2dSprite>(part);
            Make.Add<tk2dSpriteAnimator>(part, new { Library = library });
            return part;
        }).ToArray();
        ai.Body = parts[0];
        ai.Head = parts[1];
        ai.LeftWing = parts[2];
        ai.RightWing = parts[3];
        var shooting = State<BeetleShootingState>(beetle);
        // Both guns hang from the shooting state child, 0.3 to each side and 0.4 below, and keep
        // Gun's downward turn.
        Gun(shooting.gameObject, "GunLeft").transform.localPosition = new Vector3(-0.3f, -0.4f, 0f);
        Gun(shooting.gameObject, "GunRight").transform.localPosition = new Vector3(0.3f, -0.4f, 0f);
        State<BeetleMoveState>(beetle, new { MovingObject = beetle.transform });
        State<BeetleSwingState>(beetle, new { MovingObject = beetle.transform, SingleMobileTime = 1f, SingleMovingDirection = Vector3.right, MovementSpeed = 1f });
        // Passes an offset of 6 to the controller, which gets no formation.
        return Controller<BeetleController>("Beetle", beetle, new { VerticalOffsetFromPlayer = 6f });
    }
}

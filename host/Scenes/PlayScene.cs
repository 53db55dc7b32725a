// The PLAY scene: the run. The camera with its fades and the active zone, the selected hero with
// its weapon, the bullet pools, the GameManager with the zones (each with its path segments, its
// NPC list, boss distance and music), the path, enemy, difficulty and phase managers, the score
// and coin displays, the pause button, the zone banners and the difficulty increase overlay.
using System.Collections.Generic;
using System.Linq;
using Assets.InGame.Player;
using Assets.Scripts.CameraBehaviours;
using Lean;
using Assets.Scripts.Game;
using Assets.Scripts.SoundEffects;
using Assets.Scripts.UI.InGame;
using Assets.Scripts.UI.Overlays;
using Assets.Scripts.Utilities;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Ui;
using GarnoLin.Infinity.Utilities;
using UnityEngine;

/// <summary>
/// Build creates objects in a fixed order. The player, camera and bullet pools come first, then the
/// GameManager and its zones, then the managers that read those zones, and last the UI, power-ups,
/// death and boss parts that need the player, UI and zone objects.
/// </summary>
public static class PlayScene
{
    /// <summary>Each zone's name as the banner shows it, and the boss met at its end.</summary>
    public static readonly Dictionary<ZoneName, string> ZoneTitles = new Dictionary<ZoneName, string>
    {
        { ZoneName.Pilot, "Living Room" }, { ZoneName.Bedroom, "Bedroom" }, { ZoneName.Bathroom, "Bathroom" },
        { ZoneName.Kitchen, "Kitchen" }, { ZoneName.Garden, "Garden" }, { ZoneName.Garage, "Garage" },
        { ZoneName.WideLivingRoom, "Wide Living Room" },
    };

    /// <summary>
    /// Must hold every key of ZoneTitles, because Build indexes it for each ZoneTitles entry; a
    /// missing zone would throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<ZoneName, string> GermanZoneTitles = new Dictionary<ZoneName, string>
    {
        { ZoneName.Pilot, "Wohnzimmer" }, { ZoneName.Bedroom, "Schlafzimmer" }, { ZoneName.Bathroom, "Badezimmer" },
        { ZoneName.Kitchen, "Küche" }, { ZoneName.Garden, "Garten" }, { ZoneName.Garage, "Garage" },
        { ZoneName.WideLivingRoom, "Großes Wohnzimmer" },
    };

    /// <summary>
    /// The zone sequence. A zone's index here also picks its boss from Bosses and its next zone.
    /// </summary>
    private static readonly ZoneName[] Order =
    {
        ZoneName.Pilot, ZoneName.Bedroom, ZoneName.Bathroom, ZoneName.Kitchen, ZoneName.Garden, ZoneName.Garage, ZoneName.WideLivingRoom,
    };

    /// <summary>
    /// Read by the same index as Order, so both need at least seven entries. JetpackGeneral is both
    /// the first and the seventh entry.
    /// </summary>
    private static readonly BossToken[] Bosses =
    {
        BossToken.JetpackGeneral, BossToken.CountMosqula, BossToken.Silverfish, BossToken.Eskimouse, BossToken.FalseQueen, BossToken.KingGoo, BossToken.JetpackGeneral,
    };

    /// <summary>
    /// Set as every zone's bossTriggerDistance; 400 is twenty path segments of length 20.
    /// </summary>
    public const float BossTriggerDistance = 400f;
    public const float SegmentLength = 20f;

    public static void Build()
    {
        // Phrase keys are the enum names, so "Pilot" maps to English "Living Room" and German
        // "Wohnzimmer".
        var phrases = ZoneTitles.ToDictionary(z => z.Key.ToString(), z => Phrase(z.Value, GermanZoneTitles[z.Key]));
        phrases["LightSpeed"] = Phrase("Lightspeed!", "Lichtgeschwindigkeit!");
        phrases["CrushAnts"] = Phrase("Crush the Ants!", "Zerquetsch die Ameisen!");
        // A format string with two positional slots, {0} and {1}, in both languages.
        phrases["EpisodeAct"] = Phrase("Episode {0}, Act {1}", "Episode {0}, Akt {1}");
        Make.Phrases(phrases);
        Make.Add<SystemLanguageReader>(Make.Object("SystemLanguageReader"));

        Make.Object("CachedGameObjects");
        Make.Object("InitialPooledObjects");
        var sounds = Make.Object("GameSoundEffects");
        // Each clip is created with its own length in seconds, from 0.2 for ButtonClick to 2 for
        // Victory.
        Make.Add<GameSoundEffects>(sounds, new
        {
            buttonClick = Make.Clip("ButtonClick", 0.2f), panelIntroOutro = Make.Clip("PanelEffect", 0.4f),
            attackWarning = Make.Clip("AttackWarning", 1f), bannerEntrance = Make.Clip("BannerEntrance", 0.5f),
            difficultyUp = Make.Clip("DifficultyUp", 0.5f), pause = Make.Clip("Pause", 0.3f),
            sizeUpText = Make.Clip("SizeUpText", 0.5f), victory = Make.Clip("Victory", 2f),
        });

        var player = Player();
        Camera();
        BulletPools();

        var manager = Make.Object("GameManager");
        // Select's index overload passes each ZoneName with its position to Zone, so the seven
        // zones come out in Order's order.
        Make.Add<GameManager>(manager, new
        {
            zones = Order.Select(Zone).ToArray(), startingZoneId = ZoneName.Pilot,
            verticalMoveSpeed = 4f, scorePerUnitTravelled = 25f, lightSpeedDuration = 3f,
        });
        // The difficulty, phase and score components share the GameManager's object.
        Make.Add<DifficultyManager>(manager);
        Make.Add<GamePhaseListener>(manager);
        Make.Add<ScoreKeeper>(manager);
        Make.Add<PathController>(Make.Object("PathController"));
        Make.Add<EnemyManager>(Make.Object("EnemyManager"));
        Make.Add<FlightPathController>(Make.Object("FlightPathController"));
        // The zone array is read back from the added GameManager rather than rebuilt, and the same
        // array is later passed to PlayBosses.
        PlayEnemies.Build(manager.GetComponent<GameManager>().zones);
        PlayQuests.Build();
        Make.Add<WakeLockManager>(Make.Object("WakeLockManager"));

        var environment = Make.Object("EnvironmentalController");
        // One inactive effects object is created per zone, plus one for light speed, all under the
        // controller.
        Make.Add<EnvironmentalController>(environment, new
        {
            LivingRoomEffects = Make.Object("LivingRoomEffects", environment, false), KitchenEffects = Make.Object("KitchenEffects", environment, false),
            GardenEffects = Make.Object("GardenEffects", environment, false), BedroomEffects = Make.Object("BedroomEffects", environment, false),
            GarageEffects = Make.Object("GarageEffects", environment, false), BathroomEffects = Make.Object("BathroomEffects", environment, false),
            LightSpeedEffects = Make.Object("LightSpeedEffects", environment, false), WideLivingRoomEffects = Make.Object("WideLivingRoomEffects", environment, false),
        });

        // The UI root must exist before the power-ups, because the bomb button and flash are
        // parented to it.
        var ui = Ui();
        PlayPowerups.Build(player, ui);
        PlayDeath.Build();
        PlayBosses.Build(manager.GetComponent<GameManager>().zones);
    }

    /// <summary>
    /// Maps the language names "English" and "German" to the text in each language.
    /// </summary>
    private static Dictionary<string, string> Phrase(string english, string german) { return new Dictionary<string, string> { { "English", english }, { "German", german } }; }

    /// <summary>An inactive template object, as a prefab of the scene.</summary>
    private static GameObject Prefab(string name) { return Make.Object(name, null, false); }

    /// <summary>
    /// Takes any number of names, zero included, which gives an empty clip list. Every clip is 0.5
    /// long, and unlike PlayPowerups.Clips no default clip is set.
    /// </summary>
    private static Animation Clips(GameObject go, params string[] names)
    {
        var anim = Make.Add<Animation>(go, new { playAutomatically = false });
        anim.clips = names.Select(n => new AnimationClip { name = n, length = 0.5f }).ToArray();
        return anim;
    }

    /// <summary>
    /// Sets the layer by name; LayerMask.NameToLayer only finds layers defined in the project.
    /// Every body gets a kinematic Rigidbody2D so it is not moved by physics.
    /// </summary>
    private static T Body<T>(GameObject go, string layer, bool trigger) where T : Collider2D
    {
        go.layer = LayerMask.NameToLayer(layer);
        var c = Make.Add<T>(go, new { isTrigger = trigger });
        Make.Add<Rigidbody2D>(go, new { isKinematic = true });
        return c;
    }

    private static Zone Zone(ZoneName id, int index)
    {
        // Each zone gets a straight, a bend and a bend-back segment, no NPCs, its boss by index,
        // and music clips of 120 s for boss and background and 60 s for ambience.
        return new Zone
        {
            Id = id,
            nextZoneId = index + 1 < Order.Length ? Order[index + 1] : ZoneName.Bedroom,
            pathSegments = new[] { Segment(id + "PathStraight", 0f, 0, 0), Segment(id + "PathBend", 2f, 0, 0), Segment(id + "PathBendBack", -2f, 0, 0) },
            npcs = new EnemyManager.NpcInfo[0],
            BossName = Bosses[index],
            bossMusic = Make.Clip(id + "BossMusic", 120f),
            bossTriggerDistance = BossTriggerDistance,
            backgroundMusic = Make.Clip(id + "Music", 120f),
            AmbientMusic = Make.Clip(id + "Ambience", 60f),
        };
    }

    /// <summary>A path segment prefab: SegmentLength long, its end shifted sideways by shift.</summary>
    private static GameObject Segment(string name, float shift, int startConnector, int endConnector)
    {
        var go = Prefab(name);
        var start = Make.Object("Start", go);
        var end = Make.Object("End", go);
        // The end point sits SegmentLength ahead and shift units sideways.
        end.transform.localPosition = new Vector3(shift, SegmentLength, 0f);
        // The trigger box is 8 wide and spans the segment. Its offset is half the shift sideways,
        // so for shift 2 the end is at (2, 20) and the box centre is at (1, 10), midway between
        // start and end.
        Make.Add<BoxCollider2D>(go, new { isTrigger = true, size = new Vector2(8f, SegmentLength), offset = new Vector2(shift / 2f, SegmentLength / 2f) });
        Make.Add<PathSegment>(go, new { startPos = start.transform, endPos = end.transform, startConnectorId = startConnector, endConnectorId = endConnector, dorvodorUnits = 2 });
        return go;
    }

    private static GameObject Player()
    {
        var player = Make.Object("Player");
        // The player's own body is a solid 0.8 by 0.8 box, not a trigger, on the "Player" layer.
        Body<BoxCollider2D>(player, "Player", false).size = new Vector2(0.8f, 0.8f);
        Make.Add<tk2dSprite>(player);
        // The animator library is built from the clip names collected over every hero's animation
        // class.
        IPlayerAnimationNames(out var clipNames);
        Make.Add<tk2dSpriteAnimator>(player, new
        {
            Library = new tk2dSpriteAnimation
            {
                clips = clipNames.Select(n => new tk2dSpriteAnimationClip
                {
                    name = n, fps = 10f,
                    wrapMode = n.EndsWith("Run") || n.EndsWith("Walk") ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once,
                }).ToArray(),
            },
        });
        var weapon = Make.Object("Weapon", player);
        weapon.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        // The six configurations and six fire rates run from one Small1 bullet with rate 0.4 up to
        // five Power1 bullets with rate 0.15.
        Make.Add<WeaponSystem>(weapon, new
        {
            upgradeLevels = new[]
            {
                Config(WeaponSystem.BulletOption.Small1, 1), Config(WeaponSystem.BulletOption.Normal1, 1), Config(WeaponSystem.BulletOption.Normal1, 2),
                Config(WeaponSystem.BulletOption.Normal1, 3), Config(WeaponSystem.BulletOption.Power1, 3), Config(WeaponSystem.BulletOption.Power1, 5),
            },
            fireRates = new[] { 0.4f, 0.35f, 0.3f, 0.25f, 0.2f, 0.15f },
            bulletSpeed = 12f,
            shotFiredClip = Make.Clip("Shot", 0.1f),
        });
        Make.Add<AudioSource>(weapon, new { playOnAwake = false });
        // The shield child starts inactive. There are five bomb damage levels, from 10 to 40.
        Make.Add<PlayerController>(player, new
        {
            weapon = weapon.GetComponent<WeaponSystem>(), shield = Make.Object("Shield", player, false),
            bombDamageLevels = new[] { 10f, 15f, 20f, 30f, 40f }, SparkColor = Color.yellow,
        });
        return player;
    }

    /// <summary>
    /// Reads the Walk, DeathFall, DeathWater and DeathProjectile properties of each of the seven
    /// animation objects by reflection, then removes shared names with Distinct. A class lacking
    /// one of these properties would make GetProperty return null and the call would throw.
    /// </summary>
    private static void IPlayerAnimationNames(out string[] names)
    {
        var heroes = new object[] { new AlexPlayerAnimation(), new AdamPlayerAnimation(), new AlyssaPlayerAnimation(), new AntoniAnimation(), new DorvodorPlayerAnimation(), new PrincessDoveAnimation(), new QueenAmyAnimation() };
        names = heroes.SelectMany(h => new[] { "Walk", "DeathFall", "DeathWater", "DeathProjectile" }.Select(p => (string)h.GetType().GetProperty(p).GetValue(h))).Distinct().ToArray();
    }

    private static WeaponSystem.WeaponConfiguration Config(WeaponSystem.BulletOption type, int count)
    {
        // Every level uses the same 8-degree spread.
        return new WeaponSystem.WeaponConfiguration { bulletType = type, bulletCount = count, spreadAngle = 8f };
    }

    private static void Camera()
    {
        var cam = Make.Object("Main Camera");
        cam.transform.position = new Vector3(0f, 6f, -10f);
        // An orthographic size of 8 shows 16 world units vertically.
        Make.Add<Camera>(cam, new { orthographicSize = 8f });
        var fade = Make.Object("LightSpeedTransition", cam);
        Make.Add<MeshRenderer>(fade);
        // The single EMTransition is passed as both the light-speed transition and the normal
        // transition.
        var transition = Make.Add<EMTransition>(fade, new { duration = 0.5f });
        Make.Add<CameraScript>(cam, new
        {
            Attached = false, VerticalSpringLength = 0.25f, cameraYOffset = -3f, cameraDepth = 10f,
            HorizontalSpringStrength = 4f, HorizontalSpringLength = 0.5f, VerticalSpringStrength = 8f,
            lightSpeedTransition = transition, normalTransition = transition, lightSpeedWhiteoutTime = 0.5f,
        });
        Clips(cam, "CameraShake", "BombCameraShake");
        Make.Add<CameraRotation>(cam, new { Speed = 40f, MaxAngle = 15f, cameraShake = Make.Add<CameraShake>(cam) });
        var zone = Make.Object("ActiveZone", cam);
        // The active zone is a 24 by 30 trigger carried with the camera, taller than the 16-unit
        // view.
        Body<BoxCollider2D>(zone, "ActiveZone", true).size = new Vector2(24f, 30f);
    }

    private static GameObject BulletPrefab(string name, float damage)
    {
        var go = Prefab(name);
        // Each bullet template has a 0.15 trigger circle on the "Projectile" layer.
        Body<CircleCollider2D>(go, "Projectile", true).radius = 0.15f;
        Make.Add<Bullet>(go, new { damage });
        return go;
    }

    /// <summary>A pooled particle effect that hides itself when it is over.</summary>
    private static GameObject Effect(string name)
    {
        var go = Prefab(name);
        Make.Add<ParticleSystem>(go, new { duration = 0.3f });
        Make.Add<ParticleSystemAutoDestruct>(go);
        return go;
    }

    private static void BulletPools()
    {
        // Damage is 1 for normal, 0.5 for small and 2 for power bullets.
        var normal = BulletPrefab("NormalBullet", 1f);
        var small = BulletPrefab("SmallBullet", 0.5f);
        var power = BulletPrefab("PowerBullet", 2f);
        var spark = Effect("Spark");
        var blood = Effect("Blood");
        // One BulletInfo is assigned to all seven heroes, with 20 normal, 20 small and 10 power
        // bullets.
        var hero = new BulletPoolManager.BulletInfo
        {
            NormalBulletPrefab = normal, NormalBulletsToSpawn = 20, SmallBulletPrefab = small, SmallBulletsToSpawn = 20,
            PowerBulletPrefab = power, PowerBulletsToSpawn = 10,
        };
        // Adds 20 enemy bullets of damage 1, plus 5 sparks and 5 blood effects.
        Make.Add<BulletPoolManager>(Make.Object("BulletPoolManager"), new
        {
            Alex = hero, Alyssa = hero, Dorvodor = hero, QueenAmy = hero, Antoni = hero, PrincessDove = hero, Adam = hero,
            EnemyStandardBulletPrefab = BulletPrefab("EnemyBullet", 1f), EnemyStandardBulletsToSpawn = 20,
            sparkPrefab = spark, bloodPrefab = blood, numSparksToSpawn = 5, numBloodParticleToSpawn = 5,
        });
    }

    private static GameObject Ui()
    {
        var ui = Make.Object("UICamera");
        Make.Add<UISoundEffectManager>(ui, new { buttonClick = Make.Clip("ButtonClick", 0.2f) });
        var pause = Make.Object("PauseButton", ui);
        Make.Add<BoxCollider>(pause);
        // The settings button starts inactive.
        var settings = Make.Object("SettingsButton", ui, false);
        Make.Add<BoxCollider>(settings);
        Make.Add<UICameraReceiveMessageScript>(ui, new
        {
            pauseAnimation = Clips(pause, "pausebuttonback", "pausebuttonout"),
            settingsAnim = Clips(settings, "SettingsButtonEnter", "SettingsButtonExit"),
        });
        Make.Add<InGameUIMessenger>(pause, new { uiCamera = ui });
        // Scenes.Build clears Wiring before each scene, so this mapping of the pause press to
        // PauseButtonClicked holds only while this scene is built.
        Scenes.Wiring["PauseButton"] = "PauseButtonClicked";
        MenuSharing.Sharing(ui);

        // Make.Text returns a component, so the script goes on that component's object; both
        // displays start at "0".
        Make.Add<ScoreScript>(Make.Text("Score", ui, "0").gameObject);
        Make.Add<UiCoinScript>(Make.Text("Coins", ui, "0").gameObject);

        var overlays = Make.Object("Overlays", ui);
        // The light-speed banner reuses ZoneBannerSimple and the simple banner's entrance and exit
        // clip names.
        Make.Add<ZoneBannerController>(overlays, new
        {
            uiContainer = overlays,
            zoneBannerWithQuests = Overlay(Banner<ZoneBannerDetailed>("ZoneBannerDetailed", "DetailedZoneBanner_OL_Entrance", "DetailedZoneBanner_OL_Exit")),
            zoneBannerNoQuests = Overlay(Banner<ZoneBannerSimple>("ZoneBannerSimple", "SimpleZoneBanner_OL_Entrance", "SimpleZoneBanner_OL_Exit")),
            zoneBannerLightSpeed = Overlay(Banner<ZoneBannerSimple>("LightSpeedBanner", "SimpleZoneBanner_OL_Entrance", "SimpleZoneBanner_OL_Exit")),
        });
        var difficulty = Prefab("DifficultyIncrease");
        Clips(difficulty, "DifficultyIncrease_OL_Entrance", "DifficultyIncrease_OL_Exit");
        Make.Text("Text", difficulty, "Difficulty Up!");
        Make.Add<DifficultyIncreaseOverlay>(difficulty);
        Make.Add<ReturnOLOnTransitionOut>(difficulty);
        Make.Add<DifficultyIncreaseController>(overlays, new { uiContainer = overlays, difficultyIncrease = Overlay(difficulty.GetComponent<OverlayBase>()) });
        return ui;
    }

    private static OverlayInformation Overlay(OverlayBase prefab) { return new OverlayInformation { OverlayPrefab = prefab }; }

    /// <summary>
    /// The banner is returned as OverlayBase so it can be wrapped by Overlay.
    /// </summary>
    private static OverlayBase Banner<T>(string name, string entrance, string exit) where T : ZoneBannerBase
    {
        var go = Prefab(name);
        Clips(go, entrance, exit);
        var banner = Make.Add<T>(go, new { zoneNameDisplay = Make.Text("ZoneName", go), subtitleDisplay = Make.Text("Subtitle", go) });
        Make.Add<ReturnOLOnTransitionOut>(go);
        return banner;
    }
}

// The bosses of the PLAY scene: each zone's boss as Zone.BossName names it, an inactive template
// (prefab) of its controller holding the pooled boss entity with its parts (guns, sounds, sprite
// animation, death explosion); the boss comic overlay, whose entrance and exit clips show and
// hide the boss warning (backdrop, pulsing warning signs, warning sound); and the victory banner.
using System.Collections.Generic;
using System.Linq;
using Assets.InGame.Enemies;
using Assets.Scripts.Game;
using Assets.Scripts.UI.Overlays;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

public static class PlayBosses
{
    internal static GameObject templates;

    public static void Build(Zone[] zones)
    {
        templates = Make.Object("BossTemplates", null, false);
        var bosses = new Dictionary<BossToken, GameObject>
        {
            { BossToken.JetpackGeneral, JetpackGeneral() },
            { BossToken.CountMosqula, PlayBossesA.CountMosqula() },
            { BossToken.Silverfish, PlayBossesA.Silverfish() },
            { BossToken.Eskimouse, PlayBossesA.EskiMouse() },
            { BossToken.FalseQueen, PlayBossesB.FalseQueen() },
            { BossToken.KingGoo, PlayBossesB.KingGoo() },
        };
        foreach (var zone in zones)
        {
            GameObject boss;
            zone.boss = bosses.TryGetValue(zone.BossName, out boss) ? boss : bosses[BossToken.JetpackGeneral];
        }
        Ui(GameObject.Find("UICamera"));
    }

    internal static tk2dSpriteAnimation Library(params string[] names)
    {
        return new tk2dSpriteAnimation
        {
            clips = names.Select(n => new tk2dSpriteAnimationClip
            {
                name = n, fps = 10f,
                frames = Enumerable.Range(0, 4).Select(f => new tk2dSpriteAnimationFrame { spriteId = f }).ToArray(),
                wrapMode = n.StartsWith("loop") ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once,
            }).ToArray(),
        };
    }

    internal static AudioClip[] Clips(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Make.Clip(name + i, 0.5f)).ToArray();
    }

    /// <summary>A boss entity: trigger collider, kinematic body, sounds, sprite animation, flash, AI and its death explosion.</summary>
    internal static T Entity<T>(string name, NpcType type, float health, int worth, tk2dSpriteAnimation library, object fields) where T : EnemyBase
    {
        var go = Make.Object(name, templates);
        go.layer = LayerMask.NameToLayer("Enemy");
        Make.Add<BoxCollider2D>(go, new { isTrigger = true, size = new Vector2(2f, 2f) });
        Make.Add<Rigidbody2D>(go, new { isKinematic = true });
        var audio = Make.Add<AudioSource>(go, new { playOnAwake = false });
        var sounds = Make.Add<NPCSoundHelper>(go, new
        {
            NPCAudioSource = audio, SecondaryExplosionAudioSource = Make.Add<AudioSource>(go, new { playOnAwake = false }),
            AudioClips = Clips(name + "Explosion", 2), DeathAudio = Clips(name + "Death", 1), HitAudioClip = Make.Clip(name + "Hit", 0.1f),
            BackGroundAudioSource = new[] { audio },
        });
        Make.Add<tk2dSprite>(go);
        Make.Add<tk2dSpriteAnimator>(go, new { Library = library });
        Make.Add<FlashOnHit>(go, new { HitFlashDuration = 0.2f, HitTintColor = Color.red, DefaultTint = Color.white });
        var ai = Ai<T>(go, library, sounds, type, health, worth, fields);
        Make.Set(ai, "ExplosionPrefab", Make.Object(name + "Explosion", templates));
        return ai;
    }

    /// <summary>An enemy's AI with its kind, health, worth, animations and sounds.</summary>
    internal static T Ai<T>(GameObject go, tk2dSpriteAnimation library, NPCSoundHelper sounds, NpcType type, float health, int worth, object fields) where T : EnemyBase
    {
        var ai = Make.Add<T>(go, fields);
        ai.Type = type;
        ai.Health = health;
        ai.Worth = worth;
        ai.AnimationLibrary = library;
        ai.EnemySoundHelper = sounds;
        return ai;
    }

    /// <summary>A part of a boss: a child at the given place.</summary>
    internal static GameObject Part(GameObject parent, string name, Vector3 at = default(Vector3))
    {
        var go = Make.Object(name, parent);
        go.transform.localPosition = at;
        return go;
    }

    internal static tk2dSpriteAnimator Animator(GameObject go, tk2dSpriteAnimation library)
    {
        Make.Add<tk2dSprite>(go);
        return Make.Add<tk2dSpriteAnimator>(go, new { Library = library });
    }

    internal static BossSoundHelper BossSounds(GameObject go, string name, int count)
    {
        return Make.Add<BossSoundHelper>(go, new
        {
            NPCAudioSource = Make.Add<AudioSource>(go, new { playOnAwake = false }), AudioClips = Clips(name + "Boss", count),
            BossBackGroundSound = Make.Add<AudioSource>(go, new { playOnAwake = false, loop = true }), BossBackGroundClip = Make.Clip(name + "Theme", 30f),
        });
    }

    /// <summary>A gun child aiming down at the player's side of the screen.</summary>
    internal static WeaponSystem Gun(GameObject parent, string name, Vector3 at)
    {
        var go = Make.Object(name, parent);
        go.transform.localPosition = at;
        go.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        Make.Add<AudioSource>(go, new { playOnAwake = false });
        return Make.Add<WeaponSystem>(go, new { bulletSpeed = 6f, currentFireRate = 0.1f });
    }

    /// <summary>The boss's controller template, holding its entity.</summary>
    internal static GameObject Controller<T>(string name, EnemyBase entity, object fields) where T : EnemyController
    {
        var go = Make.Object(name, templates);
        go.layer = LayerMask.NameToLayer("Enemy");
        Make.Add<BoxCollider2D>(go, new { isTrigger = true, size = new Vector2(2f, 2f) });
        Make.Add<Rigidbody2D>(go, new { isKinematic = true });
        var c = Make.Add<T>(go, fields);
        c.Templates = new[] { entity.gameObject };
        return go;
    }

    private static GameObject JetpackGeneral()
    {
        var library = Library("loopMove", "leftShoot", "rightShoot", "loopChargeUp", "loopRotate", "loopRecharge", "death");
        var boss = Entity<BossJetpackGeneral>("JetpackGeneral", NpcType.SoldierAntBoss, 40f, 1000, library, new
        {
            MoveAnimationClip = 0, LeftShootAnimationClip = 1, RightShootAnimationClip = 2, ChargeUpAnimationClip = 3,
            BossRotateAnimationClip = 4, RechargeAnimationClip = 5, BossDeathAnimation = 6,
            HorizontalMovementSpeed = 2f, HorizontalMovementDistance = 3f, HorizontalMovementSpeedIncrementor = 0.2f, HorizontalMovementMaxSpeed = 4f,
            IdleTime = 1f, ShotBurstInterval = 1f, ShotBurstIntervalDecrementor = 0.1f, ShotBurstIntervalMin = 0.5f,
            BulletsPerShotBurst = 3f, BulletsPerShotBurstIncrementor = 1f, BulletsPerShotBurstMax = 6f,
            BulletInterval = 0.2f, BulletIntervalDecrementor = 0.02f, BulletIntervalMin = 0.1f, NumberofShotBurstsTilSpin = 3f,
            ChargeUpTime = 1.5f, ChargeUpTimeDecrementor = 0.1f, ChargeUpTimeMin = 0.8f, SpinAmount = 1f, SpinAmountIncrementor = 0.5f, SpinAmountMax = 2f,
            SpinShotAngle = 30f, SpinShotAngleDecrementor = 5f, SpinShotAngleMin = 15f,
            RechargeTime = 2f, RechargeTimeDecrementor = 0.2f, RechargeTimeMin = 1f, RotationSpeed = 180f,
        });
        var target = Make.Object("GunTarget", boss.gameObject);
        boss.WeaponLeft = Gun(target, "GunLeft", new Vector3(-1f, -0.5f, 0f));
        boss.WeaponRight = Gun(target, "GunRight", new Vector3(1f, -0.5f, 0f));
        boss.GunTargetform = target.transform;
        boss.BossSoundHelpers = BossSounds(boss.gameObject, "JetpackGeneral", 3);
        return Controller<BossJetpackGeneralController>("JetpackGeneralBoss", boss, new { VerticalOffsetFromPlayer = 7f });
    }

    internal static AnimationClip Clip(string name, float length, params object[] events)
    {
        var clip = new AnimationClip { name = name, length = length };
        for (int i = 0; i < events.Length; i += 2) clip.AddEvent(new AnimationEvent { time = (float)events[i], functionName = (string)events[i + 1] });
        return clip;
    }

    private static void Ui(GameObject ui)
    {
        var comic = Make.Object("BossComic", null, false);
        Make.Add<Animation>(comic, new { playAutomatically = false }).clips = new[]
        {
            Clip("BossComic_OL_Entrance", 3f, 0.01f, "FadeInBg", 0.01f, "StartPulse"),
            Clip("BossComic_OL_Exit", 1f, 0.01f, "StopPulse", 0.01f, "FadeOutBg"),
        };
        Make.Add<AudioSource>(comic, new { playOnAwake = false });
        var backdrop = Make.Object("BossWarning", comic);
        Make.Add<tk2dSprite>(backdrop, new { color = new Color(1f, 1f, 1f, 0f) });
        var pulses = new[] { "WarningSignLeft", "WarningSignRight" }.Select(n =>
        {
            var sign = Make.Object(n, comic);
            Make.Add<tk2dSprite>(sign, new { color = new Color(1f, 1f, 1f, 0f) });
            return Make.Add<AlphaPulse>(sign, new { PulseTime = 0.5f });
        }).ToArray();
        Make.Add<BossDangerController>(comic, new { Background = backdrop.GetComponent<tk2dSprite>(), Pulses = pulses, WarningClip = Make.Clip("BossWarning", 3f) });
        var comicOverlay = Make.Add<BossComicOverlay>(comic, new
        {
            playerPortrait = Make.Add<tk2dSprite>(Make.Object("PlayerPortrait", comic)), bossPortrait = Make.Add<tk2dSprite>(Make.Object("BossPortrait", comic)),
        });
        Make.Add<ReturnOLOnTransitionOut>(comic);
        Make.Add<BossComicController>(Make.Object("BossComicController", ui), new { uiContainer = ui, bossComicInfo = new OverlayInformation { OverlayPrefab = comicOverlay } });

        var banner = Make.Object("VictoryBanner", null, false);
        var victory = Make.Add<VictoryBannerBehaviour>(banner, new { delayForAlexExpandMessage = 1.5f, scoreText = Make.Text("VictoryScore", banner) });
        Make.Add<VictoryBannerController>(Make.Object("VictoryBannerController", ui), new { bannerPrefab = victory, uiContainer = ui });
        PlayFinalBoss.Build(ui);
    }
}

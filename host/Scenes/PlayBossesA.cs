// Three bosses of the PLAY scene, each an inactive template of its controller holding the pooled
// boss with the parts its AI reaches for: Count Mosqula (body, wing and boon animators, the timer
// of his first phase, the aimed middle gun, two sweeping wing guns, the swarm particles and the
// mosquitoes he lets loose), the Silverfish (swimming, the phase timer, the big bullets that burst
// into small ones and the tentacles that rise and shoot) and the Eski mouse (walking, the phase
// timer, the two spreading guns and the middle guns, and the caves, bombs and coins it drops).
using Assets.InGame.Enemies;
using Assets.Scripts.Game;
using GarnoLin.Infinity.InGame.Coins;
using GarnoLin.Infinity.InGame.Enemy;
using UnityEngine;
using static PlayBosses;

public static class PlayBossesA
{
    /// <summary>A gun that a rotation state turns: its holder sets the direction the turning starts from.</summary>
    private static WeaponSystem Swivel(GameObject parent, string name, Vector3 at, float angle)
    {
        var holder = Part(parent, name, at);
        holder.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        var gun = PlayBosses.Gun(holder, name + "Gun", Vector3.zero);
        gun.transform.localRotation = Quaternion.identity;
        return gun;
    }

    /// <summary>A thing the boss lets loose that hurts the hero on contact, kept as an active template outside the boss.</summary>
    private static GameObject Hazard(string name, string layer, float radius)
    {
        var go = Make.Object(name, PlayBosses.templates);
        go.layer = LayerMask.NameToLayer(layer);
        Make.Add<CircleCollider2D>(go, new { radius });
        Make.Add<Rigidbody2D>(go, new { isKinematic = true });
        return go;
    }

    public static GameObject CountMosqula()
    {
        var library = PlayBosses.Library("bothWing", "closeWings", "fireRight", "fireLeft", "grow", "loopLaugh", "loopLaughWing", "leftWing", "rightWing");
        var mosquito = Hazard("MosqulaMosquito", "Obstacle", 0.3f);
        Make.Add<MosqulaMosquitoMoveState>(mosquito, new
        {
            MovingObject = mosquito.transform, XMobileDic = 0f, YMobileDic = 12f, MovingDirection = Vector3.down, XMovementSpeed = 0f, YMovementSpeed = 5f,
            LifeTime = 3f, Flight = Make.Clip("MosquitoFlight", 1f), Ignite = Make.Clip("MosquitoIgnite", 0.3f),
            audioSources = Make.Add<AudioSource>(mosquito, new { playOnAwake = false }),
        });

        var boss = PlayBosses.Entity<CountMosqulaAi>("CountMosqula", NpcType.BossCountMosqula, 50f, 1500, library, new
        {
            BothWingAnimationClip = 0, CloseWingsAnimationClip = 1, FireRightAnimationClip = 2, FireLeftAnimationClip = 3, GrowAnimationClip = 4,
            LaughAnimationClip = 5, LaughWingAnimationClip = 6, LeftWingAnimationClip = 7, RightWingAnimationClip = 8,
            WaitPlayerTime = 1f, LaughTime = 1.5f, LaughTimeDecrementor = 0.1f, LaughTimeMin = 0.8f,
            PhaseOneTime = 4f, PhaseOneTimeIncrementor = 0.5f, PhaseOneTimeMax = 6f,
            PhaseOneShotInterval = 0.8f, PhaseOneShotIntervalDecrementor = 0.05f, PhaseOneShotIntervalMin = 0.4f, PhaseOneBulletClusterAmount = 3f,
            PhaseTwoArcCycleAmount = 2f, PhaseTwoShotInterval = 1.2f, PhaseTwoArcCycleIncrementor = 1f, PhaseTwoArcCycleMax = 4f,
            PhaseTwoFinalFireAngle = 20f, PhaseTwoFinalFireAngleDecrementor = 2f, PhaseTwoFinalFireAngleMin = 10f, WeaponRotationSpeed = 120f,
        });
        var go = boss.gameObject;
        boss.AnimatorOne = Animator(Part(go, "Body"), library);
        boss.AnimatorTwo = Animator(Part(go, "Wings"), library);
        boss.BoonAnimator = Animator(Part(go, "Boon"), library);
        boss.ParticleSystemObject = Make.Add<ParticleSystem>(Part(go, "Swarm"), new { duration = 1f, loop = true });
        boss.MiddleTarget = Part(go, "MiddleTarget", new Vector3(0f, -6f, 0f));
        boss.MiddleWeapon = PlayBosses.Gun(go, "MiddleGun", new Vector3(0f, -1f, 0f));
        boss.MiddleWeapon.target = boss.MiddleTarget.transform;
        boss.MiddleWeapon.spreadAngle = 15f;
        boss.LeftWeaponSystem = Wing(go, "LeftWing", -1f, 90f);
        boss.RightWeaponSystem = Wing(go, "RightWing", 1f, -90f);
        Make.Add<MosqulaTimerHelper>(Part(go, "PhaseTimer"));
        Make.Add<WeaponAuxiliaryTargetingSystems>(Part(go, "Aim"), new { OpenAimDistance = 1f, TheOffset = new Vector3(0.5f, 0f, 0f) });
        Make.Add<MosqulaMosquitoProduceState>(Part(go, "Mosquitoes"), new
        {
            Mosquito = mosquito,
            MosquitoPosition = new[] { new Vector3(-2f, 0f, 0f), new Vector3(-1f, -0.5f, 0f), new Vector3(0f, -1f, 0f), new Vector3(1f, -0.5f, 0f), new Vector3(2f, 0f, 0f) },
        });
        boss.BossSoundHelpers = PlayBosses.BossSounds(go, "CountMosqula", 6);
        return PlayBosses.Controller<BossCountMosqulaController>("CountMosqulaBoss", boss, new { VerticalOffsetFromPlayer = 7f });
    }

    private static MosqulaWeaponRotationState Wing(GameObject boss, string name, float side, float start)
    {
        var gun = Swivel(boss, name, new Vector3(side * 1.5f, 0f, 0f), 180f);
        return Make.Add<MosqulaWeaponRotationState>(gun.transform.parent.gameObject, new
        {
            GunObject = gun.transform, WeaponSystemObject = gun, RotationAllAngle = 180f, StartAngle = start, RotationDirection = new Vector3(0f, 0f, side),
        });
    }

    public static GameObject Silverfish()
    {
        var library = PlayBosses.Library("inWater", "outWater", "loopUnderWater", "loopOutWater", "loopTentacleShadow", "loopTentacleIdle", "tentacleOut");

        var bullet = Hazard("SilverfishBigBullet", "Obstacle", 0.5f);
        var fan = Swivel(bullet, "Fan", Vector3.zero, 90f);
        fan.currentFireRate = 0f;
        Make.Add<SilverfishBigBullet>(bullet, new
        {
            bigBulletMoveState = Make.Add<SilverfishBigBulletMoveState>(bullet, new { MovingObject = bullet.transform }),
            weaponRotationBaseState = Make.Add<WeaponRotationBaseState>(fan.transform.parent.gameObject, new { GunObject = fan.transform, WeaponSystemObject = fan, RotationDirection = new Vector3(0f, 0f, 1f) }),
            weaponSystem = fan, VerticalMoveDistance = 3f, MovementSpeed = 5f, SmallBulletAngle = 30f,
        });

        var tentacle = Hazard("SilverfishTentacle", "Obstacle", 0.6f);
        Animator(Part(tentacle, "Art"), library);
        var shot = Swivel(tentacle, "Shot", Vector3.zero, 90f);
        shot.currentFireRate = 0.01f;
        Make.Add<RandomRotationShootBaseState>(tentacle, new { FreeAngleRange = 150f, RotatingObject = shot.gameObject });
        Make.Add<BossSilverfishTentacle>(tentacle, new
        {
            TentacleShadowAnimationClip = 4, TentacleIdleAnimationClip = 5, TentacleOutAnimationClip = 6, LifeTime = 2f,
            nPCSoundHelper = Make.Add<NPCSoundHelper>(tentacle, new { NPCAudioSource = Make.Add<AudioSource>(tentacle, new { playOnAwake = false }), AudioEffects = PlayBosses.Clips("TentacleOut", 1) }),
        });

        var boss = PlayBosses.Entity<BossSilverfishAi>("Silverfish", NpcType.BossSilverfish, 50f, 1500, library, new
        {
            MoveAnimationClip = 2, InWaterAnimationClip = 0, OutWaterAnimationClip = 1, BossUnderWaterAnimationClip = 2, BossOutWaterAnimationClip = 3,
            TentacleShadowAnimationClip = 4, TentacleIdleAnimationClip = 5, TentacleOutAnimationClip = 6, WaitPlayerTime = 1f, SwimmingDistance = 2f,
            Phase1Time = 4f, Phase1TimeDecrementor = 0.2f, Phase1TimeMin = 3f, Phase1ShotInterval = 1f, Phase1ShotIntervalDecrementor = 0.1f, Phase1ShotIntervalMin = 0.5f,
            Phase1BulletSplitAmount = 6f, Phase1BulletSplitAmountIncrementor = 1f, Phase1BulletSplitAmountMax = 10f,
            Phase2Time = 4f, Phase2TimeIncrementor = 0.5f, Phase2TimeMax = 6f, TentacleSpawnInterval = 1f, TentacleSpawnIntervalDecrementor = 0.1f, TentacleSpawnIntervalMin = 0.5f,
            TentaclesOurWaterTime = 0.8f, TentacleBulletFireAmount = 3f, TentacleBulletAmountIncrementor = 1f, TentacleBulletAmountMax = 6f, TentacleBulletFireTime = 0.5f,
        });
        var go = boss.gameObject;
        boss.Animator = go.GetComponent<tk2dSpriteAnimator>();
        Make.Set(boss.EnemySoundHelper, "AudioEffects", PlayBosses.Clips("SilverfishBigShot", 3));
        Make.Add<EnemyMoveBaseState>(Part(go, "Swim"), new { MovingObject = go.transform });
        Make.Add<PhaseTimeBaseHelper>(Part(go, "PhaseTimer"));
        Make.Add<SilverfishBigBulletControl>(Part(go, "BigBullets"), new { BigBullet = bullet, BigBulletNumber = 3, GunOrigin = Part(go, "Mouth", new Vector3(0f, -1f, 0f)).transform });
        Make.Add<BossSilverfishTentacleControl>(Part(go, "Tentacles"), new { Tentacle = tentacle, TentaclesNumber = 4, RandomStrength = 3f });
        boss.BossSoundHelpers = PlayBosses.BossSounds(go, "Silverfish", 4);
        return PlayBosses.Controller<BossSilverfishControl>("SilverfishBoss", boss, new { VerticalOffsetFromPlayer = 7f });
    }

    public static GameObject EskiMouse()
    {
        var library = PlayBosses.Library("loopWalk", "loopTalk", "jump", "loopFireWalk", "death");

        var cave = Hazard("MouseCave", "Pitfall", 0.8f);
        Make.Add<MouseCave>(cave);
        Make.Add<BedbugCave>(cave);
        var bomb = Hazard("MouseBomb", "Obstacle", 0.5f);
        Make.Add<TickBomb>(bomb);
        var blast = Part(bomb, "Explosion");
        blast.SetActive(false);
        blast.layer = LayerMask.NameToLayer("Explosion");
        Make.Add<CircleCollider2D>(blast, new { isTrigger = true, radius = 1f });
        Make.Add<tk2dSpriteAnimator>(blast, new { Library = PlayBosses.Library("explosion") });
        Make.Add<EnemyBomb>(bomb, new
        {
            TimeDisplay = Make.Text("Time", bomb), Explosion = Make.Add<Explosion>(blast, new { AnimationLibrary = blast.GetComponent<tk2dSpriteAnimator>().Library }),
            ExplosionAudioSource = Make.Add<AudioSource>(blast, new { clip = Make.Clip("MouseBombExplosion", 0.5f), playOnAwake = false }),
            BombBody = Part(bomb, "Body"), AudioSources = Make.Add<AudioSource>(bomb, new { clip = Make.Clip("MouseBombFuse", 1f), loop = true, playOnAwake = false }),
            ExplosionTime = 3f, ExplosionSize = 2f,
        });

        var boss = PlayBosses.Entity<EskiMouseAi>("EskiMouse", NpcType.SoldierAntBoss, 50f, 1500, library, new
        {
            MoveAnimationClip = 0, WalkAnimationClip = 0, TalkAnimationClip = 1, JumpAnimationClip = 2, FireWalkAnimationClip = 3, DeathAnimationClip = 4,
            WaitPlayerTime = 1.5f, Phase1Time = 6f, Phase1TimeIncrementor = 0.5f, Phase1TimeMax = 8f,
            Phase1ShotFireInterval = 0.4f, Phase1ShotFireIntervalDecrementor = 0.05f, Phase1ShotFireIntervalMin = 0.2f,
            Phase1BulletCount = 3f, Phase1BulletCountIncrementor = 1f, Phase1BulletCountMax = 5f, Phase1BulletSpread = 15f, Phase1BulletSpreadIncrementor = 2f, Phase1BulletSpreadMax = 25f,
            Phase1BulletShotSpreadFireTime = 2.5f, Phase1BulletShotSpreadFireTimeDecrementor = 0.2f, Phase1BulletShotSpreadFireTimeMin = 1.5f,
            Phase2JumpTime = 4f, Phase2JumpTimeIncrementor = 0.5f, Phase2JumpTimeMax = 6f, Phase2JumpFrequency = 2f, Phase2JumpFrequencyIncrementor = 0.5f, Phase2JumpFrequencyMax = 4f,
            Phase2FinalShotTimeFrame = 2f, Phase2FinalShotBulletCount = 6f, Phase2FinalShotBulletCountIncrementor = 1f, Phase2FinalShotBulletCountMax = 10f,
            Phase2FinalShotFireInterval = 0.3f, Phase2FinalShotFireIntervalDecrementor = 0.02f, Phase2FinalShotFireIntervalMin = 0.15f,
            Phase1MoveDistance = 4f, Phase1MoveSpeed = 3f, Phase2RandomHorizontalRange = 2f, Phase2JumpMoveSpeed = 3f,
        });
        var go = boss.gameObject;
        Make.Add<EnemyMoveBaseState>(Part(go, "Walk"), new { MovingObject = go.transform });
        Make.Add<PhaseTimeBaseHelper>(Part(go, "PhaseTimer"));
        Make.Add<EskiGunControl>(Part(go, "Guns"), new
        {
            LeftGun = Spread(go, "LeftGun", -1f, 210f), RightGun = Spread(go, "RightGun", 1f, 150f),
            MiddleGun = new[] { PlayBosses.Gun(go, "MiddleGunLeft", new Vector3(-0.3f, -1f, 0f)), PlayBosses.Gun(go, "MiddleGunRight", new Vector3(0.3f, -1f, 0f)) },
        });
        var coin = Make.Get<Coin>(Object.FindObjectOfType<CoinController>(), "coinPrefab").gameObject;
        Make.Add<HazardController>(Part(go, "Hazards"), new { Coin = coin, Pitfall = cave, Bomb = bomb, EachHazardNumber = 3 });
        boss.BossSoundHelpers = PlayBosses.BossSounds(go, "EskiMouse", 4);
        return PlayBosses.Controller<EskiMouseController>("EskiMouseBoss", boss, new { VerticalOffsetFromPlayer = 7f });
    }

    private static WeaponRotationBaseState Spread(GameObject boss, string name, float side, float angle)
    {
        var gun = Swivel(boss, name, new Vector3(side, -0.5f, 0f), angle);
        gun.currentFireRate = 0.01f;
        return Make.Add<WeaponRotationBaseState>(gun.transform.parent.gameObject, new { GunObject = gun.transform, WeaponSystemObject = gun, RotationDirection = new Vector3(0f, 0f, side) });
    }
}

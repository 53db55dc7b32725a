// The PLAY scene's power-ups, coins and bomb: the power-up manager with its three kinds, the coin
// pool with its pick-up effect, the power-up icon over the hero, the bomb button, its explosion and
// the screen flash; the chosen hero's helper parts (Queen Amy's bee here, the gun parts in PlayHeroGuns).
using System;
using Assets.InGame.Game;
using Assets.Scripts.Game;
using Assets.Scripts.SoundEffects;
using Assets.Scripts.UI.InGame;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Coins;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.Utilities;
using GarnoLin.Infinity.Utilities.SaveMechanics;
using UnityEngine;

public static class PlayPowerups
{
    /// <summary>
    /// Builds every part in one pass. The hero's gun parts are added only after the bomb is set on
    /// the PlayerController. PlayHeroGuns looks up the BulletPoolManager by type, so PlayScene must
    /// create the bullet pools before it calls this method.
    /// </summary>
    public static void Build(GameObject player, GameObject ui)
    {
        // Kind creates a pick-up template and a controller for each of the three power-up types.
        // The manager receives only the returned PowerupController components.
        Make.Add<PowerupManager>(Make.Object("PowerupManager"), new
        {
            WeaponPowerup = Kind("WeaponPowerup", Powerup.Type.WeaponPowerup),
            MagnetPowerup = Kind("MagnetPowerup", Powerup.Type.MagnetPowerup),
            ShieldPowerup = Kind("ShieldPowerup", Powerup.Type.ShieldPowerup),
        });

        // The coin template: a 0.3 trigger circle, a silent audio source, child art with one
        // looping clip, and the Coin component holding its pick-up sound.
        var coin = Make.Prefab("Coin");
        Trigger(coin, 0.3f);
        Make.Add<AudioSource>(coin, new { playOnAwake = false });
        var art = Make.Object("Art", coin);
        Make.Add<MeshRenderer>(art);
        Make.Add<tk2dSpriteAnimator>(art, new { Library = new tk2dSpriteAnimation { clips = new[] { new tk2dSpriteAnimationClip { name = "Coin", wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop } } } });
        Make.Add<Coin>(coin, new { acquired = Make.Clip("CoinAcquired", 0.3f) });
        var effect = Make.Prefab("CoinEffect");
        // The coin effect's single clip becomes its default clip through Clips. DelayTime is 0.5.
        Make.Add<PlayerCoinsEffect>(effect, new { am = Clips(effect, "CoinEffect"), DelayTime = 0.5f });
        // The controller takes the Coin and PlayerCoinsEffect components, not the objects, so they
        // are read back from the templates here.
        Make.Add<CoinController>(Make.Object("CoinController"), new { coinPrefab = coin.GetComponent<Coin>(), coinEffectPrefab = effect.GetComponent<PlayerCoinsEffect>() });

        var icon = Make.Prefab("PowerUpIcon");
        // The returned Animation is not kept; Clips still makes "PowerUpIcon" the icon's default
        // clip.
        Clips(icon, "PowerUpIcon");
        Make.Add<PowerUpIcon>(icon, new { upwardsArrow = Make.Object("UpwardsArrow", icon), lightning = Make.Object("Lightning", icon) });
        // The AudioSource is added inline and its returned component goes straight into
        // soundEffect, with the "PowerUp" clip preloaded.
        Make.Add<PowerUpSoundEffects>(icon, new { soundEffect = Make.Add<AudioSource>(icon, new { playOnAwake = false, clip = Make.Clip("PowerUp", 0.3f) }) });
        Make.Add<PowerUpIconController>(player, new { powerUpPrefab = icon });

        // The bomb explosion template sits on the "Explosion" layer and has a wide trigger of
        // radius 10, which is 20 units across.
        var bomb = Make.Prefab("BombExplosion");
        bomb.layer = LayerMask.NameToLayer("Explosion");
        Trigger(bomb, 10f);
        // Clips turns playAutomatically off, so it is switched back on afterwards for the
        // explosion's own clip.
        Clips(bomb, "Explosion").playAutomatically = true;
        Make.Add<tk2dSpriteAnimator>(bomb, new { Library = new tk2dSpriteAnimation { clips = new[] { new tk2dSpriteAnimationClip { name = "Explosion" } } } });
        // The same tk2dSpriteAnimation library object is read back from the animator and handed to
        // Explosion.
        Make.Add<Explosion>(bomb, new { AnimationLibrary = bomb.GetComponent<tk2dSpriteAnimator>().Library });
        Make.Add<DestroyBomb>(bomb);
        // The bomb is assigned by field name through Make.Set, not through an initializer object.
        Make.Set(player.GetComponent<PlayerController>(), "bombExplosion", bomb.GetComponent<Explosion>());

        // Only Queen Amy gets the bee here. PlayHeroGuns.Build runs for every hero and picks
        // Antoni's or Dorvodor's parts itself, so other heroes add nothing there.
        if (CharacterState.Instance.SelectedCharacterKey == CharacterKeys.QueenAmy) HelperBee(player);
        PlayHeroGuns.Build(player);

        Make.Add<BombButton>(Make.Object("BombButton", ui), new { text = Make.Text("BombCount", ui) });
        var flash = Make.Object("BombFlash", ui);
        // FlashData is a non-public type nested in BombFlash, so the two-element array is built by
        // reflection. If the type were not found, GetNestedType would return null and
        // Array.CreateInstance would throw.
        var frames = Array.CreateInstance(typeof(BombFlash).GetNestedType("FlashData", System.Reflection.BindingFlags.NonPublic), 2);
        for (int i = 0; i < frames.Length; i++)
        {
            // Each element is created with FlashData's parameterless constructor. Its Frame and
            // Time fields are then set by name before it is stored back into the array.
            var data = Activator.CreateInstance(frames.GetType().GetElementType());
            Make.Set(data, "Frame", Make.Object("Flash" + i, flash, false));
            // Both flash frames get the same time, 0.05.
            Make.Set(data, "Time", 0.05f);
            frames.SetValue(data, i);
        }
        Make.Add<BombFlash>(flash, new { flashes = frames });
    }

    /// <summary>Queen Amy's helper bee: it flies at enemies above the hero with two guns of the hero's kind.</summary>
    private static void HelperBee(GameObject player)
    {
        // The bee's guns are copied from the hero's own WeaponSystem object. It is searched with
        // includeInactive true, so an inactive weapon is still found.
        var weapon = player.GetComponentInChildren<WeaponSystem>(true).gameObject;
        var bee = Make.Object("SmallBee", null, false);
        // The bee keeps an offset of (3, 6, 0) from the hero, re-picks targets at a 1-second
        // delay, and parks at a BeeAirport child of the player.
        Make.Add<QueenAmySmallBeeAi>(bee, new
        {
            SeekStrength = 4f, Speed = 6f, TargetChangeDelay = 1f, WithTargetFlyDistance = 1.5f,
            TargetWithPlayerDistance = new Vector3(3f, 6f, 0f), BeeAirport = Make.Object("BeeAirport", player), BeeAirportDistance = 0.5f,
            RightWeaponSystem = Gun(weapon, bee, "RightGun"), LeftWeaponSystem = Gun(weapon, bee, "LeftGun"),
        });
        Make.Add<QueenAmyBeeHelper>(Make.Object("QueenAmyBeeHelper"), new { SmallBee = bee });
    }

    /// <summary>
    /// Clones the whole weapon object, with its current components and settings, then keeps its
    /// local transform under the bee because worldPositionStays is false.
    /// </summary>
    private static WeaponSystem Gun(GameObject weapon, GameObject bee, string name)
    {
        var gun = UnityEngine.Object.Instantiate(weapon);
        gun.name = name;
        gun.transform.SetParent(bee.transform, false);
        return gun.GetComponent<WeaponSystem>();
    }

    /// <summary>A power-up kind: the pooled controller and the pick-up it carries.</summary>
    private static PowerupController Kind(string name, Powerup.Type type)
    {
        // With name "ShieldPowerup", the pick-up template is "ShieldPowerupPickup" and the
        // controller template is "ShieldPowerup".
        var pickup = Make.Prefab(name + "Pickup");
        Trigger(pickup, 0.4f);
        Make.Add<Powerup>(pickup, new { PowerupType = type });
        var controller = Make.Prefab(name);
        return Make.Add<PowerupController>(controller, new { Template = pickup });
    }

    private static void Trigger(GameObject go, float radius)
    {
        // The anonymous member `radius` takes the parameter's name, so it sets the collider's
        // radius.
        Make.Add<CircleCollider2D>(go, new { isTrigger = true, radius });
        // A kinematic Rigidbody2D is added with the trigger so the object takes part in 2D trigger
        // contacts without being moved by physics.
        Make.Add<Rigidbody2D>(go, new { isKinematic = true });
    }

    /// <summary>
    /// Unlike PlayScene.Clips, this version takes one name and also makes that clip the default,
    /// with a fixed length of 0.5.
    /// </summary>
    private static Animation Clips(GameObject go, string name)
    {
        var anim = Make.Add<Animation>(go, new { playAutomatically = false });
        anim.clips = new[] { new AnimationClip { name = name, length = 0.5f } };
        anim.clip = anim.clips[0];
        return anim;
    }
}

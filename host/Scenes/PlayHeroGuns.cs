// The heroes' gun parts in the PLAY scene: Antoni's gun sits on his rotating gun, which turns it to
// a random angle every fixed step; Dorvodor's gun aims at his gun target, which sweeps to and fro
// in front of him. The sparks the hero's bullets leave take the hero's spark colour and end with
// their animation.
using GarnoLin.Infinity.Utilities;
using GarnoLin.Infinity.Utilities.SaveMechanics;
using UnityEngine;

public static class PlayHeroGuns
{
    public static void Build(GameObject player)
    {
        var weapon = player.GetComponentInChildren<WeaponSystem>(true);
        switch (CharacterState.Instance.SelectedCharacterKey)
        {
            case CharacterKeys.Antoni: RotatingGun(player, weapon); break;
            case CharacterKeys.Dorvodor: GunTarget(player, weapon); break;
        }
        Sparks(Object.FindObjectOfType<BulletPoolManager>().sparkPrefab);
    }

    /// <summary>
    /// The gun on a barrel the rotating gun turns between 30 and FreeAngleRange degrees; the gun is
    /// turned a quarter on the barrel, so the middle of that range (90) fires straight ahead.
    /// </summary>
    private static void RotatingGun(GameObject player, WeaponSystem weapon)
    {
        var mount = Make.Object("RotatingGun", player);
        mount.transform.localPosition = weapon.transform.localPosition;
        var barrel = Make.Object("Barrel", mount);
        weapon.transform.SetParent(barrel.transform, false);
        weapon.transform.localPosition = Vector3.zero;
        weapon.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
        Make.Add<AntoniRotatingGun>(mount, new { FreeAngleRange = 150f, AutomaticallyPlay = true, RotatingObject = barrel });
    }

    /// <summary>
    /// The gun target: a pivot at the gun, turned half its range to the left, that sweeps through
    /// RotationRange degrees and back, carrying the point the gun aims at.
    /// </summary>
    private static void GunTarget(GameObject player, WeaponSystem weapon)
    {
        var pivot = Make.Object("GunTarget", player);
        pivot.transform.localPosition = weapon.transform.localPosition;
        pivot.transform.localRotation = Quaternion.Euler(0f, 0f, 30f);
        var aim = Make.Object("Aim", pivot);
        aim.transform.localPosition = new Vector3(0f, 5f, 0f);
        Make.Add<DorvodorGunTarget>(pivot, new { RotationRange = 60f, RotationSpeed = 90f });
        weapon.target = aim.transform;
    }

    private static void Sparks(GameObject spark)
    {
        Make.Add<tk2dSprite>(spark);
        var anim = Make.Add<tk2dSpriteAnimator>(spark, new
        {
            Library = new tk2dSpriteAnimation { clips = new[] { new tk2dSpriteAnimationClip { name = "Spark", fps = 20f, frames = new[] { new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame() } } } },
        });
        Make.Add<SparkDestruct>(spark, new { tkanim = anim });
    }
}

/*
 * Groups the boss's guns: two side rotation guns, a middle rotation gun and an array of middle
 * WeaponSystems. The middle-gun methods loop over the whole array to set the fire rate or switch
 * autoFire on and off. StopAllGun also stops all three rotation guns.
 */
using UnityEngine;

public class KingGooGunControl : MonoBehaviour {
    public WeaponRotationBaseState RightGun;
    public WeaponRotationBaseState LeftGun;
    public WeaponRotationBaseState MiddleRotationGun;
    public WeaponSystem[] MiddleGun;

    public void SetMiddleGunFireSpeed(float fireSpeed)
    {
        for (int i = 0; i < MiddleGun.Length; i++)
        {
            MiddleGun[i].currentFireRate = fireSpeed;
        }
    }

    public void MiddleGunFire()
    {
        for (int i = 0; i < MiddleGun.Length; i++)
        {
            MiddleGun[i].autoFire = true;
        }
    }

    public void MiddleGunStop()
    {
        for (int i = 0; i < MiddleGun.Length; i++)
        {
            MiddleGun[i].autoFire = false;
        }
    }

    public void ResetRotaryGun()
    {
        RightGun.Reset();
        LeftGun.Reset();
        MiddleRotationGun.Reset();
    }

    public void StopAllGun()
    {
        MiddleGunStop();
        RightGun.Stop();
        LeftGun.Stop();
        MiddleRotationGun.Stop();
    }

}

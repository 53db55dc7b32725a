/*
 * A gun: fires bullets taken from the BulletPoolManager's pools, one volley per cool-down of
 * currentFireRate seconds, either on its own while autoFire is set or when ShootWithCoolDown is
 * called. A volley is bulletCount bullets fanned spreadAngle degrees apart, aimed at target when
 * one is set and along the gun's up direction otherwise, flying at bulletSpeed and owned by owner.
 * EquipWeaponConfiguration picks the bullets of an upgrade (grade) level and the fire rate of a
 * speed level from the gun's tables.
 */
using System;
using Assets.Scripts.Game;
using UnityEngine;

public class WeaponSystem : MonoBehaviour
{
    /// <summary>
    /// The bullet kinds; BulletPoolManager serves each from the pool whose mask holds its bit, and
    /// the Enemy kinds, in no mask, from the enemy pool.
    /// </summary>
    public enum BulletOption
    {
        Normal1 = 1 << 0,
        Small1 = 1 << 1,
        Enemy1 = 1 << 2,
        Power1 = 1 << 3,
        Normal2 = 1 << 4,
        Small2 = 1 << 5,
        Power2 = 1 << 6,
        Normal3 = 1 << 7,
        Small3 = 1 << 8,
        Enemy2 = 1 << 9,
        Power3 = 1 << 10,
        Small4 = 1 << 11,
        Normal4 = 1 << 12,
        Power4 = 1 << 13,
        SpecialNormal = 1 << 14,
        SpecialSmall = 1 << 15,
        Small5 = 1 << 16,
        Normal5 = 1 << 17,
        Small6 = 1 << 18,
        Normal6 = 1 << 19,
        Power5 = 1 << 20,
        Small7 = 1 << 21,
        Normal7 = 1 << 22,
        Power6 = 1 << 23,
    }

    /// <summary>
    /// The bullets one upgrade level fires.
    /// </summary>
    [Serializable]
    public class WeaponConfiguration
    {
        public BulletOption bulletType = BulletOption.Normal1;
        public int bulletCount = 1;
        public float spreadAngle = 10f;
    }

    public WeaponConfiguration[] upgradeLevels = new WeaponConfiguration[0];
    /// <summary>
    /// Seconds between volleys, one entry a speed level.
    /// </summary>
    public float[] fireRates = new float[0];

    public Bullet.BulletOwner owner = Bullet.BulletOwner.Enemy;
    public BulletOption bulletType = BulletOption.Enemy1;
    public int bulletCount = 1;
    public float spreadAngle = 10f;
    public float bulletSpeed = 5f;
    public float currentFireRate = 1f;
    public bool autoFire;
    public Transform target;
    public AudioClip shotFiredClip;

    private float lastShotTime = float.NegativeInfinity;

    public int MaxUpgradeLevel { get { return Mathf.Max(0, upgradeLevels.Length - 1); } }

    private void Update()
    {
        if (autoFire)
        {
            ShootWithCoolDown();
        }
    }

    /// <summary>
    /// Fires a volley unless the last one was less than currentFireRate seconds ago.
    /// </summary>
    public void ShootWithCoolDown()
    {
        if (Time.time - lastShotTime < currentFireRate)
        {
            return;
        }
        lastShotTime = Time.time;
        Shoot();
    }

    private void Shoot()
    {
        Vector3 aim = target != null ? (target.position - transform.position) : transform.up;
        aim.z = 0f;
        aim = aim.sqrMagnitude > 0f ? aim.normalized : Vector3.up;
        float first = -spreadAngle * (bulletCount - 1) / 2f;
        for (int i = 0; i < bulletCount; i++)
        {
            GameObject bullet = BulletPoolManager.instance.GetUsableBullet(bulletType);
            Vector3 direction = Quaternion.Euler(0f, 0f, first + i * spreadAngle) * aim;
            bullet.transform.position = new Vector3(transform.position.x, transform.position.y, bullet.transform.position.z);
            bullet.SetActive(true);
            bullet.GetComponent<Bullet>().Fire(direction, bulletSpeed, owner);
        }
        var source = GetComponent<AudioSource>();
        if (shotFiredClip != null && source != null)
        {
            source.PlayOneShot(shotFiredClip);
        }
    }

    /// <summary>
    /// Takes the bullets of the grade level and the fire rate of the speed level; levels past a
    /// table's end use its last entry.
    /// </summary>
    public void EquipWeaponConfiguration(int gradeLevel, int speedLevel)
    {
        if (upgradeLevels.Length > 0)
        {
            var config = upgradeLevels[Mathf.Clamp(gradeLevel, 0, upgradeLevels.Length - 1)];
            bulletType = config.bulletType;
            bulletCount = config.bulletCount;
            spreadAngle = config.spreadAngle;
        }
        if (fireRates.Length > 0)
        {
            currentFireRate = fireRates[Mathf.Clamp(speedLevel, 0, fireRates.Length - 1)];
        }
    }
}

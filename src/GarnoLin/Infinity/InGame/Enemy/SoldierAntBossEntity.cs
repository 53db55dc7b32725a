/*
 * Controls a boss ant that takes damage only through triggers from player bullets and explosions,
 * ignoring collisions, and marks itself active when it enters the active zone. When its health
 * reaches zero, it asks its Owner for EntityDeath. DoDeath disables the collider and weapons,
 * fades the sprite over 2 seconds, and adds an explosion at a random point near it every 0.15
 * seconds for 2.5 seconds before passing itself to Owner.Dispose. Awake caches the collider and
 * weapons that Initiate and ToggleWeapons use.
 */
using System.Collections;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Scripts.Game;
using UnityEngine;
#pragma warning disable 109

namespace GarnoLin.Infinity.InGame.Enemy
{
    public class SoldierAntBossEntity : EnemyBase
    {
        public int MoveAnimationClip;
        public GameObject ExplosionPrefab;
        WeaponSystem[] weapons;
        public bool IsActive;

        // our collider
        protected Collider2D bossCollider2D;

        public override void Start()
        {
            base.Start();
            Type = NpcType.SoldierAntBoss;
            // Initiate runs on Start, so a boss placed in the scene is ready without a spawner.
            Initiate();
        }

        /// <summary>
        /// Left empty so collisions do nothing; all damage arrives through triggers.
        /// </summary>
        protected override void OnCollisionEnter2D(Collision2D other)
        {
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.layer == projectileLayer)
            {
                var bullet = other.GetComponent<Bullet>();
                // Only bullets fired by the player hurt the boss.
                if (bullet.bulletOwner == Bullet.BulletOwner.Player)
                {
                    TakeDamage(bullet.GetDamage());
                    bullet.OnHit();
                }
            }
            else if (other.gameObject.layer == explosionLayer || other.gameObject.layer == bulletExplosion)
            {
                var explosion = other.GetComponent<Explosion>();
                TakeDamage((explosion.Damage));
            }
            else if (other.gameObject.layer == activeZone)
            {
                IsActive = true;
            }
        }

        protected override void TakeDamage(float dmg)
        {
            CurrHealth -= dmg;
            // A hit that takes health to zero or below starts death, for example 5 health minus 8
            // damage; any other hit plays the hit sound and flashes.
            if (CurrHealth <= 0)
                Owner.EntityDeath(gameObject, true);
            else
            {
                EnemySoundHelper.PlayHitAudio();
                Flasher.OnHit();
            }
        }

        public override IEnumerator DoDeath()
        {
            var anim = GetComponentInChildren<tk2dSpriteAnimator>();
            GetComponent<Collider2D>().enabled = false;
            ToggleWeapons(false);
            IsAlive = false;
            StartCoroutine(Helpers.Fade(anim.Sprite, 1, 0, 2.0f));
            var pos = Vector3.zero;
            var startTime = Time.time;
            // About 17 explosions spawn over the 2.5 seconds, one every 0.15 seconds.
            while (Time.time - startTime < 2.5f)
            {
                // A random x and y within a unit sphere of the boss, with z fixed at -0.15.
                pos = Random.insideUnitSphere;
                pos.z = -.15f;
                var go = Instantiate(ExplosionPrefab);
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = pos;
                yield return new WaitForSeconds(.15f);
            }
            Owner.Dispose(gameObject);
            IsActive = false;
        }

        public void Awake()
        {
            base.Awake();
            bossCollider2D = GetComponent<Collider2D>();
            // Every WeaponSystem on this object is cached for ToggleWeapons.
            weapons = GetComponents<WeaponSystem>();
        }

        public override void Initiate()
        {
            base.Initiate();
            IsAlive = true;
            CurrHealth = Health;
            bossCollider2D.enabled = true;
            var anim = GetComponentInChildren<tk2dSpriteAnimator>();
            anim.Play(AnimationLibrary.GetClipById(MoveAnimationClip));
            ToggleWeapons(true);
        }

        public override void Return()
        {

            StopAllCoroutines();
            // Hands itself to the owner without any death effects.
            Owner.Dispose(gameObject);
        }

        void ToggleWeapons(bool enabled)
        {
            // Does nothing if no weapons were cached.
            if (weapons != null)
            {
                foreach (var weaponSystem in weapons)
                {
                    weaponSystem.enabled = enabled;
                }
            }
        }
    }
}

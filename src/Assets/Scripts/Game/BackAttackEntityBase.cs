/*
 * Shared base for pooled back-attack enemies. Awake caches components and layer indices.
 * TakeDamage subtracts health and, on a lethal hit, raises OnKilledByPlayer and runs the death
 * sequence, which plays "splat" and then returns the entity to the pool. Touching the player calls
 * the subclass's Kill, which does not raise OnKilledByPlayer.
 */
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Utilities;
using System;

namespace Assets.Scripts.Game
{
	public abstract class BackAttackEntityBase : MonoBehaviour
	{
		public System.Action OnKilledByPlayer;

		protected float currentHealth;
		[SerializeField] protected GameObject sprite;

		protected Collider2D coll;
		protected NPCSoundHelper sounds;
		protected tk2dSpriteAnimator anim;
		protected FlashOnHit flasher;

		protected int projectileLayer;
		protected int explosionLayer;
		protected int bulletExplosionLayer;
		protected int enemyLayer;
		protected int playerLayer;

		public abstract void Kill();
		public abstract void BeginBackAttack();
		public abstract void ReturnToPool();

		virtual protected void Awake()
		{
			coll = GetComponent<Collider2D>();
			// The animator is read from the sprite child, so sprite must be assigned before Awake
			// runs.
			anim = sprite.GetComponent<tk2dSpriteAnimator>();
			sounds = GetComponent<NPCSoundHelper>();
			flasher = GetComponent<FlashOnHit>();

			projectileLayer = LayerMask.NameToLayer("Projectile");
			explosionLayer = LayerMask.NameToLayer("Explosion");
			bulletExplosionLayer = LayerMask.NameToLayer("BulletExplosion");
			enemyLayer = LayerMask.NameToLayer("Enemy");
			playerLayer = LayerMask.NameToLayer("Player");
		}

		protected void TakeDamage(float damage)
		{
			currentHealth -= damage;

			if (currentHealth <= 0)
			{
				// Stops the current movement coroutine so that it cannot keep moving or pool the
				// entity during the death animation.
				StopAllCoroutines();
				if(OnKilledByPlayer != null) OnKilledByPlayer();
				StartCoroutine(DoDeath());

			}
			else
			{
				sounds.PlayHitAudio();
				flasher.OnHit();

			}
		}

		virtual protected IEnumerator DoDeath()
		{
			anim.Stop();
			// The collider is disabled first so that no further hits register while the splat
			// plays.
			coll.enabled = false;
			sounds.RandomPlayDeath();
			yield return StartCoroutine(Helpers.WaitOnAnimation(anim, "splat"));
			ReturnToPool();
		}

		virtual protected void OnCollisionEnter2D(Collision2D collision)
		{
			if(collision.gameObject.layer == playerLayer)
			{
				Kill();
			}
		}
	}
}

/*
 * Base behavior for a flying enemy owned by a group controller. It roams around its spawn point,
 * takes damage from player bullets and explosions, and reports its death to Owner through
 * EntityDeath. Its death coroutine plays a splat animation before Return deactivates it and calls
 * Owner.Dispose, which is how the controllers count fallen members. Initiate must run after the
 * controller has placed the object, since it records that local position as the roaming center.
 */
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Scripts.Game;
using Assets.Utilities;
using GarnoLin.Infinity.InGame.Player;

namespace GarnoLin.Infinity.InGame.Enemy
{
	[RequireComponent (typeof(AudioSource))]
    public abstract class FlyingEntityBase : EnemyBase
    {

        #region Public Fields

		public int AnimationClipId;

        /// <summary>
        /// Set by Initiate from AttackSpeed and the level cycle.
        /// </summary>
        public float currAttackSpeed = 1f;
        public float AttackSpeed = 1f;
        public float AttackSpeedDecrementor = 0.1f;

        
        public float RoamRadius = 0.1f;
        public float RoamSpeed = 1f;
        #endregion

        #region Protected Fields
        protected bool attacking;
		protected tk2dSpriteAnimator anim;
		protected Collider2D flyCollider2D;
		
		protected Vector3 localStartPos;
		protected Vector3 targetPos;

        #endregion

        #region Abstract Methods

		public abstract void Attack();
        #endregion

        public override void Start()
        {
            base.Start();
			localStartPos = transform.localPosition;
        }

        public virtual void Update()
        {
			Vector3 dir = targetPos - transform.localPosition;
			dir.Normalize();
			// The step is capped at the remaining distance, so the entity lands on the target
			// instead of overshooting.
			transform.localPosition += dir * Mathf.Min(RoamSpeed * Time.deltaTime, (targetPos - transform.localPosition).magnitude);
			
			// On arrival a new target is chosen, which keeps the entity wandering.
			if((transform.localPosition - targetPos).magnitude < 0.01f) {
				GetTargetPosition();
			}
		}
		
		protected virtual void GetTargetPosition() {
			// Zeroing z and normalizing puts the target on a circle of radius RoamRadius around
			// the start position, in the sprite's plane.
			targetPos = Random.insideUnitSphere;
			targetPos.z = 0;
			targetPos.Normalize();
			targetPos *= RoamRadius;
			targetPos += localStartPos;
		}

		#region Hit Detection
		/// <summary>
		/// Empty override, so physical collisions get no base handling; damage comes only through
		/// triggers.
		/// </summary>
		protected override void OnCollisionEnter2D(Collision2D other)
		{

		}

		protected override void OnTriggerEnter2D(Collider2D other)
		{
			
			Logger.Log("FlyingEntity", "OnTriggerEnter2D", "Collision with: " + other.gameObject.name, Logger.Level.Verbose);
			if (other.gameObject.layer == projectileLayer)
			{
				Bullet bullet = other.GetComponent<Bullet>();
				// Bullets not owned by the player pass through without effect.
				if (bullet.bulletOwner == Bullet.BulletOwner.Player)
				{
					TakeDamage(bullet.GetDamage());
					bullet.OnHit();
				}
			}
			else if (other.gameObject.layer == explosionLayer || other.gameObject.layer == bulletExplosion)
			{
				Explosion exp = other.GetComponent<Explosion>();
				TakeDamage(exp.Damage);
			}
		}
		#endregion

		protected override void TakeDamage(float dmg)
		{
			CurrHealth -= dmg;
            Logger.Log("FlyingEntity", "TakeDamage", "Damage taken: " + dmg + " currHealth: " + CurrHealth, Logger.Level.Verbose);
            // At zero or below the owner handles the death; otherwise the hit sound and flash
            // play.
            if (CurrHealth <= 0)
            {
                Logger.Log("FlyingEntity", "TakeDamage", "Entity died", Logger.Level.Verbose);
				Owner.EntityDeath(this.gameObject, true);
            }
            else
            {
                EnemySoundHelper.PlayHitAudio();
                Flasher.OnHit();
            }
		}

		public override IEnumerator DoDeath()
		{
            Logger.Log("FlyingEntity", "DoDeath", "Doing death", Logger.Level.Verbose);
            IsAlive = false;
            // Disabling the collider stops further hits while the splat animation plays.
            flyCollider2D.enabled = false;
            EnemySoundHelper.RandomPlayDeath();
			yield return StartCoroutine(Helpers.WaitOnAnimation(anim,"splat", null));
			Return();
		}
		
		public void Awake() {
			base.Awake();
			anim = GetComponentInChildren<tk2dSpriteAnimator>();
			flyCollider2D = GetComponent<Collider2D>();
		}

		public override void Initiate()
		{
			Logger.Log("AntEntity", "Initiate", "Start", Logger.Level.Verbose);
			base.Initiate();
			
			IsAlive = true;
			CurrHealth = Health;
			attacking = false;

			gameObject.SetActive(true);
			flyCollider2D.enabled = true;
			
			// Re-read because the controller repositions pooled objects before calling Initiate.
			localStartPos = transform.localPosition;
			GetTargetPosition();
			
			if(anim == null) {
				anim = GetComponentInChildren<tk2dSpriteAnimator>();
			}

			var clip = AnimationLibrary.GetClipById(AnimationClipId);
			anim.Play(clip);

            // With AttackSpeed 1, decrementor 0.1 and level cycle 3, currAttackSpeed becomes 0.7.
            currAttackSpeed = AttackSpeed - (GameManager.Instance.CurrentLevelCycle * AttackSpeedDecrementor);
			Logger.Log("AntEntity", "Initiate", "End", Logger.Level.Verbose);
		}

		public override void Return()
		{
			Logger.Log("AntEntity", "Return", "Start", Logger.Level.Verbose);
            Logger.Log("FlyingEntity", "Return", name + " " + GetType(), Logger.Level.Verbose);
	
			// Deactivated first; the owner's Dispose then, in the controllers shown, clears this
			// slot and counts the death.
			gameObject.SetActive(false);
			Owner.Dispose(gameObject);
			
			Logger.Log("AntEntity", "Return", "End", Logger.Level.Verbose);
		}
    }
}

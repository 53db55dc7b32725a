/*
 * A pooled mosquito enemy with the same lifecycle as the other back attackers but no gun. After
 * BeginBackAttack it unparents and climbs until it is OffsetFromPlayer above the player. It then
 * keeps pace with the player for hoverTime while turning to face them, switches to its attack
 * clip, and dives along the last aimed direction until it is 4 units below the player. After that
 * it returns to the pool.
 */
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Utilities;

namespace Assets.Scripts.Game 
{

	[RequireComponent(typeof(Collider2D))]
	public class BackAttackMosquitoEntity : BackAttackEntityBase 
	{
		private const int FlyingMosquitoClipID = 2;
		private const int AttackingMosquitoClipID = 20;
		private const int SplatClipID = 21;

		[SerializeField] private float offsetFromPlayer = 8f;
		[SerializeField] private float minimumOffsetFromPlayer = 4f;
		[SerializeField] private float offsetDecrementor = .5f;
		[SerializeField] private float movementSpeed = 2.5f;
		[SerializeField] private float movementSpeedIncrementor = .5f;
		[SerializeField] private float maxMovementSpeed = 4f;
		[SerializeField] private float hoverTime = 1;
		[SerializeField] private float startingHealth = 6f;

		private UnityEngine.Vector3 attackDirection = Vector3.down;
		private float currentSpeed;
		private Transform originalParent;
		private bool isAttacking;
	

		/// <summary>
		/// With the defaults, cycle 3 gives 6.5, and cycle 8 or later is held at the minimum of 4.
		/// </summary>
		private float OffsetFromPlayer
		{
			get
			{
				float min = minimumOffsetFromPlayer;
				float calc = offsetFromPlayer - (GarnoLin.Infinity.InGame.GameManager.Instance.CurrentLevelCycle * offsetDecrementor);

				return Mathf.Max(min, calc);
			}
		}

		/// <summary>
		/// This value multiplies the player's vertical speed during the climb, and it is capped at
		/// maxMovementSpeed.
		/// </summary>
		private float MovementSpeed
		{
			get
			{
				float calc = movementSpeed + (GarnoLin.Infinity.InGame.GameManager.Instance.CurrentLevelCycle * movementSpeedIncrementor);
				float max = maxMovementSpeed;

				return Mathf.Min(max, calc);

			}
		}

		void Start()
		{
			// The parent must be captured before ReturnToPool, because ReturnToPool reparents to
			// it.
			originalParent = this.transform.parent;
			
			ReturnToPool();
		}

		void Update()
		{
			currentSpeed = GarnoLin.Infinity.InGame.Player.PlayerController.Instance.VerticalMoveSpeed * MovementSpeed;
		}

		public override void BeginBackAttack()
		{
			coll.enabled = true;
			sprite.SetActive(true);
			currentHealth = startingHealth;

			anim.Play(anim.GetClipById(FlyingMosquitoClipID));

			
			this.transform.localPosition = Vector3.zero;

			StartCoroutine(FlyToAttackPosition());
		}

		public override void ReturnToPool()
		{
			StopAllCoroutines();
			isAttacking = false;

			coll.enabled = false;
			sprite.SetActive(false);
			this.transform.parent = originalParent;
			this.transform.localPosition = Vector3.zero;
			this.transform.eulerAngles = Vector3.zero;
		}

		IEnumerator FlyToAttackPosition()
		{
			transform.parent = null;

			//Fly upwards until we get far enough ahead of the player.
			while (this.transform.position.y < GarnoLin.Infinity.InGame.Player.PlayerController.Instance.transform.position.y + OffsetFromPlayer)
			{
				this.transform.position += currentSpeed * Vector3.up * Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			

			StartCoroutine(MaintainCruisingSpeed());

		}

		IEnumerator MaintainCruisingSpeed()
		{
			// The hover duration uses real time, so it is independent of Time.timeScale.
			float threshold = Time.realtimeSinceStartup + hoverTime;
			while (Time.realtimeSinceStartup < threshold)
			{
				// Moving at the player's vertical speed keeps the mosquito at a steady height
				// relative to the player during the hover.
				this.transform.position += GarnoLin.Infinity.InGame.Player.PlayerController.Instance.VerticalMoveSpeed * Time.deltaTime * Vector3.up;
				// The aim is refreshed every frame, so the dive follows the direction to the
				// player at the moment the hover ends.
				attackDirection = (GarnoLin.Infinity.InGame.Player.PlayerController.Instance.transform.position - this.transform.position).normalized;
				
				// The π/2 offset turns straight down, where atan2 gives -π/2, into a rotation of
				// 0.
				float angle = Mathf.Atan2(attackDirection.y, attackDirection.x) + Mathf.PI / 2;
				this.transform.eulerAngles = new Vector3(0, 0, angle * Mathf.Rad2Deg);
				yield return new WaitForEndOfFrame();
			}

			StartCoroutine(AttackPlayer());
		}

		IEnumerator AttackPlayer()
		{
			isAttacking = true;

			anim.Play(anim.GetClipById(AttackingMosquitoClipID));
			sounds.PlayEffects(1);

			while (!(this.transform.position.y < (GarnoLin.Infinity.InGame.Player.PlayerController.Instance.transform.position + Vector3.down * 4).y))
			{
				// The dive speed is the player's vertical speed rather than MovementSpeed, so the
				// mosquito advances only while the player is moving vertically.
				this.transform.position += attackDirection * GarnoLin.Infinity.InGame.Player.PlayerController.Instance.VerticalMoveSpeed * Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			ReturnToPool();
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			if(other.gameObject.layer == projectileLayer)
			{
				Bullet bullet = other.GetComponent<Bullet>();
				if(bullet.bulletOwner == Bullet.BulletOwner.Player)
				{
					TakeDamage(bullet.GetDamage());
					bullet.OnHit();
				}
			}
			else if(other.gameObject.layer == explosionLayer || other.gameObject.layer == bulletExplosionLayer )
			{
				Explosion explosion = other.GetComponent<Explosion>();
				TakeDamage(explosion.Damage);
			}
		}

		override public void Kill()
		{
			// This path does not raise OnKilledByPlayer, so no points are awarded for it.
			StopAllCoroutines();
			StartCoroutine(DoDeath());
		}
	}

}

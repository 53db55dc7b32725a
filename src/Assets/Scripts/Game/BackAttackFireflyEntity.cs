/*
 * A pooled enemy that, once BeginBackAttack is called, detaches from its parent and climbs until
 * it is OffsetFromPlayer above the player. It then hovers and auto-fires its gun for
 * hoverAndFireTime while drifting toward the player's x. Finally it dives downward at a fixed
 * 30-degree slope toward the player's side until it is 4 units below the player, then returns to
 * the pool. Its distances, speeds and fire delay scale with GameManager's level cycle, each
 * clamped to a limit.
 */
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Utilities;

using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Player;


namespace Assets.Scripts.Game
{
	public class BackAttackFireflyEntity : BackAttackEntityBase
	{
		private const int FireflyClipID = 47;
		private const int SplatClipID = 21;

		[SerializeField] private WeaponSystem gun;
		[SerializeField] private float offsetFromPlayer = 8f;
		[SerializeField] private float minimumOffsetFromPlayer = 4f;
		[SerializeField] private float offsetDecrementor = .5f;
		[SerializeField] private float movementSpeed = 2.5f;
		[SerializeField] private float movementSpeedIncrementor = .5f;
		[SerializeField] private float maxMovementSpeed = 4f;
		[SerializeField] private float hoverTime = 1;
		[SerializeField] private float hoverAndFireTime = 2;
		[SerializeField] private float startingHealth = 6f;
		[SerializeField] private float horizontalMoveSpeed = 5;
		[SerializeField] private float horizontalMoveSpeedMax = 10;
		[SerializeField] private float horizontalMoveSpeedIncrementor = .5f;
		[SerializeField] private float playerFollowThreshold = 1;
		[SerializeField] private float playerFollowDecrementor = .1f;
		[SerializeField] private float playerFollowMin = .5f;

		[SerializeField] private float initialFireDelay = .75f; 
		[SerializeField] private float fireDelayMin = .25f;
		[SerializeField] private float fireDelayDecrementor = .1f;

		private UnityEngine.Vector3 attackDirection = Vector3.down;
		private float currentSpeed;
		private Transform originalParent;
		private bool isAttacking;

		/// <summary>
		/// This offset shrinks with the level cycle. With the defaults, cycle 3 gives 8 - 1.5 =
		/// 6.5, and cycle 8 or later is held at 4.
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
		/// With the defaults, cycle 2 gives 3.5, and cycle 3 or later is capped at 4.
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

		/// <summary>
		/// This speed rises by 0.5 per cycle with the defaults and reaches the cap of 10 at cycle
		/// 10.
		/// </summary>
		private float HorizontalMoveSpeed
		{
			get
			{
				float calc = horizontalMoveSpeed + (GarnoLin.Infinity.InGame.GameManager.Instance.CurrentLevelCycle * horizontalMoveSpeedIncrementor);
				float max = horizontalMoveSpeedMax;

				return Mathf.Min(max, calc);
			}
		}

		/// <summary>
		/// This is the half-width of the dead zone around the player's x. It is 1 at cycle 0 and
		/// reaches the 0.5 floor at cycle 5.
		/// </summary>
		private float PlayerFollowDistance
		{
			get
			{
				float calc = playerFollowThreshold - (GarnoLin.Infinity.InGame.GameManager.Instance.CurrentLevelCycle * playerFollowDecrementor);
				float min = playerFollowMin;

				return Mathf.Max(min, calc);
			}
		}

		/// <summary>
		/// The fire delay is 0.75 at cycle 0, drops by 0.1 per cycle, and is held at 0.25 from
		/// cycle 5 on.
		/// </summary>
		private float FireDelay
		{
			get
			{
				float calc = initialFireDelay - (GarnoLin.Infinity.InGame.GameManager.Instance.CurrentLevelCycle * fireDelayDecrementor);
				float min = fireDelayMin;

				return Mathf.Max(min, calc);
			}
		}

		void Start()
		{
			// The parent must be captured before ReturnToPool, because ReturnToPool reparents to
			// it.
			originalParent = this.transform.parent;

			this.gun.currentFireRate = FireDelay;
			ReturnToPool();
		}


		void Update()
		{
			// Recomputed every frame from the player's vertical speed, and read only by the climb
			// in FlyToAttackPosition.
			currentSpeed = GarnoLin.Infinity.InGame.Player.PlayerController.Instance.VerticalMoveSpeed * MovementSpeed;
		}

		public override void BeginBackAttack()
		{
			coll.enabled = true;
			sprite.SetActive(true);
			currentHealth = startingHealth;

			anim.Play(anim.GetClipById(FireflyClipID));

			
			// The attack starts from the pool parent's position; the parent is dropped only once
			// the climb begins.
			this.transform.localPosition = Vector3.zero;

			StartCoroutine(FlyToAttackPosition());
		}

		public override void ReturnToPool()
		{
			StopAllCoroutines();
			gun.autoFire = false;
			
			isAttacking = false;

			coll.enabled = false;
			sprite.SetActive(false);
			this.transform.parent = originalParent;
			this.transform.localPosition = Vector3.zero;
			this.transform.eulerAngles = Vector3.zero;
		}

		IEnumerator FlyToAttackPosition()
		{
			// Unparenting keeps the world position and lets the firefly move in world space
			// independently of the spawner.
			transform.parent = null;

			//Fly upwards until we get far enough ahead of the player.
			while (this.transform.position.y < PlayerController.Instance.transform.position.y + OffsetFromPlayer)
			{
				this.transform.position += currentSpeed * Vector3.up * Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			StartCoroutine(HoverAndFireAtPlayer());

		}

		IEnumerator HoverAndFireAtPlayer()
		{
			gun.currentFireRate = FireDelay;
			gun.autoFire = true;

			// The hover length is measured in real time, so it is not affected by Time.timeScale,
			// while the movement still scales by deltaTime.
			float threshold = Time.realtimeSinceStartup + hoverAndFireTime;
			while (Time.realtimeSinceStartup < threshold)
			{

				float diff = PlayerController.Instance.transform.position.x - this.transform.position.x;
				// The firefly drifts only while the player is outside ±PlayerFollowDistance on x,
				// which stops it jittering when the two are nearly aligned.
				if(diff > PlayerFollowDistance) {
					this.transform.position += Vector3.right * HorizontalMoveSpeed * Time.deltaTime;
				}
				else if(diff < -PlayerFollowDistance)
				{
					this.transform.position += Vector3.left * HorizontalMoveSpeed * Time.deltaTime;
				}

				//Camera maintainance movement
				this.transform.position += PlayerController.Instance.VerticalMoveSpeed * Vector3.up * Time.deltaTime;

				//Basically a frame skip
				yield return new WaitForEndOfFrame();
			}

			gun.autoFire = false;

			StartCoroutine(ScuttleTowardsPlayer());
		}

		IEnumerator ScuttleTowardsPlayer()
		{
			
			// This loop runs while the firefly is at or above the player's y.
			while (!(this.transform.position.y < PlayerController.Instance.transform.position.y))
			{
				this.attackDirection = PlayerController.Instance.transform.position - this.transform.position;
				this.attackDirection = (PlayerController.Instance.transform.position - this.transform.position).normalized;

				// The π/2 offset makes straight down a zero rotation. A player down-left at 45
				// degrees gives -45 degrees, and the result is clamped to ±60.
				float angle = Mathf.Atan2(attackDirection.y, attackDirection.x) + Mathf.PI / 2;

				float curr = angle * Mathf.Rad2Deg;
				if (curr < 0)
				{
					curr = Mathf.Max(curr, -60);
					// The per-frame aim is replaced by a unit vector 30 degrees below horizontal
					// on the player's side: left when the angle is negative, otherwise right.
					this.attackDirection = new Vector3(-.5f * Mathf.Sqrt(3), -.5f, 0);
				}
				else
				{
					curr = Mathf.Min(curr, 60);
					this.attackDirection = new Vector3(.5f * Mathf.Sqrt(3), -.5f, 0);
				}

				this.transform.eulerAngles = new Vector3(0, 0, curr);


				this.transform.position += attackDirection * MovementSpeed *  Time.deltaTime;
				
				yield return new WaitForEndOfFrame();
			}

			// After passing the player, the firefly keeps the same heading until it is 4 units
			// below them, then it is pooled.
			while (!(this.transform.position.y < (PlayerController.Instance.transform.position + Vector3.down * 4).y))
			{
				this.transform.position += attackDirection * MovementSpeed * Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			ReturnToPool();
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			// Only bullets owned by the player deal damage, while any explosion on either
			// explosion layer does.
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
			// Entities killed through Kill skip TakeDamage, so OnKilledByPlayer is not raised and
			// no points are awarded.
			StopAllCoroutines();
			StartCoroutine(DoDeath());
		}

		override protected IEnumerator DoDeath()
		{
			// Stops firing, then hands Unity the base enumerator so that the shared death steps
			// run.
			gun.autoFire = false;
			return base.DoDeath();

		}
	}

}

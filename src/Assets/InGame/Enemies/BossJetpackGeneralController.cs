/*
 * Positions the jetpack general boss. Spawn takes one entity from GameObjectManager under this
 * transform, and later Spawn calls reuse it. Both the 0.3-second UpdateMidPoint coroutine and
 * FixedUpdate read the script reference that Spawn sets, so nothing moves before Spawn. The
 * coroutine refreshes the horizontal target from the path centre line. FixedUpdate pulls the boss
 * toward that target and toward a fixed height above the player. Death is reported as a
 * BossDeathMessage, and Return hands the entity back to GameObjectManager.
 */
using System;
using System.Collections;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using UnityEngine;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Utilities;
using Message = Assets.Utilities.MessageBus.Message;


namespace Assets.InGame.Enemies
{
	public class BossJetpackGeneralController : EnemyController
	{
		protected GameObject entity;
		private BossJetpackGeneral script;
		protected float targetXPosition;
		protected PathController path;
		protected PlayerController player;
		public float VerticalOffsetFromPlayer = 10f;
		public float HorizontalSpringLength = 0.3f;
		public float HorizontalSpringStrength = 0.1f;
		public float VerticalSpringLength = 0.3f;
		public float VerticalSpringStrength = 5f;
		
		/// <summary>
		/// Before Spawn has created the entity, the value comes from the first template's EnemyBase
		/// instead.
		/// </summary>
		public override float DorvodorUnits
		{
			get
			{
				if (script != null)
				{
					return script.CurrDorvodorUnits;
				}
				return Templates[0].gameObject.GetComponent<EnemyBase>().CurrDorvodorUnits;
			}
		}

		public override void Start()
		{
			this.path = UnityEngine.Object.FindObjectOfType<PathController>();
			this.player = PlayerController.Instance;
		}

		/// <summary>
		/// Stops the target-refresh coroutine before the entity is handed back. Clearing the
		/// reference lets a later Spawn create a fresh entity.
		/// </summary>
		public override void Return()
		{
			base.StopAllCoroutines();
			GameObjectManager.Instance.Return(this.entity);
			this.entity = null;
			this.PublishDisposeMessage(base.gameObject);
		}

		public override void Initiate()
		{
			base.Initiate();
			IsBoss = true;
			
			if (!player)
			{
				player = PlayerController.Instance;
			}
			if (!path)
			{
				path = PathController.Instance;
			}
		}

		/// <summary>
		/// Allow this enemy to be spawn at any point in the game screen
		/// </summary>
		internal override void Spawn(Vector3 pos)
		{
			base.transform.position = pos;
			// Repeated Spawn calls only move the controller; the entity and its coroutine are
			// created once.
			if (this.entity == null)
			{
				GameObject template = this.Templates[0];
				this.entity = GameObjectManager.Instance.Get(template.GetComponent<DynamicEntityBase>().Id,
				                                             base.transform);
				this.entity.GetComponent<EnemyBase>().Owner = this;
				this.entity.transform.localPosition = Vector3.zero;
				this.script = this.entity.GetComponent<BossJetpackGeneral>();
				this.script.Initiate();
				StartCoroutine("UpdateMidPoint");
			}
		}

		protected virtual void FixedUpdate()
		{
			if (this.script != null && this.script.IsActive)
			{
				SetPosition();
			}
		}

		internal virtual IEnumerator UpdateMidPoint()
		{
			// The centre-line point is sampled at the height the boss is steering toward, not at
			// its current height.
			while (script.IsAlive)
			{
				Vector3 pos = transform.position;
				pos.y = player.transform.position.y + VerticalOffsetFromPlayer;
				var mid = path.GetCenterLinePos(pos);
				targetXPosition = mid.x;
				yield return new WaitForSeconds(0.3f);
			}
		}

		/// <summary>
		/// Dead-zone spring: any offset within the spring length gives no movement, and only the
		/// excess beyond it is scaled by the strength. Example: the boss is 1.0 right of the
		/// target, with length 0.3 and strength 0.1. Then dirX = 0.7, so x drops by 0.07 per second
		/// toward the target.
		/// </summary>
		protected virtual void SetPosition()
		{
			float dirX = (base.transform.position.x - targetXPosition);
			float dirY = (base.transform.position.y - (player.transform.position.y + VerticalOffsetFromPlayer));
			if (dirX > HorizontalSpringLength)
			{
				dirX -= HorizontalSpringLength;
			}
			else if (dirX < -HorizontalSpringLength)
			{
				dirX += HorizontalSpringLength;
			}
			else
			{
				dirX = 0;
			}
			if (dirY > VerticalSpringLength)
			{
				dirY -= VerticalSpringLength;
			}
			else if (dirY < -VerticalSpringLength)
			{
				dirY += VerticalSpringLength;
			}
			else
			{
				dirY = 0;
			}
			var moveAmountX = HorizontalSpringStrength*dirX;
			var moveAmountY = VerticalSpringStrength*dirY;
			Vector3 pos = transform.position;
			pos.y -= moveAmountY * Time.deltaTime;
			pos.x -= moveAmountX*Time.deltaTime;
			base.transform.position = pos;
			
		}

		public override void DoDeath()
		{
			base.StopAllCoroutines();
			// Skips the report when there is no entity or it is no longer alive.
			if (this.entity != null)
			{
				BossJetpackGeneral general = this.entity.GetComponent<BossJetpackGeneral>();
				if (general != null && general.IsAlive)
				{
					this.EntityDeath(this.entity, false);
				}
			}
		}

		internal override void EntityDeath(GameObject entity, bool gainPoints)
		{
			// The message carries the stored entity, while the worth is read from the entity
			// argument.
			BossDeathMessage msg = new BossDeathMessage(this.entity, entity.GetComponent<EnemyBase>().CurrWorth);
			MessageBus.Instance.PublishMessage(msg);
		}
	}
}

/*
 * Keeps a pooled boss body hovering above the player and centred on the path. Spawn takes the body
 * from GameObjectManager, parents it here and starts UpdateMidPoint. Every 0.3 s that coroutine
 * samples the path centre line at the hover height and stores its x. While the body's script is
 * active, FixedUpdate eases this holder toward that x and toward the player-relative height with a
 * dead-zone spring. Death is reported on the MessageBus as a BossDeathMessage, and Return gives
 * the body back to the pool and publishes a dispose message.
 */
namespace Assets.InGame.Enemies
{
	using System.Collections;
	using GarnoLin.Infinity.InGame.Enemy;
	using GarnoLin.Infinity.InGame.Path;
	using GarnoLin.Infinity.InGame.Player;
	using GarnoLin.Infinity.InGame.Utilities;
	using UnityEngine;
	using Assets.Utilities.MessageBus;

    public class BossSilverfishControl : EnemyController
    {

        #region Inspector
        public float VerticalOffsetFromPlayer = 10f;
		public float HorizontalSpringLength = 0.3f;
		public float HorizontalSpringStrength = 0.1f;
		public float VerticalSpringLength = 0.3f;
		public float VerticalSpringStrength = 5f;
		#endregion

		#region Dynamic Data
		GameObject entity;
		BossSilverfishAi script;
		float targetXPosition;
		PathController path;
		protected PlayerController player;
		#endregion

		#region Public Properties
		/// <summary>
		/// Before Spawn has fetched a body, the value is read from the first template's EnemyBase
		/// instead.
		/// </summary>
		public override float DorvodorUnits // total dorvodor units this enemy is worth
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
		#endregion

		#region Unity Notification Methods
		public override void Start()
		{  
			path = PathController.Instance;
			player = PlayerController.Instance;

		}
		#endregion

		#region Public Methods
		public override void Return()
		{
			StopAllCoroutines();

			GameObjectManager.Instance.Return(entity);
			entity = null;

			PublishDisposeMessage(gameObject);
		}
		#endregion

		#region Template Methods
		/// <summary>
		/// Initiate can run before Start, so the PlayerController and PathController singletons are
		/// also looked up here if they are still missing.
		/// </summary>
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
		/// Spawn this instance.
		/// </summary>
		internal override void Spawn(Vector3 pos)
		{
			transform.position = pos;

			// Only the first Spawn after creation or after Return takes a body from the pool;
			// later calls just move this holder, whose child body sits at local zero.
			if (entity == null)
			{
				GameObject template = Templates[0];
				entity = GameObjectManager.Instance.Get(template.GetComponent<DynamicEntityBase>().Id, transform);
				entity.GetComponent<EnemyBase>().Owner = this;
				entity.transform.localPosition = Vector3.zero;
				script = entity.GetComponent<BossSilverfishAi>();
				script.Initiate();
				StartCoroutine("UpdateMidPoint");
			}
		}
		#endregion

		#region FixedUpdate
		public void FixedUpdate()
		{
			if (script != null && script.EnemySetActive)
			{
				SetPosition();
			}
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// Runs until the body dies or StopAllCoroutines in Return or DoDeath ends it. Between the
		/// 0.3 s samples, the spring chases a fixed x.
		/// </summary>
		virtual internal IEnumerator UpdateMidPoint()
		{
			while (script.IsAlive)
			{
				Vector3 pos = transform.position;
				pos.y = player.transform.position.y + VerticalOffsetFromPlayer;
				Vector3 mid = path.GetCenterLinePos(pos);
				targetXPosition = mid.x;
				yield return new WaitForSeconds(0.3f);
			}
		}

		virtual protected void SetPosition()
		{
			// Dead-zone spring per axis: an offset inside the spring length gives no pull, and
			// beyond it only the excess is pulled back. Example: dX 0.5 with length 0.3 leaves
			// 0.2; times strength 0.1 that gives 0.02, so x moves 0.02 per second of frame time
			// toward the target.
			float dX = transform.position.x - targetXPosition;
			float dY = transform.position.y - (player.transform.position.y + VerticalOffsetFromPlayer);


			if (dX > HorizontalSpringLength)
			{
				dX -= HorizontalSpringLength;
			}
			else if (dX < -HorizontalSpringLength)
			{
				dX += HorizontalSpringLength;
			}
			else
			{
				dX = 0f;
			}

			if (dY > VerticalSpringLength)
			{
				dY -= VerticalSpringLength;
			}
			else if (dY < -VerticalSpringLength)
			{
				dY += VerticalSpringLength;
			}
			else
			{
				dY = 0f;
			}

			float xForce = HorizontalSpringStrength * dX;
			float yForce = VerticalSpringStrength * dY;


			Vector3 pos = transform.position;
			pos.y -= yForce * Time.deltaTime;
			pos.x -= xForce * Time.deltaTime;
			transform.position = pos;
		}

		public override void DoDeath()
		{
			StopAllCoroutines();

			if (entity != null)
			{
				SoldierAntBossEntity antBoss = entity.GetComponent<SoldierAntBossEntity>();

				if (antBoss != null && antBoss.IsAlive)
				{
					EntityDeath(entity, false);
				}
			}
		}

		internal override void EntityDeath(GameObject entity, bool gainPoints)
		{
			// The message carries this holder's body, while the worth is read from the entity
			// passed in.
			BossDeathMessage msg = new BossDeathMessage(this.entity, entity.GetComponent<EnemyBase>().CurrWorth);
			MessageBus.Instance.PublishMessage(msg);
		}
		#endregion
	}

}

/*
 * Drives a formation of flying enemies that hovers above the player and follows the path's center
 * line. Spawn, Initiate, Dispose, Return and DoDeath manage the pooled children and a shared death
 * counter, returning the group once every child has been disposed. After a collider on the
 * activeZone layer enters the trigger, ActivateEntities sets activated and starts UpdateMidPoint,
 * which refreshes targetXPosition every 0.3 seconds. Each Update then pulls the controller toward
 * that x and toward a height above the player with a dead-zone spring, and shifts the children
 * back and forth inside fixed bounds.
 */
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Path;
using System.Linq;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities;
using GarnoLin.Infinity.InGame.Enemy;

namespace Assets.InGame.Enemies
{
	public class FlyingEntityBaseController : EnemyController
	{

		
		#region Public Fields
		public FormationInfo[] Formation;

		public float VerticalOffsetFromPlayer = 3f;
		public float MaxHorizontalOffset = 4f;
        public float MaxVerticalOffset = 1f;
        public float HorizontalMoveSpeed = 1f;
        public float VerticalMoveSpeed = 1f;

        public float HorizontalSpringStrength = 0.2f;
        /// <summary>
        /// No default, so it is 0 unless set elsewhere, which leaves no horizontal dead zone in
        /// SetPosition.
        /// </summary>
        public float HorizontalSpringLength;

        public float VerticalSpringLength = 0.3f;
        public float VerticalSpringStrength = 1f;
		#endregion

		#region Protected Fields
		protected float currXOffset;
		protected float currYOffset;

		protected int xMoveDir = 1;
		protected int yMoveDir = 1;

		protected GameObject[] entities;
		protected int deathCount;
		
		protected PlayerController player;
		protected PathController path;
		protected bool activated;
		protected float targetXPosition;
		#endregion

		#region Public Properties

		/// <summary>
		/// First template's units times the slot count, independent of how many children are still
		/// alive.
		/// </summary>
		public override float DorvodorUnits {
			get {
				return Templates[0].GetComponent<EnemyBase>().CurrDorvodorUnits * Formation.Count();
			}
		}
		#endregion


		[System.Serializable]
		public class FormationInfo {
			public Vector3 Position;
			public int TemplateId;
		}
		
		/// <summary>
		/// Does nothing before activation; SetPosition needs player and targetXPosition, which
		/// Start and UpdateMidPoint supply.
		/// </summary>
		public virtual void Update() {
			if(activated) {
				SetPosition();
				SetChildEntityPosition();
			}
		}

		public override void Start() {

			base.Start();
			// Cached for SetPosition and UpdateMidPoint.
			player = PlayerController.Instance;
			path = PathController.Instance;
		}
		
		internal override void Spawn(Vector3 pos) {
			Logger.Log("FlyingEntityController", "Spawn", "Start", Logger.Level.Verbose);
			// One child per Formation entry, index-aligned with it; Dispose and the loops below
			// rely on that length.
			entities = new GameObject[Formation.Count ()];
			var template = Templates[0];
			string entityId = template.GetComponent<DynamicEntityBase>().Id;
			for(int i = 0; i < entities.Count (); i++) {
				
	            entities[i] = GameObjectManager.Instance.Get(entityId, transform);
				entities[i].transform.parent = transform;
				entities[i].GetComponent<EnemyBase>().Owner = this;
				entities[i].transform.localPosition = Formation[i].Position;
			}
			foreach (var entity in entities)
			{
				entity.GetComponent<DynamicEntityBase>().Initiate();
				entity.gameObject.SetActive (true);
			}

			Logger.Log("FlyingEntityController", "Spawn", "End", Logger.Level.Verbose);
		}
		
		public override void Return ()
		{
			Logger.Log("FlyingEntityController", "Return", "Start", Logger.Level.Verbose);
            for (int i = 0; i < entities.Count(); i++)
			{
                // Unity's bool conversion skips slots already nulled by Dispose as well as
                // destroyed objects.
                if (entities[i])
				{
					GameObjectManager.Instance.Return(entities[i]);
				}
			}

			StopAllCoroutines();
			PublishDisposeMessage(gameObject);
			Logger.Log("FlyingEntityController", "Return", "End", Logger.Level.Verbose);
		}

		public override void Initiate ()
		{
			Logger.Log("FlyingEntityController", "Initiate", "Start", Logger.Level.Verbose);
			base.Initiate();

			deathCount = 0;

			activated = false;
			gameObject.SetActive(true);

			// Integer Random.Range excludes its upper bound, so this yields -1 or 0; the branches
			// below map 0 to 1, giving each axis an even chance of starting in either direction.
			xMoveDir = Random.Range (-1, 1);
			yMoveDir = Random.Range (-1, 1);

			if(xMoveDir < 0) {
				xMoveDir = -1;
			}
			else if(xMoveDir > 0) {
				xMoveDir = 1;
			}
			else {
				xMoveDir = 1;
			}

			if(yMoveDir < 0) {
				yMoveDir = -1;
			}
			else if(yMoveDir > 0) {
				yMoveDir = 1;
			}
			else {
				yMoveDir = 1;
			}
			Logger.Log("FlyingEntityController", "Initiate", "End", Logger.Level.Verbose);
		}
		
		internal override void Dispose(GameObject gameObject)
		{
			Logger.Log("FlyingEntityController", "Dispose", "Start", Logger.Level.Verbose);
			for(int i = 0; i < entities.Length; i++) {
				if(entities[i] == gameObject) {
					entities[i] = null;
					break;
				}
			}
			base.Dispose (gameObject);
			deathCount++;
			// When the count reaches the number of slots, the whole group goes back to the pool.
			if(deathCount >= entities.Length) {
				Return();
			}
			Logger.Log("FlyingEntityController", "Dispose", "End", Logger.Level.Verbose);
		}

		protected virtual void SetChildEntityPosition()
		{
			Logger.Log("FlyingEntityController", "SetChildEntityPosition", "Start", Logger.Level.Verbose);
			// Children drift by speed times frame time; currXOffset tracks the total drift, and on
			// passing ±MaxHorizontalOffset it is clamped and the direction flips. With speed 1 and
			// max 4, one sweep from -4 to 4 takes about 8 seconds.
			float xMove = xMoveDir * HorizontalMoveSpeed * Time.deltaTime;
            currXOffset += xMove;
			if (currXOffset < -MaxHorizontalOffset)
			{
				currXOffset = -MaxHorizontalOffset;
				xMoveDir *= -1;
			}
			else if(currXOffset > MaxHorizontalOffset) {
				currXOffset = MaxHorizontalOffset;
				xMoveDir *= -1;
			}


            float yMove = yMoveDir * VerticalMoveSpeed * Time.deltaTime;
			currYOffset += yMove;
			if (currYOffset < -MaxVerticalOffset)
			{
				currYOffset = -MaxVerticalOffset;
				yMoveDir *= -1;
			}
			else if(currYOffset > MaxVerticalOffset) {
				currYOffset = MaxVerticalOffset;
				yMoveDir *= -1;
			}
			// The same step is added to every surviving child, so the formation keeps its shape
			// while it drifts.
			Vector3 translation = new Vector3(xMove, yMove, 0);
			for (int i = 0; i < entities.Length; i++)
			{
				if (entities[i] != null)
				{
					entities[i].transform.localPosition += translation;
				}
			}
			Logger.Log("FlyingEntityController", "SetChildEntityPosition", "End", Logger.Level.Verbose);
		}
		

		protected void OnTriggerEnter2D(Collider2D other)
		{

            Logger.Log("FlyingEntityController", "OnTriggerEnter2D", "[Trigger] obj: " + other.gameObject + " layer: " + other.gameObject.layer + " active zone: " + activeZone, Logger.Level.Verbose);
			if (other.gameObject.layer == activeZone)
			{
				StartCoroutine(ActivateEntities());
			}			
		}

		void SetPosition() {

			// Distances from the targets: x from the path center sampled by UpdateMidPoint, y from
			// a point VerticalOffsetFromPlayer above the player.
			float xDiff = transform.position.x - targetXPosition;
			float yDiff = transform.position.y - (player.transform.position.y + VerticalOffsetFromPlayer);

			// Inside ±spring length the difference is zeroed, and outside it only the excess
			// counts. With VerticalSpringLength 0.3 and yDiff 1.0, 0.7 remains, and with strength
			// 1 the controller moves down at 0.7 units per second.
			if(xDiff > HorizontalSpringLength) {
				xDiff = xDiff - HorizontalSpringLength;
			} else if (xDiff < - HorizontalSpringLength) {
                xDiff = xDiff + HorizontalSpringLength;
			} else {
                xDiff = 0;
            }
			
			if(yDiff > VerticalSpringLength) {
                yDiff = yDiff - VerticalSpringLength;
			} else if (yDiff < - VerticalSpringLength) {
                yDiff = yDiff + VerticalSpringLength;
			} else {
				yDiff = 0;
			}
			
			float yForce = VerticalSpringStrength * yDiff;
			float xForce = HorizontalSpringStrength * xDiff;

			// Subtracting moves the controller against the difference, toward the target, and
			// faster the farther away it is.
			Vector3 newPos = transform.position;
			newPos.y -= yForce * Time.deltaTime;
			newPos.x -= xForce * Time.deltaTime;
			
			transform.position = newPos;
		}
		
		internal IEnumerator UpdateMidPoint() {
			// Loops only while activated; DoDeath and Return also end it through
			// StopAllCoroutines.
			while(activated) {
				Vector3 pos = transform.position;
				pos.y = player.transform.position.y + VerticalOffsetFromPlayer;
				// Samples the path center at the height the group aims for, so the x target
				// matches where the formation will sit.
				Vector3 mid = path.GetCenterLinePos(pos);
				targetXPosition = mid.x;
                Logger.Log("FlyingEntityController", "UpdateMidPoint", "New Midpoint: " + targetXPosition, Logger.Level.Verbose);
                yield return new WaitForSeconds(0.3f);
			}
		}

		protected virtual IEnumerator ActivateEntities()
		{
			Logger.Log("FlyingEntityController", "InitiateIntroSequence", "Start", Logger.Level.Verbose);
			if(!activated) {
				activated = true;

                Logger.Log("FlyingEntityController", "InitiateIntroSequence", "Activating Flying NPC", Logger.Level.Verbose);
				foreach (var entity in entities)
				{
					if (entity != null)
						entity.SetActive(true);
				}

				// Started only on the first activation, so a single sampling loop runs at a time.
				StartCoroutine(UpdateMidPoint());
			}
			Logger.Log("FlyingEntityController", "InitiateIntroSequence", "End", Logger.Level.Verbose);
			yield return null;
		}

		public override void DoDeath ()
		{
			Logger.Log("FlyingEntityController", "DoDeath", "Start", Logger.Level.Verbose);
			StopAllCoroutines();
			// Only children still alive are sent to EntityDeath, with false as its second
			// argument.
			for(int i = 0; i < entities.Count (); i++) {
				if(entities[i] != null) {
					EnemyBase enemy = entities[i].GetComponent<EnemyBase>();
					if(enemy.IsAlive) {
						EntityDeath(entities[i], false);
					}
				}
			}
			Logger.Log("FlyingEntityController", "DoDeath", "End", Logger.Level.Verbose);
		}		        
    }
}

/*
 * Base for flying formations whose members enter along a spline. Spawn pulls one pooled entity per
 * Formation slot, parents each at the controller origin and initiates it. On its first call,
 * ActivateEntities picks one configured path at random, fetches its points and gives every entity
 * a curve from the path's start offset to its own formation position. SignalFlies then launches
 * the entities one by one and sets allEntitiesFlownIn only after the last launch plus one
 * traversal time. Until that flag is set, SetChildEntityPosition leaves the entities to their
 * splines; after it, the whole group sways within MaxHorizontalOffset and MaxVerticalOffset.
 * Traversal time and launch spacing shrink with each level cycle down to fixed minimums.
 */
using GarnoLin.Infinity.InGame;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.InGame.Enemies
{
    public abstract class SplinedFlyingEnemyBaseController : FlyingEntityBaseController
    {
		[System.Serializable]
		protected struct Flight
		{
			public Vector3 StartOffset;
			public float BaseTraversalTime;
			// Path number for the Flight Path Editor Plugin
			public int PathNumber;
		}

        [SerializeField]
        Flight[] possiblePaths;

		protected bool allEntitiesFlownIn = false;

        [SerializeField]
        protected float startDelay = 0.5f;

        [SerializeField]
        private float splineDurationDecrementor = 1f;
        [SerializeField]
        private float splineDurationMin = 1f;
        protected float Duration(float baseTime)
        {
            // For example, with a base time of 5 and a decrementor of 1, cycle 2 gives 3, and
            // cycle 10 gives -5, which is clamped to splineDurationMin.
            float retVal = baseTime - GameManager.Instance.CurrentLevelCycle * (splineDurationDecrementor);
            return Mathf.Max(retVal, splineDurationMin);
        }

        [SerializeField]
        private float baseEntitySplitTime = 0.5f;
        [SerializeField]
        private float entitySplitTimeDecrementor = 0.1f;
        [SerializeField]
        private float entitySplitTimeMin = 0.3f;
        protected float EntitySplitTime
        {
            get
            {
                // With the defaults, cycle 1 gives 0.4 s between launches, and cycle 3 gives 0.2,
                // which is clamped to 0.3.
                float retVal = baseEntitySplitTime - GameManager.Instance.CurrentLevelCycle * (entitySplitTimeDecrementor);
                return Mathf.Max(retVal, entitySplitTimeMin);
            }
        }

		public override void Return()
		{
			// The flag is cleared so that a reused controller does not start swaying before its
			// next fly-in has finished.
			allEntitiesFlownIn = false;

			base.Return();
		}

		internal override void Spawn(Vector3 pos)
		{
			// Slot i of entities corresponds to Formation[i], which ActivateEntities uses as that
			// entity's end point.
			entities = new GameObject[Formation.Count()];
			GameObject template = Templates[0];
			string id = template.GetComponent<GarnoLin.Infinity.InGame.Utilities.DynamicEntityBase>().Id;

			for (int i = 0; i < entities.Count(); i++)
			{
				entities[i] = GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.Get(id, transform);
				entities[i].transform.parent = transform;
				entities[i].GetComponent<GarnoLin.Infinity.InGame.Enemy.EnemyBase>().Owner = this;
				entities[i].transform.localPosition = Vector3.zero;
			}

			// Initiation and activation happen in a second pass, after every entity has been
			// parented and given its owner.
			foreach (GameObject go in entities)
			{
				go.GetComponent<GarnoLin.Infinity.InGame.Utilities.DynamicEntityBase>().Initiate();
				go.gameObject.SetActive(true);
			}
		}

		protected override void SetChildEntityPosition()
		{
			if (!allEntitiesFlownIn)
			{
				return;
			}

            float deltaX = xMoveDir * HorizontalMoveSpeed * Time.deltaTime;
			currXOffset += deltaX;
			// currXOffset tracks the group's sway; on passing either bound it is clamped and the
			// direction reverses, so the next frame moves back. The vertical axis works the same
			// way.
			if (currXOffset < -MaxHorizontalOffset)
			{
				currXOffset = -MaxHorizontalOffset;
				xMoveDir *= -1;
			}
			else if (currXOffset > MaxHorizontalOffset)
			{
				currXOffset = MaxHorizontalOffset;
				xMoveDir *= -1;
			}

            float deltaY = yMoveDir * VerticalMoveSpeed * Time.deltaTime;
			currYOffset += deltaY;
			if (currYOffset < -MaxVerticalOffset)
			{
				currYOffset = -MaxVerticalOffset;
				yMoveDir *= -1;
			}
			else if (currYOffset > MaxVerticalOffset)
			{
				currYOffset = MaxVerticalOffset;
				yMoveDir *= -1;
			}

            // The same delta is added to every live entity, so the formation keeps its shape while
            // it sways.
            Vector3 deltaVec = new Vector3(deltaX, deltaY, 0);
			for (int i = 0; i < entities.Length; i++)
			{
				if (entities[i] != null)
				{
					entities[i].transform.localPosition += deltaVec;
				}
			}
		}

        protected override IEnumerator ActivateEntities()
        {
            // Only the first call chooses a path; later calls just yield once.
            if (!activated)
            {
                activated = true;

                List<GarnoLin.Infinity.InGame.Enemy.SplinedFlyingEntityBase> flyers = new List<GarnoLin.Infinity.InGame.Enemy.SplinedFlyingEntityBase>();
				// Unity's integer Random.Range excludes the upper bound, so possiblePaths must
				// contain at least one entry.
				int pathChoice = Random.Range(0, possiblePaths.Length);
				int pathNumber = possiblePaths [pathChoice].PathNumber;
				Vector3 start = possiblePaths [pathChoice].StartOffset;
				List<Vector3> flightPoints = Assets.Scripts.Game.FlightPathController.Instance.GetFlightPoints (pathNumber);
				float baseTime = possiblePaths [pathChoice].BaseTraversalTime;
				for (int i = 0; i < entities.Count(); i++)
				{
					GameObject entity = entities[i];
					if (entity != null)
					{
						entity.SetActive(true);
						GarnoLin.Infinity.InGame.Enemy.SplinedFlyingEntityBase flyer = entity.GetComponent<GarnoLin.Infinity.InGame.Enemy.SplinedFlyingEntityBase>();
						flyer.InitializeFlightPath(start, Formation[i].Position, flightPoints, Duration(baseTime));
						flyers.Add(flyer);
					}
				}

                // The raw base time is passed on, and SignalFlies applies the level-cycle
                // reduction itself.
                StartCoroutine(SignalFlies(flyers, baseTime));
				StartCoroutine (UpdateMidPoint ());
            }

			yield return null;
		}
		private IEnumerator SignalFlies(List<GarnoLin.Infinity.InGame.Enemy.SplinedFlyingEntityBase> flyers, float baseTime)
		{
			// For example, with startDelay 0.5, 4 flyers, a 0.5 s launch spacing and a 3 s
			// duration, launches happen at 0.5, 1.0, 1.5 and 2.0 s. The wait after the last launch
			// ends at 2.5 s, so the flag is set at 5.5 s, after the last flyer arrives at 5.0 s.
			yield return new WaitForSeconds(startDelay);
			for (int i = 0; i < flyers.Count(); i++)
			{
				flyers[i].FlyToFormation();
				yield return new WaitForSeconds(EntitySplitTime);
			}

			yield return new WaitForSeconds(Duration(baseTime));

			allEntitiesFlownIn = true;

			yield break;
		}

    }
}

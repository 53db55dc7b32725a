/*
 * Owns a formation of flying enemies and moves the group as one body. Spawn fills the formation
 * from the pool and parents each member here, and Initiate resets the group state. Entering the
 * active-zone layer starts ActivateEntities, which sends every member along one random flight path
 * and starts UpdateMidPoint. From then on Update pulls the group toward the x that UpdateMidPoint
 * refreshes and a height tied to the player. Dispose counts losses and returns the group once
 * every member is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Utilities;
using System.Linq;
using GarnoLin.Infinity.InGame.Utilities;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Enemy;
using Assets.Scripts.Game;

namespace Assets.InGame.Enemies
{
    public class RobberFlyController : EnemyController
    {
        /// <summary>
        /// Spawn places each member at Position under the controller, and ActivateEntities ends
        /// every flight path at the first entry's Position.
        /// </summary>
        [System.Serializable]
        public class FormationInfo
        {
            public Vector3 Position;
            public int TemplateId;
        }

        /// <summary>
        /// One entry path: a start offset, a traversal time in seconds, and the number
        /// FlightPathController turns into control points.
        /// </summary>
        [System.Serializable]
        protected struct Flight
        {
            public Vector3 StartOffset;
            public float BaseTraversalTime;
            public int PathNumber;
        }

        public override float DorvodorUnits
        {
            // The template's CurrDorvodorUnits times the formation size, e.g. 5 each and 4 members
            // give 20.
            get { return Templates[0].GetComponent<EnemyBase>().CurrDorvodorUnits * Formation.Count(); }
        }

        /// <summary>
        /// Height above the player that both SetPosition and UpdateMidPoint aim at.
        /// </summary>
        public float VerticalOffsetFromPlayer = 10.0f;
        public float HorizontalOffsetFromPlayer = -3.0f;

        /// <summary>
        /// Spring gain and dead-zone half-width for horizontal tracking in SetPosition.
        /// </summary>
        public float HorizontalSpringStrength = 4.0f;
        public float HorizontalSpringLength;
        public float VerticalSpeed = 1.0f;

        [SerializeField]
        private Flight[] possiblePaths;

        protected float currXOffset;
        protected float currYOffset;

        protected int xMoveDir = 1;
        protected int yMoveDir = 1;

        public FormationInfo[] Formation;

        /// <summary>
        /// One slot per formation member; Dispose nulls a member's slot, so the loops over it skip
        /// nulls.
        /// </summary>
        protected GameObject[] entities;
        protected int deathCount;
        protected PlayerController player;
        protected PathController path;

        /// <summary>
        /// Set once by ActivateEntities; it gates Update and keeps UpdateMidPoint looping.
        /// </summary>
        protected bool activated;
        protected float targetXPosition;

        public virtual void Update()
        {
            if (activated)
                SetPosition();
        }

        #region Spawn 

        internal override void Spawn(Vector3 pos)
        {
            Logger.Log("FlyingEntityController", @"Spawn", "Start", Logger.Level.Verbose);

            entities = new GameObject[Formation.Count()];

            GameObject template = Templates[0];
            string templateGuid = template.GetComponent<DynamicEntityBase>().Id;

            for (int i = 0; i < entities.Count(); i++)
            {
                // Members are pooled objects fetched by the template's Id, given this controller
                // as Owner and placed at their formation offset.
                entities[i] = GameObjectManager.Instance.Get(templateGuid, transform);
                entities[i].transform.parent = transform;
                entities[i].GetComponent<EnemyBase>().Owner = this;
                entities[i].transform.localPosition = Formation[i].Position;
            }

            // Initiate runs after all members are placed; for a RobberFlyAi it clears
            // EnemySetActive, so the member stays still until ActivateEntities releases it.
            foreach (GameObject entity in entities)
            {
                entity.GetComponent<DynamicEntityBase>().Initiate();
                entity.gameObject.SetActive(true);
            }

            Logger.Log("FlyingEntityController", @"Spawn", "End", Logger.Level.Verbose);
        }

        #endregion

        #region Return

        public override void Return()
        {
            Logger.Log("FlyingEntityController", @"Return", "Start", Logger.Level.Verbose);

            for (int i = 0; i < entities.Count(); i++)
            {
                // Unity's object truth test skips slots nulled by Dispose.
                if (entities[i])
                    GameObjectManager.Instance.Return(entities[i]);
            }

            StopAllCoroutines();

            PublishDisposeMessage(this.gameObject);

            Logger.Log("FlyingEntityController", @"Return", "End", Logger.Level.Verbose);
        }
        #endregion

        #region Initiate

        public override void Initiate()
        {
            Logger.Log("FlyingEntityController", @"Initiate", "Start", Logger.Level.Verbose);
            base.Initiate();

            player = PlayerController.Instance;
            path = PathController.Instance;

            // A reused controller starts with no losses and waits again for the trigger.
            deathCount = 0;
            activated = false;

            gameObject.SetActive(true);
        }

        #endregion

        #region Dispose

        internal override void Dispose(GameObject gameObject)
        {
            Logger.Log("FlyingEntityController", @"Dispose", "Start", Logger.Level.Verbose);

            for (int i = 0; i < entities.Length; i++)
            {
                if (entities[i] == gameObject)
                {
                    entities[i] = null;
                    break;
                }
            }

            base.Dispose(gameObject);

            // deathCount rises on every call, whether or not a slot matched; with 4 members the
            // fourth call returns the group.
            deathCount++;
            if (deathCount >= entities.Length)
            {
                Return();
            }

            Logger.Log("FlyingEntityController", @"Dispose", "End", Logger.Level.Verbose);
        }

        #endregion

        #region Other methods

        private void SetPosition()
        {
            float distFromMid = transform.position.x - targetXPosition;
            float targetY = player.transform.position.y + VerticalOffsetFromPlayer;
            float ydist = this.transform.position.y - targetY;

            // Dead zone: within HorizontalSpringLength of the target nothing moves, and outside it
            // only the excess counts. With length 2, strength 4 and the group 5 right of the
            // target, the excess of 3 gives deltaX 12, so x falls 12 units per second.
            if (distFromMid > HorizontalSpringLength)
            {
                distFromMid -= HorizontalSpringLength;
            }
            else if (distFromMid < -HorizontalSpringLength)
            {
                distFromMid += HorizontalSpringLength;
            }
            else
            {
                distFromMid = 0;
            }

            float deltaX = HorizontalSpringStrength * distFromMid;

            Vector3 newPos = transform.position;

            // At or above the target height the group sinks at VerticalSpeed per second; below it,
            // the group snaps up to the target height at once.
            if (ydist >= 0)
            {
                newPos.y += (-Time.deltaTime) * VerticalSpeed;
            }
            else
            {
                newPos.y = targetY;
            }
            newPos.x -= deltaX * Time.deltaTime;
            transform.position = newPos;
        }

        internal IEnumerator UpdateMidPoint()
        {
            // Every 0.3 s the controller's x at the target height is projected onto the path
            // center line; StopAllCoroutines in Return or DoDeath ends the loop.
            while (activated)
            {
                Vector3 pos = transform.position;
                pos.y = player.transform.position.y + VerticalOffsetFromPlayer;
                Vector3 mid = path.GetCenterLinePos(pos);
                targetXPosition = mid.x;
                Logger.Log("FlyingEntityController", "UpdateMidPoint", "New Midpoint: " + targetXPosition, Logger.Level.Verbose);
                yield return new WaitForSeconds(0.3f);
            }
        }

        #endregion

        #region Unity Triggers

        protected void OnTriggerEnter2D(Collider2D other)
        {
            Logger.Log("FlyingEntityController", @"OnTriggerEnter2D", @"[Trigger] obj: " + other.gameObject + @" layer: " + other.gameObject.layer + @" active zone: " + activeZone, Logger.Level.Verbose);

            // Only the activeZone layer starts the group; repeat entries are absorbed by the
            // activated check.
            if (other.gameObject.layer == activeZone)
            {
                StartCoroutine(ActivateEntities());
            }
        }

        #endregion

        protected virtual IEnumerator ActivateEntities()
        {
            Logger.Log("FlyingEntityController", @"InitiateIntroSequence", "Start", Logger.Level.Verbose);
            if (!activated)
            {
                activated = true;
                StartCoroutine(UpdateMidPoint());

                // Right of the target line gives +1, left or level gives -1. UpdateMidPoint's first
                // pass has just set targetXPosition to the center line at the group's height.
                float offsetFromTarget = this.transform.position.x - targetXPosition;
                Vector3 enemydirection = offsetFromTarget > 0f ? new Vector3(1f, 0f, 0f) : new Vector3(-1f, 0f, 0f);

                Logger.Log("FlyingEntityController", @"InitiateIntroSequence", "Activating Flying NPC", Logger.Level.Verbose);
                // possiblePaths must not be empty; every member shares the chosen path.
                int pathChoice = UnityEngine.Random.Range(0, possiblePaths.Count());
                Vector3 start = possiblePaths[pathChoice].StartOffset;
                Vector3 end = this.Formation[0].Position;
                List<Vector3> flightPoints = FlightPathController.Instance.GetFlightPoints(possiblePaths[pathChoice].PathNumber);
                float duration = possiblePaths[pathChoice].BaseTraversalTime;

                foreach (GameObject entity in entities)
                {
                    if (entity != null)
                    {
                        entity.SetActive(true);
                        RobberFlyAi robberFlyAi = entity.GetComponent<RobberFlyAi>();
                        // A group right of the target line gets drop direction (-1, -1, 0), back
                        // across it.
                        robberFlyAi.FirstDropDirection = new Vector3(-enemydirection.x, -1, 0);
                        robberFlyAi.transform.position += new Vector3(targetXPosition + enemydirection.x * this.HorizontalOffsetFromPlayer, 0, 0);
                        // Released before FlyToFormation so the member's Update runs the flight
                        // state.
                        robberFlyAi.EnemySetActive = true;
                        robberFlyAi.InitializeFlightPath(start, end, flightPoints, duration);
                        robberFlyAi.FlyToFormation();
                    }
                }
            }
            Logger.Log("FlyingEntityController", @"InitiateIntroSequence", "End", Logger.Level.Verbose);
            yield break;
        }

        public override void DoDeath()
        {
            Logger.Log("FlyingEntityController", @"DoDeath", "Start", Logger.Level.Verbose);

            StopAllCoroutines();

            for (int i = 0; i < entities.Count(); i++)
            {
                if (entities[i] != null)
                {
                    EnemyBase enemy = entities[i].GetComponent<EnemyBase>();
                    // Only living members go to EntityDeath, with false as its second argument.
                    if (enemy.IsAlive)
                    {
                        EntityDeath(entities[i], false);
                    }
                }
            }

            Logger.Log("FlyingEntityController", @"DoDeath", "End", Logger.Level.Verbose);
        }
    }
}

/*
 * Spawns a formation of moths from one pooled template and moves the whole group as one once the
 * active zone has entered its trigger. On activation, every member gets the same random horizontal
 * direction. SetPosition then keeps the group VerticalOffsetFromPlayer above the player each
 * frame, sinking at VerticalSpeed and snapping up if it drops below. It also pulls the group's x
 * toward the path centre line with a spring that ignores offsets within HorizontalSpringLength.
 * UpdateMidPoint refreshes that centre every 0.3 seconds, Dispose returns the controller once
 * every member is gone, and DoDeath kills the survivors.
 */
using System;
using System.Collections;
using System.Linq;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities;
using UnityEngine;
using GameObjectManager = GarnoLin.Infinity.InGame.Utilities.GameObjectManager;
#pragma warning disable 109
using Logger = Assets.Utilities.Logger;

namespace Assets.InGame.Enemies
{
    public class MothEntityController : EnemyController
    {
        /// <summary>
        /// One member per entry, placed at its Position in local space.
        /// </summary>
        public FormationInfo[] Formation;
        public float VerticalOffsetFromPlayer = 10f;
        public float HorizontalOffsetFromPlayer = -3f;
        public float HorizontalSpringStrength = 4f;
        public float VerticalSpeed = 1f;
        public float HorizontalSpringLength;

        protected int xMoveDir = 1;
        protected int yMoveDir = 1;
        protected float currXOffset;
        protected float currYOffset;

        protected GameObject[] entities;
        protected int deathCount;
        protected PlayerController player;
        protected PathController path;
        protected bool activated;

        /// <summary>
        /// Centre line x set by UpdateMidPoint; SetPosition's spring pulls toward it.
        /// </summary>
        protected float targetXPosition;

        public override float DorvodorUnits
        {
            get {
                // Template units times the formation size; for example, 3 entries worth 2 each
                // give 6.
                return Templates[0].GetComponent<EnemyBase>().CurrDorvodorUnits * Formation.Count();
            }
        }

        public virtual void Update()
        {
            if (activated)
            {
                SetPosition();                
            }
        }

        internal override void Spawn(Vector3 pos)
        {
            Logger.Log("FlyingEntityController", "Spawn", "Start", Logger.Level.Verbose);

            entities = new GameObject[Formation.Count()];

            var template = Templates[0];
            var id = template.GetComponent<DynamicEntityBase>().Id;
            for (var i = 0; i < entities.Count(); i++)
            {
                // Every member comes from the pool by Templates[0]'s Id, whatever the entry says.
                entities[i] = GameObjectManager.Instance.Get(id, transform);
                entities[i].transform.parent = transform;
                entities[i].GetComponent<EnemyBase>().Owner = this;
                entities[i].transform.localPosition = Formation[i].Position;
            }

            // Members are initiated and shown only after all have been placed.
            foreach (var entity in entities)
            {
                // this is done so in the future additional NPC can be added easily
                entity.GetComponent<DynamicEntityBase>().Initiate();
                entity.gameObject.SetActive(true);
            }

            Logger.Log("FlyingEntityController", "Spawn", "End", Logger.Level.Verbose);
        }

        public override void Return()
        {

            Logger.Log("FlyingEntityController", "Return", "Start", Logger.Level.Verbose);
            for (var i = 0; i < entities.Count(); i++)
            {
                if (entities[i])
                {
                    GameObjectManager.Instance.Return(entities[i]);
                }
            }

            StopAllCoroutines();
            PublishDisposeMessage(gameObject);
            
            Logger.Log("FlyingEntityController", "Return", "End", Logger.Level.Verbose);
        }

        public override void Initiate()
        {
            Logger.Log("FlyingEntityController", "Initiate", "Start", Logger.Level.Verbose);
            base.Initiate();
            player = PlayerController.Instance;
            path = PathController.Instance;
            deathCount = 0;
            activated = false;
            // Reactivates a pooled controller before it is used.
            gameObject.SetActive(true);
            
        }

        internal override void Dispose(GameObject gameObject)
        {
            Logger.Log("FlyingEntityController", "Dispose", "Start", Logger.Level.Verbose);

            // set this gameObject to null in our entities array
            for (var i = 0; i < entities.Length; i++)
            {
                // Emptying the slot keeps Return and DoDeath from touching this member again.
                if (entities[i] == gameObject)
                {
                    entities[i] = null;
                    break;
                }
            }

            base.Dispose(gameObject);
            
            deathCount++;
            // With 3 formation entries, the third disposal returns the controller.
            if (deathCount >= entities.Length)
            {
                Return();
            }
            
            Logger.Log("FlyingEntityController", "Dispose", "End", Logger.Level.Verbose);
        }

        
        private void SetPosition()
        {
            // The spring uses only the part of the offset beyond HorizontalSpringLength: with
            // length 1, strength 4 and the group 3 to the right of target, xDelta becomes 2, then
            // 1, so it moves left at 4 units per second.
            var xDelta = transform.position.x - targetXPosition;
            var yPos = player.transform.position.y + VerticalOffsetFromPlayer;
            var yDelta = transform.position.y - yPos;

            if (xDelta > HorizontalSpringLength)
            {
                xDelta -= HorizontalSpringLength;
            }
            else if (xDelta < -HorizontalSpringLength)
            {
                xDelta += HorizontalSpringLength;
            }
            else
            {
                xDelta = 0;
            }


            var xForce = HorizontalSpringStrength*xDelta;
            var newPos = transform.position;
            // Above the target height, the group sinks at VerticalSpeed units per second; below
            // it, the group is snapped straight to the target.
            if (yDelta >= 0)
            {
                newPos.y += -Time.deltaTime*VerticalSpeed;
            }
            else
            {
                newPos.y = yPos;
            }

            newPos.x -= xForce*Time.deltaTime;
            transform.position = newPos;
        }

        internal IEnumerator UpdateMidPoint()
        {
            while (activated)
            {
                var pos = transform.position;
                pos.y = player.transform.position.y + VerticalOffsetFromPlayer;
                // The target x comes from the path point the centre line gives for the height the
                // group should be at.
                var mid = path.GetCenterLinePos(pos);
                targetXPosition = mid.x;
                Logger.Log("FlyingEntityController", "UpdateMidPoint",
                    "New Midpoint: " + targetXPosition, Logger.Level.Verbose);
                yield return new WaitForSeconds(.3f);
            }
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
            Logger.Log("FlyingEntityController", "OnTriggerEnter2D", "[Trigger] obj: " + other.gameObject + " layer: " + other.gameObject.layer +  " active zone: " + activeZone, Logger.Level.Verbose);
            if (other.gameObject.layer == activeZone)
            {
                StartCoroutine(ActivateEntities());
            }
        }

        protected virtual IEnumerator ActivateEntities()
        {
            Logger.Log("FlyingEntityController", "InitiateIntroSequence", "Start", Logger.Level.Verbose);
            // Only the first activation counts, so one group never gets a second midpoint loop.
            if (!activated)
            {
                activated = true;
                // One random value in [-1, 1] is shared, so the whole group starts drifting the
                // same way.
                var driftX = UnityEngine.Random.Range(-1.0f, 1.0f);
                Vector3 enemydirection = new Vector3(driftX,0,0);
                Logger.Log("FlyingEntityController", "InitiateIntroSequence", "Activating Flying NPC", Logger.Level.Verbose);
                foreach (var entity in entities)
                {
                    if (entity != null)
                    {
                        entity.SetActive(true);
                        var moth = entity.GetComponent<MothAiController>();
                        moth.DirectionMovement = enemydirection;
                        moth.EnemySetActive = true;
                    }
                }
                // Started by name, so StopAllCoroutines in Return and DoDeath ends it along with
                // the rest.
                StartCoroutine("UpdateMidPoint");
            }
            Logger.Log("FlyingEntityController", "InitiateIntroSequence", "End", Logger.Level.Verbose);
            yield return null;
        }

        public override void DoDeath()
        {

            Logger.Log("FlyingEntityController", "DoDeath", "Start", Logger.Level.Verbose);
            // Stops the midpoint loop and other coroutines before killing the members that are
            // still alive.
            StopAllCoroutines();
            for (var i = 0; i < entities.Count(); i++)
            {
                if (entities[i] != null)
                {
                    var enemyBase = entities[i].GetComponent<EnemyBase>();
                    if (enemyBase.IsAlive)
                    {
                        EntityDeath(entities[i], false);
                    }

                }
            }
            Logger.Log("FlyingEntityController", "DoDeath", "End", Logger.Level.Verbose);
        }

        [Serializable]
        public class FormationInfo
        {
            public Vector3 Position;
            public int TemplateId;
        }
    }
}

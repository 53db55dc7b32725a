/*
 * Manages a formation of tick enemies as one pooled group. Initiate registers the cave and bomb
 * prefabs with the object pool, caches the player and path singletons and resets the counters.
 * Spawn then takes one entity per Formation slot from the pool, places it, makes this controller
 * its owner and initiates it. Entities stay idle until ActivateEntities sets their EnemySetActive,
 * which happens at once with EarlyStart or when the controller enters the active-zone layer.
 * Entities report back through Dispose, which clears their slot and counts deaths. Leaving the
 * zone or DoDeath ends the whole group through Return.
 */
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;

using Assets.Utilities;

using MoreLinq;

using System;
using System.Collections;
using System.Linq;

using UnityEngine;

using Logger = Assets.Utilities.Logger;

namespace Assets.InGame.Enemies
{
    public class TickController : EnemyController
    {
        /// <summary>
        /// Placement for one formation slot; Position becomes the entity's local position under
        /// this controller.
        /// </summary>
        [Serializable]
        public class FormationInfo
        {
            public Vector3 Position;
            public int TemplateId;
        }

        public FormationInfo[] Formation;

        protected GameObject[] entities;

        protected int deathCount;

        protected PlayerController player;

        protected PathController path;

        protected bool activated;

        public bool EarlyStart = false;

        /// <summary>
        /// The group's total is the first template's CurrDorvodorUnits times the slot count, for
        /// example 2.5 × 4 slots = 10.
        /// </summary>
        public override float DorvodorUnits
        {
            get
            {
                return Templates[0].GetComponent<EnemyBase>().CurrDorvodorUnits * Formation.Count();
            }
        }

        internal override void Spawn(Vector3 pos)
        {
            Logger.Log("FlyingEntityController", "Spawn", "Start", Logger.Level.Verbose);
            
            // Slot i of entities matches Formation[i], and the same index is used by Dispose and
            // the activation loops.
            entities = new GameObject[Formation.Count()];
            
            GameObject template = Templates[0];
            // Every slot uses the pool id of Templates[0], so all entities in one formation come
            // from the same template.
            var id = template.GetComponent<DynamicEntityBase>().Id;

            for (int i = 0; i < entities.Count(); i++)
            {
                entities[i] = GameObjectManager.Instance.Get(id, this.transform);
                entities[i].transform.parent = this.transform;
                // Owner must be set before the entity runs, because the entity's death and Return
                // report back through Owner.Dispose.
                entities[i].GetComponent<EnemyBase>().Owner = this;
                entities[i].transform.localPosition = Formation[i].Position;
            }

            // Initiation and activation run in a second pass, after every entity has been
            // parented, owned and positioned.
            foreach (var entity in entities)
            {
                entity.GetComponent<DynamicEntityBase>().Initiate();
                entity.gameObject.SetActive(true);
            }

            // With EarlyStart the entities are switched on at spawn instead of waiting for the
            // active-zone trigger.
            if(EarlyStart)
            {
                StartCoroutine(ActivateEntities());
            }
        }

        public override void Return()
        {
            Logger.Log("FlyingEntityController", "Return", "Start", Logger.Level.Verbose);
            for (int i = 0; i < entities.Count(); i++)
            {
                // Slots emptied by Dispose are null and are skipped, so only surviving entities go
                // back to the pool.
                if (entities[i])
                {
                    GameObjectManager.Instance.Return(entities[i]);
                }
            }
            // Caves that TickAi spawns are parented to this controller, so they are destroyed here
            // together with the group.
            foreach (var component in this.transform.GetComponentsInChildren<BedbugScaleState>())
            {
                Destroy(component.gameObject);
            }
            StopAllCoroutines();
            this.PublishDisposeMessage(gameObject);
            Logger.Log("FlyingEntityController", "Return", "End", Logger.Level.Verbose);
        }

        public override void Initiate()
        {
            Logger.Log("FlyingEntityController", "Initiate", "Start", Logger.Level.Verbose);
            base.Initiate();

            TickAi tick = Templates[0].GetComponent<TickAi>();
            GameObjectManager.Instance.Register(tick.Cave, 5, 3);
            GameObjectManager.Instance.Register(tick.TickBomb, 5, 3);

            player = PlayerController.Instance;
            path = PathController.Instance;

            deathCount = 0;
            activated = true;
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Clears the matching slot so later loops skip it. deathCount still rises by one even when
        /// the object is not found in entities.
        /// </summary>
        internal override void Dispose(GameObject gameObject)
        {
            Logger.Log("FlyingEntityController", "Dispose", "Start", Logger.Level.Verbose);
            for (int i = 0; i < entities.Length; i++)
            {
                if (entities[i] == gameObject) {
                    entities[i] = null;
                    break;
                }
            }

            base.Dispose(gameObject);
            deathCount++;
            Logger.Log("FlyingEntityController", "Dispose", "End", Logger.Level.Verbose);
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
            Logger.Log("FlyingEntityController", "OnTriggerEnter2D", "[Trigger] obj: " + other.gameObject + " layer: " + other.gameObject.layer + " active zone: " + activeZone, Logger.Level.Verbose);
            if (other.gameObject.layer == activeZone)
            {
                StartCoroutine(this.ActivateEntities());
            }
        }

        protected override void OnTriggerExit2D(Collider2D other)
        {
            base.OnTriggerExit2D(other);
            if (other.gameObject.layer == activeZone)
            {
                // If some entities are still alive, for example 1 dead out of 4, the other 3 are
                // disposed first, which raises deathCount to 4 before Return.
                if (deathCount < entities.Length)
                {
                    for (int i = 0; i < entities.Length; i++)
                    {
                        if (entities[i] != null)
                        {
                            this.Dispose(entities[i]);
                        }
                    }
                }
                this.Return();
            }
        }

        protected virtual IEnumerator ActivateEntities()
        {
            Logger.Log("FlyingEntityController", "InitiateIntroSequence", "Start", Logger.Level.Verbose);
            // activated is set in Initiate, so this branch runs on any call after Initiate, even a
            // repeated one.
            if (activated)
            {
                foreach (GameObject entity in entities)
                {
                    if (entity != null)
                    {
                        entity.SetActive(true);
                        TickAi tick = entity.GetComponent<TickAi>();
                        tick.EnemySetActive = true;
                    }
                }
            }
            Logger.Log("FlyingEntityController", "InitiateIntroSequence", "End", Logger.Level.Verbose);

            yield return null;
        }

        /// <summary>
        /// Coroutines are stopped first so no pending activation runs after the group has been torn
        /// down.
        /// </summary>
        public override void DoDeath()
        {
            Logger.Log("FlyingEntityController", "DoDeath", "Start", Logger.Level.Verbose);
            StopAllCoroutines();

            for (int i = 0; i < entities.Count(); i++)
            {
                if (entities[i] != null)
                {
                    EnemyBase enemyBase = entities[i].GetComponent<EnemyBase>();
                    if (enemyBase.IsAlive)
                    {
                        // Only entities that are still alive go through EntityDeath; Return then
                        // sends every remaining slot back to the pool.
                        this.EntityDeath(entities[i], false);
                    }
                }
            }
            Return();
            Logger.Log("FlyingEntityController", "DoDeath", "End", Logger.Level.Verbose);
        }
    }
}

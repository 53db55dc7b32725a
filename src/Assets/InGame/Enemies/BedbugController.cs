/*
 * Groups a formation of pooled bedbug enemies under one controller object and manages them as a
 * unit. Spawn takes one pooled copy of the first template for each Formation slot, parents it here
 * at the slot's local position, then initiates and enables all of them. Entering the active-zone
 * trigger runs ActivateEntities, which switches on each remaining bedbug's AI. Members report back
 * through Dispose, which nulls their slot and counts a death. Leaving the zone or DoDeath clears
 * what is left, and Return then pools the members, destroys child caves and publishes this
 * controller's own disposal.
 */
using System.Collections;
using System.Linq;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities;
using UnityEngine;

namespace Assets.InGame.Enemies
{
    public class BedbugController : EnemyController
    {
        /// <summary>
        /// One formation slot. Spawn copies Position into the member's localPosition.
        /// </summary>
        [System.Serializable]
        public class FormationInfo
        {
            public Vector3 Position;
            public int TemplateId;
        }


        /// <summary>
        /// The first template's CurrDorvodorUnits times the slot count. For example, 4 units across
        /// 3 slots gives 12.
        /// </summary>
        public override float DorvodorUnits
        {
            get { return Templates[0].GetComponent<EnemyBase>().CurrDorvodorUnits * Formation.Count(); }
        }

        public FormationInfo[] Formation;

        /// <summary>
        /// Holds one entry per Formation slot. Dispose sets a slot to null, so the loops below skip
        /// nulls.
        /// </summary>
        protected GameObject[] entities;
        /// <summary>
        /// Incremented by each Dispose call. OnTriggerExit2D compares it with the slot count.
        /// </summary>
        protected int deathCount;
        protected PlayerController player;
        protected PathController path;
        protected bool activated;

        internal override void Spawn(Vector3 pos)
        {
            Logger.Log("FlyingEntityController", "Spawn", "Start", Logger.Level.Verbose);

            entities = new GameObject[Formation.Count()];
            GameObject template = Templates[0];
            string id = template.GetComponent<DynamicEntityBase>().Id;
            for (int i = 0; i < entities.Count(); i++)
            {
                entities[i] = GameObjectManager.Instance.Get(id, transform);
                // Parenting makes Formation positions relative to this controller. Caves that a
                // member spawns share its parent, so Return finds them here.
                entities[i].transform.parent = transform;
                // Owner routes each member's death and return back into this controller's Dispose.
                entities[i].GetComponent<EnemyBase>().Owner = this;
                entities[i].transform.localPosition = Formation[i].Position;
            }

            foreach (var entity in entities)
            {
                entity.GetComponent<DynamicEntityBase>().Initiate();
                entity.gameObject.SetActive(true);
            }
        }

        public override void Return()
        {
            Logger.Log("FlyingEntityController", "Return", "Start", Logger.Level.Verbose);
            for (int i = 0; i < entities.Count(); i++)
            {
                // Unity's object truth test skips slots that Dispose has nulled.
                if (entities[i])
                    GameObjectManager.Instance.Return(entities[i]);
            }
            // BedbugAi.DigHole creates these caves under the member's parent, which is this
            // controller. They are destroyed here rather than pooled.
            BedbugScaleState[] bedbugCaves = GetComponentsInChildren<BedbugScaleState>();
            foreach (var bedbugCave in bedbugCaves)
            {
                Destroy(bedbugCave.gameObject);
            }
            StopAllCoroutines();
            PublishDisposeMessage(gameObject);
            Logger.Log("FlyingEntityController", "Return", "End", Logger.Level.Verbose);
        }

        public override void Initiate()
        {
            Logger.Log("FlyingEntityController", "Initiate", "Start", Logger.Level.Verbose);

            base.Initiate();
            BedbugAi bedbug = Templates[0].GetComponent<BedbugAi>();
            // Makes the first template's cave prefab available from the pool, because
            // BedbugAi.DigHole fetches it by Id.
            GameObjectManager.Instance.Register(bedbug.Cave, 5, 3);
            player = PlayerController.Instance;
            path = PathController.Instance;
            deathCount = 0;

            activated = true;
            gameObject.SetActive(true);
        }

        internal override void Dispose(GameObject gameObject)
        {
            Logger.Log("FlyingEntityController", "Dispose", "Start", Logger.Level.Verbose);

            // Clears only the first matching slot. An object that isn't found is still passed to
            // base.Dispose and counted.
            for (int i = 0; i < entities.Length; i++)
            {
                if (this.entities[i] == gameObject)
                {
                    this.entities[i] = null;
                    break;
                }
            }
            base.Dispose(gameObject);
            ++deathCount;
            Logger.Log("FlyingEntityController", "Dispose", "End", Logger.Level.Verbose);
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
            Logger.Log("FlyingEntityController", "OnTriggerEnter2D", "[Trigger] obj: " + other.gameObject + " layer: " + other.gameObject.layer + " active zone: " + activeZone, Logger.Level.Verbose);
            if (other.gameObject.layer == activeZone)
            {
                StartCoroutine(ActivateEntities());
            }
        }

        protected override void OnTriggerExit2D(Collider2D other)
        {
            base.OnTriggerExit2D(other);
            // If members are still alive when the controller leaves the zone, each non-null slot
            // is disposed before the whole formation is returned.
            if (other.gameObject.layer == activeZone)
            {
                if (deathCount < entities.Length)
                {
                    for (int i = 0; i < entities.Length; i++)
                    {
                        if (entities[i] != null)
                            Dispose(entities[i]);
                    }
                }
                Return();
            }
        }

        protected virtual IEnumerator ActivateEntities()
        {
            Logger.Log("FlyingEntityController", "InitiateIntroSequence", "Start", Logger.Level.Verbose);
            // Only Initiate sets activated, so a controller that hasn't been initiated activates
            // nothing.
            if (activated)
            {
                foreach (GameObject entity in entities)
                {
                    if (entity != null)
                    {
                        entity.SetActive(true);
                        BedbugAi bedbug = entity.GetComponent<BedbugAi>();
                        
                        // BedbugAi.FixedUpdate runs its states only while this flag is set, so
                        // this starts each member's wait timer.
                        bedbug.BedbugSetActive = true;
                    }
                }
            }

            Logger.Log("FlyingEntityController", "InitiateIntroSequence", "End", Logger.Level.Verbose);
            yield return null;
        }

        public override void DoDeath()
        {
            Logger.Log("FlyingEntityController", "DoDeath", "Start", Logger.Level.Verbose);
            // Stops a pending activation before the members are killed.
            StopAllCoroutines();
            for (int i = 0; i < entities.Count(); i++)
            {
                if (entities[i] != null)
                {
                    EnemyBase enemy = entities[i].GetComponent<EnemyBase>();
                    // Only members still alive go through EntityDeath. Return then pools every
                    // remaining slot.
                    if (enemy.IsAlive)
                        EntityDeath(entities[i], false);
                }
            }
            Return();
            Logger.Log("FlyingEntityController", "DoDeath", "End", Logger.Level.Verbose);
        }
    }
}

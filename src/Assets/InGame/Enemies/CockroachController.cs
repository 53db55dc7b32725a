/*
 * Keeps a formation of pooled enemies as one group. Spawn takes one object per FormationInfo entry
 * from the pool, parents it here at its offset and makes this controller its Owner, and Initiate
 * arms the group. Entering a collider on the activeZone layer switches every surviving member's
 * CockroachAi on, and leaving it disposes the rest and returns the group. Each member's death
 * comes back through Dispose, which clears its slot and counts it. Once the count reaches the
 * formation size, the whole group goes back to the pool.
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

namespace Assets.InGame.Enemies
{
    public class CockroachController : EnemyController
    {
        public FormationInfo[] Formation;

        /// <summary>
        /// Worth of the whole group: one template's DorvodorUnits times the number of formation
        /// slots, e.g. 3 per enemy in a 4-slot formation gives 12.
        /// </summary>
        public override float DorvodorUnits
        {
            get { return Templates[0].GetComponent<GarnoLin.Infinity.InGame.Enemy.EnemyBase>().DorvodorUnits*Formation.Count(); }
        }

        /// <summary>
        /// One slot per formation entry; a slot is set to null once its member has been disposed,
        /// and every loop below skips null slots.
        /// </summary>
        protected GameObject[] entities;
        /// <summary>
        /// Members disposed so far; compared with entities.Length to decide when the group is
        /// finished.
        /// </summary>
        protected int deathCount = 0;
        protected PlayerController player;
        protected PathController path;
        /// <summary>
        /// Gate for ActivateEntities; only Initiate sets it.
        /// </summary>
        protected bool activated = false;

        internal override void Spawn(Vector3 pos)
        {
            Logger.Log("FlyingEntityController", "Spawn", "Start", Logger.Level.Verbose);

            // Every slot is filled from Templates[0], so all members share one pooled template.
            entities = new GameObject[Formation.Count()];
            var template = Templates[0];
            var templateID = template.GetComponent<DynamicEntityBase>().Id;
            // create all the entities in the formation
            for (var i = 0; i < entities.Count(); i++)
            {
                entities[i] = GameObjectManager.Instance.Get(templateID, transform);
                entities[i].transform.parent = transform;
                // Owner makes each member report its death to this controller's Dispose.
                entities[i].GetComponent<EnemyBase>().Owner = this;
                // Formation positions are offsets from the controller because the member was just
                // parented to it.
                entities[i].transform.localPosition = Formation[i].Position;
            }

            // initialize and activate each entity
            foreach (var entity in entities)
            {
                // Initiation runs only after every member exists and is placed.
                entity.GetComponent<DynamicEntityBase>().Initiate();
                entity.gameObject.SetActive(true);
            }
        }

        public override void Return()
        {
            Logger.Log("FlyingEntityController", "Return", "Start", Logger.Level.Verbose);

            // Only members still in their slots go back to the pool; disposed ones were already
            // handed on.
            for (var i = 0; i < entities.Count(); i++)
            {
                if (entities[i] != null)
                {
                    GameObjectManager.Instance.Return(entities[i]);
                }
            }

            // Stops any pending ActivateEntities before the group is published as disposed.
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

            // Reset here because a pooled controller keeps its old count between uses.
            deathCount = 0;
            activated = true;

            gameObject.SetActive(true);
        }

        internal override void Dispose(GameObject gameObject)
        {
            Logger.Log("FlyingEntityController", "Dispose", "Start", Logger.Level.Verbose);

            // remove the died object from the array of entities
            for (var i = 0; i < entities.Length; i++)
            {
                // Matched by reference; clearing the slot keeps Return, ActivateEntities and
                // DoDeath from touching an object that has left the group.
                if (entities[i] == gameObject)
                {
                    entities[i] = null;
                    break;
                }
            }

            base.Dispose(gameObject);

            deathCount++;
            // With a 5-slot formation, the fifth disposal returns the group.
            if (deathCount >= entities.Length)
            {
                Return();
            }

            Logger.Log("FlyingEntityController", "Dispose", "End", Logger.Level.Verbose);
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
            Logger.Log("FlyingEntityController", "OnTriggerEnter2D", "[Trigger] obj: " + other.gameObject + " layer: " + other.gameObject.layer + " active zone: " + activeZone,
                Logger.Level.Verbose);

            // Only colliders on the activeZone layer wake the group; other layers are logged and
            // ignored.
            if (other.gameObject.layer == activeZone)
            {       
                StartCoroutine(ActivateEntities());
            }
        }

        protected override void OnTriggerExit2D(Collider2D other)
        {
            base.OnTriggerExit2D(other);

            // On leaving the active zone, every member still in a slot is disposed through
            // Dispose, whose last call returns the group; with none left, it is returned here.
            if (other.gameObject.layer == activeZone)
            {
                //Kills all the remaining entities
                if(deathCount < entities.Length)
                {
                    for (var i = 0; i < entities.Length; i++)
                    {
                        if(entities[i] != null)
                        {
                            Dispose(entities[i]);
                        }
                    }
                }
                else
                    Return();
            }
        }      


        protected virtual IEnumerator ActivateEntities()
        {
            // Runs only after Initiate; each surviving member is enabled and its CockroachAi
            // switched on, so every template must carry a CockroachAi.
            if (activated)
            {
                foreach (GameObject entity in entities)
                {
                    if (entity != null)
                    {
                        entity.SetActive(true);
                        CockroachAi cockroachAi = entity.GetComponent<CockroachAi>();
                        cockroachAi.EnemySetActive = true;
                    }
                }
            }

            yield return null;
        }

        public override void DoDeath()
        {
            Logger.Log("FlyingEntityController", "DoDeath", "Start", Logger.Level.Verbose);

            // Halts pending activation so no member is switched on while the group dies.
            StopAllCoroutines();

            //Kills all the entities
            for (var i = 0; i < entities.Count(); i++)
            {
                if (entities[i] != null)
                {
                    var entityBase = entities[i].GetComponent<EnemyBase>();
                    // Members already dead are skipped, so each is killed at most once here.
                    if (entityBase.IsAlive)
                    {
                        EntityDeath(entities[i], false);
                    }
                }
            }

            Logger.Log("FlyingEntityController", "DoDeath", "End", Logger.Level.Verbose);
        }

        #region Formation Info
        [Serializable]
        public class FormationInfo
        {
            /// <summary>
            /// Local offset of one member from the controller.
            /// </summary>
            public Vector3 Position;
            public int TemplateId;
        }
        #endregion


    }
}

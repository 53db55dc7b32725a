/*
 * Spawns and tracks a formation of enemies taken from GameObjectManager. Spawn creates one entity
 * from the first template per Formation entry, parents it to the controller at the entry's local
 * position, then initiates and activates each one. Entering the active-zone trigger marks the
 * surviving entities' PillbugAi as active; leaving it disposes of the survivors. Dispose clears
 * the matching slot and counts it, and once the count reaches the formation size, Return hands
 * back the remaining objects and publishes the controller's own dispose message.
 */
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities;
using System.Linq;
using System.Collections;
using UnityEngine;
using System;

namespace Assets.InGame.Enemies
{
    public class PillbugController : EnemyController
    {
        [Serializable]
        public class FormationInfo
        {
            public Vector3 Position;
            public int TemplateId;
        }

        /// <summary>
        /// The length of Formation fixes how many entities Spawn creates, and each entry's Position
        /// is that entity's offset from the controller.
        /// </summary>
        public FormationInfo[] Formation;

        protected GameObject[] entities;
        /// <summary>
        /// Incremented on every Dispose call and compared with entities.Length to decide when the
        /// whole formation is finished.
        /// </summary>
        protected int deathCount;
        protected PlayerController player;
        protected PathController path;
        /// <summary>
        /// Set only in Initiate. ActivateEntities does nothing until it is true.
        /// </summary>
        protected bool activated;

        public override float DorvodorUnits
        {
            get
            {
                // Example: 2 units per template and 5 formation entries give 10. The value does
                // not drop as members die.
                return Templates[0].GetComponent<EnemyBase>().CurrDorvodorUnits*Formation.Count();
            }
        }

        internal override void Spawn(Vector3 pos)
        {
            Logger.Log("FlyingEntityController", "Spawn", "Start", Logger.Level.Verbose);
            entities = new GameObject[Formation.Count()];
            var template = Templates[0];
            var templateId = template.GetComponent<DynamicEntityBase>().Id;
            // Every entity is created and positioned before the second loop initiates and enables
            // any of them.
            for (int i = 0; i < entities.Count(); i++)
            {
                entities[i] =  GameObjectManager.Instance.Get(templateId, transform);
                entities[i].transform.parent = transform;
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
                // Slots nulled by Dispose are skipped, and Unity's implicit bool also skips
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

        public override void Initiate()
        {
            Logger.Log("FlyingEntityController", "Initiate", "Start", Logger.Level.Verbose);
            base.Initiate();
            player = PlayerController.Instance;
            path = PathController.Instance;
            deathCount = 0;
            activated = true;
            gameObject.SetActive(true);
        }

        internal override void Dispose(GameObject gameObject)
        {
            Logger.Log("FlyingEntityController", "Dispose", "Start", Logger.Level.Verbose);
            // Nulling the slot makes Return, DoDeath and the trigger-exit loop skip it. An object
            // not found in the array still increments deathCount below.
            for (int i = 0; i < entities.Length; i++)
            {
                if (entities[i] == gameObject)
                {
                    entities[i] = null;
                    break;
                }
            }
            base.Dispose(gameObject);
            deathCount++;
            // Example: with 3 entities, the third Dispose raises the count to 3 and triggers
            // Return.
            if (deathCount >= entities.Length)
            {
                Return();
            }
            Logger.Log("FlyingEntityController", "Dispose", "End", Logger.Level.Verbose);
        }

        protected void OnTriggerEnter2D(Collider2D other)
        {
            Logger.Log("FlyingEntityController", "OnTriggerEnter2D",
                "[Trigger] obj: " + other.gameObject + " layer: " + other.gameObject.layer + " active zone: " + activeZone,
                Logger.Level.Verbose);
            if (other.gameObject.layer == activeZone)
            {
                StartCoroutine(ActivateEntities());
            }
        }

        protected override void OnTriggerExit2D(Collider2D other)
        {
            base.OnTriggerExit2D(other);

            if (other.gameObject.layer == activeZone)
            {
                // Each survivor's Dispose raises deathCount, so the last one triggers Return from
                // inside Dispose. If every member is already gone, Return is called directly.
                if (deathCount < entities.Length)
                {
                    for (int j = 0; j < entities.Length; j++)
                    {
                        if (entities[j] != null)
                        {
                            Dispose(entities[j]);
                        }
                    }
                }
                else
                    Return();
            }
        }

        /// <summary>
        /// The body runs as soon as StartCoroutine is called and then yields once. Every non-null
        /// entity must carry a PillbugAi component.
        /// </summary>
        protected virtual IEnumerator ActivateEntities()
        {
            if (activated)
            {
                foreach (GameObject entity in entities)
                {
                    if (entity != null)
                    {
                        entity.SetActive(true);
                        var pillbug = entity.GetComponent<GarnoLin.Infinity.InGame.Enemy.PillbugAi>();
                        pillbug.EnemySetActive = true;
                    }
                }
            }
            yield return null;
        }

        public override void DoDeath()
        {
            Logger.Log("FlyingEntityController","DoDeath", "Start", Logger.Level.Verbose);
            StopAllCoroutines();
            // Each still-alive member is reported once through EntityDeath with no points. Null
            // slots are skipped.
            for (var i = 0; i < entities.Length; i++)
            {
                if (entities[i] != null)
                {
                    var enemy = entities[i].GetComponent<EnemyBase>();
                    if (enemy.IsAlive)
                    {
                        EntityDeath(entities[i], false);
                    }
                }
            }
            Logger.Log("FlyingEntityController", "DoDeath", "End", Logger.Level.Verbose);
        }
    }
}

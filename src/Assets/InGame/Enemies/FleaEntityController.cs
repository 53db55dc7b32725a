/*
 * Spawns and drives a group of flea enemies as one unit. Spawn pulls one pooled object per
 * Formation entry, parents it under this controller and places it at that entry's local position,
 * and Initiate then resets the death counter and the activation flag. When a collider on the
 * activeZone layer enters this controller's trigger, ActivateEntities launches every surviving
 * flea diagonally downward toward the player's side. Dispose and Return share deathCount with the
 * entities array: each disposed flea empties its slot and adds one, and the group returns itself
 * once the count reaches the array length.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Assets.Utilities;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using GarnoLin.Infinity.InGame.Enemy;

namespace Assets.InGame.Enemies
{
    public class FleaEntityController : EnemyController
    {
        /// <summary>
        /// One slot of the group layout; Spawn reads only Position, as a local offset from this
        /// controller, and every slot is filled from Templates[0] whatever its TemplateId.
        /// </summary>
        [System.Serializable]
        public class FormationInfo
        {
            public Vector3 Position;
            public int TemplateId;
        }

        #region Public Fields

        public FormationInfo[] Formation;
        public float VerticalOffsetFromPlayer = 10f;
        public float HorizontalOffsetFromPlayer = -3f;
        public float HorizontalSpringLength;
        public float HorizontalSpringStrength = 4f;
        public float VerticalSpeed = 1f;        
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
        /// Worth of the whole group: the first template's CurrDorvodorUnits times the number of
        /// formation slots, so 2 units with 5 slots gives 10, whether or not any fleas have died.
        /// </summary>
        public override float DorvodorUnits
        {
            get
            {
                return Templates[0].GetComponent<EnemyBase>().CurrDorvodorUnits * Formation.Count();
            }
        }
        #endregion

        internal override void Spawn(Vector3 pos)
        {
            Logger.Log("FlyingEntityController", "Spawn", "Start", Logger.Level.Verbose);
            // Sized from Formation so the two arrays stay index-aligned; Dispose, Return and
            // DoDeath all walk this array.
            entities = new GameObject[Formation.Count()];
            var template = Templates[0];
            string entityId = template.GetComponent<DynamicEntityBase>().Id;
            for (int i = 0; i < entities.Count(); i++)
            {

                entities[i] = GameObjectManager.Instance.Get(entityId, transform);
                entities[i].transform.parent = transform;
                entities[i].GetComponent<EnemyBase>().Owner = this;
                entities[i].transform.localPosition = Formation[i].Position;
            }
            // Initiation and activation run in a second pass, after every flea has been created
            // and placed, so each one starts from its formation position.
            foreach (var entity in entities)
            {
                entity.GetComponent<DynamicEntityBase>().Initiate();
                entity.gameObject.SetActive(true);
            }

            Logger.Log("FlyingEntityController", "Spawn", "End", Logger.Level.Verbose);
        }

        public override void Return()
        {
            Logger.Log("FlyingEntityController", "Return", "Start", Logger.Level.Verbose);
            for (int i = 0; i < entities.Count(); i++)
            {
                // Unity's bool conversion is false for null slots, such as fleas already disposed,
                // and for destroyed objects, so only live objects are handed back to the pool.
                if (entities[i])
                {
                    GameObjectManager.Instance.Return(entities[i]);
                }
            }

            // Stopping coroutines ends any pending activation before the dispose message for this
            // controller is published.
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
            // Cleared because the controller is reused from the pool and Dispose compares this
            // count against entities.Length.
            deathCount = 0;

            // Reset so the next activeZone trigger can run ActivateEntities again.
            activated = false;
            gameObject.SetActive(true);
        }

        internal override void Dispose(GameObject gameObject)
        {
            Logger.Log("FlyingEntityController", "Dispose", "Start", Logger.Level.Verbose);
            for (int i = 0; i < entities.Length; i++)
            {
                // Matched by reference; if gameObject is not in the array no slot is cleared, but
                // the count below still rises.
                if (entities[i] == gameObject)
                {
                    entities[i] = null;
                    break;
                }
            }
            base.Dispose(gameObject);
            deathCount++;
            // Once every slot has been counted, for example the fifth Dispose in a five-flea
            // group, the whole group is returned.
            if (deathCount >= entities.Length)
            {
                Return();
            }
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
            // On leaving the active zone, survivors are disposed one by one; the last of those
            // Dispose calls reaches the full count and triggers Return itself, so Return is called
            // directly only when all fleas were already gone.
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
                else
                    Return();
            }
        }

        protected virtual IEnumerator ActivateEntities()
        {
            Logger.Log("FlyingEntityController", "InitiateIntroSequence", "Start", Logger.Level.Verbose);
            // The flag makes repeated trigger entries do nothing until Initiate clears it.
            if (!activated)
            {
                activated = true;
                // Positive when the player is to the right: the fleas then head right and down and
                // HorizontalOffsetFromPlayer changes sign, while zero or a negative value sends
                // them left and down.
                var enemyToPlayer = PlayerController.Instance.transform.position.x - transform.position.x;
                Vector3 enemydirection;
                if(enemyToPlayer>0)
                { enemydirection = new Vector3(1, -1, 0);
                    HorizontalOffsetFromPlayer = -HorizontalOffsetFromPlayer;
                }
                else
                {
                    enemydirection = new Vector3(-1, -1, 0);
                }
                foreach (var entity in entities)
                {
                    if (entity != null)
                    {
                        entity.SetActive(true);
                        var flea = entity.GetComponent<FleaEnemyAi>();
                        flea.InitialDirectionMovement = enemydirection;
                        flea.FleaSetActive = true;
                    }
                }             
            }
            Logger.Log("FlyingEntityController", "InitiateIntroSequence", "End", Logger.Level.Verbose);
            yield return null;
        }

        public override void DoDeath()
        {
            Logger.Log("FlyingEntityController", "DoDeath", "Start", Logger.Level.Verbose);
            StopAllCoroutines();
            // Only fleas still alive are killed here, with false as EntityDeath's second argument,
            // whereas FlyingEntityBase.TakeDamage passes true.
            for (int i = 0; i < entities.Count(); i++)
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

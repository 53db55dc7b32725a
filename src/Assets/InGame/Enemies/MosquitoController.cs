/*
 * Makes the members of a flying group dive at the player one at a time. Every AttackDelay seconds
 * after activation, the next member in array order that is still present and active is told to
 * Attack. Once the last index has been used, only the timer keeps resetting. Initiate resets the
 * cursor, ActivateEntities restarts the timer, and DoDeath kills every living member.
 */
using System.Collections;
using System.Linq;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Player;
using Assets.Utilities;
using UnityEngine;
#pragma warning disable 109
using Logger = Assets.Utilities.Logger;


namespace Assets.InGame.Enemies
{
    public class MosquitoController : FlyingEntityBaseController
    {
        public float AttackDelay = 5f;

        float lastAttackActivation = 0f;

        int lastAttackId = -1;

        override public void Update()
        {
            if (activated)
            {
                base.Update();

                // With AttackDelay 5 and activation at t=0, members dive just after t=5, t=10 and
                // so on.
                if ((Time.time - lastAttackActivation) > AttackDelay)
                {
                    // Once the cursor reaches the last index, no more dives are issued; only the
                    // timer is reset.
                    if (lastAttackId + 1 >= entities.Length)
                    {
                        lastAttackActivation = Time.time;
                    }
                    else
                    {
                        lastAttackActivation = Time.time;
                        // Empty or inactive slots are skipped in the same tick; if slot 1 is gone
                        // after slot 0 attacked, slot 2 dives next.
                        while (lastAttackId < entities.Length - 1)
                        {

                            lastAttackId++;
                            if (entities[lastAttackId] != null && entities[lastAttackId].activeSelf)
                            {
                                var mosquito = entities[lastAttackId].GetComponent<MosquitoEntity>();
                                mosquito.Attack();
                                break;
                            }

                        }
                    }

                }
            }
        }

        override public void Initiate()
        {
            Logger.Log("MosquitoController", "Initiate", "Start", Logger.Level.Verbose);
            base.Initiate();
            lastAttackId = -1;
            lastAttackActivation = Time.time;
            Logger.Log("MosquitoController", "Initiate", "End", Logger.Level.Verbose);
        }

        protected override IEnumerator ActivateEntities()
        {
            // The guard keeps a repeated trigger from resetting the attack timer.
            if (!activated)
            {
                lastAttackActivation = Time.time;
                StartCoroutine(base.ActivateEntities());
            }
            yield return null;

        }

        override public void DoDeath()
        {

            Logger.Log("FlyingEntityController", "DoDeath", "Start", Logger.Level.Verbose);
            // Stops the running coroutines before killing the members that are still alive.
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
    }
}

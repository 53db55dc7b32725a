/*
 * Once the group is activated and every aphid has flown in, it sends "Attack" to one entity at a
 * time, at least AttackDelay seconds apart. Entities are walked in array order, skipping null or
 * inactive slots. lastAttackId only grows, so each slot is told to attack at most once per
 * Initiate. After the last index the timer just keeps resetting. ActivateEntities plays the group
 * sound and restarts the timer on first activation, so the first attack waits a full delay.
 */
using UnityEngine;
using System.Collections;
using Assets.Utilities;
using GarnoLin.Infinity.InGame.Enemy;

namespace Assets.InGame.Enemies
{
    public class AphidController : SplinedFlyingEnemyBaseController
    {
        public float AttackDelay = 5.0f;
        float lastAttackActivation = 0;
        int lastAttackId = -1;

        public NPCSoundBaseState SoundBaseState;

        public override void Update()
        {
            if (activated == true)
            {
                base.Update();
                if (allEntitiesFlownIn == false)
                {
                    return;
                }
                // enable another aphis
                if (Time.time - lastAttackActivation > AttackDelay)
                {
                    // With 3 entities, once lastAttackId reaches 2 no slots are left, and only the
                    // timer moves on.
                    if (lastAttackId + 1 >= entities.Length)
                    {
                        lastAttackActivation = Time.time;
                    }
                    else
                    {
                        lastAttackActivation = Time.time;
                        // Advances past empty or inactive slots until one attacks; if none is
                        // left, lastAttackId ends on the last index.
                        while (lastAttackId < entities.Length - 1)
                        {
                            lastAttackId++;
                            if (entities[lastAttackId] != null)
                            {
                                if (entities[lastAttackId].activeSelf)
                                {
                                    entities[lastAttackId].SendMessage("Attack");
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        public override void Initiate()
        {
            Logger.Log("AphidController", "Initiate", "Start", Logger.Level.Verbose);
            base.Initiate();
            lastAttackId = -1;
            // Resetting both values lets a reused controller send attacks from the first slot
            // again.
            lastAttackActivation = Time.time;
            Logger.Log("AphidController", "Initiate", "End", Logger.Level.Verbose);
        }

        protected override IEnumerator ActivateEntities()
        {
            if (!activated)
            {
                SoundBaseState.RandomPlay();
                lastAttackActivation = Time.time;
            }
            return base.ActivateEntities();
        }
    }
}

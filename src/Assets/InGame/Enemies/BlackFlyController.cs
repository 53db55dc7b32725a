/*
 * Holds a group of flies and, once they have all flown in, sends "Attack" to the next active one
 * in array order, at most once every AttackDelay seconds. Each slot is sent at most once per
 * Initiate, because lastAttackId only moves forward until Initiate resets it. The first activation
 * plays the group sound and starts the attack timer.
 */
using UnityEngine;
using System.Collections;
using Assets.Utilities;
using GarnoLin.Infinity.InGame.Enemy;

namespace Assets.InGame.Enemies
{
    public class BlackFlyController : SplinedFlyingEnemyBaseController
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
                if (Time.time - lastAttackActivation > AttackDelay)
                {
                    // Every slot has been used: only the timer restarts, so the check comes round
                    // again after another delay.
                    if (lastAttackId + 1 >= entities.Length)
                    {
                        lastAttackActivation = Time.time;
                    }
                    else
                    {
                        lastAttackActivation = Time.time;
                        // Null or inactive slots are passed over without using up the delay, so
                        // the next live fly attacks on this frame.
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
            lastAttackActivation = Time.time;
            Logger.Log("AphidController", "Initiate", "End", Logger.Level.Verbose);
        }

        protected override IEnumerator ActivateEntities()
        {
            if (!activated)
            {
                SoundBaseState.RandomPlay();
                // Starting the timer here makes the first dive wait a full AttackDelay after the
                // fly-in begins.
                lastAttackActivation = Time.time;
            }
            return base.ActivateEntities();
        }
    }
}

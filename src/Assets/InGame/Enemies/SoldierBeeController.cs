/*
 * Releases a bee group once: every member left is switched on and given its own wait before
 * descending, then the inherited UpdateMidPoint starts.
 */
using GarnoLin.Infinity.InGame.Enemy;
using System.Collections;
using Assets.Utilities;
using UnityEngine;
using System.Linq;

namespace Assets.InGame.Enemies
{
    public class SoldierBeeController : FlyingEntityBaseController
    {
        public float[] MoveDownTime;

        protected override IEnumerator ActivateEntities()
        {
            if (!activated)
            {
                activated = true;

                for (int i = 0; i < entities.Count(); i++)
                {
                    if (entities[i] == null)
                        continue;
                    entities[i].SetActive(true);
                    SoldierBeeAi soldierBee = entities[i].GetComponent<SoldierBeeAi>();
                    // MoveDownTime is read by member index, so it needs an entry for each
                    // formation member.
                    soldierBee.WaitPlayerTime = MoveDownTime[i];
                    soldierBee.EnemySetActive = true;
                }

                StartCoroutine(UpdateMidPoint());
            }

            yield return null;
        }

    }
}

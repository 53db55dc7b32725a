/*
 * Wakes every firefly still in the formation once, giving each its own FireStageTime by index, so
 * FireStageTime needs at least as many entries as there are entities.
 */
using System.Collections;
using System.Linq;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

namespace Assets.InGame.Enemies
{
    public class FireFlyController : FlyingEntityBaseController
    {
        public float[] FireStageTime;
       
       
        protected override IEnumerator ActivateEntities()
        {
            // The activated flag limits this to the first trigger; later entries only yield.
            if (!activated)
            {
                activated = true;
        
                for (int i = 0; i < entities.Count(); i++)
                {
                    if (entities[i] == null)
                        continue;
                    entities[i].SetActive(true);
                    FireFlyAi fireFly = entities[i].GetComponent<FireFlyAi>();
                    fireFly.FireStageTime = FireStageTime[i];
                    fireFly.EnemySetActive = true;
                }

                StartCoroutine(UpdateMidPoint());
            }

            yield return null;
        }
    }
}

/*
 * Activates a worker-bee formation only once. The first call marks the controller activated,
 * switches on each surviving bee, sets its WaitPlayerTime from MoveDownTime[i] and then starts
 * UpdateMidPoint. MoveDownTime needs an entry for every entity slot.
 */
using GarnoLin.Infinity.InGame.Enemy;

using Assets.InGame;

using MoreLinq;

using System.Collections;
using System.Linq;

using UnityEngine;

namespace Assets.InGame.Enemies
{

    public class WorkerBeeController : FlyingEntityBaseController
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
                    
                    WorkerBeeAi worker = entities[i].GetComponent<WorkerBeeAi>();
                    worker.WaitPlayerTime = this.MoveDownTime[i];
					worker.EnemySetActive = true;
                }
                StartCoroutine(UpdateMidPoint());
            }
            yield return null;
        }
    }
}

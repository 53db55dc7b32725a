/*
 * Activates a wasp formation only once. The first call marks the controller activated, switches on
 * each surviving wasp, gives it the per-slot hover time HoverTime[i] and then starts
 * UpdateMidPoint. HoverTime needs an entry for every entity slot.
 */
using GarnoLin.Infinity.InGame.Enemy;

using Assets.InGame;

using MoreLinq;

using System.Collections;
using System.Linq;

using UnityEngine;

namespace Assets.InGame.Enemies
{

    public class WaspController : FlyingEntityBaseController
    {
        public float[] HoverTime;
        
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
                    
                    WaspAi wasp = entities[i].GetComponent<WaspAi>();
                    wasp.HoverTime = this.HoverTime[i];
                    wasp.EnemySetActive = true;
                }
                StartCoroutine(UpdateMidPoint());
            }
            yield return null;
        }
    }
}

/*
 * Spawns waves of three minions for the boss. Production fills the three fixed slots with random
 * prefabs from KingGoosEnemys through GameObjectManager, and must run before PutEnemys. PutEnemys
 * places each minion at its matching dock, one frame apart and at zero scale, then starts
 * EnemysGrow. EnemysGrow scales all three up together, and ActivateTheEnemys then sends FireFly
 * and Wasp minions moving downward. Stop halts this component's coroutines and returns every
 * minion still held in the slots.
 */
using System.Collections;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

public class KingGooProductionFactory : MonoBehaviour {

    public EnemyBase[] KingGoosEnemys;
    /// <summary>
    /// Needs at least three entries, because PutEnemys indexes docks by slot number.
    /// </summary>
    public Transform[] Docks;
    public float GrowSpeed;

    private EnemyBase[] enemys = new EnemyBase[3];

    public IEnumerator PutEnemys()
    {
        int i = 0;

        while (i < enemys.Length)
        {
            enemys[i].transform.position = Docks[i].transform.position;
            enemys[i].transform.SetParent(transform.parent.parent);
            enemys[i].transform.localScale = Vector3.zero;
            enemys[i].Initiate();
            enemys[i].gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
            i++;
        }
        StartCoroutine(EnemysGrow());
    }

    public void ActivateTheEnemys()
    {
        for (int i = 0; i < enemys.Length; i++)
        {
            switch (enemys[i].Type)
            {
                case NpcType.SoldierAnt:
                    break;
                case NpcType.FireFly:
                    FireFlyAi fireFlyAi = enemys[i] as FireFlyAi;
                    // Uses the same argument layout as the boss's own calls: a move of 10 along y
                    // at speed 4, heading down.
                    fireFlyAi.GetComponent<EnemyMoveBaseState>().Play(0, 10, 0, 4f, Vector3.down);
                    fireFlyAi.EnemySetActive = true;
                    break;
                case NpcType.Wasp:
                    WaspAi waspAi = enemys[i] as WaspAi;
                    waspAi.GetComponent<EnemyMoveBaseState>().Play(0, 10, 0, 4f, Vector3.down);
                    waspAi.EnemySetActive = true;
                    break;
            }
        }
    }

    public IEnumerator EnemysGrow()
    {
        float scale = 0f;
        while (scale <= 1)
        {
            // Growth per second is GrowSpeed squared; a GrowSpeed of 2 adds 4 per second and
            // passes 1 after about 0.25 s. Because the loop checks before adding, the final scale
            // ends slightly above 1.
            scale += Time.deltaTime * GrowSpeed * GrowSpeed;
            int i = 0;
            while (i < enemys.Length)
            {
                enemys[i].transform.localScale = new Vector3(scale, scale, scale);
                i++;
            }
            yield return new WaitForEndOfFrame();
        }
        ActivateTheEnemys();
    }

    public void Production()
    {
        enemys[0] = GameObjectManager.Instance.Get(KingGoosEnemys[Random.Range(0, KingGoosEnemys.Length)].Id,
            EnemyManager.Instance.transform).GetComponent<EnemyBase>();
        enemys[1] = GameObjectManager.Instance.Get(KingGoosEnemys[Random.Range(0, KingGoosEnemys.Length)].Id,
            EnemyManager.Instance.transform).GetComponent<EnemyBase>();
        enemys[2] = GameObjectManager.Instance.Get(KingGoosEnemys[Random.Range(0, KingGoosEnemys.Length)].Id,
            EnemyManager.Instance.transform).GetComponent<EnemyBase>();
    }

    public void Stop()
    {
        StopAllCoroutines();
        if (enemys != null)
        {
            foreach (var enemyBase in enemys)
            {
                if (enemyBase != null)
                {
                    enemyBase.Return();
                }
            }
        }
    }
}

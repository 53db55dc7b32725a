/*
 * Pools boss tentacles. Production builds TentaclesNumber inactive copies of the Tentacle prefab
 * once, and GenerateTentacle reuses the first inactive copy near a given point. HideAll
 * deactivates the pool, and DestoryAll destroys it and allows Production to build again.
 */
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Enemy;

public class BossSilverfishTentacleControl :MonoBehaviour 
{
	public GameObject Tentacle;

    public int TentaclesNumber;
    public float RandomStrength;

    protected GameObject[] tentacles;

    private bool haveProduction;
    public virtual void GenerateTentacle(Vector3 position)
    { 
        // insideUnitSphere with z cleared gives an XY offset no longer than 1, which is then
        // scaled by RandomStrength. If every tentacle is active, nothing is placed.
        Vector3 offset = Random.insideUnitSphere;
        offset.z = 0;
        offset *= RandomStrength;

        foreach (GameObject tentacle in tentacles)
        {
            if (!tentacle.activeSelf)
            {
				tentacle.transform.position = position + offset;
                tentacle.SetActive(true);
				tentacle.GetComponent <BossSilverfishTentacle>().Play ();
                break;
            }
        }
    }

    public virtual void Production(float shadowTime, float intervalFiring, float bulletsNumber)
    {
        // haveProduction blocks a second build until DestoryAll clears it.
        if (!haveProduction)
        {
            haveProduction = true;
            StartCoroutine(CreatTentacles(shadowTime,intervalFiring,bulletsNumber));
        } 
    }

    public IEnumerator CreatTentacles(float shadowTime,float intervalFiring,float bulletsNumber)
    {
        // Copies are made one per end-of-frame, so the array holds its full set only after
        // TentaclesNumber frames. Each copy gets the given shadow time, firing interval and bullet
        // count.
        yield return new WaitForEndOfFrame();
		tentacles = new GameObject[TentaclesNumber];

        for (int i = 0; i < TentaclesNumber; i++)
        {
			tentacles[i] = Object.Instantiate (Tentacle);
            tentacles[i].transform.SetParent(EnemyManager.Instance.transform);

			BossSilverfishTentacle bigTentacle = tentacles[i].GetComponent<BossSilverfishTentacle>();
            bigTentacle.ShadowTime = shadowTime;
            bigTentacle.IntervalFiring = intervalFiring;
            bigTentacle.BulletsNumber = bulletsNumber;

            tentacles[i].SetActive(false);
            yield return new WaitForEndOfFrame();
        }     
    }

    public virtual void HideAll()
    {
        for (int i = 0; i < TentaclesNumber; i++)
        {
            tentacles[i].SetActive(false);
        }
    }

    public virtual void DestoryAll()
    { 
        for (int i = 0; i < TentaclesNumber; i++)
        {
            Object.Destroy(tentacles[i]);
            tentacles[i] = null;
        }

        haveProduction = false;
    }
}

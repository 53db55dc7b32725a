/*
 * Pools EachHazardNumber inactive pitfalls and bombs under the EnemyManager, built one pair per
 * frame after Production, and hands out an inactive one on request. Coins are instantiated fresh
 * on each request instead.
 */
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Enemy;
using System.Linq;

public class HazardController :MonoBehaviour {

    /// <summary>
    /// Order matters: EskiMouseAi casts random ints 0 to 2 to these values.
    /// </summary>
    public enum HazardKinds { Coin,Bomb,Pitfall}
    /// <summary>
    /// Public Field
    /// </summary>
    public GameObject Coin;
    public GameObject Pitfall;
    public GameObject Bomb;
    public int EachHazardNumber;
    /// <summary>
    /// Private Field
    /// </summary>
    protected GameObject[] pitfalls;
    protected GameObject[] bombs;
    protected EnemyManager enemyManager;
    /// <summary>
    /// Guards Production so the pool is built once, until DestoryAll clears it.
    /// </summary>
    private bool haveProduction=false;

    public GameObject GetOneHazard(HazardKinds hazardKinds)
    {
        switch (hazardKinds)
        {
            case HazardKinds.Coin:
                return CreatCoin();
            case HazardKinds.Bomb:
                // FirstOrDefault yields null when every pooled bomb is already active.
                return bombs.Where(item => item.activeSelf == false).FirstOrDefault();
            case HazardKinds.Pitfall:
                return pitfalls.Where(item => item.activeSelf == false).FirstOrDefault();
            default:
                return null;
        }
    }


    /// <summary>
    /// Create One Coin and return it
    /// </summary>
    /// <returns></returns>
    private GameObject CreatCoin()
    {
        GameObject coin = Instantiate(Coin);
        // enemyManager is set only once CreateHazard has resumed, so coins rely on that having
        // happened.
        coin.transform.SetParent(enemyManager.transform);
        return coin;
    }

    public virtual void Production()
    {
        if (haveProduction == false)
        {
            haveProduction = true;
            StartCoroutine(CreateHazard());
        }
    }

    /// <summary>
    /// Create and hide all Hazard
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateHazard()
    {
        // Waits to the end of the frame before looking up EnemyManager.Instance.
        yield return new WaitForEndOfFrame();
        enemyManager = EnemyManager.Instance;
        pitfalls = new GameObject[EachHazardNumber];
        bombs = new GameObject[EachHazardNumber];
        for(int i=0; i < EachHazardNumber;i++)
        {
            pitfalls[i] = Instantiate(Pitfall);
            pitfalls[i].transform.SetParent(enemyManager.transform);
            pitfalls[i].SetActive(false);

            bombs[i] = Instantiate(Bomb);
            bombs[i].transform.SetParent(enemyManager.transform);
            bombs[i].SetActive(false);
            // One pair per frame: with EachHazardNumber 5, the pool is complete after five more
            // frames.
            yield return new WaitForEndOfFrame();
        }
        yield break;
    }

    /// <summary>
    /// Hide all object
    /// </summary>
    public virtual void HideAll()
    {
        // Deactivates rather than destroys, so the next fight can reuse the pool.
        for (int i = 0; i < EachHazardNumber; i++)
        {
            pitfalls[i].SetActive(false);
            bombs[i].SetActive(false);
        }
    }
    /// <summary>
    /// Destory all object
    /// </summary>
    public virtual void DestoryAll()
    {
        // Stops a creation still under way, so it makes no hazards after they are destroyed.
        StopAllCoroutines();
        for (int i = 0; i < EachHazardNumber; i++)
        {
            Destroy(pitfalls[i]);
            pitfalls[i] = null;
            Destroy(bombs[i]);
            bombs[i] = null;
        }
        // Lets a later Production build the pool again.
        haveProduction = false;
    }

}

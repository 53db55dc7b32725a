/*
 * Pools big bullets under this object. Production builds BigBulletNumber inactive copies once, one
 * per frame, and tells each how many small bullets to release. ShotBigbullet launches the first
 * inactive copy from GunOrigin in the given direction, and does nothing if every copy is in
 * flight. DestoryAll destroys the pool and lets Production run again.
 */
using UnityEngine;
using System.Collections;

public class SilverfishBigBulletControl : MonoBehaviour 
{
    public GameObject BigBullet;

	public int BigBulletNumber;

    public Transform GunOrigin;

    protected GameObject[] bigBullets;

    bool haveProduction;

    public virtual void ShotBigbullet(Vector3 direction)
    {

        foreach (GameObject bigBullet in bigBullets)
        {
            if (!bigBullet.activeSelf)
            {
                bigBullet.transform.position = GunOrigin.transform.position;
                bigBullet.SetActive(true);
                bigBullet.GetComponent<SilverfishBigBullet>().Play(direction);

                break;
            }
        }
    }

    public virtual void Production(float smallBulletNumber)
    {
        // haveProduction blocks a second build until DestoryAll resets it.
        if (!haveProduction)
        {
            haveProduction = true;

            StartCoroutine(CreatBigBullet(smallBulletNumber));
        }
    }

    private IEnumerator CreatBigBullet(float smallBulletNumber)
    {
        yield return new WaitForEndOfFrame();
		bigBullets = new GameObject[BigBulletNumber];

		for (int i = 0; i < BigBulletNumber; i++)
        {
			bigBullets[i] = Object.Instantiate(BigBullet);
			// Parenting the copies to this controller means that destroying the controller also
			// destroys them.
			bigBullets[i].transform.SetParent(transform);

			SilverfishBigBullet bigBullet = bigBullets[i].GetComponent<SilverfishBigBullet>();
            bigBullet.SmallBulletNumber = smallBulletNumber;

			bigBullets[i].SetActive(false);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 关闭所有大子弹
    /// </summary>
    public virtual void HideAllBigBullets()
    {
		for (int i = 0; i < BigBulletNumber; i++)
        {
            bigBullets[i].SetActive(false);
        }
    }

    /// <summary>
    /// 销毁所有大子弹
    /// </summary>
    public virtual void DestoryAll()
    { 
		for (int i = 0; i < BigBulletNumber; i++)
        {
            Object.Destroy(bigBullets[i]);
            bigBullets[i] = null;
        }

        haveProduction = false;
    }

}

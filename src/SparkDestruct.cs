/*
 * Tints a spark sprite with the player's spark color and ends it once enabled. A positive
 * destroyDelay destroys the object after that many real-time seconds, while an assigned tk2d
 * animator or legacy Animation deactivates it once playback ends. Several of these can run at
 * once, and whichever finishes first ends the spark.
 */
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using System.Collections;
using UnityEngine;

public class SparkDestruct : MonoBehaviour
{
    public tk2dSpriteAnimator tkanim;
    public Animation anim;
    
    /// <summary>
    /// -1 means no deadline yet; DestroyAfterSeconds sets it to an absolute realtimeSinceStartup
    /// value.
    /// </summary>
    private float destroyTime = -1;
    public float destroyDelay = -1;
    void Start()
    {
        this.GetComponent<tk2dSprite>().color = PlayerController.Instance.SparkColor;
    }
    public void OnEnable()
    {
        if (this.destroyDelay > 0)
        {
            StartCoroutine(this.DestroyAfterSeconds(this.destroyDelay));
        }

        if (this.tkanim != null)
        {
            StartCoroutine(this.DestroyAfterTk2dAnimation());
        }
        if (this.anim != null)
        {
            StartCoroutine(this.DestroyAfterAnimation());
        }

    }
    /// <summary>
    /// Only deactivates, so enabling the object again restarts the ending coroutines from OnEnable.
    /// </summary>
    public void DestroyMe()
    {
        this.gameObject.SetActive(false);
    }
    public IEnumerator DestroyAfterTk2dAnimation()
    {
        yield return StartCoroutine(Helpers.WaitOnAnimation(this.tkanim, this.tkanim.DefaultClip));
        this.DestroyMe();
    }

    public IEnumerator DestroyAfterAnimation()
    {
        while (this.anim != null && this.anim.isPlaying)
        {

            yield return new WaitForEndOfFrame();
        }

        this.DestroyMe();
    }

    public IEnumerator DestroyAfterSeconds(float time)
    {
        // Real time since startup keeps counting while Time.timeScale is zero, so the delay still
        // runs out when the game is paused.
        this.destroyTime = Time.realtimeSinceStartup + time;
        while (Time.realtimeSinceStartup < this.destroyTime)
        {
            yield return new WaitForEndOfFrame();
        }
        Object.Destroy(gameObject);
    }

}

/*
 * Destroys its GameObject after a real-time delay, after a tk2d animation clip, or after a legacy
 * Animation stops, whichever configured condition ends first. Start launches one coroutine per
 * condition that is set.
 */
using GarnoLin.Infinity.InGame.Utilities;
using System.Collections;
using UnityEngine;

public class SelfDestruct : MonoBehaviour
{
    [SerializeField] private tk2dSpriteAnimator tkanim;
    [SerializeField] private Animation anim;
    private float destroyTime = -1f;
    /// <summary>
    /// Zero or negative skips the timer.
    /// </summary>
    [SerializeField] private float destroyDelay = -1f;

    public void Start()
    {
        if (destroyDelay > 0f)
        {
            StartCoroutine(DestroyAfterSeconds(destroyDelay));
        }

        if (tkanim != null)
        {
            StartCoroutine(DestroyAfterTk2dAnimation());
        }

        if (anim != null)
        {
            StartCoroutine(DestroyAfterAnimation());
        }
    }

    public IEnumerator DestroyAfterTk2dAnimation()
    {
        // Waits on the clip that is current when Start runs.
        yield return StartCoroutine(Helpers.WaitOnAnimation(tkanim, tkanim.CurrentClip, null));
        Destroy(this.gameObject);
    }

    public IEnumerator DestroyAfterAnimation()
    {
        // An Animation that is not playing at start destroys the object on the first pass.
        while (anim != null && anim.isPlaying == true)
            yield return new WaitForEndOfFrame();
        
        Destroy(this.gameObject);
    }

    public IEnumerator DestroyAfterSeconds(float time)
    {
        destroyTime = Time.realtimeSinceStartup + time;

        while(Time.realtimeSinceStartup < destroyTime)
        {
            yield return new WaitForEndOfFrame();
        }

        Destroy(this.gameObject);
    }
}

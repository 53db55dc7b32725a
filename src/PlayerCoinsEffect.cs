/*
 * Plays a coin effect animation each time the object is enabled and, after DelayTime seconds,
 * hands the object back to the coin controller.
 */
using UnityEngine;
using GarnoLin.Infinity.InGame.Utilities;
using GarnoLin.Infinity.InGame.Coins;
using System.Collections;

public class PlayerCoinsEffect : DynamicObjectBase
{
    public Animation am;
    public float DelayTime = 0.5f;

    public void OnEnable()
    {
        am.Play();

        StartCoroutine(DelayEffect());
    }

    private IEnumerator DelayEffect()
    {
        yield return new WaitForSeconds(DelayTime);
        Return();
    }

    public override void Return()
    {
        CoinController.Instance.Return(gameObject, true);
    }

    /// <summary>
    /// Nothing is prepared here; the animation and timer start in OnEnable instead.
    /// </summary>
    public override void Initiate()
    {
        // nothing to do
    }
}

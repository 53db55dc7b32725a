/*
 * Tints a tk2d sprite toward flashColor when Flash is called, then fades it back over
 * flashDuration seconds to the color captured in Start.
 */
using UnityEngine;
using System.Collections;


namespace Assets.Scripts.UI{
public class FlashSprite : MonoBehaviour {

	
	
	[SerializeField]
	tk2dSprite target;
	
	Color original;

	[SerializeField]
	float flashDuration = 0.25f;

	[SerializeField]
	UnityEngine.Color flashColor = UnityEngine.Color.red;

	// Use this for initialization
	void Start () 
	{
		original = target.color;
	}

	public void Flash()
	{
		StartCoroutine(FlashOurSprite());
	}

	IEnumerator FlashOurSprite()
	{
		float timer = flashDuration;
		while(timer > 0.0f)
		{
			// proportion falls from 1 toward 0: with a duration of 0.25 and 0.125 left, the color
			// is half flash and half original.
			float proportion = (timer / flashDuration);

			target.color = (proportion) * flashColor + (1-proportion)*original;
			timer -= Time.deltaTime;
			yield return new WaitForEndOfFrame(); 
		}
		target.color = original;
	}
}
}

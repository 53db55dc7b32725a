/*
 * Fades a UI sprite, the dark veil behind a popup, in to maxAlpha and out to nothing. While it is
 * faded in, its box collider is on and catches the touches meant for what lies behind it.
 */
using System.Collections;
using UnityEngine;

public class UIAlphaFade : MonoBehaviour
{
	[SerializeField]
	tk2dSprite sprite;

	[SerializeField]
	float maxAlpha = 0.7f;

	[SerializeField]
	float fadeTime = 0.3f;

	BoxCollider uiCollider;

	void Awake()
	{
		uiCollider = GetComponent<BoxCollider>();
	}

	public void FadeIn()
	{
		uiCollider.enabled = true;
		StopAllCoroutines();
		StartCoroutine(Fade(maxAlpha));
	}

	public void FadeOut()
	{
		StopAllCoroutines();
		StartCoroutine(Fade(0f));
	}

	IEnumerator Fade(float target)
	{
		float start = sprite.color.a;
		for (float t = 0f; t < fadeTime; t += Time.deltaTime)
		{
			SetAlpha(Mathf.Lerp(start, target, t / fadeTime));
			yield return null;
		}
		SetAlpha(target);
		if (target == 0f)
		{
			uiCollider.enabled = false;
		}
	}

	void SetAlpha(float alpha)
	{
		Color c = sprite.color;
		c.a = alpha;
		sprite.color = c;
	}
}

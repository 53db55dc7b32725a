using UnityEngine;
using System.Collections;

namespace Assets.Utilities
{
    /// <summary>
    /// Fades the sprite on this object in (to opaque) or out (to clear) over FadeTime seconds,
    /// starting from the alpha it has.
    /// </summary>
    [RequireComponent(typeof(tk2dSprite))]
    public class AlphaFade : MonoBehaviour
    {
        [SerializeField]
        private float fadeTime = 0.5f;

        private tk2dSprite sprite;

        public float FadeTime
        {
            get { return fadeTime; }
        }

        private void Awake()
        {
            sprite = GetComponent<tk2dSprite>();
        }

        public void FadeIn()
        {
            StopAllCoroutines();
            StartCoroutine(FadeTo(1f));
        }

        public void FadeOut()
        {
            StopAllCoroutines();
            StartCoroutine(FadeTo(0f));
        }

        private IEnumerator FadeTo(float alpha)
        {
            float from = sprite.color.a;
            float timer = 0f;

            while (timer < fadeTime)
            {
                timer += Time.deltaTime;
                Color c = sprite.color;
                c.a = Mathf.Lerp(from, alpha, timer / fadeTime);
                sprite.color = c;
                yield return null;
            }
        }
    }
}

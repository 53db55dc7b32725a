using System.Collections;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Utilities
{
    /// <summary>
    /// Pulses the alpha of the sprite on this object between MinAlpha and MaxAlpha, one full
    /// swing every PulseTime seconds, from StartPulse until StopPulse, which leaves it clear.
    /// </summary>
    [RequireComponent(typeof(tk2dSprite))]
    public class AlphaPulse : MonoBehaviour
    {
        public float MinAlpha = 0f;
        public float MaxAlpha = 1f;
        public float PulseTime = 0.5f;

        private tk2dSprite sprite;

        private void Awake()
        {
            sprite = GetComponent<tk2dSprite>();
        }

        public void StartPulse()
        {
            StopAllCoroutines();
            StartCoroutine(Pulse());
        }

        public void StopPulse()
        {
            StopAllCoroutines();
            SetAlpha(0f);
        }

        private IEnumerator Pulse()
        {
            float timer = 0f;
            while (true)
            {
                timer += Time.deltaTime;
                SetAlpha(Mathf.Lerp(MinAlpha, MaxAlpha, Mathf.PingPong(timer * 2f / PulseTime, 1f)));
                yield return null;
            }
        }

        private void SetAlpha(float a)
        {
            Color c = sprite.color;
            c.a = a;
            sprite.color = c;
        }
    }
}

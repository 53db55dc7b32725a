/*
 * Shows a 3, 2, 1, Go countdown over respawnTime seconds of unscaled time, then runs an optional
 * callback and hides the text. Start hides the display and computes the step size, so it must run
 * before BeginCountdown. Each step's text is looked up through Lean.DynamicTranslator by key, with
 * a constant default.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class ContinueCountdown : MonoBehaviour
    {
		private const string ThreeKey = "CountdownThree";
		private const string ThreeDefault = "3";
		private const string TwoKey = "CountdownTwo";
		private const string TwoDefault = "2";
		private const string OneKey = "CountdownOne";
		private const string OneDefault = "1";
		private const string GoKey = "CountdownGo";
		private const string GoDefault = "Go!";

        [SerializeField]
        private tk2dTextMesh display;
        [SerializeField]
        private float respawnTime = 3;
        [SerializeField]
        private float messageWeight = 0.25f;

        private float threshold;

        private void Start()
        {
            display.gameObject.SetActive(false);
            // Splits the progress range into three full steps plus a shorter "Go" step of size
            // messageWeight. With 0.25 the step is 1/3.25 ≈ 0.308, so "Go" covers the last ≈ 7.7%.
            // With respawnTime 3, that is about 0.92 s per number and 0.23 s of "Go".
            threshold = 1f / (3 + messageWeight);
        }

        public void BeginCountdown(Action callback = null)
        {
            display.gameObject.SetActive(true);
            StartCoroutine(ContinueWithCountdown(callback));
        }

        private IEnumerator ContinueWithCountdown(Action callback)
        {
            float wait = 0;
            UpdateDisplay(0);
            while (wait < respawnTime)
            {
                var progress = wait / respawnTime;
                UpdateDisplay(progress);
                // Unscaled time keeps the countdown running even when Time.timeScale is 0.
                wait += Time.unscaledDeltaTime;
                yield return new WaitForEndOfFrame();
            }
            if (callback != null)
            {
                // The callback runs before the display is hidden.
                callback.Invoke();
            }
            display.gameObject.SetActive(false);
        }

        private void UpdateDisplay(float progress)
        {
            if (progress < threshold)
            {
				display.text = Lean.DynamicTranslator.GetLocalizedText(ThreeKey, ThreeDefault);
            }
            else if (progress < 2 * threshold)
            {
				display.text = Lean.DynamicTranslator.GetLocalizedText(TwoKey, TwoDefault);
            }
            else if (progress < 3 * threshold)
            {
				display.text = Lean.DynamicTranslator.GetLocalizedText(OneKey, OneDefault);
            }
            else
            {
				display.text = Lean.DynamicTranslator.GetLocalizedText(GoKey, GoDefault);
            }
        }
    }
}

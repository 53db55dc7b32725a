/*
 * Shifts this object along x so two tk2d texts are balanced by their estimated half-widths, once
 * at Start and again a few frames after each translation callback.
 */
using UnityEngine;
using System.Collections;
using Lean;

namespace Assets.Scripts.Utilities
{
    public class BalanceText : MonoBehaviour
    {
        [SerializeField] private tk2dTextMesh leftText;
        [SerializeField] private tk2dTextMesh rightText;
        [SerializeField] private LeanLocalizedTk2dTextMesh trigger;
        [SerializeField] private int frameDelay = 2;

        private void Start()
        {
            this.Center();
            // Registered after the first Center, so only later translations trigger recentring;
            // OnDestroy removes the same delegate.
            this.trigger.RegisterTranslationCB(this.CenterAfterFrames);
        }

        private void OnDestroy()
        {
            this.trigger.UnregisterTranslationCB(this.CenterAfterFrames);
        }

        private void CenterAfterFrames()
        {
            StartCoroutine(CenterAfterFramesHelper());
        }

        private IEnumerator CenterAfterFramesHelper()
        {
            // Waits frameDelay frame ends before measuring, giving the translated text time to be
            // set.
            for(int i = 0; i < frameDelay; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            this.Center();
        }

        private void Center()
        {
            float leftExtent = leftText.GetEstimatedMeshBoundsForString(leftText.text).extents.x;
            float rightExtent = rightText.GetEstimatedMeshBoundsForString(rightText.text).extents.x;
            Vector3 centeredPos = this.gameObject.transform.localPosition;
            // Example: left half-width 3 and right half-width 1 give x = 2; y and z are kept.
            centeredPos.x = leftExtent - rightExtent;
            this.transform.localPosition = centeredPos;
        }
    }
}

/*
 * Shows either the success or the failure button, chosen by SetResult. After its entrance
 * transition completes, it waits displayTime seconds and then transitions itself out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.SoundEffects;

namespace Assets.Scripts.UI.Overlays
{
    public class StoreConnectionResultOverlay : StoreConnectOverlayBase
    {
        [SerializeField]
        private GameObject successButton;
        [SerializeField]
        private GameObject failureButton;
        [SerializeField]
        private float displayTime = 1f;

        protected override void Awake()
        {
            base.Awake();

            TypeOfOverlay = OverlayType.ConnectionResult;
        }

        void OnDestroy()
        {
            transInDoneCB -= WaitAndTransitionOut;
        }

        /// <summary>
        /// Exactly one of the two buttons ends up active: true shows success, false shows failure.
        /// </summary>
        public void SetResult(bool result)
        {
            successButton.SetActive(result);
            failureButton.SetActive(!result);
        }

        public override void Initiate()
        {
            if (transInDoneCB == null)
            {
                // This is added only when no handler exists, so only one timed exit is scheduled.
                transInDoneCB += WaitAndTransitionOut;
            }
        }

        private void WaitAndTransitionOut()
        {
            StartCoroutine(WaitHelper());
        }

        /// <summary>
        /// With the default displayTime of 1, the exit starts one second after the entrance
        /// finishes; the coroutine runs on this component, so it ends if the object is disabled
        /// first.
        /// </summary>
        IEnumerator WaitHelper()
        {
            yield return new WaitForSeconds(displayTime);
            TransitionOut();
        }
    }
}

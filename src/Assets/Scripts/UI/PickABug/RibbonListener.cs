/*
 * Plays the ribbon roll-out clip shortly after the Main overlay finishes its entrance. It listens
 * on the SystemEvent channel from Start until OnDestroy. It filters for TransitionInDoneMessage of
 * type Main and waits a serialized delay in a coroutine before playing the clip.
 */
using Assets.Scripts.UI.Overlays;
using Assets.Utilities.MessageBus;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.PickABug
{
    public class RibbonListener : MonoBehaviour
    {
        private const string RollOutClip = "Ribbon_RollOut";

        [SerializeField]
        private Animation anim;
        [SerializeField]
        private float wait = 0.25f;

        void Start()
        {
            Assets.Utilities.MessageBus.MessageBus.Instance.AddReceiver(Assets.Utilities.MessageBus.Message.MessageType.SystemEvent, ProcessSystemMessages);
        }

        private void OnDestroy()
        {
            Assets.Utilities.MessageBus.MessageBus.Instance.RemoveReceiver(Assets.Utilities.MessageBus.Message.MessageType.SystemEvent, ProcessSystemMessages);
        }

        private void ProcessSystemMessages(Message msg)
        {
            // Only the end of an entrance counts, and only for the Main overlay, so other overlays
            // animating in never trigger the ribbon.
            if (msg is TransitionInDoneMessage)
            {
                OverlayType type = (msg as TransitionInDoneMessage).Type;
                if (type == OverlayType.Main)
                {
                    RollOutRibbon();
                }
            }
        }

        private void RollOutRibbon()
        {
            StartCoroutine(RollOutHelper());
        }

        /// <summary>
        /// With the default wait of 0.25, the clip starts a quarter second after the done message;
        /// each matching message starts another coroutine and replays the clip.
        /// </summary>
        private IEnumerator RollOutHelper()
        {
            yield return new WaitForSeconds(wait);
            anim.Play(RollOutClip);
        }
    }
}

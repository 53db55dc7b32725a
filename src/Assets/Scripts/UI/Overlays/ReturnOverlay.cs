/*
 * Overlay of type SolveFinalBoss that plays an extra swing clip once the bus reports that its own
 * entrance transition is done. WaitAndTransitionOut, run as a coroutine, waits the given seconds,
 * stops the swing clip and then transitions out.
 */
using Assets.Utilities.MessageBus;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// Represents a concrete <see cref="OverlayBase"/> implementation for
    /// when the player solves the final boss
    /// </summary>
    public class ReturnOverlay : OverlayBase
    {
        private const string EntranceClip = "SoveFinalBossIn";
        private const string ExitClip = "SoveFinalBossOut";

        private const string SwingClip = "SoveFinalBossSwingAnimation";

        protected override string EntranceClipName { get { return EntranceClip; } }

        protected override string ExitClipName { get { return ExitClip; } }

        protected override void Awake()
        {
            TypeOfOverlay = OverlayType.SolveFinalBoss;

            base.Awake();
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void ProcessSystemEvents(Message msg)
        {
            // Transition-in messages from every overlay pass through this handler, so the type
            // must be checked.
            if(msg is TransitionInDoneMessage)
            {
                OverlayType type = (msg as TransitionInDoneMessage).Type;

                // This splash will play all over the game and we don't want it to show all over the place
                if (type == TypeOfOverlay)
                {
                    PlaySwingAnimation();
                }
            }
        }

        public void PlaySwingAnimation()
        {
            anim.Play(SwingClip);
        }

        public void StopSwingAnimation()
        {
            anim.Stop(SwingClip);
        }

        public override void TransitionOut()
        {
            base.TransitionOut();
        }

        /// <summary>
        /// Meant to be run with StartCoroutine; the swing clip is stopped before TransitionOut so
        /// it does not keep playing during the exit.
        /// </summary>
        public IEnumerator WaitAndTransitionOut(float seconds)
        {
            yield return new WaitForSeconds(seconds);

            StopSwingAnimation();

            TransitionOut();
        }
    }
}

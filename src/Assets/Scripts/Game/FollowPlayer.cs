/*
 * Keeps this object at the player's position every frame, but can hold its x coordinate. Wall
 * sensors on each side set a block flag on trigger enter and clear it on trigger exit. A
 * back-attack warning freezes x until the warning ends plus two frames, or until a retry or
 * accepted continue.
 */
using GarnoLin.Infinity.InGame.Player;
using Assets.Utilities.MessageBus;
using UnityEngine;
using MessageBus = Assets.Utilities.MessageBus.MessageBus;

namespace Assets.Scripts.Game
{
    public class FollowPlayer : MonoBehaviour
    {
        [SerializeField]
        private WallSensor leftSensor;
        [SerializeField]
        private WallSensor rightSensor;

        private bool blockLeft;
        private bool blockRight;
        private bool blockMovement;

        private void Start()
        {
            leftSensor.TriggerEnterCB += TurnLeftOff;
            leftSensor.TriggerExitCB += TurnLeftOn;
            rightSensor.TriggerEnterCB += TurnRightOff;
            rightSensor.TriggerExitCB += TurnRightOn;
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            leftSensor.TriggerEnterCB -= TurnLeftOff;
            leftSensor.TriggerExitCB -= TurnLeftOn;
            rightSensor.TriggerEnterCB -= TurnRightOff;
            rightSensor.TriggerExitCB -= TurnRightOn;
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void Update()
        {
            // y and z always follow the player. Only x can be held back.
            var target = PlayerController.Instance.transform.position;
            var current = transform.position;
            // A side block holds x only when the player is past that side, so moving away from a
            // touched wall still works.
            if (blockLeft && target.x < current.x)
            {
                target.x = current.x;
            }
            if (blockRight && target.x > current.x)
            {
                target.x = current.x;
            }
            if (blockMovement)
            {
                target.x = current.x;
            }
            transform.position = target;
        }

        private void ProcessSystemEvents(Message msg)
        {
            if (msg is BackAttackWarningMessage)
            {
                var message = msg as BackAttackWarningMessage;
                if (message.IsStarting)
                {
                    blockMovement = true;
                }
                else
                {
                    // Movement is restored after two end-of-frame waits rather than at once.
                    StartCoroutine(RestoreMovementsAfterFrames(2));
                }
            }
            else if (msg is RetryMessage)
            {
                blockMovement = false;
            }
            else if (msg is ContinueMessage && (msg as ContinueMessage).WillContinue)
            {
                blockMovement = false;
            }
        }

        private System.Collections.IEnumerator RestoreMovementsAfterFrames(int frames)
        {
            int count = 0;
            while (count < frames)
            {
                yield return new WaitForEndOfFrame();
                ++ count;
            }
            blockMovement = false;
        }

        private void TurnLeftOff()
        {
            blockLeft = true;
        }

        private void TurnLeftOn()
        {
            blockLeft = false;
        }

        private void TurnRightOff()
        {
            blockRight = true;
        }

        private void TurnRightOn()
        {
            blockRight = false;
        }
    }
}

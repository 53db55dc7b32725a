/*
 * Moves an Obstacle object along the PathNodes transforms at MoveSpeed units per second, starting
 * from node 0 each time the component is enabled. Update steps toward the current target node and,
 * once within one frame's travel, snaps onto it and lets the chosen MovementBehavior pick the next
 * index. Single stops at the last node, Repeat jumps back to node 0, Loop travels back to node 0
 * and carries on, and PingPong reverses at each end. A boss fight start, a continue after death or
 * a bomb quest token from the message bus hides the obstacle and stops movement until the next
 * enable.
 */
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.InGame.Scripts.GPE
{

    public class SelfPathingObstacle : MonoBehaviour
    {
        //Variables to set in the inspector
        public enum MovementBehavior { Single, Repeat, Loop, PingPong };

        /// <summary>
        /// Needs at least two nodes, since movement begins toward index 1.
        /// </summary>
        public Transform[] PathNodes;
        public GameObject Obstacle;
        public MovementBehavior Behavior = MovementBehavior.Loop;
        public float MoveSpeed = 1f;
        public float MoveSpeedIncrementor = 0.2f;
        /// <summary>
        /// +1 walks forward through PathNodes, -1 backward; only PingPong changes it.
        /// </summary>
        private int direction = 1;
        private int targetNodeIndex = 1;
        private bool processMovement = true;

        public void OnEnable()
        {
            this.Obstacle.SetActive(true);
            // The path starts again from node 0 toward node 1, also after a Single path ended.
            this.direction = 1;
            this.targetNodeIndex = 1;
            this.Obstacle.transform.position = this.PathNodes[0].position;
            this.processMovement = true;
            // System and NPC events share one handler, which filters by message class.
            MessageBus.Instance.AddReceiver(
                Message.MessageType.SystemEvent,
                this.CleanGPEEvent);
            MessageBus.Instance.AddReceiver(
                Message.MessageType.NpcEvent,
                this.CleanGPEEvent);
        }
       
        public void OnDisable()
        {
            MessageBus.Instance.RemoveReceiver(
                Message.MessageType.SystemEvent,
                this.CleanGPEEvent);
            MessageBus.Instance.RemoveReceiver(
                Message.MessageType.NpcEvent,
                this.CleanGPEEvent);
        }
        public void CleanGPEEvent(Message ms)
        {
            // Hiding the obstacle leaves this component enabled, so its receivers stay registered
            // until OnDisable.
            if (ms is BossFightStartMessage || ms is ContinueAfterDeathMessage)
            {
                this.Obstacle.SetActive(false);
                this.processMovement = false;
            }
            else if (ms is QuestTokenMessage)
            {
                var token = ms as QuestTokenMessage;
                if (token.TypeOfQuest == Assets.Scripts.QuestSystem.QuestType.BombQuest)
                {
                    this.Obstacle.SetActive(false);
                    this.processMovement = false;
                }
            }
        }
        void Update()
        {
            if (this.processMovement)
            {
                Vector3 dir = this.PathNodes[this.targetNodeIndex].position - this.Obstacle.transform.position;

                float step = this.MoveSpeed * Time.deltaTime;
                // Snapping when the remaining distance is at most one frame's step avoids
                // overshooting the node; MoveSpeed 2 at deltaTime 0.02 snaps within 0.04 units.
                if (dir.magnitude <= step)
                {
                    this.Obstacle.transform.position = this.PathNodes[this.targetNodeIndex].position;
                    switch (this.Behavior)
                    {
                        case MovementBehavior.Single:
                            this.SingleTargetNodeUpdate();
                            break;
                        case MovementBehavior.Repeat:
                            this.RepeatTargetNodeUpdate();
                            break;
                        case MovementBehavior.Loop:
                            this.LoopTargetNodeUpdate();
                            break;
                        case MovementBehavior.PingPong:
                            PingPongTargetNodeUpdate();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    this.Obstacle.transform.position += dir.normalized * Time.deltaTime * this.MoveSpeed;
                }
            }
        }
        private void PingPongTargetNodeUpdate()
        {
            // Past the end the direction flips and the index steps back two, to the second-to-last
            // node; below zero it restarts at index 1. With 4 nodes the targets run 1, 2, 3, then
            // 2, 1, 0, then 1, 2, 3.
            this.targetNodeIndex = this.targetNodeIndex + this.direction;
            if (this.targetNodeIndex >= this.PathNodes.Length)
            {
                this.direction = -1;
                this.targetNodeIndex -= 2;
            }
            else if (this.targetNodeIndex < 0)
            {
                this.direction = 1;
                this.targetNodeIndex = 1;
            }
        }
        private void LoopTargetNodeUpdate()
        {
            // After the last node the target wraps to 0, so the obstacle travels the closing
            // segment back to the start.
            this.targetNodeIndex = this.targetNodeIndex + this.direction;
            if (this.targetNodeIndex >= this.PathNodes.Length)
            {
                this.targetNodeIndex = 0;
            }
        }
        private void SingleTargetNodeUpdate()
        {
            // Movement stops on the last node, with the index left at Length; the processMovement
            // guard in Update keeps it from being read until OnEnable starts the path again.
            this.targetNodeIndex = this.targetNodeIndex + this.direction;
            if (this.targetNodeIndex >= this.PathNodes.Length)
            {
                this.processMovement = false;
            }

        }
        private void RepeatTargetNodeUpdate()
        {
            this.targetNodeIndex = this.targetNodeIndex + this.direction;
            if (this.targetNodeIndex >= this.PathNodes.Length)
            {
                // Teleports to node 0 and targets node 1, so the closing segment back to the start
                // is never travelled.
                this.targetNodeIndex = 1;
                this.Obstacle.transform.position = this.PathNodes[0].position;
            }
        }
    }
}

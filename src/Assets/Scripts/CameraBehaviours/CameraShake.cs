/*
 * Shakes the camera by playing one of two Animation clips when message-bus events arrive: a boss
 * death on the NPC channel, or a bomb-powerup explosion on the system channel. Receivers are added
 * in Start and removed in OnDestroy with the same method groups. IsShaking reports whether either
 * clip is playing, and CameraRotation checks it to hold its rotation.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using Message = Assets.Utilities.MessageBus.Message;

namespace Assets.Scripts.CameraBehaviours
{
    [RequireComponent(typeof(Animation))]
    public class CameraShake : MonoBehaviour
    {
        private Animation anim;

	    private const string BossShakeClip = "CameraShake";
        private const string BombShakeClip = "BombCameraShake";

        public bool IsShaking {
            get { return anim.IsPlaying(BossShakeClip)||anim.IsPlaying(BombShakeClip); }
        }

        /// <summary>
        /// Fetching the Animation in Awake means other components can read IsShaking in their
        /// Update without a null reference.
        /// </summary>
        void Awake() {
            anim = GetComponent<Animation>();
        }

	    void Start()
	    {
            #region add receivers
            MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, ProcessNpcEvents);
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
            #endregion

	    }

        void OnDestroy()
        {
            #region remove receivers
            MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, ProcessNpcEvents);
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
            #endregion
        }

        private void ProcessNpcEvents(Message msg)
        {

            if (msg is BossDeathMessage)
            {
                BossCameraShake();
            }
        }

        private void ProcessSystemEvents(Message msg)
        {
            if (msg is CreateExplosionMessage)
            {
                // Explosions from any other source are ignored.
                if((msg as CreateExplosionMessage).ExplosionSource == Assets.Scripts.Game.Explosion.Source.Bomb)
                    BombCameraShake();
            }
        }

        public void BossCameraShake()
        {
            anim.Play(BossShakeClip);
        }

        public void BombCameraShake() {
            anim.Play(BombShakeClip);
        }

    }
}

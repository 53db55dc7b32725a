/*
 * Drives a turret that fires through a child WeaponSystem from FixedUpdate while AutomaticallyPlay
 * is set. A StraightLine turret holds GunObject at the fixed Direction angle and shoots every
 * FireSpeed seconds; a Rotating turret turns GunObject by RotationSpeed degrees per second, shoots
 * each time it has turned FiringAngle degrees, and after sweeping RotationAllAngle snaps back to
 * zero rotation, reversing direction if PingPong is set. Play, Stop and Reset let other code start
 * or halt a sweep with fresh counters, and boss fight, continue after death or bomb quest messages
 * stop firing. Enabling always shows Obstacle and resumes play.
 */
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.InGame.Scripts.GPE
{
    public class TurretAi : MonoBehaviour
    {
        /// <summary>
        /// Seconds between StraightLine shots, counted in fixed steps.
        /// </summary>
        public float FireSpeed = 1f;
        public Transform GunObject;
        [Range(0,360)]
        public float Direction;
        public float BulletMovementSpeed = 3f;
        public TurretTypes turretTypes;
        protected WeaponSystem weaponSystemObject;
        [Range(0,360)]
        public float RotationAllAngle;
        public float RotationSpeed;
        [Range(0,360)]
        public float FiringAngle;
        /// <summary>
        /// Read only in Awake; PingPong later flips the stored direction instead of this flag.
        /// </summary>
        public bool Clockwise;
        public bool PingPong;
        public bool AutomaticallyPlay = true;
        protected Vector3 rotationDirection;
        protected float countingInterval;
        protected bool finished;
        public GameObject Obstacle;
        public enum TurretTypes
        {
            StraightLine,
            Rotating
        }
        protected float finishedAngle;
        public bool Finished
        {
            get
            {
                return this.finished;
            }
        }
        public bool IsRunning
        {
            get
            {
                return this.AutomaticallyPlay;
            }
        }
        public void Awake()
        {
            // Needs a WeaponSystem on this object or a child; bullet speed is copied once here, so
            // later changes to BulletMovementSpeed do not reach it.
            this.weaponSystemObject = this.GetComponentInChildren<WeaponSystem>(); 
            if (Clockwise)
            {
                rotationDirection = new Vector3(0, 0, -1);
            }
            else
            {
                rotationDirection = new Vector3(0, 0, 1);
            }

            this.weaponSystemObject.bulletSpeed = this.BulletMovementSpeed;
        }
        public void OnEnable()
        {
            this.Obstacle.SetActive(true);
            this.AutomaticallyPlay = true;
            // Both channels feed the same handler, which filters by message class.
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, this.CleanGPEEvent);
            MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, this.CleanGPEEvent);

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
        protected float timeHaspassed;
        public void CleanGPEEvent(Message ms)
        {
            if (ms is BossFightStartMessage || ms is ContinueAfterDeathMessage)
            {
                // Only stops firing; unlike SelfPathingObstacle, Obstacle stays visible and the
                // gun keeps its current rotation.
                this.AutomaticallyPlay = false;

            }
            else if (ms is QuestTokenMessage)
            {
                var token = ms as QuestTokenMessage;
                if (token.TypeOfQuest == Assets.Scripts.QuestSystem.QuestType.BombQuest)
                {
                    this.AutomaticallyPlay = false;
                }
            }
        }
        protected virtual void FixedUpdate()
        {
            if (AutomaticallyPlay)
            {
                switch (this.turretTypes)
                {
                    case TurretTypes.StraightLine:
                        this.StraightLineTurretHelper();
                        break;
                    case TurretTypes.Rotating:
                        this.RotatingTurretHelper();
                        break;
                }
            }
        }
        protected virtual void RotatingTurretHelper()
        {
            // The sweep continues while the swept total is at most RotationAllAngle. Example:
            // RotationSpeed 90 with a 0.02 step turns 1.8 degrees per step; with FiringAngle 30 it
            // shoots on the first step, then each time the counter reaches 30, every 17 steps.
            if (this.finishedAngle <= RotationAllAngle)
            {
                // A zero counter fires on the first step of every sweep, including right after
                // Play, Stop or a snap-back.
                if (this.countingInterval >= FiringAngle || this.countingInterval == 0)
                {
                    this.countingInterval = 0;
                    weaponSystemObject.ShootWithCoolDown();
                }

                this.finishedAngle += RotationSpeed * Time.fixedDeltaTime;
                this.countingInterval += RotationSpeed * Time.fixedDeltaTime;
                GunObject.Rotate(RotationSpeed * Time.fixedDeltaTime * rotationDirection);
            }
            else
            {
                // Snapping to zero starts every sweep from the same base angle; with PingPong the
                // next sweep turns the other way from that base.
                this.finishedAngle = 0;
                this.countingInterval = 0;
                GunObject.localRotation = Quaternion.Euler(0, 0, 0);
                if (PingPong)
                {
                    this.rotationDirection = new Vector3(0, 0, -this.rotationDirection.z);
                }
            }
        }
        protected virtual void StraightLineTurretHelper()
        {
            GunObject.localRotation = Quaternion.Euler(0, 0, Direction);

            // A zero counter fires on the very first step; after a shot the counter restarts at
            // one fixed step, so FireSpeed 1 with a 0.02 step gives shots about 50 steps apart.
            if (timeHaspassed >= FireSpeed || timeHaspassed == 0)
            {
                weaponSystemObject.ShootWithCoolDown();
                this.timeHaspassed = Time.fixedDeltaTime;
            }
            else
            {
                timeHaspassed += Time.fixedDeltaTime;
            }
        }
        /// <summary>
        /// Overwrites the sweep settings and clears the counters so the next fixed step shoots at
        /// once; the gun's current rotation is kept.
        /// </summary>
        public virtual void Play(float allAngle, float rotationSpeed, float firingAngle)
        {
            this.RotationAllAngle = allAngle;
            this.RotationSpeed = rotationSpeed;
            this.FiringAngle = firingAngle;
            this.countingInterval = 0;
            this.finishedAngle = 0;
            this.finished = false;
            this.AutomaticallyPlay = true;
        }
        public virtual void Stop()
        {
            this.AutomaticallyPlay = false;
            this.countingInterval = 0;
            this.finishedAngle = 0;
        }
        /// <summary>
        /// Shows Obstacle and clears counters but leaves the turret stopped until Play or
        /// re-enabling; Unity also calls a method of this name in the editor when the component is
        /// reset.
        /// </summary>
        public virtual void Reset()
        {
            this.Obstacle.SetActive(true);
            this.countingInterval = 0;
            this.finishedAngle = 0;
            this.finished = false;
            this.AutomaticallyPlay = false;
        }
    }
}

/*
 * An aphid that, when told to Attack, locks its x position and drops down the screen while
 * starting up to two of its child shooting states. On entering the waiting state it stops all of
 * them once. Initiate sets the fire interval from the level cycle, bounded below by FireSpeedMin
 * and by 0.1.
 */
using UnityEngine;
using Assets.Utilities;

namespace GarnoLin.Infinity.InGame.Enemy
{
    [RequireComponent(typeof(AudioSource))]
    public class AphidEntity : SplinedFlyingEntityBase
    {
        float xPosForAttack;
        public float FireSpeed;
        public float FireSpeedDecrementor;
        public float FireSpeedMin;
        AphidShootingState[] shootState;
        bool isStarting;
        [HideInInspector]
        public float currFireSpeed;

		public override void Start () 
        {
            base.Start();
        }

        protected override void UpdateAttackPosition()
        {
            // Only y changes: the aphid falls at currAttackSpeed from the x it held when Attack
            // was called.
            transform.localPosition = new Vector3(xPosForAttack, transform.localPosition.y - currAttackSpeed * Time.deltaTime, transform.localPosition.z);
            return;
        }

        protected override void UpdateWaitingForAttackPosition()
        {
            // isStarting lets Stop run only once per wait; Attack clears it so the next wait stops
            // the shooters again.
            if (!isStarting)
            {
                isStarting = true;
                foreach (AphidShootingState shooter in shootState)
                {
                    shooter.Stop();
                }
            }
        }

        public override void Attack()
        {
            state = State.Attacking;
            // The loop runs for i below CurrDorvodorUnits - 1 but breaks past 1, so at most
            // shootState[0] and [1] fire: a CurrDorvodorUnits of 2 starts one, and 5 starts two.
            for (int i = 0; i < (CurrDorvodorUnits - 1); ++i)
            {
                if (i > 1)
                {
                    break;
                }
                shootState[i].Play(currFireSpeed);
            }

            isStarting = false;
            // Captured here so UpdateAttackPosition keeps the dive vertical.
            xPosForAttack = transform.localPosition.x;
            return;
        }

        public new void Awake()
        {
            base.Awake();
            shootState = GetComponentsInChildren<AphidShootingState>();
        }

        public override void Initiate()
        {
            Logger.Log("AntEntity", "Initiate", "Start", Logger.Level.Verbose);
            state = State.Waiting;
            base.Initiate();
            // With FireSpeed 2, decrement 0.3 and cycle 4 this gives 0.8, which a FireSpeedMin of
            // 1 raises to 1; the 0.1 floor applies only when the minimum is not positive.
            currFireSpeed = FireSpeed - FireSpeedDecrementor * GameManager.Instance.CurrentLevelCycle;
            currFireSpeed = currFireSpeed < FireSpeedMin ? FireSpeedMin : currFireSpeed;
            if (currFireSpeed <= 0)
            { 
                currFireSpeed = 0.1f;
            }
            Logger.Log("AntEntity", "Initiate", "End", Logger.Level.Verbose);
        }
        public override void Return()
        {
            state = State.Waiting;
            base.Return();
        }
    }
}

/*
 * A fly that, when told to Attack, locks its x position and drops straight down the screen at
 * currAttackSpeed. It does nothing while waiting, and Initiate and Return put it back into the
 * waiting state.
 */
using UnityEngine;
using Assets.Utilities;

namespace GarnoLin.Infinity.InGame.Enemy
{
    [RequireComponent(typeof(AudioSource))]
	public class BlackFlyEntity : SplinedFlyingEntityBase
    {
        float xPosForAttack;
		
		public override void Start () 
        {
            base.Start();
        }

        protected override void UpdateAttackPosition()
        {
            // x stays at the value saved by Attack, so the dive is vertical.
            transform.localPosition = new Vector3(xPosForAttack, transform.localPosition.y - currAttackSpeed * Time.deltaTime, transform.localPosition.z);
            return;
        }

        protected override void UpdateWaitingForAttackPosition()
        {
        }

        public override void Attack()
        {
            state = State.Attacking;
            // Saves the current x so each frame of the dive keeps it.
            xPosForAttack = transform.localPosition.x;
            return;
        }

        public override void Initiate()
        {
            Logger.Log("BlackFlyEntity", "Initiate", "Start", Logger.Level.Verbose);
            state = State.Waiting;
            base.Initiate();
            Logger.Log("BlackFlyEntity", "Initiate", "End", Logger.Level.Verbose);
        }
        public override void Return()
        {
            state = State.Waiting;
            base.Return();
        }
    }
}

/*
 * Drives one mosquito. While roaming, it moves back and forth to random points on a horizontal
 * line around its start position and turns each frame to face the player. After Attack, it flies
 * straight along the direction to the player taken at that moment, at currAttackSpeed, and
 * restarts its flight sound whenever it stops. DoDeath disables the collider, picks the death
 * sound by whether it was attacking, and waits for the splat animation before Return.
 */
using System;
using System.Collections;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities;
using UnityEngine;
#pragma warning disable 109
using Logger = Assets.Utilities.Logger;
using Random = UnityEngine.Random;

namespace GarnoLin.Infinity.InGame.Enemy
{
    [RequireComponent(typeof(AudioSource))]
    public class MosquitoEntity : FlyingEntityBase
    {

        /// <summary>
        /// Indices passed to EnemySoundHelper.PlayEffects.
        /// </summary>
        private const int FlightSound1 = 0;
        private const int IgniteSound = 1;
        private const int IgniteDeath = 2;
        
        public int AttackClipId;
        private PlayerController player;
        private Vector3 attackDirection;

        /// <summary>
        /// Keeps the roam clip from restarting every frame; Attack clears it.
        /// </summary>
        private bool animationIsStart;

        override public void Start()
        {
            base.Start();
            player = PlayerController.Instance;
        }

        override public void Update()
        {
            if (!IsAlive) return;
            
            if (attacking)
            {
                // No steering while attacking; the direction stays as Attack set it.
                transform.localPosition += attackDirection*currAttackSpeed*Time.deltaTime;
                
                if (!EnemySoundHelper.NPCAudioSource.isPlaying)
                {
                    EnemySoundHelper.PlayEffects(FlightSound1);
                }
                
            }
            else
            {
                if (!animationIsStart)
                {
                    animationIsStart = true;
                    anim.Play(AnimationLibrary.GetClipById(AnimationClipId));
                }
                
                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            // local direction
            Vector3 direction = targetPos - transform.localPosition;
            direction.Normalize();

            transform.localPosition += direction*Mathf.Min(RoamSpeed*Time.deltaTime, (targetPos - transform.localPosition).magnitude);

            // A target within 0.01 counts as reached, and a new one is picked.
            if ((transform.localPosition - targetPos).magnitude < 0.01f)
            {
                GetTargetPosition();
            }

            // look at player
            attackDirection = (player.transform.position - transform.position).normalized;
            // Atan2 plus a quarter turn sets the facing angle; with the player straight below, the
            // direction is (0,-1), atan2 is -pi/2, and the angle becomes 0.
            var angle = Mathf.Atan2(attackDirection.y, attackDirection.x) + (Mathf.PI/2);
            transform.eulerAngles = new Vector3(0, 0, angle*Mathf.Rad2Deg);
        }

        override protected void GetTargetPosition()
        {
            // With y and z zeroed and the vector normalized, the target lies RoamRadius to the
            // left or right of the start: with RoamRadius 2 and start (0,3), it is (2,3) or
            // (-2,3).
            targetPos = Random.insideUnitSphere;
            targetPos.z = 0;
            targetPos.y = 0;
            targetPos.Normalize();
            targetPos *= RoamRadius;

            // set relative to our start position
            targetPos += localStartPos;
        }

        public override void Attack()
        {
            if (!IsAlive) return;

            EnemySoundHelper.PlayEffects(IgniteSound);
            
            attacking = true;
            anim.Play(AnimationLibrary.GetClipById(AttackClipId));
            animationIsStart = false;
            // The dive direction is fixed here and is not updated during the attack.
            attackDirection = (player.transform.position - transform.position).normalized;
        }

        public override IEnumerator DoDeath()
        {
            anim.Stop();
            
            Logger.Log("FlyingEntity", "DoDeath", "Doing death", Logger.Level.Verbose);
            IsAlive = false;
            flyCollider2D.enabled = false;
            
            // A mosquito killed mid-dive plays the ignite death sound; otherwise a random death
            // sound plays.
            if (attacking)
            {
                EnemySoundHelper.PlayEffects(IgniteDeath);
            }
            else
            {
                EnemySoundHelper.RandomPlayDeath();
            }
            
            yield return StartCoroutine(Helpers.WaitOnAnimation(anim, "splat", null));
            Return();
        }

        override public void Return()
        {
            anim.Stop();
            base.Return();
        }

        public override void Initiate()
        {
            Logger.Log("MosquitoEntity", "Initiate", "Start", Logger.Level.Verbose);
            base.Initiate();
            player = PlayerController.Instance;
            Logger.Log("MosquitoEntity", "Initiate", "End", Logger.Level.Verbose);
        }
    }
}

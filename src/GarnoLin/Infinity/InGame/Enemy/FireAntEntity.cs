/*
 * Ant enemy that stops at a fixed interval, plays a shooting clip and fires its weapon, then
 * resumes its earlier speed and clip after a pause. Awake finds the weapon in child objects.
 * Initiate resets the timers and shortens the shot interval as the level cycle rises. DoDeath
 * switches the weapon off before the inherited death runs.
 */
using UnityEngine;
using System.Collections;

namespace GarnoLin.Infinity.InGame.Enemy
{
    public class FireAntEntity : AntEntity
    {
        #region Fields

        public int ShootAnimationClip;
        tk2dSpriteAnimationClip clipBeforeShot;

        /// <summary>
        /// Shot interval in seconds that is actually used, computed from ShotDelay in Initiate.
        /// </summary>
        public float currShotDelay;
        public float ShotDelay;
        public float ShotDelayDecreaseInterval;
        public float ShotDelayDecreaseMin;
        public float ShotMoveDelay;

        WeaponSystem weapon;
        float lastShotTime;
        float prevMoveSpeed;
        float moveStopTime;
        #endregion

        #region Unity Functions

        public void Update()
        {
            
            if (IsAlive)
            {
                // A shot fires once more than currShotDelay seconds have passed since the last
                // one.
                if (Time.time - lastShotTime > currShotDelay)
                {
                    lastShotTime = Time.time;
                    // A shot while the ant is already stopped keeps the speed, clip and stop time
                    // of the shot that stopped it.
                    if (currentMoveSpeed != 0)
                    {
                        prevMoveSpeed = currentMoveSpeed;
                        currentMoveSpeed = 0;
                        moveStopTime = Time.time;
                        clipBeforeShot = animator.CurrentClip;
                    }

                    if (animator)
                    {
                        animator.Play(AnimationLibrary.GetClipById(ShootAnimationClip));
                    }
                    weapon.ShootWithCoolDown();
                }
                // Movement resumes ShotMoveDelay seconds after the stop; the zero-speed check
                // keeps this from running while the ant is already moving.
                if (Time.time - moveStopTime > ShotMoveDelay && currentMoveSpeed == 0)
                {
                    currentMoveSpeed = prevMoveSpeed;
                    if (animator)
                    {
                        animator.Play(clipBeforeShot);
                    }
                }
            }
        }

        public new void Awake()
        {
            base.Awake();
            // Must find a WeaponSystem on this object or its children, since Initiate, Update and
            // DoDeath use weapon without a null check.
            weapon = GetComponentInChildren<WeaponSystem>();
        }
        #endregion

        public override void Initiate()
        {
            base.Initiate();
            weapon.enabled = true;
            // Starting both timers at the current time delays the first shot by a full interval
            // after each reuse.
            lastShotTime = Time.time;
            moveStopTime = Time.time;
            prevMoveSpeed = currentMoveSpeed;
            clipBeforeShot = animator.CurrentClip;

            currShotDelay = ShotDelay - GameManager.Instance.CurrentLevelCycle * ShotDelayDecreaseInterval;
            // Clamped from below: ShotDelay 3, decrease 0.5 and cycle 4 give 3 - 4 × 0.5 = 1,
            // which is raised to the minimum of 1.5.
            currShotDelay = (currShotDelay < ShotDelayDecreaseMin) ? ShotDelayDecreaseMin : currShotDelay;
        }

        public override IEnumerator DoDeath()
        {
            weapon.enabled = false;
            // Stops coroutines running on this component before handing back the base death
            // enumerator.
            StopAllCoroutines();
            return base.DoDeath();
        }
    }
}

using UnityEngine;

 /// <summary>
  /// ShootingState is used to control the shootingstate for enemies.
  /// </summary>
    public class MothShootingState : MonoBehaviour
    {

        //Internal variable
        protected float fireSpeed;
        public WeaponSystem[] weapons;
        protected float timeHaspassed;
        protected bool isPlay;

        /// <summary>
        /// whether the enemy AI is running the shooting state
        /// </summary>
        public bool IsRunning
        {
            get { return isPlay; }
        }

        protected virtual void Start()
        {
            weapons = transform.GetComponentsInChildren<WeaponSystem>();
        }


        protected virtual void FixedUpdate()
        {
            if (isPlay)
            {
                if (timeHaspassed >= fireSpeed || timeHaspassed == 0 )
                {
                    foreach (var weapon in  weapons)
                    {
                        weapon.ShootWithCoolDown();
                    }
                    timeHaspassed = Time.fixedDeltaTime;
                }
                else
                {
                    timeHaspassed += Time.fixedDeltaTime;
                }
            }
        }

        /// <summary>
        /// Play the shooting state.
        /// fireSpeed is the cooling time for each shotting.  For each fire event, the enemy is shooting and cooling down at the same time.If the coolingTime is smaller than shotting
        /// time, the enemy will keep shooting without pause. The user must make sure the shotting time is longer than the cooling number.
        /// </summary>
        public virtual void Play(float firespeed)
        {
            this.fireSpeed = firespeed;
            isPlay = true;
        }

        /// <summary>
        /// Stop the shooting state
        /// </summary>
        public virtual void Stop()
        {
            isPlay = false;
            timeHaspassed = 0;
        }
    }

using UnityEngine;


    /// <summary>
    /// SwingState is used to create a swing state on the enemy AI.If the Swing State is running, the enemy will keep swing between to points defined by the SingleMobileTime, MovingDirection, and MovementSpeed.
    /// These three values define the single time distance,direction and speed the enemy has moved between two swing points.
    /// 
    /// </summary>
    public class MothSwingState : MonoBehaviour
    {
        public Transform MovingObject;
        public float SingleMobileTime;
        public Vector3 SingleMovingDirection;
        public float MovementSpeed;

        //Internal variable
        private bool isPlay;
        private float hasMovedTime;

        /// <summary>
        /// whether the enemy AI is running the swing state, This methor can be used to check if to need to run the swing state.
        /// </summary>
        public bool IsRunning
        {
            get { return isPlay; }
        }

        void FixedUpdate()
        {
            if (isPlay)
            {
                if (hasMovedTime <= SingleMobileTime)
                {
                    MovingObject.position += SingleMovingDirection * MovementSpeed * Time.fixedDeltaTime;
                    hasMovedTime += Time.fixedDeltaTime;
                }
                else
                {
                    hasMovedTime = 0;
                    this.SingleMovingDirection = -this.SingleMovingDirection;
                }
            }
        }

        /// <summary>
        /// Start the Swing State 
        /// </summary>
        public void Play()
        {
            isPlay = true;
        }

        /// <summary>
        /// Stope the Swing State
        /// </summary>
        public void Stop()
        {
            hasMovedTime = 0;
            isPlay = false;
        }
    }

/*
 * Lets a panel be dragged by touch and then coast vertically after release. The caller uses
 * CalculateOffset on touch down, UpdatePanelPosition on each move, and StartMomentum on release.
 * UpdatePanelPosition also records a vertical speed, which Update then slows under friction until
 * it reaches zero. Every proposed position, whether from dragging or coasting, first passes the
 * axis locks and then the up/down permission flags.
 */
namespace Assets.Scripts.UI.Tk2DMods
{
    using UnityEngine;

    public class DraggablePanel : MonoBehaviour 
    {
        /// <summary>
        /// The friction deceleration is MomentumFriction times this constant.
        /// </summary>
        private const float Gravity = 9.81f;

        [SerializeField]
        private MovementAxes axes;

        [SerializeField]
        private MomentumData momentum = new MomentumData();

        private bool momentumOn = false;

        private Vector3 previousPosition = Vector3.zero;
        private Vector3 currentPosition = Vector3.zero;

        private float speed = 0.0f;

        private Vector3 offset = Vector3.zero;

        /// <summary>
        /// Set from outside to block one vertical direction. EnsurePermissibleMovement checks these
        /// flags on each drag and coast step.
        /// </summary>
        private bool upwardsPermitted = true;
        private bool downwardsPermitted = true;

        #region Properties

        public bool UpwardsPermitted {
            get { return this.upwardsPermitted; }
            set { this.upwardsPermitted = value; }
        }

        public bool DownwardsPermitted {
            get { return this.downwardsPermitted; }
            set { this.downwardsPermitted = value; }
        }

        #endregion
        #region MonoBehaviour
        private void Update()
        {
            // Coasting needs both the serialized HasMomentum flag and a StartMomentum call since
            // the last StopMomentum.
            if (this.momentum.HasMomentum && this.momentumOn)
            {
                var newPosition = this.transform.position;

                // update the position
                newPosition.y = this.ApplyAccelerationToGetDistance(newPosition.y, this.speed, Time.deltaTime);

                // update the speed
                this.speed = this.ApplyAccelerationToGetSpeed(this.speed, Time.deltaTime, true);

                newPosition = this.ApplyAxisRestrictions(newPosition);
                newPosition = this.EnsurePermissibleMovement(newPosition);


				this.transform.position = newPosition;

                if (this.speed == 0)
                {
                    this.momentumOn = false;
                }
            }
        }
        #endregion

        #region BlackBox Methods

        public void UpdatePanelPosition(Vector3 itemTouchPosition)
        {
	        
	        // Speed is measured between the panel positions seen at the previous and current
	        // calls, so it reflects the last drag step. For example, going from y 1.0 to 1.2 with
	        // a deltaTime of 0.02 gives a speed of 10.
	        this.previousPosition = this.currentPosition;
	        this.currentPosition = this.transform.position;
	        // y
	        this.speed = (this.currentPosition.y - this.previousPosition.y) / Time.deltaTime;
	        
	        if(this.momentum.ApplySpeedCap)
	        {
		        this.speed = this.ApplySpeedCap(this.speed);
	        }
	        
	        // Adding the offset keeps the point first grabbed under the finger instead of snapping
	        // the panel's centre to the touch.
	        var pos = itemTouchPosition + this.offset;
	        pos = this.ApplyAxisRestrictions(pos);
	        pos = this.EnsurePermissibleMovement(pos);

	        this.transform.position = pos;
        }

        public void CalculateOffset(Vector3 touchPosition)
        {
	        // Example: a panel at (0,5,0) touched at (0,3,0) gets an offset of (0,2,0), so a later
	        // touch at (0,4,0) places it at (0,6,0).
	        this.offset = this.transform.position - touchPosition;
        }

        public void StartMomentum()
        {
	        this.momentumOn = true;
        }

        public void StopMomentum()
        {
	        this.momentumOn = false;
        }

        /// <summary>
        /// Keeps the direction but limits the size. For example, with a cap of 20, a speed of -35
        /// becomes -20 and 12 stays 12. A speed of 0 has sign 0 and stays 0.
        /// </summary>
        private float ApplySpeedCap(float speed)
        {
	        // clamp speed
	        var sign = 0.0f;
	        if(speed < 0){ sign = -1; }
	        if(speed > 0){ sign = 1; }
	        
	        var abs = Mathf.Abs(speed);
	        var capped = abs > this.momentum.MomentumSpeedCap ? this.momentum.MomentumSpeedCap : abs;
	        
	        return capped * sign;
        }
        #endregion

        #region AlwaysBlackBox Methods
        private float ApplyAccelerationToGetDistance(float initialPosition, float speed, float deltaTime)
        {
	        // The acceleration always opposes the motion: it is negative when the speed is
	        // positive and positive otherwise. For example, a friction of 0.5 gives a size of
	        // 4.905.
	        var acceleration = this.momentum.MomentumFriction * Gravity;
	        if(speed > 0)
	        {
		        acceleration *= -1;
	        }
	        
	        var newPosition = initialPosition;
	        // x = x0 + vt
	        newPosition += speed * deltaTime;
	        
	        // x = x0 + vt + at^2
	        newPosition += (acceleration * deltaTime * deltaTime);
	        
	        return newPosition;
        }

        private float ApplyAccelerationToGetSpeed(float initialSpeed, float deltaTime, bool zeroOutOnSignChange)
        {
	        var acceleration = this.momentum.MomentumFriction * Gravity;
	        // The direction comes from the speed field, which Update also passes in as
	        // initialSpeed, so both agree.
	        if(this.speed > 0)
	        {
		        acceleration *= -1;
	        }
	        
	        // A speed of exactly zero counts as positive here.
	        var sign = initialSpeed < 0 ? -1 : 1;
	        
	        
	        var newSpeed = initialSpeed;
	        // v = v0 + at
	        newSpeed += acceleration * deltaTime;
	        
	        var newSign = newSpeed < 0 ? -1 : 1;
	        
	        // Example: speed 0.05, friction 0.5 and deltaTime 0.02 give 0.05 - 0.0981 = -0.0481.
	        // The sign flipped, so the result is 0 rather than a small backwards drift.
	        if(sign != newSign && zeroOutOnSignChange)
	        {
		        newSpeed = 0;
	        }
	        
	        return newSpeed;
        }
        #endregion

        #region Private Methods
        private Vector3 ApplyAxisRestrictions(Vector3 proposedPosition)
        {
	        var pos = proposedPosition;
	        
	        // A locked axis keeps the panel's current coordinate, whatever the touch or momentum
	        // proposed.
	        if(!this.axes.IsVerticalEnabled) 
	        {
		        pos.y = this.transform.position.y;
	        }
	        
	        if(!this.axes.IsHorizontalEnabled) 
	        {
		        pos.x = this.transform.position.x;
	        }
	        
	        return pos;
        }

        private Vector3 EnsurePermissibleMovement(Vector3 proposedPosition)
        {
            var currentPosition = this.transform.position;
            var pos = proposedPosition;

            // Only y is guarded: upward means a larger y than the current position, and a blocked
            // direction keeps the current y.
            if (!this.upwardsPermitted && currentPosition.y < proposedPosition.y)
            {
                pos.y = currentPosition.y;
            }

            if (!this.downwardsPermitted && currentPosition.y > proposedPosition.y)
            {
                pos.y = currentPosition.y;
            }

            return pos;
        }
        #endregion

        #region Private Types

        /// <summary>
        /// Serialized so each panel's allowed axes can be set in the inspector.
        /// </summary>
        [System.Serializable]
        private struct MovementAxes
        {
            public bool IsVerticalEnabled;
            public bool IsHorizontalEnabled;
        }

        /// <summary>
        /// HasMomentum enables coasting. ApplySpeedCap and MomentumSpeedCap limit the measured drag
        /// speed, and MomentumFriction scales the deceleration.
        /// </summary>
        [System.Serializable]
        private struct MomentumData
        {
            public bool HasMomentum;
            public bool ApplySpeedCap;
            public float MomentumWeight;
            public float MomentumFriction;
            public float MomentumSpeedCap;
        }
        #endregion
    } 
}

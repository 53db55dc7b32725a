/*
 * Moves MovingObject back and forth in local space along a direction, turning after each Distance,
 * for HoverNumber round trips, then stops and sets Finished.
 */
#region Using Directives

using UnityEngine;
#endregion


public class HoverMoveBaseState : MonoBehaviour
{
    #region Member Variables

    public Transform MovingObject;

    public float HoverNumber;

    public Vector3 SingleMovingDirection;

    public float MovementSpeed;

    public float Distance;

    protected bool isPlay;

    protected float hasHoverNumber;

    protected float hasMoveDistance;

    protected bool finished;

    public bool IsRunning
    {
        get { return isPlay; }
    }

    public bool Finished
    {
        get { return finished; }
    }
    #endregion

    #region Member Functions

    protected virtual void FixedUpdate()
    {
        if (isPlay)
        {
            if (hasHoverNumber < HoverNumber)
            {
                // With <=, each leg takes one extra step past Distance.
                if (hasMoveDistance <= Distance)
                {
                    MovingObject.localPosition += SingleMovingDirection * MovementSpeed * Time.fixedDeltaTime;
                    hasMoveDistance += MovementSpeed * Time.fixedDeltaTime;
                }
                else
                {
                    hasMoveDistance = 0;
                    // Each leg counts as half a hover, so a HoverNumber of 2 means four legs
                    // ending back near the start point.
                    hasHoverNumber += 0.5f;
                    SingleMovingDirection = -SingleMovingDirection;
                }
            }
            else
            {
                // The direction field is left as it was after the last leg, which after whole
                // hovers is the original direction.
                finished = true;
                hasHoverNumber = 0;
                hasMoveDistance = 0;
                isPlay = false;
            }
        }
    }

    public virtual void Play(Vector3 singleMovingDirection, float hoverNumber)
    {
        SingleMovingDirection = singleMovingDirection;
        HoverNumber = hoverNumber;
        hasHoverNumber = 0;
        hasMoveDistance = 0;
        isPlay = true;
        finished = false;
    }

    public virtual void Stop()
    {
        // Finished is not changed by Stop.
        hasHoverNumber = 0;
        hasMoveDistance = 0;
        isPlay = false;
    }

    #endregion
}

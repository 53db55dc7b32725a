/*
 * Swings MovingObject in world space, moving it along a direction for SingleMobileTime seconds and
 * then reversing, until Stop is called.
 */
#region Using Directives

using Rect = UnityEngine.Rect;
using UnityEngine;

#endregion

/// <summary>
/// 较不精确的摆动具体实现
/// </summary>
public class SwingBaseState : MonoBehaviour
{
    public Transform MovingObject;

    public float SingleMobileTime;

    public Vector3 SingleMovingDirection;

    public float MovementSpeed;

    protected bool isPlay;
    protected float hasMovedTime;


    public bool IsRunning
    {
        get { return isPlay; }
    }

    protected virtual void FixedUpdate()
    {
        if (isPlay)
        {
            // The step that reverses does not move the object, and <= allows one extra moving step
            // per leg.
            if (hasMovedTime <= SingleMobileTime)
            {
                MovingObject.position += SingleMovingDirection*MovementSpeed*Time.fixedDeltaTime;
                hasMovedTime += Time.fixedDeltaTime;
            }
            else
            {
                hasMovedTime = 0;
                SingleMovingDirection = -SingleMovingDirection;
            }
        }
    }

    public virtual void Play()
    {
        isPlay = true;
    }

    public virtual void Stop()
    {
        // Stop resets the leg timer but not the direction, so the next Play starts a full leg in
        // whatever direction was current.
        hasMovedTime = 0;
        isPlay = false;
    }
}

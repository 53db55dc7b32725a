/*
 * Swings MovingObject in world space by distance. The first leg covers MobileDistance from the
 * start, and every later leg covers twice that, so the object swings evenly about its start point.
 */
#region Using Directives

using UnityEngine;
#endregion

/// <summary>
/// 较精确的摆动状态，可控制其摆动距离的大小
/// </summary>
public class SwingDicBaseState : MonoBehaviour
{
    #region Member Variables
    public Transform MovingObject;

    public float MobileDistance;

    public Vector3 SingleMovingDirection;

    public float MovementSpeed;

    protected bool isPlay;

    protected float hasMobileDistance;

    protected float currMoveDic;

    public bool IsRunning
    {
        get { return isPlay; }
    }
    #endregion

    #region Member Functions

    /// <summary>
    /// 持续检测
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (isPlay)
        {
            if (hasMobileDistance <= currMoveDic)
            {
                MovingObject.position += SingleMovingDirection*MovementSpeed*Time.fixedDeltaTime;
                hasMobileDistance += MovementSpeed*Time.fixedDeltaTime;
            }
            else
            {
                hasMobileDistance = 0;
                // For example, with MobileDistance 2 the legs go +2, then -4, then +4, centred on
                // the start point.
                currMoveDic = 2*MobileDistance;
                SingleMovingDirection = -SingleMovingDirection;
            }
        }
    }

    /// <summary>
    /// 播放
    /// </summary>
    public virtual void Play()
    {
        isPlay = true;
        // Play resets the leg length but not the progress or direction. Only Stop clears the
        // progress.
        currMoveDic = MobileDistance;
    }

    /// <summary>
    /// 停止播放
    /// </summary>
    public virtual void Stop()
    {
        hasMobileDistance = 0;
        isPlay = false;
    }

    #endregion
}

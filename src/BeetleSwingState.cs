#region Using Directives

using UnityEngine;

#endregion

/// <summary>
/// 甲壳虫的摆动状态
/// </summary>
public class BeetleSwingState : MonoBehaviour
{
    #region Member Variables
    /// <summary>
    /// 所要移动的物体
    /// </summary>
    public Transform MovingObject;
    /// <summary>
    /// 单次运动时间的长度(单位：秒)
    /// </summary>
    public float SingleMobileTime;
    /// <summary>
    /// 单次运动的方向
    /// </summary>
    public Vector3 SingleMovingDirection;
    /// <summary>
    /// 摆动速度的大小
    /// </summary>
    public float MovementSpeed;
    /// <summary>
    /// 一个FLAG
    /// </summary>
    private bool isPlay;
    /// <summary>
    /// 已经运动的时间
    /// </summary>
    private float hasMovedTime;

    /// <summary>
    /// 是否正在运动
    /// </summary>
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
            if (hasMovedTime <= SingleMobileTime)
            {
                MovingObject.localPosition += SingleMovingDirection * MovementSpeed * Time.fixedDeltaTime;
                hasMovedTime += Time.fixedDeltaTime;
            }
            else
            {
                hasMovedTime = 0;
                SingleMovingDirection = -SingleMovingDirection;
            }
        }
    }

    /// <summary>
    /// 开始播放（开始摆动）
    /// </summary>
    public virtual void Play()
    {
        isPlay = true;
    }

    /// <summary>
    /// 停止播放
    /// </summary>
    public virtual void Stop()
    {
        hasMovedTime = 0;
        isPlay = false;
    }

    /// <summary>
    /// 改变移动方向
    /// </summary>
    public virtual void ChangeDirection()
    {
        SingleMovingDirection = -SingleMovingDirection;
    }

    /// <summary>
    /// 碰到障碍物配合状态机调用此函数，使物体返回
    /// </summary>
    public virtual void CollisionObject()
    {
        hasMovedTime = 0;
        SingleMovingDirection = -SingleMovingDirection;
    }

    #endregion
}

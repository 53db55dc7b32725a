/*
 * Turns GunObject step by step about RotationDirection, firing WeaponSystemObject once for each
 * FiringAngle covered, until RotationAllAngle is reached. It then sets the rotation back to zero
 * and sets Finished. Steps are timed with Time.time: a shot fires once FiringAngle / RotationSpeed
 * seconds have passed since the last shot or since Play.
 */
#region Using Directives

using Assets.Utilities.MessageBus;
using UnityEngine;
using Message = Assets.Utilities.MessageBus.Message;

#endregion

/// <summary>
/// 武器旋转基本状态类
/// </summary>
public class WeaponRotationBaseState : MonoBehaviour
{
    #region Member Variables
    /// <summary>
    /// 武器所在的游戏物体
    /// </summary>
    public Transform GunObject;

    /// <summary>
    /// 目标物体
    /// </summary>
    public Transform GunTarget;

    /// <summary>
    /// 武器系统的脚本
    /// </summary>
    public WeaponSystem WeaponSystemObject;

    /// <summary>
    /// 所要旋转的总角度大小
    /// </summary>
    public float RotationAllAngle;

    /// <summary>
    /// 旋转的方向
    /// </summary>
    public Vector3 RotationDirection;

    /// <summary>
    /// 旋转角速度,度每秒
    /// </summary>
    public float RotationSpeed;

    /// <summary>
    /// 射击开始的旋转角度
    /// </summary>
    public float FiringAngle;

    /// <summary>
    /// 判断这个任务是否已经完成
    /// </summary>
    public bool Finished
    {
        get { return finished; }
    }

    public bool IsRunning
    {
        get { return isPlaying; }
    }

    protected bool finished;

    /// <summary>
    /// 一个FLAG
    /// </summary>
    protected bool isPlaying;

    /// <summary>
    /// 已经旋转的角度
    /// </summary>
    protected float finishedAngle = 0;

    /// <summary>
    /// 当前旋转的开始时间，当每个角度射击时，初始化该参数
    /// </summary>
    protected float currStartTime;
    #endregion

    #region Member Functions



    /// <summary>
    /// 持续检测
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (isPlaying)
        {
            //检测是否达到当前旋转的角度
            if (finishedAngle < RotationAllAngle)
            {
                /***实际时间检查，由于所转动角度是离散的，所以不可以直接进行判断，应该直接判断时间***/
                //达到预旋转角度，发射子弹
                if (Time.time - currStartTime > FiringAngle/RotationSpeed)
                {
                    WeaponSystemObject.ShootWithCoolDown();
                    currStartTime = Time.time;
                    finishedAngle += FiringAngle;
                }
                //进行旋转
                GunObject.localRotation = Quaternion.Euler((finishedAngle+FiringAngle) * RotationDirection);
            }
            else //旋转结束
            {
                // At the end the angle and timer are reset and the gun's rotation returns to zero.
                finishedAngle = 0;
                currStartTime = Time.time;
                finished = true;
                isPlaying = false;
                GunObject.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// 播放
    /// </summary>
    public virtual void Play(float allAngle, float rotationSpeed, float firingAngle)
    {
        RotationAllAngle = allAngle;
        RotationSpeed = rotationSpeed;
        FiringAngle = firingAngle;
        finishedAngle = 0;
        finished = false;
        isPlaying = true;
        // The timer starts at Play, so the first shot comes one interval later.
        currStartTime = Time.time;
    }

    /// <summary>
    /// 停止播放
    /// </summary>
    public virtual void Stop()
    {
        // Stop leaves Finished unchanged, while Reset also clears it.
        isPlaying = false;
        finishedAngle = 0;
        currStartTime = Time.time;
        GunObject.localRotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// 重置
    /// </summary>
    public virtual void Reset()
    {
        finishedAngle = 0;
        currStartTime = Time.time;
        finished = false;
        isPlaying = false;
        GunObject.localRotation = Quaternion.Euler(0, 0, 0);
    }
    #endregion
}

/*
 * When AutomaticallyPlay is set, each physics step rotates RotatingObject about z to a random
 * angle between 30 and FreeAngleRange degrees.
 */
#region Using Directives

using System;
using UnityEngine;

#endregion

/// <summary>
/// 以随机的角度进行旋转（实际是武器的连续射击点位的随机角度变化）
/// </summary>
public class RandomRotationShootBaseState : MonoBehaviour
{
    [Range(0, 360)]
    public float FreeAngleRange;
    public bool AutomaticallyPlay;
    public GameObject RotatingObject;
    protected float rotationAngle;


    /// <summary>
    /// 当自动播放时，进行旋转操作，当不进行自动播放时，将旋转的角度变化的控制返回给武器连续射击所用的类中控制
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (AutomaticallyPlay)
        {
            // The float version of Random.Range includes both bounds.
            rotationAngle = UnityEngine.Random.Range(30, FreeAngleRange);
            RotatingObject.transform.localRotation = Quaternion.Euler(0, 0, rotationAngle);
        }
    }

}

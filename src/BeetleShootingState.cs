/*
 * Fires the inherited weapons one at a time in turn, one shot per fireSpeed interval, wrapping
 * back to the first weapon after the last, while isPlay is set.
 */
#region Using Directives

using UnityEngine;

#endregion

/// <summary>
/// 甲壳虫的射击状态
/// </summary>
public class BeetleShootingState : MothShootingState
{
    #region Member Variables
    /// <summary>
    /// 发射武器的序号
    /// </summary>
    protected int weaponsOrder;
    #endregion Member Variables

    #region Member Functions


    /// <summary>
    /// 持续检测
    /// </summary>
    protected override void FixedUpdate()
    {
        if (isPlay)
        {
            // A zero timer fires at once. After a shot the timer restarts at one step, so with
            // fireSpeed 0.5 and a 0.02 step the next shot comes about 25 steps later.
            if ((timeHaspassed >= fireSpeed) || (timeHaspassed == 0))
            {
                // The index wraps before it is used, so with three weapons the order is 0, 1, 2,
                // 0.
                if (weaponsOrder > weapons.Length-1)
                {
                    weaponsOrder = 0;
                }
                weapons[weaponsOrder].ShootWithCoolDown();
                weaponsOrder += 1;
                timeHaspassed = Time.fixedDeltaTime;
            }
            else
            {
                timeHaspassed += Time.fixedDeltaTime;
            }

        }
    }

    #endregion Member Functions
}

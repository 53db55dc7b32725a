#region Using Directives

using UnityEngine;

#endregion

/// <summary>
/// 甲壳虫的移动状态类
/// </summary>
public class BeetleMoveState : FleaMoveState
{
    #region Member Variables

    #endregion Member Variables

    #region Member Functions

    #endregion Member Functions
}

/*
 * Keeps a per-type pair of handlers for each upgradeable item: one raises a level or count by one
 * and one reads it, both stored on the shared CharacterState singleton. The single lazily created
 * instance fills both dictionaries in its constructor, so LevelUp and LevelShow only look up the
 * type and invoke its handler. Nothing is cached here: every read and write goes straight to
 * CharacterState, so LevelShow always reflects changes made elsewhere.
 */
using GarnoLin.Infinity.Utilities;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentCommoditySystem
{
    private delegate void LevelUpDelegate();

    private delegate int ShowLevelDelegate();

    /// <summary>
    /// Created on the first read of Instance and reused for every later call.
    /// </summary>
    private static EquipmentCommoditySystem instance;

    /// <summary>
    /// Keyed by equipment type; each key is added exactly once in the constructor, since a second
    /// Add with the same key would throw ArgumentException.
    /// </summary>
    Dictionary<EquipmentTypes.VirtualEquipmentTypes, LevelUpDelegate> levelUpDelegateDictionary;

    Dictionary<EquipmentTypes.VirtualEquipmentTypes, ShowLevelDelegate> levelShowDelegateDictionary;

    public static EquipmentCommoditySystem Instance
    {
        get
        {
            if (instance == null)
                instance = new EquipmentCommoditySystem();
            return instance;
        }
    }

    /// <summary>
    /// Private, so Instance is the only way to get the object; the five registrations below are the
    /// full set of types that LevelUp and LevelShow accept.
    /// </summary>
    private EquipmentCommoditySystem()
    {
        levelUpDelegateDictionary = new Dictionary<EquipmentTypes.VirtualEquipmentTypes, LevelUpDelegate>();
        levelShowDelegateDictionary = new Dictionary<EquipmentTypes.VirtualEquipmentTypes, ShowLevelDelegate>();

        //动态添加事件
        levelUpDelegateDictionary.Add(EquipmentTypes.VirtualEquipmentTypes.ShootSpeedPower, PeaShooterPowerLevelUp);
        levelShowDelegateDictionary.Add(EquipmentTypes.VirtualEquipmentTypes.ShootSpeedPower, PeaShooterPowerLevelShow);

        levelUpDelegateDictionary.Add(EquipmentTypes.VirtualEquipmentTypes.BombSize, BombSizeLevelUp);
        levelShowDelegateDictionary.Add(EquipmentTypes.VirtualEquipmentTypes.BombSize, BombSizeShow);

        levelUpDelegateDictionary.Add(EquipmentTypes.VirtualEquipmentTypes.BombDamage, BombDamageLevelUp);
        levelShowDelegateDictionary.Add(EquipmentTypes.VirtualEquipmentTypes.BombDamage, BombDamageShow);

        levelUpDelegateDictionary.Add(EquipmentTypes.VirtualEquipmentTypes.BombCount, BombCountLevelUp);
        levelShowDelegateDictionary.Add(EquipmentTypes.VirtualEquipmentTypes.BombCount, BombCountShow);

        levelUpDelegateDictionary.Add(EquipmentTypes.VirtualEquipmentTypes.PortalCount, PortalCountLevelUp);
        levelShowDelegateDictionary.Add(EquipmentTypes.VirtualEquipmentTypes.PortalCount, PortalCountShow);
    }

    /// <summary>
    /// 返回当前等级
    /// </summary>
    /// <returns></returns>
    public int LevelShow(EquipmentTypes.VirtualEquipmentTypes type)
    {
        // A type that was never registered makes the indexer throw KeyNotFoundException rather
        // than return a default level.
        return levelShowDelegateDictionary[type]();
    }

    /// <summary>
    /// 升级
    /// </summary>
    public void LevelUp(EquipmentTypes.VirtualEquipmentTypes type)
    {
        // Runs the matching handler, which adds exactly one with no upper bound checked here.
        levelUpDelegateDictionary[type]();
    }

    /// <summary>
    /// 等级回退
    /// </summary>
    public void LevelDown(EquipmentTypes.VirtualEquipmentTypes type, int downleve)
    {
        int nowLevel = LevelShow(type);
        // Example: level 3 with downleve 2 becomes 1, while downleve 5 fails the check and leaves
        // the level at 3, so this step never stores a negative level.
        if (nowLevel - downleve >= 0)//如果回退后的等级大于等于0则回退。
        {
            nowLevel -= downleve;
            switch (type)
            {
                case EquipmentTypes.VirtualEquipmentTypes.ShootSpeedPower: CharacterState.Instance.WeaponSpeedLevel = nowLevel; break;
                case EquipmentTypes.VirtualEquipmentTypes.BombSize: CharacterState.Instance.BombSizeLevel = nowLevel; break;
                case EquipmentTypes.VirtualEquipmentTypes.BombDamage: CharacterState.Instance.BombDamageLevel = nowLevel; break;
                case EquipmentTypes.VirtualEquipmentTypes.BombCount: CharacterState.Instance.BombCount = nowLevel; break;
                case EquipmentTypes.VirtualEquipmentTypes.PortalCount: CharacterState.Instance.PortalCount = nowLevel; break;
            }
        }
    }

    #region for peashooter
    /// <summary>
    /// 弹弓发射速度的升级
    /// </summary>
    void PeaShooterPowerLevelUp()
    {
        // Reads, increments and writes back through the CharacterState property, so each upgrade
        // goes through its setter.
        int nowLevel = CharacterState.Instance.WeaponSpeedLevel;
        nowLevel++;
        CharacterState.Instance.WeaponSpeedLevel = nowLevel;
    }

    int PeaShooterPowerLevelShow()
    {
        return CharacterState.Instance.WeaponSpeedLevel;
    }
    #endregion

    #region for 炸弹
    void BombSizeLevelUp()
    {
        CharacterState.Instance.BombSizeLevel = CharacterState.Instance.BombSizeLevel + 1;//等级增加。
    }

    int BombSizeShow()
    {
        return CharacterState.Instance.BombSizeLevel;
    }
    #endregion

    #region for 炸弹伤害
    void BombDamageLevelUp()
    {
        CharacterState.Instance.BombDamageLevel = CharacterState.Instance.BombDamageLevel + 1;
    }

    int BombDamageShow()
    {
        return CharacterState.Instance.BombDamageLevel;
    }
    #endregion

    #region for 炸弹数量
    void BombCountLevelUp()
    {
        CharacterState.Instance.BombCount = CharacterState.Instance.BombCount + 1;
    }

    int BombCountShow()
    {
        return CharacterState.Instance.BombCount;
    }
    #endregion

    #region for 传送门
    void PortalCountLevelUp()
    {
        CharacterState.Instance.PortalCount = CharacterState.Instance.PortalCount + 1;
    }

    int PortalCountShow()
    {
        return CharacterState.Instance.PortalCount;
    }
    #endregion
}

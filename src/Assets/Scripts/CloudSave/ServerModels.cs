/*
 * Holds save data for the cloud: wallet, bomb count and one record per character with unlock state
 * and upgrade levels.
 */
using UnityEngine;

namespace Assets.Scripts.CloudSave
{
    public struct GlobalSaveData
    {
        public double Wallet;
        public int BombCount;
        public CharacterSaveData[] CharacterInfo;
    }

    public struct CharacterSaveData
    {
        public string Name;
        public bool UnlockState;
        public int AttackPower;
        public int BombLevel;
        public int AttackSpeed;
    }
}

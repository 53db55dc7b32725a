/*
 * A reward is a kind of item plus how many of it to grant.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Rewards
{
    [Serializable]
    public struct Reward
    {
        public RewardType Type;
        public int Quantity;
    }
}

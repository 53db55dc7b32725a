/*
 * Pairs a reward with an integer weight among other distributions.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Rewards
{
    [Serializable]
    public struct RewardDistribution
    {
        public Reward Items;
        public int Weight;
    }
}

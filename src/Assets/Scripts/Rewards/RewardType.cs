/*
 * Names the four things a reward can grant.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Rewards
{
    public enum RewardType
    {
        Coins,
        Bomb,
        Portal,
        Life
    }
}

/*
 * Names the items a player uses up during play.
 */
using UnityEngine;

namespace Assets.Scripts.Inventory
{
    /// <summary>
    /// Enumerated types for the consumable items.
    /// </summary>
    public enum ConsumableItemTypes
    {
        /// <summary>
        /// Value zero, so an unset field means no item at all.
        /// </summary>
        None,

        Portal,

        Bomb,

        /// <summary>
        /// Extra chance to continue if killed.
        /// </summary>
        ExtraLife
    }
}

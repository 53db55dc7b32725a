/*
 * SystemEvent message carrying one ConsumableItemTypes value, fixed at construction.
 */
using Assets.Scripts.Inventory;

namespace Assets.Utilities.MessageBus
{
    public class UpdateInventoryDisplayMessage : Message
    {
        /// <summary>
        /// The parameterless form sets ItemType to ConsumableItemTypes.None.
        /// </summary>
        public UpdateInventoryDisplayMessage()
            : this(ConsumableItemTypes.None)
        {
        }
        public UpdateInventoryDisplayMessage(ConsumableItemTypes itemType)
            : base(MessageType.SystemEvent)
        {
            ItemType = itemType;
        }

        public ConsumableItemTypes ItemType { get; private set; }
    }
}

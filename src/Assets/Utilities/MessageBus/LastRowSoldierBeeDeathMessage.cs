/*
 * Empty NpcEvent notification carrying no data.
 */
namespace Assets.Utilities.MessageBus
{
    public class LastRowSoldierBeeDeathMessage : Message
    {
        public LastRowSoldierBeeDeathMessage()
            : base(MessageType.NpcEvent)
        {
        }
    }
}

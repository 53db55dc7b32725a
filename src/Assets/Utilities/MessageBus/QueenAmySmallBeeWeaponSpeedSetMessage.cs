/*
 * Data-free message categorized as a PlayerEvent.
 */
namespace Assets.Utilities.MessageBus
{
    public class QueenAmySmallBeeWeaponSpeedSetMessage : Message
    {
		public QueenAmySmallBeeWeaponSpeedSetMessage() : base(MessageType.PlayerEvent)
		{
		}
    }
}

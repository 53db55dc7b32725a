/*
 * PlayerEvent message holding a BeePowerState, either PowerUp or PowerDown, in a public writable
 * field.
 */
namespace Assets.Utilities.MessageBus
{
    public class QueenAmySmallBeePowerMessage : Message
    {
		public QueenAmySmallBeePowerMessage(BeePowerState powerState) : base(MessageType.PlayerEvent)
		{
		  beePowerState = powerState;	
		}
		
		public BeePowerState beePowerState;
		public enum BeePowerState
		{
		  PowerUp,
		  PowerDown
		}
    }
}

/*
 * Message with no payload; its type alone is the signal, tagged MessageType.SystemEvent.
 */
namespace Assets.Utilities.MessageBus
{
    public class TransitionToLightSpeedMessage : Message
    {
        public TransitionToLightSpeedMessage()
            : base(MessageType.SystemEvent)
        { }
    }
}

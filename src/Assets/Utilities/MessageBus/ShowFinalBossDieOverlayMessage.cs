/*
 * Data-free system event; the type alone is the signal.
 */
namespace Assets.Utilities.MessageBus
{
    public class ShowFinalBossDieOverlayMessage : Message
    {
        public ShowFinalBossDieOverlayMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}

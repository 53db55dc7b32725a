/*
 * Empty system-event message without payload.
 */
namespace Assets.Utilities.MessageBus
{
    public class ShowInGameUIMessage : Message
    {
        public ShowInGameUIMessage()
            : base(MessageType.SystemEvent)
        {
            // NOP
        }
    }
}

/*
 * Payload-free system event; receivers key off its type.
 */
namespace Assets.Utilities.MessageBus
{
    public class SplashFadeInCompleteMessage : Message
    {
        public SplashFadeInCompleteMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}

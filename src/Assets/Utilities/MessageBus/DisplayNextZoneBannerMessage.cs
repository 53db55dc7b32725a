/*
 * Data-free system event, unlike ShowZoneBannerMessage, which carries banner text.
 */
namespace Assets.Utilities.MessageBus
{
    public class DisplayNextZoneBannerMessage : Message
    {
        public DisplayNextZoneBannerMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}

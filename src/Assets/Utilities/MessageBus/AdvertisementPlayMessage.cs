/*
 * Carries no payload; receivers react to its type, tagged SystemEvent.
 */
namespace Assets.Utilities.MessageBus
{
    public class AdvertisementPlayMessage : Message
    {
        public AdvertisementPlayMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}

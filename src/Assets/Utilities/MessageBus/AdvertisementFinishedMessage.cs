/*
 * Data-free message whose only content is its SystemEvent category.
 */
namespace Assets.Utilities.MessageBus
{
    public class AdvertisementFinishedMessage : Message
    {
        public AdvertisementFinishedMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}

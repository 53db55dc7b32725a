/*
 * Empty system event; receivers key off its type and SystemEvent category.
 */
namespace Assets.Utilities.MessageBus
{
    public class FinishLightSpeedTransitionOutMessage : Message
    {
        public FinishLightSpeedTransitionOutMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}

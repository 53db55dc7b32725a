/*
 * Data-free system event; its type is the only information it carries.
 */
namespace Assets.Utilities.MessageBus
{
    public class LevelCycleDifficultyIncrementedMessage : Message
    {
        public LevelCycleDifficultyIncrementedMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}

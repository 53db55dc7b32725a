/*
 * Data-free system event; its type alone signals the receiver.
 */
namespace Assets.Utilities.MessageBus
{
    public class CutsceneSkipFadeCompleteMessage : Message
    {
        public CutsceneSkipFadeCompleteMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}

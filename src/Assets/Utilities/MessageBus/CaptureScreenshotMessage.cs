/*
 * Empty system-event message; receivers respond to its type only.
 */
namespace Assets.Utilities.MessageBus
{
    public class CaptureScreenshotMessage : Message
    {
        public CaptureScreenshotMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}

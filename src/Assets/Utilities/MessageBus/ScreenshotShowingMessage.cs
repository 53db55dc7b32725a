/*
 * System event with one flag, Showing, stored privately by the constructor and exposed read-only.
 */
namespace Assets.Utilities.MessageBus
{
    public class ScreenshotShowingMessage : Message
    {
        public ScreenshotShowingMessage(bool showing)
            : base(MessageType.SystemEvent)
        {
            this.showing = showing;
        }

        public bool Showing
        {
            get { return showing; }
        }
		
        private bool showing;
    }
}

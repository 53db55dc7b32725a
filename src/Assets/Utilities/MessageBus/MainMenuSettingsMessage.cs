/*
 * System event with one read-only flag, EnteringSettings, copied from the constructor into a
 * private field.
 */
namespace Assets.Utilities.MessageBus
{
    public class MainMenuSettingsMessage : Message
    {
        public MainMenuSettingsMessage(bool entering)
			: base(MessageType.SystemEvent)
        {
			this.entering = entering;
        }

        public bool EnteringSettings
        {
            get { return entering; }
        }
		
        private bool entering;
    }
}

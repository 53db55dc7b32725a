/*
 * System event carrying one flag, read as ShouldActivate and stored from the constructor's enable
 * argument in a private field.
 */
namespace Assets.Utilities.MessageBus
{
    public class MainMenuButtonActivationMessage : Message
    {
        public MainMenuButtonActivationMessage(bool enable)
			: base(MessageType.SystemEvent)
        {
			enabled = enable;
        }

        public bool ShouldActivate
        {
            get { return enabled; }
        }
		
        private bool enabled;
    }
}

/*
 * Abstract system-event base that stores a single read-only flag, TurnOn, shared by the setting
 * subclasses.
 */
namespace Assets.Utilities.MessageBus
{
    public abstract class SettingMessage : Message
    {
        public SettingMessage(bool turnOn)
			: base(MessageType.SystemEvent)
        {
			this.turnOn = turnOn;
        }

        public bool TurnOn
        {
            get { return turnOn; }
        }
		
        private bool turnOn;
    }
}

/*
 * System event with one read-only Show flag, supplied to the constructor.
 */
namespace Assets.Utilities.MessageBus
{
    public class ShowSettingsUIMessage : Message
    {
        public ShowSettingsUIMessage(bool shouldShow)
            : base(MessageType.SystemEvent)
        {
            Show = shouldShow;
        }

        public bool Show { get; private set; }
    }
}

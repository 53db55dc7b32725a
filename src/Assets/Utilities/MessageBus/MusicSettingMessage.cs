/*
 * Setting message whose only data is the inherited TurnOn flag.
 */
namespace Assets.Utilities.MessageBus
{
    public class MusicSettingMessage : SettingMessage
    {
        public MusicSettingMessage(bool turnOn) : base(turnOn)
        {
        }
    }
}

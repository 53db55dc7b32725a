/*
 * Setting message carrying only the inherited TurnOn flag.
 */
namespace Assets.Utilities.MessageBus
{
    public class SocialMediaSettingMessage : SettingMessage
    {
        public SocialMediaSettingMessage(bool turnOn) : base(turnOn)
        {
        }
    }
}

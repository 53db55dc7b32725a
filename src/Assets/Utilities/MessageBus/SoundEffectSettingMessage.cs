/*
 * Setting subclass with no data beyond the inherited TurnOn flag.
 */
namespace Assets.Utilities.MessageBus
{
    public class SoundEffectSettingMessage : SettingMessage
    {
        public SoundEffectSettingMessage(bool turnOn) : base(turnOn)
        {
        }
    }
}

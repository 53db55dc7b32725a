/*
 * Maps a SettingsType to the matching setting subclass and passes turnOn through unchanged. For
 * example, CONTROL_TYPE with true yields a ControlTypeSettingMessage whose ControlType is TAP.
 */
namespace Assets.Utilities.MessageBus
{
    public class SettingsMessageFactory
    {
        public SettingMessage CreateSettingsMessage(SettingsType affectedSetting, bool turnOn)
        {
            SettingMessage message = null;

            switch (affectedSetting)
            {
                case SettingsType.MUSIC:
                    message = new MusicSettingMessage(turnOn);
                    break;
                case SettingsType.SOUND_EFFECTS:
                    message = new SoundEffectSettingMessage(turnOn);
                    break;
                case SettingsType.CONTROL_TYPE:
                    message = new ControlTypeSettingMessage(turnOn);
                    break;
                case SettingsType.SOCIAL_MEDIA:
                    message = new SocialMediaSettingMessage(turnOn);
                    break;
            }

            // A SettingsType with no case leaves message null, so callers must check the result
            // before using it.
            return message;
        }
    }
}

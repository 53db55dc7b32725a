/*
 * Names the four settings; the enum sits outside this empty namespace.
 */
namespace GarnoLin.Infinity.InGame
{
}

public enum SettingsType
{
    MUSIC,
    SOUND_EFFECTS,
    CONTROL_TYPE,
    SOCIAL_MEDIA
}

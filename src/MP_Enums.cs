/// <summary>
/// Names music player playback states, repeat modes and shuffle modes, each defaulting to its first
/// member.
/// </summary>
public enum MP_MusicPlaybackState
{
    Stopped,
    Playing,
    Paused,
    MPMInterrupted,
    SeekingForward,
    SeekingBackward
}

public enum MP_MusicRepeatMode
{
    Default,
    None,
    One,
    All
}

public enum MP_MusicShuffleMode
{
    Default,
    Off,
    Songs,
    Albums
}

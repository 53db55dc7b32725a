/*
 * The ambient soundscape beside the music: it plays when music is off and sound effects are on,
 * so it starts muted unless SystemState says so.
 */
using GarnoLin.Infinity.Utilities;

public class AmbientSoundHelper : AudioHelper
{
    private static AmbientSoundHelper instance;

    public new static AmbientSoundHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Create<AmbientSoundHelper>();
            }
            return instance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        music.mute = SystemState.Instance.IsMusicEnabled || !SystemState.Instance.IsSfxEnabled;
    }
}

/*
 * Plays the game's background music and user-interface effects on two audio sources of one
 * object that outlives scene loads. Music cross-fades from clip to clip and fades out; each source
 * can be muted, and both start muted or not as SystemState's sound settings say.
 */
using System.Collections;
using GarnoLin.Infinity.Utilities;
using UnityEngine;

public class AudioHelper : MonoBehaviour
{
    private static AudioHelper instance;

    protected AudioSource music;
    protected AudioSource sfx;
    private Coroutine musicFade;

    /// <summary>
    /// Created on first use if no instance is set, on a new object that survives scene loads.
    /// </summary>
    public static AudioHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Create<AudioHelper>();
            }
            return instance;
        }
    }

    /// <summary>
    /// AddComponent runs the new component's Awake at once, so both audio sources exist by the time
    /// Create returns.
    /// </summary>
    protected static T Create<T>() where T : AudioHelper
    {
        var go = new GameObject(typeof(T).Name);
        DontDestroyOnLoad(go);
        return go.AddComponent<T>();
    }

    protected virtual void Awake()
    {
        music = gameObject.AddComponent<AudioSource>();
        music.loop = true;
        // Mute states are read from SystemState once here; after that they change only through the
        // Mute and UnMute methods.
        music.mute = !SystemState.Instance.IsMusicEnabled;
        sfx = gameObject.AddComponent<AudioSource>();
        sfx.mute = !SystemState.Instance.IsSfxEnabled;
    }

    public void CrossFadeBgMusic(AudioClip clip, float time)
    {
        // A null clip, or the clip already playing, leaves the music as it is rather than
        // restarting it.
        if (clip == null || (music.clip == clip && music.isPlaying))
        {
            return;
        }
        ReplaceFade(CrossFade(clip, time));
    }

    public void FadeOutBackgroundMusic(float time = 1f)
    {
        ReplaceFade(Fade(music, music.volume, 0f, time, true));
    }

    /// <summary>
    /// FadeIn and FadeOut run outside musicFade, so ReplaceFade does not stop them.
    /// </summary>
    public void FadeIn(AudioSource source, float time)
    {
        source.Play();
        StartCoroutine(Fade(source, 0f, 1f, time, false));
    }

    public void FadeOut(AudioSource source, float time)
    {
        StartCoroutine(Fade(source, source.volume, 0f, time, true));
    }

    public void PlayUiSfx(AudioClip clip)
    {
        if (clip != null && !sfx.mute)
        {
            sfx.PlayOneShot(clip);
        }
    }

    public void MuteMusic() { music.mute = true; }
    public void UnMuteMusic() { music.mute = false; }
    public bool IsMusicMuted() { return music.mute; }
    public void MuteSfx() { sfx.mute = true; }
    public void UnMuteSfx() { sfx.mute = false; }
    public bool IsSfxMuted() { return sfx.mute; }

    private void ReplaceFade(IEnumerator fade)
    {
        // Only one music fade is tracked; stopping the previous one keeps two coroutines from
        // setting the volume against each other.
        if (musicFade != null)
        {
            StopCoroutine(musicFade);
        }
        musicFade = StartCoroutine(fade);
    }

    private IEnumerator CrossFade(AudioClip clip, float time)
    {
        // Each half takes time/2: a 2 s cross-fade fades out for 1 s and in for 1 s, and from
        // silence only the fade-in runs.
        if (music.isPlaying)
        {
            yield return StartCoroutine(Fade(music, music.volume, 0f, time / 2f, true));
        }
        music.clip = clip;
        music.Play();
        yield return StartCoroutine(Fade(music, 0f, 1f, time / 2f, false));
    }

    private static IEnumerator Fade(AudioSource source, float from, float to, float time, bool stopAtEnd)
    {
        // Unscaled time keeps fades running while the game is paused; a time of 0 skips the loop
        // and sets the end volume at once.
        for (float t = 0f; t < time; t += Time.unscaledDeltaTime)
        {
            source.volume = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        source.volume = to;
        if (stopAtEnd)
        {
            source.Stop();
        }
    }
}

// Stand-in for 2D Toolkit's sprite animation: a clip plays its frames at its fps and then fires
// AnimationCompleted (looping clips go on until stopped).
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame { public int spriteId; }

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }
    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame() };
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Once;
    public bool Empty { get { return frames == null || frames.Length == 0; } }
}

public class tk2dSpriteAnimation : UnityEngine.Object
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
    public tk2dSpriteAnimationClip GetClipById(int id) { return id >= 0 && id < clips.Length ? clips[id] : null; }
    public tk2dSpriteAnimationClip GetClipByName(string name) { return clips.FirstOrDefault(c => c.name == name); }
    public int GetClipIdByName(string name) { return Array.FindIndex(clips, c => c.name == name); }
}

[RequireComponent(typeof(tk2dSprite))]
public class tk2dSpriteAnimator : MonoBehaviour, IStandInState
{
    public tk2dSpriteAnimation Library;
    public int DefaultClipId;
    public bool playAutomatically;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    private tk2dSpriteAnimationClip current;
    private float clipTime;
    private bool playing;
    private int lastFrame = -1;

    public tk2dSpriteAnimationClip DefaultClip { get { return Library == null ? null : Library.GetClipById(DefaultClipId); } }
    public tk2dSpriteAnimationClip CurrentClip { get { return current; } }
    public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }
    public bool Playing { get { return playing; } }
    public bool Paused { get; set; }
    public float ClipFps { get { return current == null ? 0f : current.fps; } }
    /// <summary>
    /// The frame is clipTime × fps clamped to the last frame, so once past the clip's length every
    /// wrap mode holds its last frame; in 2D Toolkit a Loop clip wraps back to its first frame.
    /// </summary>
    public int CurrentFrame { get { return current == null || current.Empty ? 0 : Mathf.Min((int)(clipTime * current.fps), current.frames.Length - 1) % current.frames.Length; } }

    public tk2dSpriteAnimationClip GetClipById(int id) { return Library == null ? null : Library.GetClipById(id); }
    public tk2dSpriteAnimationClip GetClipByName(string name) { return Library == null ? null : Library.GetClipByName(name); }
    public bool IsPlaying(string name) { return playing && current != null && current.name == name; }
    public bool IsPlaying(tk2dSpriteAnimationClip clip) { return playing && current == clip && clip != null; }

    public void Play() { Play(current ?? DefaultClip); }
    public void Play(string name) { Play(GetClipByName(name)); }
    public void Play(int id) { Play(GetClipById(id)); }
    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null) return;
        if (current == clip && playing) return;
        current = clip; clipTime = 0f; playing = true; lastFrame = -1; Paused = false;
    }
    public void PlayFromFrame(int frame) { Play(); clipTime = current == null ? 0 : frame / current.fps; }
    public void Stop() { playing = false; }
    public void Pause() { Paused = true; }
    public void Resume() { Paused = false; }
    public void SetFrame(int frame)
    {
        if (current == null) return;
        clipTime = frame / Mathf.Max(current.fps, 0.0001f);
    }

    private void Start() { if (playAutomatically && current == null) Play(DefaultClip); }

    private void LateUpdate()
    {
        float dt = Time.deltaTime;
        if (!playing || Paused || current == null || !isActiveAndEnabled) return;
        clipTime += dt;
        var s = Sprite;
        if (s != null && !current.Empty) s.spriteId = current.frames[CurrentFrame].spriteId;
        // Only Once and Single stop and fire AnimationCompleted; PingPong, RandomFrame and the
        // other loop modes keep playing, without the back-and-forth or random frames they give in
        // 2D Toolkit.
        bool once = current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once || current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single;
        float length = current.Empty ? 0f : current.frames.Length / Mathf.Max(current.fps, 0.0001f);
        if (once && clipTime >= length)
        {
            playing = false;
            AnimationCompleted?.Invoke(this, current);
        }
    }
}

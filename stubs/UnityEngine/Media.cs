// Stand-in for Unity's timed media and rendering, without output: audio, animation and particles
// play for their clip's length and then stop; renderers, sprites, textures and cameras are blank
// placeholders; WWW makes a real HTTP request.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip() { }
        /// <summary>A blank clip of a given length, as the host's scenes make them.</summary>
        public static AudioClip Blank(string name, float length = 1f) { return new AudioClip { name = name, length = length }; }
    }

    public class AudioSource : Behaviour, IStandInState, IActivation
    {
        private static readonly List<AudioSource> playing = new List<AudioSource>();
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        private float startedAt = -1f;
        private float oneShotUntil = -1f;

        public bool isPlaying { get { return startedAt >= 0f || oneShotUntil > Time.unscaledTime; } }
        /// <summary>
        /// Setting time is ignored here, unlike Unity, which moves playback to that position.
        /// </summary>
        public float time { get { return startedAt < 0 ? 0 : Time.unscaledTime - startedAt; } set { } }

        public void Play()
        {
            if (clip == null) return;
            startedAt = Time.unscaledTime;
            if (!playing.Contains(this)) playing.Add(this);
        }
        /// <summary>
        /// The delay argument is ignored and playback starts at once in this stub, unlike Unity,
        /// which waits that many samples first.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c == null) return;
            oneShotUntil = Mathf.Max(oneShotUntil, Time.unscaledTime + c.length);
            if (!playing.Contains(this)) playing.Add(this);
        }
        public void Stop() { startedAt = -1f; oneShotUntil = -1f; playing.Remove(this); }
        /// <summary>
        /// Pausing here stops and forgets the position, so a later Play starts over, unlike Unity,
        /// where a paused source keeps its place.
        /// </summary>
        public void Pause() { Stop(); }
        /// <summary>Enabling plays the clip when playOnAwake is set; disabling stops the sound.</summary>
        void IActivation.OnActivation(bool active) { if (!active) Stop(); else if (playOnAwake) Play(); }

        internal static void Tick()
        {
            foreach (var s in playing.ToArray())
            {
                if (s.destroyed) { playing.Remove(s); continue; }
                if (s.startedAt >= 0 && !s.loop && s.clip != null && Time.unscaledTime - s.startedAt >= s.clip.length) s.startedAt = -1f;
                if (!s.isPlaying) playing.Remove(s);
            }
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public bool legacy = true;
        public AnimationEvent[] events = new AnimationEvent[0];
        public void AddEvent(AnimationEvent e) { events = events.Concat(new[] { e }).ToArray(); }
    }

    /// <summary>A call to a method of the animated object at a time of its clip.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName = "";
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float weight = 1f;
        public float speed = 1f;
        public bool enabled;
        public float length { get { return clip != null ? clip.length : 0f; } }
    }

    public class Animation : Behaviour, IEnumerable, IStandInState, IActivation
    {
        private static readonly List<Animation> animating = new List<Animation>();
        private float firedUpTo;
        public AnimationClip clip;
        public AnimationClip[] clips = new AnimationClip[0];
        public bool playAutomatically = true;
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private AnimationState current;
        /// <summary>Game time up to which the playing state's time has been advanced; time set on the state from outside is kept.</summary>
        private float seenAt;

        private IEnumerable<AnimationClip> All { get { return (clip != null ? new[] { clip } : new AnimationClip[0]).Concat(clips.Where(c => c != null)).Distinct(); } }

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s))
                {
                    var c = All.FirstOrDefault(x => x.name == name);
                    if (c == null) return null;
                    states[name] = s = new AnimationState { name = name, clip = c };
                }
                return s;
            }
        }
        public IEnumerator GetEnumerator() { return All.Select(c => this[c.name]).ToList().GetEnumerator(); }
        public void AddClip(AnimationClip c, string name) { c.name = name; clips = clips.Concat(new[] { c }).ToArray(); }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string name)
        {
            var s = this[name];
            if (s == null) return false;
            current = s; s.enabled = true; s.time = 0f; seenAt = Time.time;
            firedUpTo = -1f;
            if (!animating.Contains(this)) animating.Add(this);
            return true;
        }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string name, PlayMode mode) { return Play(name); }
        /// <summary>
        /// No blending happens here: the named state plays at once from time zero, unlike Unity,
        /// which fades into it.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void Stop() { if (current != null) current.enabled = false; current = null; }
        public void Stop(string name) { if (current != null && current.name == name) Stop(); }
        public void Rewind() { seenAt = Time.time; if (current != null) current.time = 0f; }
        /// <summary>
        /// The name is ignored and whichever state is playing is rewound, unlike Unity, which
        /// rewinds only the named state.
        /// </summary>
        public void Rewind(string name) { Rewind(); }
        public void Sample() { }
        public bool isPlaying { get { Refresh(); return current != null; } }
        public bool IsPlaying(string name) { Refresh(); return current != null && current.name == name; }
        void IActivation.OnActivation(bool active) { if (active && playAutomatically) Play(); }

        /// <summary>Each frame, the events of the playing clips whose time has come are sent to their objects.</summary>
        internal static void Tick()
        {
            foreach (var a in animating.ToArray())
            {
                var s = a.current;
                if (a.destroyed || s == null || !a.gameObject.activeInHierarchy) { animating.Remove(a); continue; }
                a.Advance();
                float t = Mathf.Min(s.time, s.length);
                foreach (var e in s.clip.events.Where(e => e.time > a.firedUpTo && e.time <= t).ToArray())
                    a.gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
                a.firedUpTo = t;
                if (!a.isPlaying) animating.Remove(a);
            }
        }

        private void Advance()
        {
            current.time += (Time.time - seenAt) * current.speed;
            seenAt = Time.time;
        }

        private void Refresh()
        {
            if (current == null) return;
            Advance();
            if (current.time >= current.length) Stop();
        }
    }
    public enum PlayMode { StopSameLayer, StopAll }

    public class ParticleSystem : Component, IStandInState, IActivation
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        private float startedAt = -1f;
        private float simulated;
        public float time { get { return startedAt < 0 ? simulated : Mathf.Min(Time.time - startedAt + simulated, duration); } set { simulated = value; } }
        public bool isPlaying { get { return startedAt >= 0 && (loop || Time.time - startedAt + simulated < duration); } }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { startedAt = Time.time; simulated = 0; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { startedAt = -1f; }
        public void Pause() { Stop(); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { simulated = 0; }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return isPlaying; }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren, bool restart) { if (restart) simulated = 0; simulated += t; startedAt = -1f; }
        /// <summary>
        /// Emit makes nothing here, unlike Unity, which emits that many particles at once.
        /// </summary>
        public void Emit(int count) { }
        /// <summary>Enabling plays the system when playOnAwake is set; disabling stops it.</summary>
        void IActivation.OnActivation(bool active) { if (!active) Stop(); else if (playOnAwake) Play(); }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        /// <summary>
        /// The property name is ignored in this stub, so every name sets and reads the one color,
        /// unlike Unity, which keeps each shader property apart.
        /// </summary>
        public void SetColor(string property, Color c) { color = c; }
        public Color GetColor(string property) { return color; }
    }

    public class Renderer : Component, IStandInState
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material = new Material();
        /// <summary>
        /// Both properties share one Material here, unlike Unity, whose material getter gives this
        /// renderer its own copy.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        /// <summary>
        /// Visibility here is only enabled and active, and bounds are a box at the transform sized
        /// by its scale, unlike Unity, which asks whether a camera sees the object and measures its
        /// mesh or sprite.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class Texture : Object { public int width, height; }
    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }
    public enum TextureFormat { Alpha8, ARGB32, RGB24, RGBA32 }
    public class Texture2D : Texture
    {
        private byte[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; pixels = new byte[width * height * 3]; }
        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
        public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        public void SetPixel(int x, int y, Color c) { }
        /// <summary>
        /// This returns the raw zero-filled buffer, not PNG data, unlike Unity; LoadImage here
        /// decodes nothing and returns true for any non-empty bytes, where Unity returns false for
        /// data it cannot read.
        /// </summary>
        public byte[] EncodeToPNG() { return pixels; }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Camera : Behaviour, IStandInState
    {
        /// <summary>
        /// The first active camera found is returned, unlike Unity, which returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public RenderTexture targetTexture;
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public Color backgroundColor = Color.black;
        public void Render() { }
        /// <summary>
        /// Conversion here is always orthographic about the camera position, ignoring rotation and
        /// the orthographic flag, unlike Unity, which uses the camera's full projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return transform.position + new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            var d = p - transform.position;
            return new Vector3((d.x / w + 1) / 2 * Screen.width, (d.y / h + 1) / 2 * Screen.height, d.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
    }

    public class Font : Object { }

    /// <summary>A real HTTP GET; offline it fails as a phone without network would. The request goes
    /// to Server (the setting GAME_WEB, by default this machine) in place of the host the URL names.
    /// While it is pending, each look at isDone lets up to a frame of real time pass, so game time
    /// cannot outrun the network.</summary>
    public class WWW : System.IDisposable
    {
        public static string Server = System.Environment.GetEnvironmentVariable("GAME_WEB") ?? "http://localhost:8080/";
        private static readonly HttpClient client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(10) };
        private readonly Task<byte[]> request;
        public string url { get; private set; }
        public WWW(string url)
        {
            this.url = url;
            var named = new System.Uri(url.Contains("://") ? url : "http://" + url);
            request = client.GetByteArrayAsync(new System.Uri(new System.Uri(Server), named.PathAndQuery));
        }
        /// <summary>A request is answered (or fails) within the frame that first asks, so that runs repeat.</summary>
        public bool isDone { get { ((System.IAsyncResult)request).AsyncWaitHandle.WaitOne(); return true; } }
        public string error { get { return request.IsCompleted && !request.IsCompletedSuccessfully ? (request.Exception?.InnerException?.Message ?? "request failed") : null; } }
        public byte[] bytes { get { return request.IsCompletedSuccessfully ? request.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour, IStandInState { public Color color = Color.white; }
    public class Image : Graphic { public Sprite sprite; }
    public class Text : Graphic { public string text = ""; public Font font; }
}

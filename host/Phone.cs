// Runs the game's scenes on the engine stand-in: builds the scene the game asks for, steps frames
// and carries out the typed commands (wait, tap, key, steer, show, quit).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Utilities.MessageBus;
using UnityEngine;

public class Phone
{
    public Phone(string dataPath)
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        Application.Quitting = false;
        UnityEngine.Random.InitState(1);
        Steer(0f);
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        foreach (Message.MessageType type in Enum.GetValues(typeof(Message.MessageType)))
            MessageBus.Instance.AddReceiver(type, m => Console.WriteLine("[message] " + m.GetType().Name));
    }

    public bool Quit { get { return Application.Quitting; } }
    public string Scene { get { return Engine.LoadedLevel; } }

    public void Start(string scene) { Load(scene); Frame(); }

    public void Load(string scene)
    {
        Engine.UnloadScene();
        Engine.BeginBuild(scene);
        try { Scenes.Build(scene); }
        finally { Engine.EndBuild(); }
        Console.WriteLine("[scene] " + scene + " loaded");
    }

    /// <summary>One frame, then the scene the game asked for, if any.</summary>
    public void Frame()
    {
        Engine.Step();
        if (Engine.PendingLevel != null) Load(Engine.PendingLevel);
    }

    public void Wait(float seconds)
    {
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.FrameTime));
        for (int i = 0; i < frames && !Quit; i++) Frame();
    }

    /// <summary>Presses a button of the scene: the method the scene wires to it, OnClick by default.
    /// A wiring "Target/Method" sends the method to the object Target, as a button's message target does.
    /// A copy of a prefab answers to its prefab's name; a button whose collider is off answers no touch.</summary>
    public bool Tap(string name)
    {
        var button = Find(name);
        if (button == null) { Console.WriteLine("no button " + name); return false; }
        var touch = button.GetComponent<Collider>();
        if (touch != null && !touch.enabled) { Console.WriteLine(name + " does not answer a touch now"); return false; }
        string method;
        if (!Scenes.Wiring.TryGetValue(name, out method)) method = "OnClick";
        int slash = method.IndexOf('/');
        if (slash >= 0)
        {
            button = Find(method.Substring(0, slash));
            method = method.Substring(slash + 1);
            if (button == null) { Console.WriteLine("no target for " + name); return false; }
        }
        button.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        Frame();
        return true;
    }

    private static GameObject Find(string name)
    {
        var objects = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();
        return objects.FirstOrDefault(g => g.name == name) ?? objects.FirstOrDefault(g => g.name == name + "(Clone)");
    }

    public void Key(string name)
    {
        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
        Frame();
    }

    /// <summary>Tilts the phone by x and, for tap controls, holds the screen on the side x points to (0 lets go).</summary>
    public void Steer(float x)
    {
        x = Mathf.Clamp(x, -1f, 1f);
        Input.acceleration = new Vector3(x, 0f, 0f);
        Input.HoldMouseButton(0, x != 0f);
        Input.mousePosition = new Vector3(Screen.width * (0.5f + x / 2f), Screen.height / 2f, 0f);
    }

    /// <summary>The screen in words: the active objects of the scene, with their texts.</summary>
    public string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("== " + Scene + " ==");
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            Describe(root, 0, sb);
        return sb.ToString();
    }

    private static void Describe(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        var text = t.GetComponent<tk2dTextMesh>()?.text ?? t.GetComponent<UnityEngine.UI.Text>()?.text;
        sb.Append(' ', depth * 2).Append(t.gameObject.name);
        if (!string.IsNullOrEmpty(text)) sb.Append(": \"").Append(text).Append('"');
        var sprite = t.GetComponent<SpriteRenderer>()?.sprite ?? t.GetComponent<UnityEngine.UI.Image>()?.sprite;
        if (sprite != null) sb.Append(" [sprite ").Append(sprite.name).Append(']');
        var font = t.GetComponent<tk2dTextMesh>()?.font;
        if (font != null) sb.Append(" [font ").Append(font.name).Append(']');
        var toggle = t.GetComponent<tk2dUIToggleButton>();
        if (toggle != null && toggle.IsOn) sb.Append(" [on]");
        foreach (var audio in t.GetComponents<AudioSource>().Where(a => a.isPlaying && a.clip != null))
            sb.Append(" [plays ").Append(audio.clip.name).Append(audio.mute ? "] [muted]" : "]");
        sb.AppendLine();
        foreach (Transform c in t) Describe(c, depth + 1, sb);
    }

    public void Execute(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "": break;
            case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "tap": Tap(arg); break;
            case "key": Key(arg); break;
            case "steer": Steer(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "show": Console.Write(Show()); break;
            case "quit": Application.Quitting = true; break;
            default: Console.WriteLine("commands: wait S, tap NAME, key NAME, steer X, show, quit"); break;
        }
    }
}

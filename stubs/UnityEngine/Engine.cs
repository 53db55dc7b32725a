// Stand-in for the Unity player's frame loop: the scene's objects, the lifecycle messages
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// Invoke, deferred Destroy and scene loading. The host program drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator routine;
        internal string methodName;
        internal object waitingOn;
        internal bool stopped, done;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public static class Engine
    {
        internal sealed class Invocation { public string method; public float at; public float repeat; }
        private sealed class Pending { public Object target; public float at; }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Pending> destroyQueue = new List<Pending>();
        private static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>While a scene is being built, Awake and OnEnable wait for EndBuild, as serialized fields are set first in Unity.</summary>
        public static bool Building { get; private set; }
        /// <summary>The scene the game asked for with Application.LoadLevel, handed to the host at the end of the frame.</summary>
        public static string PendingLevel { get; internal set; }
        public static string LoadedLevel { get; internal set; } = "";
        public static readonly List<string> Errors = new List<string>();
        public const float FrameTime = 0.02f;

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToArray(); }

        public static void BeginBuild(string level)
        {
            Building = true;
            LoadedLevel = level;
            PendingLevel = null;
        }

        public static void EndBuild()
        {
            Building = false;
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.destroyed).ToArray())
                if (go.activeSelf) Activate(go);
        }

        /// <summary>Destroys every object not kept with DontDestroyOnLoad, as a scene load does.</summary>
        public static void UnloadScene()
        {
            // Inactive roots (the host's prefab templates) go last: prefabs are assets that outlive the
            // scene, so an OnDestroy may still read them.
            foreach (var go in objects.Where(o => !o.destroyed && o.transform.parent == null && !o.keepOnLoad).OrderBy(o => o.activeSelf ? 0 : 1).ToArray())
                DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
        }

        /// <summary>Forgets every object, kept ones too: a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => !o.destroyed && o.transform.parent == null).OrderBy(o => o.activeSelf ? 0 : 1).ToArray()) DestroyNow(go);
            objects.Clear(); destroyQueue.Clear(); running.Clear(); Errors.Clear();
            PendingLevel = null; LoadedLevel = ""; AsyncOperation.pending.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
        }

        internal static void Activate(GameObject go)
        {
            if (Building) return;
            foreach (var t in ActiveTree(go.transform).ToArray())
                foreach (var c in t.gameObject.components.ToArray())
                    if (t.gameObject.activeInHierarchy && !c.destroyed) AwakeComponent(c);
        }

        private static IEnumerable<Transform> ActiveTree(Transform t)
        {
            if (!t.gameObject.activeSelf) yield break;
            yield return t;
            foreach (var c in t.children.ToArray())
                foreach (var d in ActiveTree(c)) yield return d;
        }

        internal static void AwakeComponent(Component c)
        {
            var b = c as Behaviour;
            if (b == null) { (c as IActivation)?.OnActivation(true); return; }
            if (!b.awakened)
            {
                b.awakened = true;
                if (b is MonoBehaviour) Messages.Invoke(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) EnableComponent(b);
        }

        internal static void EnableComponent(Behaviour b)
        {
            if (b.onEnableCalled) return;
            b.onEnableCalled = true;
            (b as IActivation)?.OnActivation(true);
            if (b is MonoBehaviour) Messages.Invoke(b, "OnEnable");
        }

        internal static void DisableComponent(Behaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            (b as IActivation)?.OnActivation(false);
            if (b is MonoBehaviour) Messages.Invoke(b, "OnDisable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var t in Tree(go.transform).ToArray())
                foreach (var c in t.gameObject.components.ToArray())
                {
                    if (c is MonoBehaviour mb) { foreach (var co in mb.coroutines) co.stopped = true; }
                    if (c is Behaviour b) DisableComponent(b);
                    else (c as IActivation)?.OnActivation(false);
                }
        }

        private static IEnumerable<Transform> Tree(Transform t)
        {
            yield return t;
            foreach (var c in t.children.ToArray())
                foreach (var d in Tree(c)) yield return d;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new Pending { target = obj, at = Time.time + delay });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                // Components go in the reverse of their order of adding: one that requires another goes first.
                foreach (var t in Tree(go.transform).Reverse().ToArray())
                    foreach (var c in t.gameObject.components.AsEnumerable().Reverse().ToArray()) DestroyComponent(c);
                foreach (var t in Tree(go.transform).ToArray()) t.gameObject.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && c.gameObject.activeInHierarchy) DisableComponent(b);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                foreach (var co in mb.coroutines) co.stopped = true;
                if (mb.awakened) Messages.Invoke(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            running.Add(co);
            // The first step runs before the coroutine is listed on its owner, so a StopAllCoroutines
            // that it calls itself (a death that first stops the other routines) leaves it going.
            Advance(co);
            if (!co.done && !co.stopped) owner.coroutines.Add(co);
            return co;
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits on.</summary>
        private static void Advance(Coroutine co)
        {
            while (!co.stopped && !co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; co.stack.Clear(); }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.waitingOn = Time.time + w.seconds;
                else co.waitingOn = y;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        /// <summary>Resumes the coroutines whose wait of the given phase is over.</summary>
        private static void Resume(Func<object, bool> ready)
        {
            foreach (var co in running.ToArray())
            {
                if (co.stopped || co.done || co.owner.destroyed) { running.Remove(co); co.owner.coroutines.Remove(co); continue; }
                if (!ready(co.waitingOn)) continue;
                co.waitingOn = null;
                Advance(co);
                if (co.done || co.stopped) running.Remove(co);
            }
        }

        private static bool FrameReady(object w)
        {
            switch (w)
            {
                case null: return true;
                case float at: return Time.time >= at;
                case Coroutine c: return c.done || c.stopped;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                case WaitForEndOfFrame _: return false;
                case WaitForFixedUpdate _: return false;
                default: return true;
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            mb.invocations.Add(new Invocation { method = method, at = Time.time + delay, repeat = repeat });
        }

        private static IEnumerable<Behaviour> Live()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is Behaviour b && !b.destroyed && b.enabled && b.awakened) yield return b;
            }
        }

        private static void CallStarts()
        {
            foreach (var b in Live().ToArray())
            {
                if (b.started || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                if (b is MonoBehaviour) Messages.Invoke(b, "Start");
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var b in Live().ToArray())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b is MonoBehaviour)
                    Messages.Invoke(b, message);
        }

        /// <summary>Runs one frame: fixed step with physics, Update, coroutines, Invoke, LateUpdate, end of frame, destroys.</summary>
        public static void Step()
        {
            Time.BeginFrame(FrameTime);
            CallStarts();
            // FixedUpdate runs exactly once per frame here whenever timeScale is above zero, and
            // never at zero. Unity runs it zero or more times per frame, as many as the elapsed
            // time holds fixed steps. Coroutines waiting on WaitForFixedUpdate are resumed only in
            // this block, so they too advance once per frame.
            if (Time.timeScale > 0f)
            {
                Time.inFixed = true;
                Broadcast("FixedUpdate");
                Physics2D.Step();
                Resume(w => w is WaitForFixedUpdate);
                Time.inFixed = false;
            }
            CallStarts();
            Broadcast("Update");
            Resume(FrameReady);
            RunInvokes();
            Broadcast("LateUpdate");
            // End-of-frame coroutines resume here before the deferred Destroy calls below, so an
            // object destroyed during this frame is still present to them. In Unity, destruction
            // happens before rendering, and WaitForEndOfFrame resumes after it.
            Resume(w => w is WaitForEndOfFrame);
            AudioSource.Tick();
            Animation.Tick();
            AsyncOperation.TickAll();
            foreach (var p in destroyQueue.Where(p => p.at <= Time.time).ToArray())
            {
                destroyQueue.Remove(p);
                DestroyNow(p.target);
            }
            objects.RemoveAll(o => o.destroyed);
        }

        private static void RunInvokes()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    foreach (var inv in mb.invocations.ToArray())
                    {
                        if (inv.at > Time.time || mb.destroyed) continue;
                        if (inv.repeat > 0) inv.at += inv.repeat; else mb.invocations.Remove(inv);
                        Messages.Invoke(mb, inv.method);
                    }
                }
            }
        }
    }

    /// <summary>Components of the stand-in that follow their object's activation (colliders, audio).</summary>
    internal interface IActivation { void OnActivation(bool active); }
}

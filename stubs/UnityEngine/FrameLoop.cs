// Stand-in of the Unity engine: the one-thread frame loop, and the world of live objects with their lifecycle messages.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal static class FrameLoop
    {
        internal static bool QuitRequested;
        internal static int FrameCount;
        internal static readonly List<Exception> Errors = new List<Exception>();
        static LoopContext context = new LoopContext();

        // One frame: starts, FixedUpdate, Update, posted completions, coroutines, LateUpdate, end-of-frame waits, destroys.
        internal static void Step()
        {
            // The loop thread keeps the loop's context, so completions started outside a frame come back to the loop too.
            SynchronizationContext.SetSynchronizationContext(context);
            {
                FrameCount++;
                Time.Advance();
                World.RunStarts();
                // FixedUpdate runs once per frame here whenever timeScale is above zero. Unity
                // runs it zero or more times per frame to keep pace with its fixed timestep. With
                // timeScale at 0, neither calls it.
                if (Time.timeScale > 0) World.Broadcast("FixedUpdate");
                World.Broadcast("Update");
                context.RunPosted();
                Scheduler.Resume(false);
                World.Broadcast("LateUpdate");
                Scheduler.Resume(true);
                World.EndOfFrame();
                Input.EndFrame();
            }
        }

        // Destroys the whole world for a fresh start.
        internal static void Reset()
        {
            foreach (var root in World.roots.ToArray()) World.DestroyNow(root);
            World.Clear();
            Scheduler.Clear();
            // Completions still in flight from the old world post to the old context, which no frame runs.
            context = new LoopContext();
            SynchronizationContext.SetSynchronizationContext(context);
            FrameCount = 0;
            QuitRequested = false;
            Errors.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Resources.Reset();
            DeviceState.Reset();
        }

        // The application going to the background (paused) or coming back.
        internal static void Pause(bool paused)
        {
            World.Broadcast("OnApplicationPause", paused);
            World.Broadcast("OnApplicationFocus", !paused);
        }

        sealed class LoopContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            /// <summary>
            /// Send runs the callback at once on whatever thread calls it. Unity's context, called
            /// from another thread, queues the callback for the main thread and waits for it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;

            internal void RunPosted()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
                {
                    try { item.Item1(item.Item2); }
                    catch (Exception e) { World.Report(e); }
                }
            }

        }
    }

    internal static class World
    {
        internal static GameObject constructing;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Objects(bool includeInactive) =>
            roots.ToArray().SelectMany(r => r.Descendants(includeInactive));

        internal static IEnumerable<Component> Components(bool includeInactive) =>
            Objects(includeInactive).SelectMany(g => g.components.ToArray());

        internal static void Clear()
        {
            roots.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            FrameLoop.Errors.Add(e);
            Debug.LogException(e);
        }

        static MethodInfo Message(Type type, string name, Type arg)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var k = type; m == null && k != null && k != typeof(Object); k = k.BaseType)
                foreach (var candidate in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name != name) continue;
                    var ps = candidate.GetParameters();
                    if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == arg) { m = candidate; break; }
                }
            return messages[(type, name)] = m;
        }

        // Calls a message method by name (any access, inherited or virtual); an exception is logged, as the engine does.
        internal static void Send(object target, string name, object arg = null)
        {
            var m = Message(target.GetType(), name, arg?.GetType());
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, arg == null ? null : new[] { arg });
                // Any message whose method returns an IEnumerator is started as a coroutine,
                // Update and LateUpdate included. Unity does this for Start but not for Update,
                // FixedUpdate or LateUpdate.
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Report(e); }
        }

        internal static void Broadcast(string name, object arg = null)
        {
            foreach (var b in behaviours.ToArray())
                if (b.enabledNow && (b.started || arg != null) && !b.destroyed) Send(b, name, arg);
        }

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var b in behaviours.ToArray())
                    if (!b.started && b.enabledNow && !b.destroyed) { b.started = any = true; Send(b, "Start"); }
                if (!any) break;
            }
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.enabledNow && !b.destroyed && b.go.Live) { b.enabledNow = true; Send(b, "OnEnable"); }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enabledNow) return;
            b.enabledNow = false;
            Send(b, "OnDisable");
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfField == value) return;
            bool wasLive = go.Live;
            go.activeSelfField = value;
            LiveChanged(go, wasLive);
        }

        internal static void LiveChanged(GameObject go, bool wasLive)
        {
            bool live = go.Live;
            if (live && !wasLive) Activate(go);
            else if (wasLive && !live) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.Live) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && !b.destroyed && go.Live) Wake(b);
            foreach (var child in go.transform.Children())
                if (child.go.activeSelfField && go.Live) Activate(child.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b)
                {
                    Disable(b);
                    if (b is MonoBehaviour mb) Scheduler.StopAll(mb);
                }
            foreach (var child in go.transform.Children()) Deactivate(child.go);
        }

        internal static void DestroyLater(Object obj, float due) => pendingDestroy.Add((obj, due));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.Live) Deactivate(go);
                    SendDestroy(go);
                    var t = go.transform;
                    if (t.parentField != null) t.parentField.children.Remove(t);
                    else roots.Remove(go);
                    t.parentField = null;
                    MarkDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c is Behaviour b)
                    {
                        Disable(b);
                        if (b.awoken) Send(b, "OnDestroy");
                        if (b is MonoBehaviour mb) Scheduler.StopAll(mb);
                    }
                    c.go?.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void SendDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
            foreach (var child in go.transform.Children()) SendDestroy(child.go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
            }
            foreach (var child in go.transform.children) MarkDestroyed(child.go);
        }

        internal static void EndOfFrame()
        {
            for (int pass = 0; pass < 10 && pendingDestroy.Count > 0; pass++)
            {
                var due = pendingDestroy.Where(p => p.due <= Time.time).ToList();
                if (due.Count == 0) break;
                pendingDestroy.RemoveAll(p => p.due <= Time.time);
                foreach (var p in due) DestroyNow(p.obj);
            }
            Application.FinishLevelLoad();
            behaviours.RemoveAll(b => b.destroyed);
        }
    }
}

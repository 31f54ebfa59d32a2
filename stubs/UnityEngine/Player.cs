// Stand-in of the Unity player's frame pump, input devices and screen: the one non-Unity API, used by the host and the tests (never by game code).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        private const int FramesPerSecond = 60;
        private static string lastScreen;
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static double nextFrame;

        /// <summary>A fresh world: every object destroyed, time, input and devices back to the start, frames as fast as they are stepped.</summary>
        public static void Start()
        {
            FrameLoop.Reset();
            lastScreen = null;
            RealTime = false;
        }

        /// <summary>Every frame waits for its time on the wall clock, 1/60 s after the last (the host); otherwise frames run as fast as they are stepped.</summary>
        public static bool RealTime { get; set; }

        public static void Step(int frames = 1)
        {
            for (var i = 0; i < frames; i++)
                Frame();
        }

        /// <summary>Runs <paramref name="seconds"/> of game time, 60 frames a second (in real time when <see cref="RealTime"/>).</summary>
        public static void Run(float seconds) => Step(Frames(seconds));

        /// <summary>
        /// Steps until the condition holds; false when <paramref name="maxSeconds"/> of game time pass first.
        /// Each frame waits a millisecond, so replies from the real network (loopback HTTP) arrive in a game-time budget.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            for (var left = Frames(maxSeconds); !condition(); left--)
            {
                if (left <= 0)
                    return false;
                Frame();
                Thread.Sleep(1);
            }
            return true;
        }

        public static bool QuitRequested => FrameLoop.QuitRequested;

        /// <summary>The app going to the background (true) or coming back (false): OnApplicationPause and OnApplicationFocus, then one frame.</summary>
        public static void Pause(bool paused)
        {
            FrameLoop.Pause(paused);
            Frame();
        }

        /// <summary>The path of the last full-screen movie the game played (Handheld), null when none.</summary>
        public static string LastMovie => Handheld.LastMoviePath;

        /// <summary>What the game's messages, coroutines and handlers threw since Start (each was logged and the frame went on).</summary>
        public static IReadOnlyList<Exception> Errors => FrameLoop.Errors;

        /// <summary>
        /// The active object named so, or whose path from its root ("Root/Child/Name") ends with the argument.
        /// UI objects (under an enabled Canvas, or with a RectTransform) come first, then the most recently created;
        /// "PATH#N" is the N-th (from 1) of those objects in the order the screen lists them (those it leaves out after). Null when there is none.
        /// </summary>
        public static GameObject Find(string nameOrPath)
        {
            var hash = nameOrPath.LastIndexOf('#');
            if (hash > 0 && int.TryParse(nameOrPath.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out var n))
                return InScreenOrder().Where(t => IsAt(t, nameOrPath.Substring(0, hash))).Select(t => t.gameObject).ElementAtOrDefault(n - 1);
            GameObject best = null;
            var bestOnCanvas = false;
            foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => IsAt(t, nameOrPath)))
            {
                var onCanvas = t is RectTransform || InParents<Canvas>(t).Any(c => c.enabled);
                if (best == null || onCanvas && !bestOnCanvas || onCanvas == bestOnCanvas && t.gameObject.GetInstanceID() > best.GetInstanceID())
                {
                    best = t.gameObject;
                    bestOnCanvas = onCanvas;
                }
            }
            return best;
        }

        /// <summary>
        /// A tap on the object: the pointer events go to the nearest object, from it upwards, with a Selectable or an EventTrigger
        /// (enter, down, up, click, exit), as Unity's event system routes them; the click presses a Button, flips a Toggle or
        /// opens an InputField. Then one frame runs. Throws when nothing there takes the tap or the control is not interactable.
        /// </summary>
        public static void Click(string nameOrPath) => Click(FindOrThrow(nameOrPath));

        /// <summary>A tap on this object, as <see cref="Click(string)"/>; for one of several objects with the same path.</summary>
        public static void Click(GameObject target)
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var go = t.gameObject;
                var selectable = go.GetComponents<Selectable>().FirstOrDefault(s => s.enabled);
                var hasTrigger = go.GetComponents<EventTrigger>().Any(e => e.enabled);
                if (selectable == null && !hasTrigger)
                    continue;
                if (selectable != null && !selectable.IsInteractable())
                    throw new InvalidOperationException("Click: \"" + PathOf(t) + "\" is not interactable.");
                Tap(go, selectable);
                Frame();
                return;
            }
            throw new InvalidOperationException("Click: \"" + PathOf(target.transform) + "\" has no Button, Toggle, InputField or EventTrigger on it or above it.");
        }

        /// <summary>Taps the InputField on (or under) the object and sets its text, which fires its change event; then one frame runs.</summary>
        public static void Type(string nameOrPath, string text)
        {
            var target = FindOrThrow(nameOrPath);
            var field = target.GetComponentsInChildren<InputField>().FirstOrDefault(f => f.enabled);
            if (field == null)
                throw new InvalidOperationException("Type: \"" + PathOf(target.transform) + "\" has no InputField.");
            if (!field.IsInteractable())
                throw new InvalidOperationException("Type: \"" + PathOf(field.transform) + "\" is not interactable.");
            Tap(field.gameObject, field);
            field.text = text;
            Frame();
        }

        /// <summary>A tap (<see cref="Touch(Vector2)"/>) where the main camera shows the object (its collider's middle, if it has one).</summary>
        public static void Touch(string nameOrPath)
        {
            var target = FindOrThrow(nameOrPath);
            if (!Shows(target, out var point))
                throw new InvalidOperationException("Touch: no main camera shows \"" + PathOf(target.transform) + "\".");
            Touch(point);
        }

        /// <summary>A finger down and up at the point (two frames), also seen as mouse button 0.</summary>
        public static void Touch(Vector2 position) => Swipe(position, position, 0f);

        /// <summary>A finger down at <paramref name="from"/>, moving to <paramref name="to"/> over the time, then up; one frame per step.</summary>
        public static void Swipe(Vector2 from, Vector2 to, float seconds = 0.25f)
        {
            var frames = Frames(seconds);
            Pointer(from, TouchPhase.Began, true);
            for (var i = 1; i < frames; i++)
                Pointer(Vector2.Lerp(from, to, (float)i / frames), TouchPhase.Moved, true);
            Pointer(to, TouchPhase.Ended, false);
            Input.SetTouches();
        }

        /// <summary>Fingers down together at the point, held still for the time (one frame per step), then up.</summary>
        public static void Hold(int fingers, Vector2 position, float seconds)
        {
            void Fingers(TouchPhase phase) { Input.SetTouches(Enumerable.Range(0, fingers).Select(i => new UnityEngine.Touch(i, position, phase)).ToArray()); Frame(); }
            Fingers(TouchPhase.Began);
            for (var i = 1; i < Frames(seconds); i++)
                Fingers(TouchPhase.Stationary);
            Fingers(TouchPhase.Ended);
            Input.SetTouches();
        }

        /// <summary>Types the text into the on-screen keyboard that the game opened and closes it (done); then one frame runs.</summary>
        public static void Keyboard(string text)
        {
            var keyboard = TouchScreenKeyboard.Current;
            if (keyboard == null || !keyboard.active)
                throw new InvalidOperationException("Keyboard: no on-screen keyboard is open.");
            keyboard.Submit(text);
            Frame();
        }

        public static void SetMicrophones(params string[] names) => Microphone.SetDevices(names);

        /// <summary>The cameras by name; one whose name says "front" faces the user.</summary>
        public static void SetWebCams(params string[] names) =>
            WebCamTexture.SetDevices(names.Select(n => new WebCamDevice(n, n.IndexOf("front", StringComparison.OrdinalIgnoreCase) >= 0)).ToArray());

        public static void SetReachability(NetworkReachability reachability) => Application.SetInternetReachability(reachability);

        /// <summary>
        /// The enabled canvases (and, as the UI of placeholder prefabs may lack a Canvas, the other roots of rect trees: at the top of the
        /// scene or an instantiated prefab's root) by sorting order, each with its active objects in hierarchy order, indented by depth:
        /// the name, then <c>"text"</c>, <c>[button]</c>, <c>[toggle on|off]</c>, <c>[input "text"]</c> or <c>[slider 0.5]</c>.
        /// Left out: a root holding an enabled camera that renders to a texture (a render rig, which only that camera draws); a rect tree
        /// the game took out of a prefab and keeps under an object that is no UI (under no Canvas, nothing draws it); objects that show
        /// none of these, nor hold any that do; what a CanvasGroup or CanvasRenderer fades to alpha 0; text whose colour is transparent;
        /// and empty text.
        /// Then the objects with an enabled collider that the main camera shows,
        /// outside the Ignore Raycast layer, which a tap can reach through the game's ray casts: the name and <c>[touch]</c>.
        /// </summary>
        public static string Screen() => Screen(new List<Transform>());

        /// <summary>The screen, adding the objects it lists to <paramref name="listed"/> in its order.</summary>
        private static string Screen(List<Transform> listed)
        {
            var screen = new StringBuilder();
            var roots = Object.FindObjectsOfType<Transform>().Where(IsUIRoot).ToList();
            roots.RemoveAll(t => InParents<Transform>(t.parent).Any(roots.Contains));
            foreach (var camera in Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.targetTexture))
                roots.RemoveAll(InParents<Transform>(camera.transform).Contains);
            foreach (var root in roots.OrderBy(t => t.GetComponents<Canvas>().Select(c => c.sortingOrder).FirstOrDefault()))
                Describe(root, 0, screen, listed);
            foreach (var t in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.layer != LayerMask.NameToLayer("Ignore Raycast")).Select(c => c.transform).Distinct().Where(t => Shows(t.gameObject, out _)))
            {
                screen.Append(t.name).Append(" [touch]\n");
                listed.Add(t);
            }
            return screen.ToString();
        }

        /// <summary>True when <see cref="Screen"/> differs from what it was when last asked here.</summary>
        public static bool ScreenChanged()
        {
            var now = Screen();
            var changed = now != lastScreen;
            lastScreen = now;
            return changed;
        }

        /// <summary>The active objects in screen order: those the screen lists, in its order, then the rest.</summary>
        private static IEnumerable<Transform> InScreenOrder()
        {
            var listed = new List<Transform>();
            Screen(listed);
            return listed.Distinct().Concat(Object.FindObjectsOfType<Transform>().Except(listed));
        }

        private static bool IsAt(Transform t, string nameOrPath)
        {
            var path = PathOf(t);
            return path == nameOrPath || path.EndsWith("/" + nameOrPath, StringComparison.Ordinal);
        }

        /// <summary>True when the main camera shows the object's collider's middle (or its position); the screen point.</summary>
        private static bool Shows(GameObject go, out Vector2 point)
        {
            point = Vector2.zero;
            var camera = Camera.main;
            if (camera == null)
                return false;
            var middle = go.GetComponents<Collider>().Where(c => c.enabled).Select(c => c.bounds.center).DefaultIfEmpty(go.transform.position).First();
            var view = camera.WorldToViewportPoint(middle);
            point = camera.ViewportToScreenPoint(view);
            return view.x >= 0f && view.x <= 1f && view.y >= 0f && view.y <= 1f && view.z >= camera.nearClipPlane && view.z <= camera.farClipPlane;
        }

        /// <summary>An enabled Canvas, or (without a Canvas) a RectTransform whose parent is not one: at the top of the scene, or an instantiated prefab's root ("(Clone)").</summary>
        private static bool IsUIRoot(Transform t)
        {
            var canvases = t.GetComponents<Canvas>();
            return canvases.Length > 0 ? canvases.Any(c => c.enabled)
                : t is RectTransform && (t.parent == null || !(t.parent is RectTransform) && t.name.EndsWith("(Clone)", StringComparison.Ordinal));
        }

        private static void Frame()
        {
            if (RealTime)
            {
                var wait = nextFrame - Clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                nextFrame = Math.Max(nextFrame, Clock.Elapsed.TotalSeconds) + 1.0 / FramesPerSecond;
            }
            FrameLoop.Step();
        }

        private static int Frames(float seconds) => Math.Max(0, (int)Math.Round(seconds * FramesPerSecond));

        private static GameObject FindOrThrow(string nameOrPath) =>
            Find(nameOrPath) ?? throw new InvalidOperationException("No active object \"" + nameOrPath + "\".\n" + Screen());

        private static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>The components of type T on the transform and its ancestors, without placeholder look-ups.</summary>
        private static T[] InParents<T>(Transform t)
        {
            var found = Enumerable.Empty<T>();
            for (; t != null; t = t.parent)
                found = found.Concat(t.GetComponents<T>());
            return found.ToArray();
        }

        /// <summary>The events of one tap. As in Unity's event system, a handler that throws is logged and the others still run.</summary>
        private static void Tap(GameObject go, Selectable selectable)
        {
            var events = EventSystem.current;
            var data = new PointerEventData(events);
            if (events != null)
                Handle(() => events.SetSelectedGameObject(go, data));
            Dispatch(EventTriggerType.PointerEnter, s => s.OnPointerEnter(data));
            Dispatch(EventTriggerType.PointerDown, s => s.OnPointerDown(data));
            Dispatch(EventTriggerType.PointerUp, s => s.OnPointerUp(data));
            Dispatch(EventTriggerType.PointerClick, s => s.Click(data));
            Dispatch(EventTriggerType.PointerExit, s => s.OnPointerExit(data));

            void Dispatch(EventTriggerType id, Action<Selectable> onSelectable)
            {
                EventTrigger.Send(go, id, data);
                if (selectable != null)
                    Handle(() => onSelectable(selectable));
            }
        }

        private static void Handle(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                World.Report(e);
            }
        }

        private static void Pointer(Vector2 position, TouchPhase phase, bool down)
        {
            Input.SetTouches(new UnityEngine.Touch(0, position, phase));
            Input.SetMousePosition(position);
            Input.SetMouseButton(0, down);
            Frame();
        }

        /// <summary>Writes the object's line and its children's; false (and nothing written) when none of them shows anything.</summary>
        private static bool Describe(Transform t, int depth, StringBuilder screen, List<Transform> listed)
        {
            var go = t.gameObject;
            if (!go.activeInHierarchy || go.GetComponents<CanvasGroup>().Any(g => g.alpha <= 0f)
                || depth > 0 && go.GetComponents<Canvas>().Any(c => !c.enabled))
                return false;
            var start = screen.Length;
            var first = listed.Count;
            listed.Add(t);
            screen.Append(' ', 2 * depth).Append(go.name);
            var shows = Annotate(go, screen);
            screen.Append('\n');
            for (var i = 0; i < t.childCount; i++)
                shows |= Describe(t.GetChild(i), depth + 1, screen, listed);
            if (!shows && depth > 0)
            {
                screen.Length = start;
                listed.RemoveRange(first, listed.Count - first);
            }
            return shows || depth == 0;
        }

        private static bool Annotate(GameObject go, StringBuilder line)
        {
            var start = line.Length;
            var faded = go.GetComponents<CanvasRenderer>().Any(r => r.GetAlpha() <= 0f);
            foreach (var text in go.GetComponents<Text>().Where(x => x.enabled && !faded && x.color.a > 0f && x.text.Trim().Length > 0))
                line.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            foreach (var control in go.GetComponents<Selectable>().Where(x => x.enabled))
            {
                if (control is Button)
                    line.Append(" [button]");
                else if (control is Toggle toggle)
                    line.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
                else if (control is InputField field)
                    line.Append(" [input \"")
                        .Append(field.contentType == InputField.ContentType.Password ? new string('*', field.text.Length) : field.text)
                        .Append("\"]");
                else if (control is Slider slider)
                    line.Append(" [slider ").Append(slider.value.ToString("0.###", CultureInfo.InvariantCulture)).Append(']');
                else
                    continue;
                if (!control.IsInteractable())
                    line.Append(" (disabled)");
            }
            return line.Length > start;
        }
    }
}

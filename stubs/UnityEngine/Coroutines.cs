// Stand-in of the Unity engine: coroutines, the yield instructions and asynchronous operations.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal int doneAtFrame = int.MaxValue;
        public bool isDone => done || FrameLoop.FrameCount >= doneAtFrame;
        /// <summary>
        /// Jumps straight from 0 to 1 when the operation completes; Unity reports the values in
        /// between while loading.
        /// </summary>
        public float progress => isDone ? 1f : 0f;

        // An operation that completes on the next frame.
        internal static T NextFrame<T>(T op) where T : AsyncOperation { op.doneAtFrame = FrameLoop.FrameCount + 1; return op; }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object assetField;
        public Object asset => assetField;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int readyFrame;
        internal float readyTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            if (routine != null) stack.Push(routine);
            else done = true;
        }

        internal void Stop() => done = true;
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        // Runs the routine at once up to its first yield, as the engine does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (co.done) return co;
            if (owner.destroyed || owner.go == null || !owner.go.Live)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                co.done = true;
                return co;
            }
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running) if (co.owner == (object)owner) co.done = true;
        }

        internal static void Clear() => running.Clear();

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { co.done = true; World.Report(e); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.readyFrame = FrameLoop.FrameCount + 1;
                if (y is WaitForSeconds w) co.readyTime = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || FrameLoop.FrameCount < co.readyFrame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.readyTime;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        // Resumes the waiting coroutines that are ready: after Update, or at the end of the frame.
        internal static void Resume(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.Live) { co.done = true; continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
            running.RemoveAll(c => c.done);
        }
    }
}

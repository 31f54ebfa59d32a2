// Stand-in of the Unity engine: Time (a fixed 1/60 s of game time per frame; realtimeSinceStartup is the wall clock).
using System.Diagnostics;

namespace UnityEngine
{
    public sealed class Time
    {
        const float Frame = 1f / 60f;
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Frame * timeScale;
        public static float unscaledDeltaTime => Frame;
        public static float fixedDeltaTime => Frame;
        public static int frameCount => FrameLoop.FrameCount;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        internal static void Advance() => time += deltaTime;
        internal static void Reset() { time = 0; timeScale = 1f; }
    }
}

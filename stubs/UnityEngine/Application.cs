// Stand-in of the Unity engine: Application (paths, flags, quit, and loading of (blank placeholder) scenes).
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public sealed class Application
    {
        static AsyncOperation pendingLoad;
        static string pendingLevel;
        // The build settings' scene list: here a scene's index is its place in the order of first loads.
        static readonly System.Collections.Generic.List<string> levels = new System.Collections.Generic.List<string>();

        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; private set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static string LevelName { get; private set; } = "";

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-persistent-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string loadedLevelName => LevelName;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        internal static void SetInternetReachability(NetworkReachability value) => internetReachability = value;

        public static void Quit()
        {
            World.Broadcast("OnApplicationQuit");
            FrameLoop.QuitRequested = true;
        }

        public static void LoadLevel(string name) => LoadLevelAsync(name);

        // The scene is switched at the end of the frame; the scenes are not written, so it is a blank placeholder scene.
        // Then the live MonoBehaviours (those kept from the scenes before) get OnLevelWasLoaded with its index.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            pendingLevel = name;
            return pendingLoad = new AsyncOperation();
        }

        internal static void FinishLevelLoad()
        {
            if (pendingLoad == null) return;
            var op = pendingLoad;
            pendingLoad = null;
            foreach (var root in World.roots.ToArray())
                if (!root.keepOnLoad) World.DestroyNow(root);
            LevelName = pendingLevel;
            Placeholders.SceneIsPlaceholder = true;
            if (!levels.Contains(LevelName)) levels.Add(LevelName);
            World.Broadcast("OnLevelWasLoaded", levels.IndexOf(LevelName));
            op.done = true;
        }

        internal static void Reset()
        {
            pendingLoad = null;
            LevelName = "";
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
        }
    }
}

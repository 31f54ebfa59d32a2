// Stand-in of the Unity engine: device information, full-screen movies, vibration, the on-screen keyboard and the navigation agent.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    // Device and media state a fresh world starts from (FrameLoop.Reset calls this).
    internal static class DeviceState
    {
        internal static void Reset()
        {
            Microphone.SetDevices();
            WebCamTexture.SetDevices();
            Handheld.Reset();
            TouchScreenKeyboard.Reset();
            RenderTexture.active = null;
        }
    }

    public sealed class SystemInfo
    {
        // Stable for this machine and data folder.
        public static string deviceUniqueIdentifier
        {
            get
            {
                var bytes = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath));
                return Convert.ToHexString(bytes).ToLowerInvariant();
            }
        }
        /// <summary>
        /// A fixed value in this stub; Unity reports the actual hardware model.
        /// </summary>
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    // Nothing is shown: the last movie asked for and the vibrations are recorded. As on a device, the app is paused
    // while the (blank, so instant) movie plays: OnApplicationPause(true), then (false) when it ends, on the next frame.
    public sealed class Handheld
    {
        internal static string LastMoviePath { get; private set; }
        internal static FullScreenMovieControlMode LastMovieControlMode { get; private set; }
        internal static FullScreenMovieScalingMode LastMovieScalingMode { get; private set; }
        internal static int MoviesPlayed { get; private set; }
        internal static int Vibrations { get; private set; }

        public static bool PlayFullScreenMovie(string path) =>
            PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
        public static bool PlayFullScreenMovie(string path, Color bgColor) =>
            PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) =>
            PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            LastMoviePath = path;
            LastMovieControlMode = controlMode;
            LastMovieScalingMode = scalingMode;
            MoviesPlayed++;
            // When the calling thread has no synchronization context, nothing is posted, so no
            // pause and resume follow the movie.
            System.Threading.SynchronizationContext.Current?.Post(_ => { FrameLoop.Pause(true); FrameLoop.Pause(false); }, null);
            return true;
        }
        public static void Vibrate() => Vibrations++;

        internal static void Reset()
        {
            LastMoviePath = null;
            MoviesPlayed = Vibrations = 0;
        }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    // The host types into the last opened keyboard with Submit.
    public sealed class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard Current { get; private set; }

        TouchScreenKeyboard(string text, TouchScreenKeyboardType type)
        {
            this.text = text ?? "";
            this.type = type;
        }

        /// <summary>
        /// Always true in this stub; Unity gives false on platforms without an on-screen keyboard,
        /// such as desktop.
        /// </summary>
        public static bool isSupported => true;
        public static bool visible => Current != null && Current.active;
        public static bool hideInput { get; set; }

        public string text { get; set; }
        public bool active { get; set; } = true;
        public bool done { get; private set; }
        public bool wasCanceled { get; private set; }
        internal TouchScreenKeyboardType type { get; }

        /// <summary>
        /// Autocorrection, multiline, secure, alert and the placeholder are ignored; only the text
        /// and the keyboard type are kept.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
            bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            return Current = new TouchScreenKeyboard(text, keyboardType);
        }

        internal static void Reset() => Current = null;

        internal void Submit(string newText, bool canceled = false)
        {
            if (!canceled) text = newText ?? "";
            done = true;
            wasCanceled = canceled;
            active = false;
        }
    }

    // Keeps its path; it does not move the object, and wants to go straight at the destination until within stoppingDistance.
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 target;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool hasPath { get; private set; }
        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;
        public Vector3 desiredVelocity =>
            hasPath && enabled && remainingDistance > stoppingDistance ? (target - transform.position).normalized * speed : Vector3.zero;

        /// <summary>
        /// Always accepts the target and returns true, with no navigation mesh to check against;
        /// Unity returns false when no path can be requested.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }
        public void ResetPath() => hasPath = false;
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }
    }
}

// Stand-in of the Unity engine: audio clips with a real sample buffer, sources that play for the clip's length in game time, the microphone.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] data = new float[0];

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        internal bool pending;  // a clip of a WWW still downloading
        public bool isReadyToPlay => !pending;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("Invalid AudioClip size");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) =>
            Create(name, lengthSamples, channels, frequency, stream);

        // Copies interleaved samples starting at sample frame offsetSamples.
        public bool GetData(float[] target, int offsetSamples)
        {
            if (target == null || data.Length == 0) return false;
            int start = Math.Max(0, offsetSamples) * channels;
            // A read that runs past the clip's end stops there and leaves the rest of target as it
            // was; Unity instead wraps the read around to the start of the clip.
            int n = Math.Max(0, Math.Min(target.Length, data.Length - start));
            Array.Copy(data, start, target, 0, n);
            return true;
        }
        /// <summary>
        /// A write that runs past the clip's end is cut off there; Unity instead wraps the
        /// remaining samples around to the start of the clip.
        /// </summary>
        public bool SetData(float[] source, int offsetSamples)
        {
            if (source == null) return false;
            int start = Math.Max(0, offsetSamples) * channels;
            int n = Math.Max(0, Math.Min(source.Length, data.Length - start));
            Array.Copy(source, 0, data, start, n);
            return true;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // Playing lasts the clip's length in game time (Time.time), or until stopped when looping.
    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        float startTime, pausedAt, oneShotEnd;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        float Elapsed => (paused ? pausedAt : Time.time - startTime) * Math.Abs(pitch);

        public bool isPlaying
        {
            get
            {
                if (Time.time < oneShotEnd) return true;
                if (!playing || paused || !clip) return false;
                if (loop) return true;
                if (Elapsed < clip.length) return true;
                playing = false;
                return false;
            }
        }
        public float time
        {
            get
            {
                if (!clip || !playing || clip.length <= 0f) return 0f;
                float t = Elapsed;
                return loop ? t % clip.length : Math.Min(t, clip.length);
            }
            set
            {
                float t = pitch != 0f ? value / Math.Abs(pitch) : 0f;
                if (paused) pausedAt = t; else startTime = Time.time - t;
            }
        }

        public void Play()
        {
            if (paused) { UnPause(); return; }
            playing = true;
            startTime = Time.time;
        }
        public void Stop() { playing = false; paused = false; oneShotEnd = 0f; }
        public void Pause()
        {
            if (!playing || paused) return;
            pausedAt = Time.time - startTime;
            paused = true;
        }
        public void UnPause()
        {
            if (!paused) return;
            startTime = Time.time - pausedAt;
            paused = false;
        }

        // One-shots mix over the source without changing its clip; the source plays until they end.
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip) oneShotEnd = Math.Max(oneShotEnd, Time.time + clip.length);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (!clip) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    // Devices are set by the host; a recording fills nothing but its position advances with game time.
    public sealed class Microphone
    {
        static string[] deviceNames = new string[0];
        static readonly Dictionary<string, (AudioClip clip, bool loop, float start)> recordings = new Dictionary<string, (AudioClip, bool, float)>();

        internal static void SetDevices(params string[] names)
        {
            deviceNames = names ?? new string[0];
            recordings.Clear();
        }

        public static string[] devices => (string[])deviceNames.Clone();

        static string Key(string deviceName) => string.IsNullOrEmpty(deviceName) ? (deviceNames.Length > 0 ? deviceNames[0] : "") : deviceName;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            string key = Key(deviceName);
            if (Array.IndexOf(deviceNames, key) < 0)
            {
                Debug.LogError("Microphone: no such device: " + deviceName);
                return null;
            }
            var clip = AudioClip.Create("Microphone", Math.Max(1, lengthSec * frequency), 1, frequency, false);
            recordings[key] = (clip, loop, Time.time);
            return clip;
        }
        public static void End(string deviceName) => recordings.Remove(Key(deviceName));
        public static bool IsRecording(string deviceName)
        {
            if (!recordings.TryGetValue(Key(deviceName), out var r)) return false;
            if (r.loop || Time.time - r.start < r.clip.length) return true;
            recordings.Remove(Key(deviceName));
            return false;
        }
        public static int GetPosition(string deviceName)
        {
            if (!recordings.TryGetValue(Key(deviceName), out var r)) return 0;
            int pos = (int)((Time.time - r.start) * r.clip.frequency);
            return r.loop ? pos % r.clip.samples : Math.Min(pos, r.clip.samples);
        }
    }
}

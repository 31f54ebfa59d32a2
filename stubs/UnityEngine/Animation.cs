// Stand-in of the Unity engine: AnimationCurve, legacy Animation, and Animator (parameters and played states kept, no poses).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's AnimationCurve, legacy Animation and Animator for timing only: no pose is
    /// ever sampled or applied to transforms. Animation states and Animator layers take their
    /// progress from Time.time minus a stored start, so nothing advances them frame by frame.
    /// Animator keeps parameters by name hash and remembers one played state per layer.
    /// </summary>
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public sealed class AnimationCurve
    {
        readonly List<Keyframe> keyList = new List<Keyframe>();
        readonly List<bool> smooth = new List<bool>();

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => keyList.ToArray();
            set
            {
                keyList.Clear();
                smooth.Clear();
                foreach (var k in value ?? new Keyframe[0]) Insert(k, false);
            }
        }
        public int length => keyList.Count;
        public Keyframe this[int i] => keyList[i];

        // Added keys get smooth tangents (the slope between their neighbours, flat at the ends).
        public int AddKey(float time, float value)
        {
            foreach (var k in keyList) if (k.time == time) return -1;
            int i = Insert(new Keyframe(time, value), true);
            for (int j = 0; j < keyList.Count; j++)
            {
                if (!smooth[j]) continue;
                var k = keyList[j];
                k.inTangent = k.outTangent = j == 0 || j == keyList.Count - 1 ? 0f
                    : (keyList[j + 1].value - keyList[j - 1].value) / (keyList[j + 1].time - keyList[j - 1].time);
                keyList[j] = k;
            }
            return i;
        }
        public int AddKey(Keyframe key) => Insert(key, false);

        int Insert(Keyframe k, bool isSmooth)
        {
            int i = 0;
            while (i < keyList.Count && keyList[i].time < k.time) i++;
            keyList.Insert(i, k);
            smooth.Insert(i, isSmooth);
            return i;
        }

        public float Evaluate(float time)
        {
            int n = keyList.Count;
            if (n == 0) return 0f;
            if (time <= keyList[0].time) return keyList[0].value;
            if (time >= keyList[n - 1].time) return keyList[n - 1].value;
            int i = 1;
            while (keyList[i].time < time) i++;
            Keyframe a = keyList[i - 1], b = keyList[i];
            float dt = b.time - a.time;
            if (dt <= 0f || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    public class AnimationClip : Object
    {

        public float length { get; internal set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    public class TrackedReference
    {
        public static bool operator ==(TrackedReference x, TrackedReference y) => ReferenceEquals(x, y);
        public static bool operator !=(TrackedReference x, TrackedReference y) => !ReferenceEquals(x, y);
        public static implicit operator bool(TrackedReference r) => !ReferenceEquals(r, null);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
    }

    // The state's time runs with game time from when it was started.
    public sealed class AnimationState : TrackedReference
    {
        float startTime;

        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length => clip ? clip.length : 0f;
        public float time
        {
            // Elapsed time is scaled by the current speed, so changing speed rescales time already
            // played. For example, after 2 seconds at speed 1, setting speed to 2 makes time read
            // 4. Unity instead adds each frame's delta times speed.
            get => (Time.time - startTime) * speed;
            set => startTime = Time.time - (speed != 0f ? value / speed : 0f);
        }
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }

        internal void Start(float delay)
        {
            enabled = true;
            startTime = Time.time + delay;
        }
        internal float Remaining => Running ? (Loops ? float.PositiveInfinity : Math.Max(0f, length - time)) : 0f;
        internal bool Loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;
        internal bool Running => enabled && (Loops || time < length);
    }

    public sealed class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationClip defaultClip;

        public AnimationClip clip
        {
            get => defaultClip;
            set
            {
                defaultClip = value;
                if (value && this[value.name] == null) AddClip(value, value.name);
            }
        }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying => states.Exists(s => s.Running);

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState(clip, newName) { wrapMode = clip ? clip.wrapMode : WrapMode.Default });
        }
        public void RemoveClip(string clipName) => states.RemoveAll(s => s.name == clipName);
        public int GetClipCount() => states.Count;

        public bool Play() => defaultClip && Play(defaultClip.name);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var state = this[animation];
            if (state == null) return false;
            // Every other state stops and mode is ignored, because the stub has no layers. Unity's
            // StopSameLayer leaves other layers playing.
            foreach (var s in states) if (s != state) s.enabled = false;
            if (wrapMode != WrapMode.Default && state.wrapMode == WrapMode.Default) state.wrapMode = wrapMode;
            state.Start(0f);
            return true;
        }
        /// <summary>
        /// These play at once and ignore the fade length, where Unity fades the weight in over it.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            var state = this[animation];
            if (state == null) return;
            // The weight is set at once, unlike Unity, which moves it to targetWeight over
            // fadeLength.
            state.weight = targetWeight;
            if (!state.enabled) state.Start(0f);
        }
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            var state = this[animation];
            if (state == null) return null;
            float wait = 0f;
            foreach (var s in states) if (s != state) wait = Math.Max(wait, s.Remaining);
            state.Start(float.IsInfinity(wait) || queue == QueueMode.PlayNow ? 0f : wait);
            return state;
        }
        public bool IsPlaying(string name)
        {
            var state = this[name];
            return state != null && state.Running;
        }
        public void Rewind(string name)
        {
            var state = this[name];
            if (state != null) state.time = 0f;
        }
        public void Rewind() { foreach (var s in states) s.time = 0f; }
        public void Stop() { foreach (var s in states) s.enabled = false; }
        public void Stop(string name)
        {
            var state = this[name];
            if (state != null) state.enabled = false;
        }
        /// <summary>
        /// The body is empty here; Unity applies the animations' current state to the object.
        /// </summary>
        public void Sample() { }
    }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public struct AnimatorStateInfo
    {
        internal int hash, shortHash;
        internal float time, stateLength;

        public int nameHash => hash;
        public int fullPathHash => hash;
        public int shortNameHash => shortHash;
        public float normalizedTime => stateLength > 0f ? time / stateLength : 0f;
        public float length => stateLength;
        public bool loop => false;
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return hash != 0 && (h == hash || h == shortHash);
        }
    }

    // Parameters are kept by hash (a name is hashed with StringToHash); Play remembers the state per layer.
    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// Every state reads as one second long, where Unity takes the length from the state's
        /// clip.
        /// </summary>
        const float StateLength = 1f;
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly Dictionary<int, string> parameterNames = new Dictionary<int, string>();
        readonly List<float> layerWeights = new List<float> { 1f };
        readonly Dictionary<int, (int hash, int shortHash, float start)> states = new Dictionary<int, (int, int, float)>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        /// <summary>
        /// These are fixed values, so no root motion is produced, unlike Unity, which reports the
        /// last frame's delta.
        /// </summary>
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;
        public Vector3 rootPosition { get => transform.position; set => transform.position = value; }
        public Quaternion rootRotation { get => transform.rotation; set => transform.rotation = value; }
        public int layerCount => layerWeights.Count;

        // CRC-32 of the UTF-8 name: stable across runs.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        object Get(int id) => parameters.TryGetValue(id, out var v) ? v : null;
        void Set(int id, object value) => parameters[id] = value;
        int Id(string name)
        {
            int id = StringToHash(name);
            parameterNames[id] = name;
            return id;
        }

        public void SetBool(int id, bool value) => Set(id, value);
        public void SetBool(string name, bool value) => Set(Id(name), value);
        public bool GetBool(int id) => Get(id) is bool b && b;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public void SetFloat(int id, float value) => Set(id, value);
        public void SetFloat(string name, float value) => Set(Id(name), value);
        /// <summary>
        /// The damping arguments are ignored and the value is set at once; Unity moves it toward
        /// the value over dampTime.
        /// </summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => Set(id, value);
        public float GetFloat(int id) => Get(id) is float f ? f : 0f;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public void SetInteger(int id, int value) => Set(id, value);
        public void SetInteger(string name, int value) => Set(Id(name), value);
        public int GetInteger(int id) => Get(id) is int i ? i : 0;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public void SetTrigger(int id) => Set(id, true);
        public void SetTrigger(string name) => Set(Id(name), true);
        public void ResetTrigger(int id) => Set(id, false);
        public void ResetTrigger(string name) => Set(Id(name), false);

        public string GetLayerName(int layerIndex) => layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex;
        public float GetLayerWeight(int layerIndex) => layerIndex >= 0 && layerIndex < layerWeights.Count ? layerWeights[layerIndex] : 0f;
        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (layerIndex < 0) return;
            while (layerWeights.Count <= layerIndex) layerWeights.Add(0f);
            layerWeights[layerIndex] = weight;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int dot = stateName.LastIndexOf('.');
            PlayState(StringToHash(stateName), StringToHash(dot >= 0 ? stateName.Substring(dot + 1) : stateName), layer, normalizedTime);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            PlayState(stateNameHash, stateNameHash, layer, normalizedTime);
        public void CrossFade(string stateName, float transitionDuration, int layer = -1) => Play(stateName, layer);
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1) => Play(stateNameHash, layer);

        void PlayState(int hash, int shortHash, int layer, float normalizedTime)
        {
            float offset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * StateLength;
            states[Math.Max(0, layer)] = (hash, shortHash, Time.time - offset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!states.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo { stateLength = StateLength };
            return new AnimatorStateInfo { hash = s.hash, shortHash = s.shortHash, time = (Time.time - s.start) * speed, stateLength = StateLength };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        /// <summary>
        /// No transitions exist here: CrossFade switches at once, where Unity blends over
        /// transitionDuration.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;

        // A bone is the descendant named after it; a missing one is made as a child of the animator.
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            string boneName = humanBoneId.ToString();
            var found = FindDeep(transform, boneName);
            if (found != null) return found;
            // Unity gives null for a bone its avatar does not map; this stub creates one instead.
            var bone = new GameObject(boneName).transform;
            bone.SetParent(transform, false);
            return bone;
        }

        static Transform FindDeep(Transform t, string name)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                var c = t.GetChild(i);
                if (c.name == name) return c;
                var d = FindDeep(c, name);
                if (d != null) return d;
            }
            return null;
        }
    }
}

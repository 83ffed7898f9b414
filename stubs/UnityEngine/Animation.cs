// Stand-in for Unity's engine part: Animator (keeps its parameters and the state played), AnimationCurve (linear between
// keys), ParticleSystem and audio components (they hold values).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this(time, value) { this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] k;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public AnimationCurve() : this(new Keyframe[0]) { }
        public Keyframe[] keys { get { return (Keyframe[])k.Clone(); } set { k = (value ?? new Keyframe[0]).OrderBy(x => x.time).ToArray(); } }
        public int length { get { return k.Length; } }
        public Keyframe this[int index] { get { return k[index]; } }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        /// <summary>
        /// A key at a time already used is still added, and the first index with that time is
        /// returned; Unity adds nothing and returns -1.
        /// </summary>
        public int AddKey(Keyframe key) { keys = k.Concat(new[] { key }).ToArray(); return Array.FindIndex(k, x => x.time == key.time); }
        /// <summary>
        /// Values are joined by straight lines between keys, and tangents are ignored, unlike
        /// Unity's curves.
        /// </summary>
        public float Evaluate(float t)
        {
            if (k.Length == 0) return 0;
            if (t <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
                if (t <= k[i].time)
                {
                    float span = k[i].time - k[i - 1].time;
                    return span <= 0 ? k[i].value : Mathf.LerpUnclamped(k[i - 1].value, k[i].value, (t - k[i - 1].time) / span);
                }
            return k[k.Length - 1].value;
        }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        /// <summary>
        /// Unlike Unity, each state lasts one second, so normalizedTime counts seconds, and the
        /// normalizedTime given to Play is an offset in seconds.
        /// </summary>
        internal float start;
        public float normalizedTime { get { return (Time.time - start) / length; } }
        public float length { get { return 1f; } }
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + stateName); } }
        public int shortNameHash { get { return Animator.StringToHash(stateName ?? ""); } }
        public int nameHash { get { return shortNameHash; } }
        public bool IsName(string name) { return stateName == name || stateName != null && name.EndsWith("." + stateName); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        string state = "";
        float stateStart;
        public float speed = 1;

        public static int StringToHash(string name)
        {
            unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; }
        }
        public void Play(string stateName) { Play(stateName, -1, 0); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0); }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateStart = Time.time - normalizedTime; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { stateName = state, start = stateStart }; }

        T Get<T>(int id) { return parameters.TryGetValue(id, out object v) && v is T t ? t : default(T); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// The trigger stays set, since nothing here consumes it as a Unity transition would.
        /// </summary>
        public void SetTrigger(int id) { parameters[id] = true; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        /// <summary>
        /// dampTime and deltaTime are ignored, so the value is set at once.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight = 1, float eyesWeight = 0, float clampWeight = 0.5f) { }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool enableEmission = true;
        public float time;
        public Color startColor = Color.white;
        public bool isPlaying { get { return playing; } }
        public int particleCount { get; private set; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; foreach (var p in Children(withChildren)) p.Play(false); }
        public void Stop() { Stop(true); }
        /// <summary>
        /// Stop also drops every particle, whereas Unity's default Stop only ends emission.
        /// </summary>
        public void Stop(bool withChildren) { playing = false; particleCount = 0; foreach (var p in Children(withChildren)) p.Stop(false); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { particleCount = 0; foreach (var p in Children(withChildren)) p.Clear(false); }
        public void Emit(int count) { particleCount += count; }
        IEnumerable<ParticleSystem> Children(bool yes) { return yes ? GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this) : Enumerable.Empty<ParticleSystem>(); }
    }
}

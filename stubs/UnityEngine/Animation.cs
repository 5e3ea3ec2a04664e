// Stand-in for Unity's engine (AnimationCurve, Animator, Animation, clips): curves evaluate; animators keep their parameters and states, animate nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys ?? new Keyframe[0];
        public AnimationCurve() : this(new Keyframe[0]) { }
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (t > keys[i + 1].time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float s = (t - a.time) / (b.time - a.time), s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (-2 * s3 + 3 * s2) * b.value;
        }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
}

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> evts = new List<AnimationEvent>();
        public float length { get; set; }
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public void AddEvent(AnimationEvent evt) => evts.Add(evt);
    }

    // A clip's playback position follows the scaled clock from Play, unless set by hand.
    public sealed class AnimationState
    {
        float startTime, pinnedTime = -1f;
        internal bool playing;
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get => playing; set => playing = value; }
        public WrapMode wrapMode { get; set; }
        public float length => clip?.length ?? 0f;
        public float time
        {
            get => pinnedTime >= 0f ? pinnedTime : playing ? (Time.time - startTime) * speed : 0f;
            set { startTime = Time.time - value / (speed == 0f ? 1f : speed); if (!playing) pinnedTime = value; else pinnedTime = -1f; }
        }
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        internal void Start() { playing = true; pinnedTime = -1f; startTime = Time.time; }
        internal bool Running => playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length);
    }

    public sealed class Animation : Behaviour
    {
        readonly List<AnimationState> statesAdded = new List<AnimationState>();
        // The clips a prefab's Animation lists, as its placeholder names them ("a.animation.clips = Open Close"): one second each.
        [SerializeField] string clips;
        [NonSerialized] bool clipsListed;
        List<AnimationState> states
        {
            get
            {
                if (!clipsListed)
                {
                    clipsListed = true;
                    foreach (var name in (clips ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                        if (!statesAdded.Any(s => s.name == name))
                            statesAdded.Add(new AnimationState { clip = new AnimationClip { name = name, length = 1f }, name = name, wrapMode = wrapMode });
                }
                return statesAdded;
            }
        }
        AnimationClip defaultClip;
        // The clips an Animation plays are the ones added to it (a prefab's Animation lists them; its default clip is one of them).
        public AnimationClip clip { get => defaultClip; set { defaultClip = value; if (value is not null && this[value.name] is null) AddClip(value, value.name); } }
        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode });
        }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying => states.Any(s => s.Running);
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public bool Play() => defaultClip is not null && Play(defaultClip.name);
        public bool Play(string animation)
        {
            var s = this[animation];
            if (s is null) return false;
            foreach (var o in states) o.playing = false;
            s.Start();
            return true;
        }
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void Stop() { foreach (var s in states) s.playing = false; }
        public void Stop(string name) { var s = this[name]; if (s is not null) s.playing = false; }
        public void Rewind() { foreach (var s in states) s.time = 0f; }
        public void Rewind(string name) { var s = this[name]; if (s is not null) s.time = 0f; }
        public void Sample() { }
    }

    public class RuntimeAnimatorController : Object { }

    // With no controller there is no state: every field reads zero.
    public struct AnimatorStateInfo
    {
        public int shortNameHash => 0;
        public int tagHash => 0;
        public float normalizedTime => 0f;
        public float length => 0f;
    }

    public struct AnimatorClipInfo { }

    // Keeps the parameters set on it; with no controller it changes no state and moves nothing.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public int layerCount => 0;
        public Vector3 deltaPosition => Vector3.zero;
        public Vector3 rootPosition { get => transform.position; set => transform.position = value; }
        public Quaternion rootRotation { get => transform.rotation; set => transform.rotation = value; }

        // A stable 32-bit hash of the name (FNV-1a).
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (var ch in name) h = (h ^ ch) * 16777619;
                return (int)h;
            }
        }

        T Get<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;
        public void SetBool(int id, bool v) => parameters[id] = v;
        public bool GetBool(int id) => Get<bool>(id);
        public void SetInteger(int id, int v) => parameters[id] = v;
        public void SetFloat(int id, float v) => parameters[id] = v;
        public float GetFloat(int id) => Get<float>(id);
        public void SetTrigger(int id) => parameters[id] = true;
        public void ResetTrigger(int id) => parameters.Remove(id);
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

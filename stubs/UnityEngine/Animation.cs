// Stand-in for UnityEngine (Unity engine): Animator (parameters, layers, current state from the controller data
// in the prefab), the legacy Animation component, AnimationClip and the state/clip info structs.
// No pose is computed: only names, times and the parameter-driven choice of state are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;

        public float frameRate { get; set; } = 30f;

        public WrapMode wrapMode { get; set; }

        public bool legacy { get; set; }

        public bool isLooping
        {
            get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; }
        }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        internal float m_Weight;

        public AnimationClip clip
        {
            get { return m_Clip; }
        }

        public float weight
        {
            get { return m_Weight; }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal string m_LayerName;
        internal string m_Tag;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal bool m_Loop;
        internal float m_Speed;

        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == m_LayerName + "." + m_Name);
        }

        public bool IsTag(string tag)
        {
            return m_Tag != null && m_Tag == tag;
        }

        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public bool loop { get { return m_Loop; } }
        public float speed { get { return m_Speed; } }
        public int shortNameHash { get { return Animator.StringToHash(m_Name); } }
        public int nameHash { get { return Animator.StringToHash(m_LayerName + "." + m_Name); } }
        public int fullPathHash { get { return nameHash; } }
        public int tagHash { get { return Animator.StringToHash(m_Tag); } }
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public class RuntimeAnimatorController : Object
    {
    }

    // Controller data of the stand-in Animator, read from the prefab ("states", "parameters", "layers").
    [Serializable]
    public sealed class AnimatorStateData
    {
        public string name;
        public string clip;          // clip name (default: the state name)
        public float length = 1f;    // clip length in seconds
        public bool loop = true;
        public int layer;
        public string tag;
        // the parameter condition that selects this state (none: reached only by Play/CrossFade or as the default)
        public string param;
        public float? greater;
        public float? less;
        public float? equals;
        public bool? isTrue;
    }

    [Serializable]
    public sealed class AnimatorParameterData
    {
        public string name;
        public float value;
    }

    public class Animator : Behaviour
    {
        // controller data (see AnimatorStateData): the first state of a layer is its default state, and each frame
        // the first state of the layer (in list order) whose condition holds becomes current.
        [SerializeField] internal AnimatorStateData[] states = new AnimatorStateData[0];
        [SerializeField] internal AnimatorParameterData[] parameters = new AnimatorParameterData[0];
        [SerializeField] internal string[] layers = { "Base Layer" };

        private bool m_Initialized;
        private Dictionary<string, float> m_Params;
        private HashSet<string> m_Triggers;
        private float[] m_Weights;
        private AnimatorStateData[] m_Current;
        private float[] m_Time;
        private Dictionary<string, AnimationClip> m_Clips;

        public float speed { get; set; } = 1f;

        public bool applyRootMotion { get; set; }

        public AnimatorCullingMode cullingMode { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public Avatar avatar { get; set; }

        public Vector3 deltaPosition
        {
            get { return Vector3.zero; }
        }

        public Quaternion deltaRotation
        {
            get { return Quaternion.identity; }
        }

        public bool isInitialized
        {
            get { return m_Initialized; }
        }

        public bool hasRootMotion
        {
            get { return false; }
        }

        public int layerCount
        {
            get { return layers == null || layers.Length == 0 ? 1 : layers.Length; }
        }

        public static int StringToHash(string name)
        {
            if (name == null)
            {
                return 0;
            }
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name)
                {
                    h = (h ^ c) * 16777619;
                }
                return h;
            }
        }

        private void EnsureInit()
        {
            if (m_Initialized)
            {
                return;
            }
            m_Initialized = true;
            m_Params = new Dictionary<string, float>();
            m_Triggers = new HashSet<string>();
            if (parameters != null)
            {
                foreach (AnimatorParameterData p in parameters)
                {
                    m_Params[p.name] = p.value;
                }
            }
            int n = layerCount;
            m_Weights = new float[n];
            m_Weights[0] = 1f;
            m_Current = new AnimatorStateData[n];
            m_Time = new float[n];
            m_Clips = new Dictionary<string, AnimationClip>();
            if (states != null)
            {
                foreach (AnimatorStateData s in states)
                {
                    if (s.layer >= 0 && s.layer < n && m_Current[s.layer] == null)
                    {
                        m_Current[s.layer] = s;
                    }
                }
            }
            SelectStates();
        }

        internal override void OnCloned()
        {
            m_Initialized = false;
        }

        private string LayerName(int layer)
        {
            return layers == null || layer >= layers.Length ? (layer == 0 ? "Base Layer" : "Layer " + layer) : layers[layer];
        }

        public int GetLayerIndex(string layerName)
        {
            for (int i = 0; i < layerCount; i++)
            {
                if (LayerName(i) == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public string GetLayerName(int layerIndex)
        {
            return LayerName(layerIndex);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            EnsureInit();
            if (layerIndex >= 0 && layerIndex < m_Weights.Length)
            {
                m_Weights[layerIndex] = weight;
            }
        }

        public float GetLayerWeight(int layerIndex)
        {
            EnsureInit();
            return layerIndex >= 0 && layerIndex < m_Weights.Length ? m_Weights[layerIndex] : 0f;
        }

        // ---- parameters ----

        public void SetFloat(string name, float value)
        {
            EnsureInit();
            m_Params[name] = value;
        }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            EnsureInit();
            float current = GetFloat(name);
            m_Params[name] = dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / (dampTime + deltaTime));
        }

        public void SetFloat(int id, float value)
        {
            SetFloat(NameOf(id), value);
        }

        public float GetFloat(string name)
        {
            EnsureInit();
            float v;
            return m_Params.TryGetValue(name, out v) ? v : 0f;
        }

        public void SetInteger(string name, int value)
        {
            SetFloat(name, value);
        }

        public int GetInteger(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetBool(string name, bool value)
        {
            SetFloat(name, value ? 1f : 0f);
        }

        public void SetBool(int id, bool value)
        {
            SetBool(NameOf(id), value);
        }

        public bool GetBool(string name)
        {
            return GetFloat(name) != 0f;
        }

        public void SetTrigger(string name)
        {
            SetFloat(name, 1f);
            m_Triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            SetFloat(name, 0f);
            m_Triggers.Remove(name);
        }

        private string NameOf(int id)
        {
            EnsureInit();
            foreach (string k in m_Params.Keys)
            {
                if (StringToHash(k) == id)
                {
                    return k;
                }
            }
            return id.ToString();
        }

        // ---- states ----

        private AnimatorStateData FindState(string stateName, int layer)
        {
            if (states == null || stateName == null)
            {
                return null;
            }
            foreach (AnimatorStateData s in states)
            {
                if ((layer < 0 || s.layer == layer) && (s.name == stateName || LayerName(s.layer) + "." + s.name == stateName))
                {
                    return s;
                }
            }
            return null;
        }

        private AnimatorStateData FindState(int hash, int layer)
        {
            if (states == null)
            {
                return null;
            }
            foreach (AnimatorStateData s in states)
            {
                if ((layer < 0 || s.layer == layer) && (StringToHash(s.name) == hash || StringToHash(LayerName(s.layer) + "." + s.name) == hash))
                {
                    return s;
                }
            }
            return null;
        }

        private void GoTo(AnimatorStateData s, float normalizedTime)
        {
            if (s == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            EnsureInit();
            if (s.layer < 0 || s.layer >= m_Current.Length)
            {
                return;
            }
            m_Current[s.layer] = s;
            m_Time[s.layer] = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length;
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            EnsureInit();
            GoTo(FindState(stateName, layer), normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            EnsureInit();
            GoTo(FindState(stateNameHash, layer), normalizedTime);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void StopPlayback()
        {
        }

        public void StartPlayback()
        {
        }

        public void Rebind()
        {
            m_Initialized = false;
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureInit();
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (layerIndex < 0 || layerIndex >= m_Current.Length || m_Current[layerIndex] == null)
            {
                return info;
            }
            AnimatorStateData s = m_Current[layerIndex];
            info.m_Name = s.name;
            info.m_LayerName = LayerName(layerIndex);
            info.m_Tag = s.tag;
            info.m_Length = s.length;
            info.m_Loop = s.loop;
            info.m_Speed = speed;
            info.m_NormalizedTime = s.length > 0f ? m_Time[layerIndex] / s.length : 1f;
            return info;
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            EnsureInit();
            if (layerIndex < 0 || layerIndex >= m_Current.Length || m_Current[layerIndex] == null)
            {
                return new AnimatorClipInfo[0];
            }
            AnimatorStateData s = m_Current[layerIndex];
            string clipName = s.clip ?? s.name;
            AnimationClip clip;
            if (!m_Clips.TryGetValue(clipName, out clip))
            {
                clip = new AnimationClip();
                clip.name = clipName;
                clip.length = s.length;
                clip.wrapMode = s.loop ? WrapMode.Loop : WrapMode.Once;
                m_Clips[clipName] = clip;
            }
            AnimatorClipInfo info = new AnimatorClipInfo();
            info.m_Clip = clip;
            info.m_Weight = 1f;
            return new[] { info };
        }

        private bool Holds(AnimatorStateData s)
        {
            if (string.IsNullOrEmpty(s.param))
            {
                return false;
            }
            float v;
            m_Params.TryGetValue(s.param, out v);
            bool any = false;
            if (s.greater.HasValue)
            {
                any = true;
                if (!(v > s.greater.Value)) return false;
            }
            if (s.less.HasValue)
            {
                any = true;
                if (!(v < s.less.Value)) return false;
            }
            if (s.equals.HasValue)
            {
                any = true;
                if (Math.Abs(v - s.equals.Value) > 1e-4f) return false;
            }
            if (s.isTrue.HasValue)
            {
                any = true;
                if ((v != 0f) != s.isTrue.Value) return false;
            }
            return any || v != 0f;
        }

        private void SelectStates()
        {
            if (states == null)
            {
                return;
            }
            for (int layer = 0; layer < m_Current.Length; layer++)
            {
                foreach (AnimatorStateData s in states)
                {
                    if (s.layer != layer || !Holds(s))
                    {
                        continue;
                    }
                    if (m_Current[layer] != s)
                    {
                        m_Current[layer] = s;
                        m_Time[layer] = 0f;
                        if (m_Triggers.Remove(s.param))
                        {
                            m_Params[s.param] = 0f;
                        }
                    }
                    break;
                }
            }
        }

        // Advances the animator by dt seconds (Unity's manual Animator.Update).
        public void Update(float deltaTime)
        {
            EnsureInit();
            SelectStates();
            float dt = deltaTime * speed;
            for (int layer = 0; layer < m_Current.Length; layer++)
            {
                if (m_Current[layer] != null)
                {
                    m_Time[layer] += dt;
                }
            }
        }

        internal override void EngineUpdate()
        {
            Update(Time.deltaTime);
            foreach (Component c in gameObject.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b != this && b.m_Started && b.isActiveAndEnabled && PlayerLoop.HasMessage(b, "OnAnimatorMove", 0))
                {
                    PlayerLoop.Send(b, "OnAnimatorMove");
                }
            }
        }
    }

    public sealed class Avatar : Object
    {
    }

    public sealed class AnimationState
    {
        internal AnimationClip m_Clip;
        internal bool m_HasWrapMode;
        internal WrapMode m_WrapMode;

        public string name { get; set; }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }

        public bool enabled { get; set; }

        public float time { get; set; }

        public float speed { get; set; } = 1f;

        public float weight { get; set; } = 1f;

        public float length
        {
            get { return m_Clip == null ? 0f : m_Clip.length; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public WrapMode wrapMode
        {
            get { return m_HasWrapMode ? m_WrapMode : (m_Clip == null ? WrapMode.Default : m_Clip.wrapMode); }
            set
            {
                m_HasWrapMode = true;
                m_WrapMode = value;
            }
        }
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    // Clip data of the stand-in legacy Animation, read from the prefab ("clips": [{"name": "run", "length": 1}]).
    [Serializable]
    public sealed class AnimationClipData
    {
        public string name;
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField] internal AnimationClipData[] clips = new AnimationClipData[0];
        // the default clip, played on enable when playAutomatically is set
        [SerializeField] internal string clipName;

        private Dictionary<string, AnimationState> m_States;
        private readonly List<string> m_Queue = new List<string>();

        public bool playAutomatically { get; set; } = true;

        public WrapMode wrapMode { get; set; }

        public AnimationClip clip
        {
            get { return clipName == null ? null : GetClip(clipName); }
            set { clipName = value == null ? null : value.name; }
        }

        private Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new Dictionary<string, AnimationState>();
                    if (clips != null)
                    {
                        foreach (AnimationClipData d in clips)
                        {
                            AnimationClip c = new AnimationClip();
                            c.name = d.name;
                            c.length = d.length;
                            c.wrapMode = d.wrapMode;
                            c.legacy = true;
                            AddClip(c, d.name);
                        }
                    }
                }
                return m_States;
            }
        }

        internal override void OnCloned()
        {
            m_States = null;
            m_Queue.Clear();
        }

        private void OnEnable()
        {
            if (playAutomatically && !string.IsNullOrEmpty(clipName) && !isPlaying)
            {
                Play(clipName);
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                return States.TryGetValue(name, out s) ? s : null;
            }
        }

        public int GetClipCount()
        {
            return States.Count;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = new AnimationState();
            s.name = newName;
            s.m_Clip = clip;
            States[newName] = s;
        }

        public void RemoveClip(string clipName)
        {
            States.Remove(clipName);
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s;
            return States.TryGetValue(name, out s) ? s.clip : null;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States.Values)
                {
                    if (s.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        public bool Play()
        {
            return clipName != null && Play(clipName);
        }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in States.Values)
            {
                other.enabled = false;
            }
            m_Queue.Clear();
            s.enabled = true;
            s.time = 0f;
            return true;
        }

        public bool Play(string animation, PlayMode mode)
        {
            return Play(animation);
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Play(animation);
        }

        public AnimationState CrossFadeQueued(string animation)
        {
            return CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers);
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers);
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
            AnimationState s = this[animation];
            if (s == null)
            {
                return null;
            }
            if (queue == QueueMode.PlayNow || !isPlaying)
            {
                Play(animation);
            }
            else
            {
                m_Queue.Add(animation);
            }
            return s;
        }

        public AnimationState PlayQueued(string animation)
        {
            return CrossFadeQueued(animation, 0f, QueueMode.CompleteOthers);
        }

        public void Stop()
        {
            foreach (AnimationState s in States.Values)
            {
                s.enabled = false;
                s.time = 0f;
            }
            m_Queue.Clear();
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public void Sample()
        {
        }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            bool finished = false;
            foreach (AnimationState s in new List<AnimationState>(States.Values))
            {
                if (!s.enabled)
                {
                    continue;
                }
                s.time += dt * s.speed;
                WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if (s.time >= s.length && (mode == WrapMode.Once || mode == WrapMode.Default))
                {
                    s.enabled = false;
                    s.time = 0f;
                    finished = true;
                }
            }
            if (finished && !isPlaying && m_Queue.Count > 0)
            {
                string next = m_Queue[0];
                m_Queue.RemoveAt(0);
                List<string> rest = new List<string>(m_Queue);
                Play(next);
                m_Queue.AddRange(rest);
            }
        }
    }
}

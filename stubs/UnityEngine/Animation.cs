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
        Loop = 2,
        ClampForever = 8
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;

        public WrapMode wrapMode { get; set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal string m_LayerName;

        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == m_LayerName + "." + m_Name);
        }

        public float normalizedTime { get; internal set; }

        public bool loop { get; internal set; }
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
        // the parameter condition that selects this state (none: reached only by Play/CrossFade or as the default)
        public string param;
        public float? greater;
        public float? less;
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
        private AnimatorStateData[] m_Current;
        private float[] m_Time;

        public float speed { get; set; } = 1f;

        public bool applyRootMotion { get; set; }

        public Vector3 deltaPosition
        {
            // This is always zero here, so OnAnimatorMove handlers that apply it move nothing. In
            // Unity it carries the root motion of the last evaluated frame.
            get { return Vector3.zero; }
        }

        public int layerCount
        {
            get { return layers == null || layers.Length == 0 ? 1 : layers.Length; }
        }

        private void EnsureInit()
        {
            if (m_Initialized)
            {
                return;
            }
            m_Initialized = true;
            m_Params = new Dictionary<string, float>();
            if (parameters != null)
            {
                foreach (AnimatorParameterData p in parameters)
                {
                    m_Params[p.name] = p.value;
                }
            }
            int n = layerCount;
            m_Current = new AnimatorStateData[n];
            m_Time = new float[n];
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

        // Layer weights change no state here: nothing reads them.
        public void SetLayerWeight(int layerIndex, float weight)
        {
        }

        // ---- parameters ----

        public void SetFloat(string name, float value)
        {
            EnsureInit();
            m_Params[name] = value;
        }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            m_Params[name] = dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / (dampTime + deltaTime));
        }

        private float GetFloat(string name)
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

        // ---- states ----

        public void Play(string stateName)
        {
            EnsureInit();
            AnimatorStateData s = null;
            if (states != null && stateName != null)
            {
                s = Array.Find(states, x => x.name == stateName || LayerName(x.layer) + "." + x.name == stateName);
            }
            if (s == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            if (s.layer < 0 || s.layer >= m_Current.Length)
            {
                return;
            }
            m_Current[s.layer] = s;
            m_Time[s.layer] = 0f;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            // The state switches at once with its time reset to zero, and the duration is ignored.
            // Unity blends from the old state to the new one over that duration.
            Play(stateName);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
        {
            // This behaves like CrossFade: the duration in seconds is ignored and no blend
            // happens.
            Play(stateName);
        }

        public void StopPlayback()
        {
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
            info.loop = s.loop;
            info.normalizedTime = s.length > 0f ? m_Time[layerIndex] / s.length : 1f;
            return info;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            EnsureInit();
            if (layerIndex < 0 || layerIndex >= m_Current.Length || m_Current[layerIndex] == null)
            {
                return new AnimatorClipInfo[0];
            }
            AnimatorStateData s = m_Current[layerIndex];
            AnimatorClipInfo info = new AnimatorClipInfo();
            // Each call makes a fresh clip whose length stays at the default of 1 second, whatever
            // the state's length. Unity returns the state's own clip with its real length.
            info.clip = new AnimationClip();
            info.clip.name = s.clip ?? s.name;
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
                    }
                    break;
                }
            }
        }

        // Each frame: select the states, advance their times, then send OnAnimatorMove.
        internal override void EngineUpdate()
        {
            EnsureInit();
            SelectStates();
            float dt = Time.deltaTime * speed;
            for (int layer = 0; layer < m_Current.Length; layer++)
            {
                if (m_Current[layer] != null)
                {
                    m_Time[layer] += dt;
                }
            }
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
        private sealed class State
        {
            public AnimationClip clip;
            public bool enabled;
            public float time;
        }

        [SerializeField] internal AnimationClipData[] clips = new AnimationClipData[0];
        // the default clip, played on enable
        [SerializeField] internal string clipName;

        private Dictionary<string, State> m_States;
        private readonly List<string> m_Queue = new List<string>();

        private Dictionary<string, State> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new Dictionary<string, State>();
                    if (clips != null)
                    {
                        foreach (AnimationClipData d in clips)
                        {
                            State s = new State();
                            s.clip = new AnimationClip();
                            s.clip.name = d.name;
                            s.clip.length = d.length;
                            s.clip.wrapMode = d.wrapMode;
                            m_States[d.name] = s;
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
            if (!string.IsNullOrEmpty(clipName) && !AnyPlaying())
            {
                Play(clipName);
            }
        }

        private State Find(string name)
        {
            State s;
            return States.TryGetValue(name, out s) ? s : null;
        }

        public AnimationClip GetClip(string name)
        {
            State s = Find(name);
            return s == null ? null : s.clip;
        }

        private bool AnyPlaying()
        {
            foreach (State s in States.Values)
            {
                if (s.enabled)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsPlaying(string name)
        {
            State s = Find(name);
            return s != null && s.enabled;
        }

        public bool Play(string animation)
        {
            State s = Find(animation);
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (State other in States.Values)
            {
                other.enabled = false;
            }
            m_Queue.Clear();
            s.enabled = true;
            s.time = 0f;
            return true;
        }

        public void CrossFade(string animation)
        {
            // The clip starts at once, as with Play. Unity's CrossFade fades it in over a default
            // time while the other clips fade out.
            Play(animation);
        }

        // Plays after the current clips finish (at once when none plays).
        public void CrossFadeQueued(string animation)
        {
            if (Find(animation) == null)
            {
                return;
            }
            if (!AnyPlaying())
            {
                Play(animation);
            }
            else
            {
                m_Queue.Add(animation);
            }
        }

        public void Stop(string name)
        {
            State s = Find(name);
            if (s != null)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            bool finished = false;
            foreach (State s in new List<State>(States.Values))
            {
                if (!s.enabled)
                {
                    continue;
                }
                s.time += dt;
                if (s.time >= s.clip.length && (s.clip.wrapMode == WrapMode.Once || s.clip.wrapMode == WrapMode.Default))
                {
                    s.enabled = false;
                    s.time = 0f;
                    finished = true;
                }
            }
            if (finished && !AnyPlaying() && m_Queue.Count > 0)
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

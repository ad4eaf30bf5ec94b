// Stand-in for UnityEngine (Unity engine): the player loop that Unity runs each frame (messages, coroutines, Invoke,
// destruction, scene loads) and Time. The host (example/, tests) calls PlayerLoop.Step(dt) once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
        }

        private sealed class PendingDestroy
        {
            public Object Target;
            public float Due;
        }

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static string s_PendingScene;
        private static float s_FixedAccumulator;

        // ---- the frame ----

        // Runs one frame of dt seconds.
        public static void Step(float dt)
        {
            Time.s_FrameCount++;
            Time.s_DeltaTime = dt;
            Time.s_Time += dt;
            Time.s_TimeSinceLevelLoad += dt;

            RunStarts();

            s_FixedAccumulator += dt;
            // Unity limits how much time one frame can add, through Time.maximumDeltaTime. Here dt
            // is taken whole, so one long frame runs every FixedUpdate it covers, for example 50
            // for dt = 1.
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_InFixedTimeStep = true;
                Time.s_FixedTime += Time.fixedDeltaTime;
                RunStarts();
                foreach (Behaviour b in s_Behaviours.ToArray())
                {
                    if (b.m_Started && b.isActiveAndEnabled)
                    {
                        Send(b, "FixedUpdate");
                    }
                }
                Time.s_InFixedTimeStep = false;
            }

            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Send(b, "Update");
                }
            }

            RunInvokes();
            RunCoroutines();

            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.isActiveAndEnabled)
                {
                    try
                    {
                        b.EngineUpdate();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Send(b, "LateUpdate");
                }
            }

            RenderCameras();

            GUI.BeginFrame();
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Send(b, "OnGUI");
                }
            }
            GUI.EndFrame();

            RunDestroys();
            RunSceneLoad();
            Input.EndFrame();
        }

        // Each enabled camera renders the frame (nothing is drawn): its image effects get OnRenderImage(source,
        // destination), destination null meaning the screen.
        private static void RenderCameras()
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!(b is Camera) || !b.isActiveAndEnabled)
                {
                    continue;
                }
                foreach (MonoBehaviour effect in b.GetComponents<MonoBehaviour>())
                {
                    if (effect.m_Started && effect.isActiveAndEnabled && FindMethod(effect.GetType(), "OnRenderImage", 2) != null)
                    {
                        Send(effect, "OnRenderImage", new RenderTexture(Screen.width, Screen.height, 24), null);
                    }
                }
            }
        }

        // Destroys every object (DontDestroyOnLoad ones too) at once and resets time: a fresh, empty scene.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_PendingScene = null;
            s_FixedAccumulator = 0f;
            Time.ResetAll();
            Input.ResetAll();
            GUI.ResetAll();
            UnityEngine.EventSystems.EventSystem.ResetPointer();
        }

        private static void RunStarts()
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    object r = Send(b, "Start");
                    if (r is IEnumerator && b is MonoBehaviour)
                    {
                        StartCoroutine((MonoBehaviour)b, (IEnumerator)r);
                    }
                }
            }
        }

        // ---- registry ----

        internal static List<GameObject> AllGameObjects()
        {
            return s_Objects;
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void RegisterBehaviour(Behaviour b)
        {
            if (!b.m_Registered)
            {
                b.m_Registered = true;
                s_Behaviours.Add(b);
            }
        }

        // Brings Awake/OnEnable/OnDisable up to date for a hierarchy after an active-state change.
        internal static void Refresh(GameObject go)
        {
            if (go.m_Destroyed || !go.m_InScene)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour)
                {
                    RefreshComponent((Behaviour)c);
                }
            }
            Transform t = go.transform;
            foreach (Transform child in t.m_Children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void RefreshComponent(Behaviour b)
        {
            if (b.m_Destroyed || b.gameObject == null || !b.gameObject.m_InScene)
            {
                return;
            }
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
                if (b.m_Destroyed)
                {
                    return;
                }
                active = b.gameObject.activeInHierarchy;
            }
            bool enabled = active && b.enabled;
            if (enabled && !b.m_EnabledState)
            {
                b.m_EnabledState = true;
                Send(b, "OnEnable");
            }
            else if (!enabled && b.m_EnabledState)
            {
                b.m_EnabledState = false;
                Send(b, "OnDisable");
            }
        }

        // ---- messages ----

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_Methods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                s_Methods[type] = byName;
            }
            string key = name + "/" + argCount;
            MethodInfo m;
            if (byName.TryGetValue(key, out m))
            {
                return m;
            }
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition)
                    {
                        m = mi;
                        break;
                    }
                }
            }
            byName[key] = m;
            return m;
        }

        internal static bool HasMessage(Behaviour b, string name, int argCount)
        {
            return FindMethod(b.GetType(), name, argCount) != null;
        }

        // Calls a message by name (any access, declared in the class or a base class); exceptions are logged.
        internal static object Send(Behaviour b, string name, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name, args == null ? 0 : args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            c.m_LastFrame = Time.frameCount;
            return c;
        }

        private static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_Done = true;
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        c.m_Done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is WWW))
                {
                    c.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                c.m_Waiting = y;
                if (y is WaitForSeconds)
                {
                    c.m_WaitUntilTime = Time.time + ((WaitForSeconds)y).m_Seconds;
                }
                return;
            }
        }

        private static bool Ready(Coroutine c)
        {
            object w = c.m_Waiting;
            if (w is WaitForSeconds)
            {
                return Time.time >= c.m_WaitUntilTime - 1e-5f;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).m_Done;
            }
            if (w is WWW)
            {
                return ((WWW)w).isDone;
            }
            // Any other yield, such as WaitForEndOfFrame or WaitForFixedUpdate, resumes in the
            // next frame's coroutine pass after Update. Unity resumes them at the end of the frame
            // or after FixedUpdate.
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done)
                {
                    continue;
                }
                if (c.m_Owner.m_Destroyed || c.m_Owner.gameObject == null || !c.m_Owner.gameObject.activeInHierarchy)
                {
                    c.m_Done = true;
                    continue;
                }
                if (c.m_LastFrame >= Time.frameCount || !Ready(c))
                {
                    continue;
                }
                c.m_LastFrame = Time.frameCount;
                Advance(c);
            }
            s_Coroutines.RemoveAll(x => x.m_Done);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            InvokeEntry e = new InvokeEntry();
            e.Owner = owner;
            e.Method = method;
            e.Due = Time.time + time;
            s_Invokes.Add(e);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (Object.IsNull(e.Owner))
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (Time.time + 1e-5f < e.Due)
                {
                    continue;
                }
                s_Invokes.Remove(e);
                // A method name the owner lacks is dropped silently here, because Send returns
                // null. Unity logs an error that the method couldn't be called.
                Send(e.Owner, e.Method);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            PendingDestroy p = new PendingDestroy();
            p.Target = obj;
            p.Due = Time.time + t;
            s_Destroys.Add(p);
        }

        private static void RunDestroys()
        {
            foreach (PendingDestroy p in s_Destroys.ToArray())
            {
                if (p.Due <= Time.time + 1e-5f)
                {
                    s_Destroys.Remove(p);
                    DestroyNow(p.Target);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                if (!go.m_InScene)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                go.transform.DetachFromParent();
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                if (c.gameObject != null && !c.gameObject.m_InScene)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                if (c is Behaviour)
                {
                    Behaviour b = (Behaviour)c;
                    if (b.m_EnabledState)
                    {
                        b.m_EnabledState = false;
                        Send(b, "OnDisable");
                    }
                    if (b.m_Awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                    RemoveRef(s_Behaviours, b);
                }
                c.m_Destroyed = true;
                if (c.gameObject != null)
                {
                    RemoveRef(c.gameObject.m_Components, c);
                }
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.m_EnabledState)
                    {
                        b.m_EnabledState = false;
                        Send(b, "OnDisable");
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.m_Awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is Behaviour)
                    {
                        RemoveRef(s_Behaviours, (Behaviour)c);
                    }
                }
                g.m_Destroyed = true;
                RemoveRef(s_Objects, g);
            }
        }

        // Removes by reference (Unity's Equals counts destroyed objects as equal to each other).
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    list.RemoveAt(i);
                    return;
                }
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform c in go.transform.m_Children)
            {
                Collect(c.gameObject, all);
            }
        }

        // ---- scenes ----

        internal static void RequestSceneLoad(string scene)
        {
            s_PendingScene = scene;
        }

        private static void RunSceneLoad()
        {
            if (s_PendingScene == null)
            {
                return;
            }
            string scene = s_PendingScene;
            s_PendingScene = null;
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad)
                {
                    DestroyGameObject(go);
                }
            }
            s_Destroys.RemoveAll(p => Object.IsNull(p.Target));
            Time.s_TimeSinceLevelLoad = 0f;
            UnityEngine.SceneManagement.SceneManager.BuildScene(scene);
        }
    }

    public static class Time
    {
        internal static float s_Time;
        internal static float s_DeltaTime;
        internal static float s_TimeSinceLevelLoad;
        internal static float s_FixedTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedTimeStep;

        public static float time
        {
            get { return s_InFixedTimeStep ? s_FixedTime : s_Time; }
        }

        public static float deltaTime
        {
            get { return s_InFixedTimeStep ? fixedDeltaTime : s_DeltaTime; }
        }

        // there is no time scale: unscaled time is game time
        public static float unscaledDeltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float fixedTime
        {
            get { return s_FixedTime; }
        }

        public static float fixedDeltaTime
        {
            // This value is fixed and read-only here. In Unity, Time.fixedDeltaTime can be set.
            get { return 0.02f; }
        }

        public static float timeSinceLevelLoad
        {
            get { return s_TimeSinceLevelLoad; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        internal static void ResetAll()
        {
            s_Time = 0f;
            s_DeltaTime = 0f;
            s_TimeSinceLevelLoad = 0f;
            s_FixedTime = 0f;
            s_FrameCount = 0;
            s_InFixedTimeStep = false;
        }
    }
}

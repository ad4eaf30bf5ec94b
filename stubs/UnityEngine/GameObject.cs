// Stand-in for UnityEngine (Unity engine): GameObject, its components, active flags, tag, layer and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        internal bool m_DontDestroyOnLoad;
        private Transform m_Transform;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            SetTransform(new Transform());
            EnterScene();
        }

        private GameObject(string name, Type transformType)
        {
            this.name = name;
            SetTransform((Transform)Activator.CreateInstance(transformType, true));
        }

        // A GameObject that is not in the scene (prefab templates, copies under construction).
        internal static GameObject CreateDetached(string name, Type transformType)
        {
            return new GameObject(name, transformType);
        }

        private void SetTransform(Transform t)
        {
            t.m_GameObject = this;
            if (m_Transform != null)
            {
                PlayerLoop.RemoveRef(m_Components, m_Transform);
            }
            m_Transform = t;
            m_Components.Insert(0, t);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Unity throws when the tag is not defined in the project, but this stub accepts any
            // string and turns null into "Untagged".
            set { m_Tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// Unity only allows layers 0 to 31 and logs an error otherwise, but this stub stores any
        /// int.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_InScene || !m_ActiveSelf || m_Destroyed)
                {
                    return false;
                }
                Transform p = m_Transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            if (m_InScene)
            {
                PlayerLoop.Refresh(this);
            }
        }

        [Obsolete("use SetActive")]
        public void SetActiveRecursively(bool state)
        {
            SetActiveRecursivelyNoRefresh(state);
            if (m_InScene)
            {
                PlayerLoop.Refresh(this);
            }
        }

        private void SetActiveRecursivelyNoRefresh(bool state)
        {
            m_ActiveSelf = state;
            for (int i = 0; i < m_Transform.childCount; i++)
            {
                m_Transform.GetChild(i).gameObject.SetActiveRecursivelyNoRefresh(state);
            }
        }

        // Puts a detached hierarchy into the scene: registers it and runs Awake/OnEnable where active.
        internal void EnterScene()
        {
            MarkInScene(this);
            PlayerLoop.Refresh(this);
        }

        private static void MarkInScene(GameObject go)
        {
            if (!go.m_InScene)
            {
                go.m_InScene = true;
                PlayerLoop.Register(go);
            }
            foreach (Component c in go.m_Components)
            {
                if (c is Behaviour)
                {
                    PlayerLoop.RegisterBehaviour((Behaviour)c);
                }
            }
            for (int i = 0; i < go.m_Transform.childCount; i++)
            {
                MarkInScene(go.m_Transform.GetChild(i).gameObject);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_Transform))
                {
                    return m_Transform;
                }
                Transform old = m_Transform;
                Transform nt = (Transform)Activator.CreateInstance(componentType, true);
                old.CopyTransformStateTo(nt);
                nt.TakeHierarchyFrom(old);
                SetTransform(nt);
                old.m_Destroyed = true;
                return nt;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            c.OnAdded();
            if (m_InScene && c is Behaviour)
            {
                PlayerLoop.RegisterBehaviour((Behaviour)c);
                PlayerLoop.RefreshComponent((Behaviour)c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list);
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        private bool VisibleForSearch(bool includeInactive)
        {
            // prefab templates (not in the scene) answer by their own active flags
            return includeInactive || (m_InScene ? activeInHierarchy : ActiveInTemplate());
        }

        private bool ActiveInTemplate()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.m_ActiveSelf)
                {
                    return false;
                }
            }
            return true;
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (VisibleForSearch(includeInactive))
            {
                foreach (Component c in m_Components)
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    {
                        list.Add(c);
                    }
                }
            }
            for (int i = 0; i < m_Transform.childCount; i++)
            {
                m_Transform.GetChild(i).gameObject.CollectInChildren(type, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.VisibleForSearch(false))
                {
                    continue;
                }
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c is Behaviour)
                {
                    PlayerLoop.Send((Behaviour)c, methodName, value);
                }
            }
        }

        // ---- finding ----

        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (go.name != first || !go.activeInHierarchy)
                {
                    continue;
                }
                if (fromRoot && go.transform.parent != null)
                {
                    continue;
                }
                if (rest == null)
                {
                    return go;
                }
                Transform t = go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            // Unity throws when the tag is not defined, but this stub simply returns null when no
            // active object has that tag.
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}

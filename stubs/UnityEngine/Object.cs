// Stand-in for UnityEngine (Unity engine): Object, the base of every engine object (Unity's ==, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID()
        {
            // Identity hash codes can repeat across live objects, while Unity's instance IDs are
            // unique among loaded objects.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return CloneObject(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)CloneObject(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)CloneObject(original, true, position, rotation);
        }

        private static Object CloneObject(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp != null)
            {
                go = comp.gameObject;
            }
            if (go == null)
            {
                // Objects outside a GameObject get a shallow field copy here, so their reference
                // fields stay shared with the original. Unity copies their serialized data
                // instead.
                Object copy = original.ShallowCopy();
                copy.m_Destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = Cloner.CloneHierarchy(go, map);
            root.name = go.name + "(Clone)";
            Transform rt = root.transform;
            if (placed)
            {
                rt.position = position;
                rt.rotation = rotation;
            }
            else
            {
                // the copy keeps the original's place in the world
                rt.position = go.transform.position;
                rt.rotation = go.transform.rotation;
            }
            root.EnterScene();
            if (comp != null)
            {
                return map[comp];
            }
            return root;
        }

        internal virtual Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                // A child marks its whole root hierarchy here. Unity applies this only to root
                // GameObjects and logs a warning otherwise.
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                // Only components are tested, so FindObjectOfType<GameObject>() gives null here,
                // while Unity returns an active GameObject.
                foreach (Component c in go.m_Components)
                {
                    if (c is T && (!(c is Behaviour) || ((Behaviour)c).enabled))
                    {
                        return (T)(Object)c;
                    }
                }
            }
            return null;
        }
    }

    // Deep copy of a GameObject hierarchy with its components (used by Instantiate).
    internal static class Cloner
    {
        public static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            List<Component> copies = new List<Component>();
            GameObject root = CloneGo(src, null, map, copies);
            foreach (Component c in copies)
            {
                Repoint(c, map);
                c.OnCloned();
            }
            return root;
        }

        private static GameObject CloneGo(GameObject src, Transform parentCopy, Dictionary<Object, Object> map, List<Component> copies)
        {
            GameObject go = GameObject.CreateDetached(src.name, src.transform.GetType());
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            Transform t = go.transform;
            Transform st = src.transform;
            st.CopyTransformStateTo(t);
            map[st] = t;
            if (parentCopy != null)
            {
                t.AttachTo(parentCopy);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = (Component)c.ShallowCopy();
                ResetUnserialized(cc);
                cc.ResetForCopy(go);
                go.m_Components.Add(cc);
                map[c] = cc;
                copies.Add(cc);
            }
            for (int i = 0; i < st.childCount; i++)
            {
                CloneGo(st.GetChild(i).gameObject, t, map, copies);
            }
            return go;
        }

        // Unity copies only serialized fields. Here a script's other fields that hold runtime objects (collections,
        // class instances, delegates; not engine objects, values or strings) start from the values a fresh instance
        // has (its field initializers), so copies never share such state. The engine stand-ins (UnityEngine.*) keep
        // their whole state and fix it up in OnCloned.
        private static void ResetUnserialized(Component copy)
        {
            Type type = copy.GetType();
            if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine"))
            {
                return;
            }
            object fresh;
            try
            {
                fresh = Activator.CreateInstance(type, true);
            }
            catch (Exception)
            {
                // If no fresh instance can be built, the copy keeps the original's runtime objects
                // and shares them.
                return;
            }
            foreach (FieldInfo f in FieldsOf(type))
            {
                Type ft = f.FieldType;
                bool runtimeObject = !ft.IsValueType && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft);
                if (runtimeObject && !IsSerialized(f))
                {
                    f.SetValue(copy, f.GetValue(fresh));
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            // Every auto-property backing field counts as serialized here. Unity serializes one
            // only when it is marked [field: SerializeField].
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.Name.EndsWith("k__BackingField");
        }

        private static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        private static List<FieldInfo> FieldsOf(Type type)
        {
            List<FieldInfo> list;
            if (s_Fields.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    list.Add(f);
                }
            }
            s_Fields[type] = list;
            return list;
        }

        private static void Repoint(Component c, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in FieldsOf(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v == null)
                {
                    continue;
                }
                object nv = Map(v, map);
                if (!ReferenceEquals(nv, v))
                {
                    f.SetValue(c, nv);
                }
            }
        }

        private static object Map(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : v;
            }
            Array arr = v as Array;
            if (arr != null && arr.Rank == 1)
            {
                Array copy = (Array)arr.Clone();
                if (!arr.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        object e = copy.GetValue(i);
                        if (e is Object || IsPlainSerializable(e.GetType()))
                        {
                            copy.SetValue(Map(e, map), i);
                        }
                    }
                }
                return copy;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object e in src)
                {
                    // List elements that are plain [Serializable] classes stay shared with the
                    // original here, unlike array elements. Unity gives the copy its own
                    // instances.
                    copy.Add(e is Object ? Map(e, map) : e);
                }
                return copy;
            }
            // a plain [Serializable] class of the project is serialized by value: the copy gets its own instance
            if (IsPlainSerializable(vt))
            {
                object copy = s_MemberwiseClone.Invoke(v, null);
                foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object fv = f.GetValue(copy);
                    if (fv != null)
                    {
                        f.SetValue(copy, Map(fv, map));
                    }
                }
                return copy;
            }
            return v;
        }

        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && t.Assembly == typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}

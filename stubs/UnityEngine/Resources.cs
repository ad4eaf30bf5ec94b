// Stand-in for UnityEngine (Unity engine): Resources (loading from Assets/Resources), ScriptableObject, TextAsset
// and the art placeholders (Sprite, Texture, Texture2D, Material, Shader, AudioClip, RenderTexture).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Stand-in interface: a ScriptableObject asset that reads itself from the JSON text of its .asset file.
    public interface IJsonAsset
    {
        void LoadJson(string json);
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        // Stand-in: the folder that stands for the project's Assets/ (default: <app folder>/Assets).
        public static string AssetRoot
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            return LoadFrom(Path.Combine(AssetRoot, "Resources", path), path, systemTypeInstance);
        }

        // Stand-in: loads an asset by its project path ("Assets/Main/Prefabs/Characters/player.prefab").
        public static Object LoadAtPath(string assetPath, Type type)
        {
            string noExt = Path.ChangeExtension(assetPath.Substring("Assets/".Length), null);
            return LoadFrom(Path.Combine(AssetRoot, noExt), noExt, type);
        }

        // Loads each file of the folder as T; files that are no such asset (e.g. a README) are left out.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            // A missing folder throws DirectoryNotFoundException here, where Unity's LoadAll
            // returns an empty array.
            List<string> files = new List<string>(Directory.GetFiles(Path.Combine(AssetRoot, "Resources", path)));
            files.Sort(StringComparer.Ordinal);
            foreach (string f in files)
            {
                T o = (T)Load(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f), typeof(T));
                if (o != null)
                {
                    list.Add(o);
                }
            }
            return list.ToArray();
        }

        // Clears the stand-in's asset cache (the next Load reads the files again).
        public static void UnloadUnusedAssets()
        {
            // Unity unloads only assets that nothing refers to. This drops every cached asset, so
            // a later Load returns a new object even for one still in use.
            s_Cache.Clear();
        }

        private static Object LoadFrom(string fullNoExt, string shortPath, Type type)
        {
            // The type is part of the key, so Load<Object> and Load<GameObject> on one prefab give
            // two distinct objects, while Unity gives the same asset for both.
            string key = type.FullName + "|" + fullNoExt;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached != null)
            {
                return cached;
            }
            Object result = LoadUncached(fullNoExt, shortPath, type);
            if (result != null)
            {
                s_Cache[key] = result;
            }
            return result;
        }

        private static Object LoadUncached(string fullNoExt, string shortPath, Type type)
        {
            string name = Path.GetFileName(shortPath.TrimEnd('/'));
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                string prefab = fullNoExt + ".prefab";
                if (File.Exists(prefab))
                {
                    return PrefabLoader.Load(prefab, name);
                }
                if (type != typeof(Object))
                {
                    return null;
                }
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                // Only .bytes files become TextAssets here, while Unity also loads .txt, .json and
                // other text extensions as TextAsset.
                if (!File.Exists(fullNoExt + ".bytes"))
                {
                    return null;
                }
                TextAsset t = new TextAsset(File.ReadAllBytes(fullNoExt + ".bytes"));
                t.name = name;
                return t;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string asset = fullNoExt + ".asset";
                if (!File.Exists(asset))
                {
                    return null;
                }
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                IJsonAsset json = so as IJsonAsset;
                if (json != null)
                {
                    json.LoadJson(File.ReadAllText(asset));
                }
                return so;
            }
            // the art the code loads: a blank placeholder
            if (type == typeof(Material) || type == typeof(Sprite))
            {
                // No file is checked, so any path gives a blank placeholder, where Unity returns
                // null for a path with no asset.
                Object o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            return null;
        }
    }

    public class ScriptableObject : Object
    {
        protected ScriptableObject()
        {
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            so.CallMessage("Awake");
            so.CallMessage("OnEnable");
            return so;
        }

        private void CallMessage(string message)
        {
            for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                System.Reflection.MethodInfo m = t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(this, null);
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                    return;
                }
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_Bytes); }
        }

        public override string ToString()
        {
            return text;
        }
    }

    // ---- art placeholders: blank objects that keep the values the code sets ----

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
        }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Shader : Object
    {
        // The shaders the code looks up by name: blank placeholders named after the name.
        public static Shader Find(string name)
        {
            // Every call makes a new placeholder, whatever the name. Unity returns null for an
            // unknown shader and the same object on repeated calls.
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            mainTexture = source.mainTexture;
            foreach (KeyValuePair<string, float> p in source.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector4> p in source.m_Vectors) m_Vectors[p.Key] = p.Value;
            name = source.name;
        }

        internal override Object ShallowCopy()
        {
            return new Material(this);
        }

        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; return m_Vectors.TryGetValue(name, out v) ? v : Vector4.zero; }
    }

    public sealed class AudioClip : Object
    {
    }
}

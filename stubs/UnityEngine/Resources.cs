// Stand-in for UnityEngine (Unity engine): Resources (loading from Assets/Resources), ScriptableObject, TextAsset
// and the art placeholders (Sprite, Texture, Texture2D, Material, Shader, AudioClip, RenderTexture, Mesh, Font).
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
        private static string s_AssetRoot;
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly string[] s_TextExtensions = { ".bytes", ".txt", ".json", ".xml", ".csv", ".html", ".yaml" };

        // Stand-in: the folder that stands for the project's Assets/ (default: <app folder>/Assets).
        public static string AssetRoot
        {
            get { return s_AssetRoot ?? Path.Combine(AppContext.BaseDirectory, "Assets"); }
            set
            {
                s_AssetRoot = value;
                s_Cache.Clear();
            }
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
            if (assetPath == null)
            {
                return null;
            }
            string rel = assetPath.Replace('\\', '/');
            if (rel.StartsWith("Assets/"))
            {
                rel = rel.Substring("Assets/".Length);
            }
            string full = Path.Combine(AssetRoot, rel);
            string ext = Path.GetExtension(full);
            if (ext.Length > 0 && File.Exists(full))
            {
                full = full.Substring(0, full.Length - ext.Length);
            }
            string shortPath = assetPath;
            if (Path.GetExtension(shortPath).Length > 0)
            {
                shortPath = shortPath.Substring(0, shortPath.Length - Path.GetExtension(shortPath).Length);
            }
            return LoadFrom(full, shortPath, type);
        }

        public static T LoadAtPath<T>(string assetPath) where T : Object
        {
            return (T)LoadAtPath(assetPath, typeof(T));
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                result[i] = (T)all[i];
            }
            return result;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            string dir = Path.Combine(AssetRoot, "Resources", path ?? "");
            string trimmed = (path ?? "").TrimEnd('/');
            if (Directory.Exists(dir))
            {
                List<string> files = new List<string>(Directory.GetFiles(dir));
                files.Sort(StringComparer.Ordinal);
                HashSet<string> seen = new HashSet<string>();
                foreach (string f in files)
                {
                    if (f.EndsWith(".meta") || Path.GetFileName(f).StartsWith(".") || Path.GetFileName(f) == "README.md")
                    {
                        continue;
                    }
                    string stem = Path.GetFileNameWithoutExtension(f);
                    if (!seen.Add(stem))
                    {
                        continue;
                    }
                    Object o = Load(trimmed.Length == 0 ? stem : trimmed + "/" + stem, systemTypeInstance);
                    if (o != null)
                    {
                        list.Add(o);
                    }
                }
            }
            else
            {
                Object single = Load(path, systemTypeInstance);
                if (single != null)
                {
                    list.Add(single);
                }
            }
            return list.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        // Clears the stand-in's asset cache (the next Load reads the files again).
        public static void UnloadUnusedAssets()
        {
            s_Cache.Clear();
        }

        internal static bool IsPlaceholderType(Type type)
        {
            return typeof(Texture).IsAssignableFrom(type) || typeof(Sprite).IsAssignableFrom(type)
                || typeof(Material).IsAssignableFrom(type) || typeof(Shader).IsAssignableFrom(type)
                || typeof(AudioClip).IsAssignableFrom(type) || typeof(AnimationClip).IsAssignableFrom(type)
                || typeof(Mesh).IsAssignableFrom(type) || typeof(Font).IsAssignableFrom(type);
        }

        private static Object LoadFrom(string fullNoExt, string shortPath, Type type)
        {
            if (type == null)
            {
                type = typeof(Object);
            }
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

        // An abstract asset type (e.g. a base class asked for by the code) is read as its first concrete subclass.
        private static Type ConcreteTypeOf(Type type)
        {
            foreach (Type t in type.Assembly.GetTypes())
            {
                if (!t.IsAbstract && type.IsAssignableFrom(t))
                {
                    return t;
                }
            }
            return null;
        }

        private static Object LoadUncached(string fullNoExt, string shortPath, Type type)
        {
            string name = Path.GetFileName(shortPath.TrimEnd('/'));
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                string prefab = fullNoExt + ".prefab";
                if (File.Exists(prefab))
                {
                    GameObject go = PrefabLoader.Load(prefab, name);
                    if (go == null || type == typeof(GameObject) || type == typeof(Object))
                    {
                        return go;
                    }
                    return go.GetComponent(type);
                }
                if (type != typeof(Object))
                {
                    return null;
                }
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in s_TextExtensions)
                {
                    if (File.Exists(fullNoExt + ext))
                    {
                        TextAsset t = new TextAsset(File.ReadAllBytes(fullNoExt + ext));
                        t.name = name;
                        return t;
                    }
                }
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string asset = fullNoExt + ".asset";
                if (type.IsAbstract)
                {
                    type = ConcreteTypeOf(type);
                }
                if (!File.Exists(asset) || type == null)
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
            if (IsPlaceholderType(type) && !type.IsAbstract)
            {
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

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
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

        public TextAsset() : this(new byte[0])
        {
        }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? ""))
        {
        }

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
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D whiteTexture
        {
            get { return new Texture2D(4, 4) { name = "white" }; }
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; set; }

        public Rect rect { get; set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.name = texture == null ? "" : texture.name;
            return s;
        }
    }

    public sealed class Shader : Object
    {
        // The shaders the code looks up by name: blank placeholders named after the name.
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }

        public static int PropertyToID(string name)
        {
            return name == null ? 0 : name.GetHashCode();
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            CopyFrom(source);
            name = source.name;
        }

        private void CopyFrom(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (KeyValuePair<string, float> p in source.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector4> p in source.m_Vectors) m_Vectors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Color> p in source.m_Colors) m_Colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in source.m_Textures) m_Textures[p.Key] = p.Value;
            foreach (string k in source.m_Keywords) m_Keywords.Add(k);
        }

        internal override Object ShallowCopy()
        {
            return new Material(this);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = -1;

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetVector("_MainTex_ST_Offset"); }
            set { SetVector("_MainTex_ST_Offset", value); }
        }

        public Vector2 mainTextureScale
        {
            get
            {
                Vector4 v;
                return m_Vectors.TryGetValue("_MainTex_ST_Scale", out v) ? (Vector2)(Vector3)v : Vector2.one;
            }
            set { SetVector("_MainTex_ST_Scale", value); }
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInt(string name, int value) { m_Floats[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; return m_Vectors.TryGetValue(name, out v) ? v : Vector4.zero; }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : Color.white; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
        public bool HasProperty(string name) { return m_Floats.ContainsKey(name) || m_Vectors.ContainsKey(name) || m_Colors.ContainsKey(name) || m_Textures.ContainsKey(name); }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class Mesh : Object
    {
    }

    public sealed class Font : Object
    {
    }
}

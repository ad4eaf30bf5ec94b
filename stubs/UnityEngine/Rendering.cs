// Stand-in for UnityEngine (Unity engine): renderers, Camera, Light, Projector, LineRenderer, ParticleSystem,
// AudioSource, Graphics and QualitySettings. Nothing is drawn: they keep the values the code sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_SharedMaterial;
        private Material m_Instance;

        public bool enabled { get; set; } = true;

        public bool isVisible
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public bool receiveShadows { get; set; } = true;

        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set
            {
                m_SharedMaterial = value;
                m_Instance = null;
            }
        }

        // The renderer's own copy of its shared material, made on first use (as Unity does).
        public Material material
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = m_SharedMaterial == null ? new Material() : new Material(m_SharedMaterial);
                    m_Instance.name = (m_SharedMaterial == null ? "Default-Material" : m_SharedMaterial.name) + " (Instance)";
                }
                return m_Instance;
            }
            set
            {
                m_Instance = value;
                m_SharedMaterial = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return m_SharedMaterial == null ? new Material[0] : new[] { m_SharedMaterial }; }
            set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }

        internal override void OnCloned()
        {
            if (m_Instance != null && m_Instance != m_SharedMaterial)
            {
                m_Instance = new Material(m_Instance);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }

        public Mesh sharedMesh { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public int numPositions
        {
            get { return positionCount; }
            set { positionCount = value; }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            m_Positions = (Vector3[])positions.Clone();
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }

        internal override void OnCloned()
        {
            base.OnCloned();
            m_Positions = (Vector3[])m_Positions.Clone();
        }
    }

    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        public bool Contains(Vector3 p)
        {
            Vector3 a = min;
            Vector3 b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }

        public bool Intersects(Bounds o)
        {
            Vector3 a = min;
            Vector3 b = max;
            Vector3 c = o.min;
            Vector3 d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }

        public void Encapsulate(Vector3 p)
        {
            Vector3 a = Vector3.Min(min, p);
            Vector3 b = Vector3.Max(max, p);
            m_Center = (a + b) * 0.5f;
            m_Extents = (b - a) * 0.5f;
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class Camera : Behaviour
    {
        private float m_Aspect = -1f;
        private Shader m_ReplacementShader;
        private string m_ReplacementTag;

        public float fieldOfView { get; set; } = 60f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public float depth { get; set; }

        public int cullingMask { get; set; } = -1;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public RenderTexture targetTexture { get; set; }

        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Math.Max(1, Screen.height); }
            set { m_Aspect = value; }
        }

        public void ResetAspect()
        {
            m_Aspect = -1f;
        }

        // The enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.AllGameObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera current
        {
            get { return main; }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (GameObject go in PlayerLoop.AllGameObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled)
                    {
                        list.Add(c);
                    }
                }
                return list.ToArray();
            }
        }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            m_ReplacementShader = shader;
            m_ReplacementTag = replacementTag;
        }

        public void ResetReplacementShader()
        {
            m_ReplacementShader = null;
            m_ReplacementTag = null;
        }

        // Stand-in: the replacement shader and tag last set (null when none).
        public Shader ReplacementShader
        {
            get { return m_ReplacementShader; }
        }

        public string ReplacementTag
        {
            get { return m_ReplacementTag; }
        }

        public void Render()
        {
        }

        // Camera space: x right, y up, z forward (distance in front of the camera).
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformDirection(position - transform.position);
            if (orthographic)
            {
                return new Vector3(p.x / (2f * orthographicSize * aspect) + 0.5f, p.y / (2f * orthographicSize) + 0.5f, p.z);
            }
            float f = 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            float z = Math.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            return new Vector3((p.x * f / aspect / z + 1f) * 0.5f, (p.y * f / z + 1f) * 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 local;
            if (orthographic)
            {
                local = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
            }
            else
            {
                float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
                local = new Vector3((position.x * 2f - 1f) * t * aspect * position.z, (position.y * 2f - 1f) * t * position.z, position.z);
            }
            return transform.position + transform.TransformDirection(local);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(o, transform.forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;

        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;

        public float spotAngle { get; set; } = 30f;

        public LightShadows shadows { get; set; }

        public int cullingMask { get; set; } = -1;
    }

    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 10f;

        public float fieldOfView { get; set; } = 60f;

        public float aspectRatio { get; set; } = 1f;

        public float nearClipPlane { get; set; } = 0.1f;

        public float farClipPlane { get; set; } = 100f;

        public int ignoreLayers { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;
        private float m_Time;

        // Stand-in data: the effect's length and whether it loops.
        public float duration { get; set; } = 1f;

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float playbackSpeed { get; set; } = 1f;

        public float startDelay { get; set; }

        public bool isPlaying
        {
            get { return m_Playing && (loop || time < duration + startDelay); }
        }

        public bool isStopped
        {
            get { return !isPlaying; }
        }

        public bool isPaused { get; private set; }

        // seconds since the last Play
        public float time
        {
            get { return (Time.time - m_Started) * playbackSpeed + m_Time; }
            set
            {
                m_Started = Time.time;
                m_Time = value;
            }
        }

        public int particleCount
        {
            get { return isPlaying ? 1 : 0; }
        }

        private float m_Started;

        internal override void OnAdded()
        {
            m_Playing = playOnAwake;
            m_Started = Time.time;
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            m_Playing = true;
            isPaused = false;
            m_Time = 0f;
            m_Started = Time.time;
            if (withChildren)
            {
                foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                {
                    if (ps != this)
                    {
                        ps.Play(false);
                    }
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren)
            {
                foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                {
                    if (ps != this)
                    {
                        ps.Stop(false);
                    }
                }
            }
        }

        public void Pause()
        {
            isPaused = true;
        }

        public void Clear()
        {
        }

        public void Clear(bool withChildren)
        {
        }

        public void Simulate(float t)
        {
            m_Time += t;
        }

        internal override void OnCloned()
        {
            m_Playing = playOnAwake;
            m_Started = Time.time;
            m_Time = 0f;
        }

        public bool IsAlive()
        {
            return isPlaying;
        }

        public bool IsAlive(bool withChildren)
        {
            return isPlaying;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        // Stand-in: the clips played with PlayOneShot, in order.
        public readonly List<AudioClip> PlayedClips = new List<AudioClip>();

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayedClips.Add(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            PlayedClips.Add(clip);
        }

        internal override void OnCloned()
        {
            // a copy starts with no history
            typeof(AudioSource).GetField("PlayedClips").SetValue(this, new List<AudioClip>());
        }
    }

    public static class Graphics
    {
        // Stand-in: number of blits done (nothing is drawn).
        public static int BlitCount { get; private set; }

        // Stand-in: the material of the last blit (null for a plain copy).
        public static Material LastBlitMaterial { get; private set; }

        public static void Blit(Texture source, RenderTexture dest)
        {
            Blit(source, dest, null);
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            BlitCount++;
            LastBlitMaterial = mat;
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            Blit(source, dest, mat);
        }
    }

    public enum ColorSpace
    {
        Uninitialized = -1,
        Gamma = 0,
        Linear = 1
    }

    public static class QualitySettings
    {
        public static ColorSpace activeColorSpace { get; set; } = ColorSpace.Gamma;

        public static int vSyncCount { get; set; }

        public static int GetQualityLevel()
        {
            return 0;
        }

        public static void SetQualityLevel(int index)
        {
        }
    }
}

// Stand-in for UnityEngine (Unity engine): renderers, Camera, Projector, LineRenderer, ParticleSystem,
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
        }

        internal override void OnCloned()
        {
            if (m_Instance != null)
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
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public float startWidth { get; private set; } = 1f;

        public float endWidth { get; private set; } = 1f;

        public int positionCount
        {
            get { return m_Positions.Length; }
        }

        public void SetVertexCount(int count)
        {
            Array.Resize(ref m_Positions, Math.Max(0, count));
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        internal override void OnCloned()
        {
            base.OnCloned();
            m_Positions = (Vector3[])m_Positions.Clone();
        }
    }

    public sealed class Camera : Behaviour
    {
        // Unity's default vertical field of view, in degrees.
        private const float FieldOfView = 60f;

        private float m_Aspect = -1f;

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Math.Max(1, Screen.height); }
            set { m_Aspect = value; }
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

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            ReplacementShader = shader;
            ReplacementTag = replacementTag;
        }

        public void ResetReplacementShader()
        {
            SetReplacementShader(null, null);
        }

        // Stand-in: the replacement shader and tag last set (null when none).
        public Shader ReplacementShader { get; private set; }

        public string ReplacementTag { get; private set; }

        // A perspective projection; camera space: x right, y up, z forward (distance in front of the camera).
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformDirection(position - transform.position);
            float f = 1f / (float)Math.Tan(FieldOfView * Mathf.Deg2Rad * 0.5f);
            float z = Math.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            return new Vector3((p.x * f / aspect / z + 1f) * 0.5f * Screen.width, (p.y * f / z + 1f) * 0.5f * Screen.height, p.z);
        }
    }

    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }

        public float orthographicSize { get; set; } = 10f;
    }

    // An effect plays for one second (at playbackSpeed 1) from Play, or from being added or copied (play on awake).
    public sealed class ParticleSystem : Component
    {
        private const float Duration = 1f;

        private float m_Started;

        public float playbackSpeed { get; set; } = 1f;

        public bool isPlaying
        {
            get { return (Time.time - m_Started) * playbackSpeed < Duration; }
        }

        internal override void OnAdded()
        {
            m_Started = Time.time;
        }

        internal override void OnCloned()
        {
            m_Started = Time.time;
        }

        public void Play(bool withChildren)
        {
            m_Started = Time.time;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        // Stand-in: the clips played with PlayOneShot, in order.
        public List<AudioClip> PlayedClips { get; private set; } = new List<AudioClip>();

        public float volume { get; set; } = 1f;

        public void PlayOneShot(AudioClip clip)
        {
            PlayedClips.Add(clip);
        }

        internal override void OnCloned()
        {
            // a copy starts with no history
            PlayedClips = new List<AudioClip>();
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
    }

    public enum ColorSpace
    {
        Gamma = 0,
        Linear = 1
    }

    public static class QualitySettings
    {
        public static ColorSpace activeColorSpace { get; set; } = ColorSpace.Gamma;
    }
}

// Stand-in for Colorful FX (camera image-effect plug-in): BaseEffect, the base of its effects (shader, material and
// the camera's OnRenderImage).
using UnityEngine;

namespace Colorful
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class BaseEffect : MonoBehaviour
    {
        public Shader Shader;

        protected Material m_Material;

        /// <summary>
        /// The effect's material, made from Shader on first use.
        /// </summary>
        public Material Material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader);
                }
                return m_Material;
            }
        }

        protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination);
        }
    }
}

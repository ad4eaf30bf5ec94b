/*
 * Animates a wave offset on the renderer's shared material every frame, edit mode included, and
 * does nothing when there is no renderer or material.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    public class WaterBasic : MonoBehaviour
    {
        void Update()
        {
            Renderer renderer = GetComponent<Renderer>();
            if (!renderer)
            {
                return;
            }
            Material sharedMaterial = renderer.sharedMaterial;
            if (!sharedMaterial)
            {
                return;
            }

            // Set water normal offset based on world time
            Vector4 v = sharedMaterial.GetVector("WaveSpeed");
            float waveScale = sharedMaterial.GetFloat("_WaveScale");
            float t = (Time.time / 20.0f);
            // Offset is WaveSpeed times time/20 times _WaveScale, and Repeat wraps each part into
            // 0 to 1: speed x 9 with scale 0.1 at 40 seconds gives 1.8, written as 0.8.
            Vector4 offset4 = v * (t * waveScale);
            Vector4 offsetClamped = new Vector4(Mathf.Repeat(offset4.x, 1.0f), Mathf.Repeat(offset4.y, 1.0f),
                                                Mathf.Repeat(offset4.z, 1.0f), Mathf.Repeat(offset4.w, 1.0f));
            // Writing to the shared material changes every renderer that uses it.
            sharedMaterial.SetVector("_WaveOffset", offsetClamped);
        }
    }
}

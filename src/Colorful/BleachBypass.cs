/*
 * Image effect that blends a bleach-bypass shader result into the frame by Amount, which is passed
 * to the material as _Amount.
 */
using UnityEngine;

namespace Colorful
{
	[ExecuteInEditMode]
	[AddComponentMenu("Colorful FX/Color Correction/Bleach Bypass")]
	[HelpURL("http://www.docs.example/colorful/doc/color-correction/bleach-bypass.html")]
	public class BleachBypass : BaseEffect
	{
		[Tooltip("Blending factor.")]
		[Range(0f, 1f)]
		public float Amount = 1f;

		protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			// Render BleachBypass
			if (Amount <= 0f)
			{
				// At zero or below, the frame is copied unchanged and the material is skipped.
				Graphics.Blit(source, destination);
				return;
			}

			Material.SetFloat("_Amount", Amount);
			Graphics.Blit(source, destination, Material);
		}
	}
}

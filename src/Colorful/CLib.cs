/*
 * Static math helpers and a linear color-space check.
 */
using UnityEngine;

namespace Colorful
{
	public static class CLib
	{
		public const float PI_2 = Mathf.PI / 2f;
		public const float PI2 = Mathf.PI * 2f;

		// Not found in Mathf
		public static float Frac(float f)
		{
			// Returns the fractional part measured toward negative infinity, so -1.25 gives 0.75.
			return f - Mathf.Floor(f);
		}

		public static bool IsLinearColorSpace()
		{
			return QualitySettings.activeColorSpace == ColorSpace.Linear;
		}

		public static bool Approximately(float source, float about, float range = 0.0001f)
		{
			// The comparison is strict, so a gap exactly equal to range fails.
			return Mathf.Abs(source - about) < range;
		}
	}
}

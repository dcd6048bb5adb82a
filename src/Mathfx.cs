using UnityEngine;

/// <summary>
/// Small maths helpers beside Mathf.
/// </summary>
public static class Mathfx
{
	/// <summary>
	/// Maps value from the range min..max onto 0..1, clamped at both ends.
	/// </summary>
	public static float Remap01(float value, float min, float max)
	{
		if (Mathf.Approximately(min, max))
		{
			return value < min ? 0f : 1f;
		}
		return Mathf.Clamp01((value - min) / (max - min));
	}
}

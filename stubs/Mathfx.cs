// Stand-in for the Mathfx helper (a community maths script): Hermite eases from start to end.
using UnityEngine;

public static class Mathfx
{
	public static float Hermite(float start, float end, float value)
	{
		float t = Mathf.Clamp01(value);
		return Mathf.Lerp(start, end, t * t * (3f - 2f * t));
	}
}

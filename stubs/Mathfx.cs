// Stand-in for the Mathfx helper script (Unify community wiki), written for this project: only the members the scripts call.
using UnityEngine;

public static class Mathfx
{
	// Ease in and out between start and end.
	public static float Hermite(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value * value * (3f - 2f * value));
	}

	// A decaying bounce, 0 at x = 1.
	public static float Bounce(float x)
	{
		return Mathf.Abs(Mathf.Sin(6.28f * (x + 1f) * (x + 1f)) * (1f - x));
	}
}

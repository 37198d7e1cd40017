// Stand-in for Unity's Random (UnityEngine), written for this project: only the members the scripts call.
// A xorshift128 generator like Unity's; the sequence for a given seed is not promised to match Unity's.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint sX, sY, sZ, sW;

		static Random() { InitState(Environment.TickCount); }

		public static void InitState(int seed)
		{
			sX = (uint)seed;
			sY = sX * 1812433253u + 1u;
			sZ = sY * 1812433253u + 1u;
			sW = sZ * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = sX ^ (sX << 11);
			sX = sY; sY = sZ; sZ = sW;
			return sW = (sW ^ (sW >> 19)) ^ (t ^ (t >> 8));
		}

		// In [0, 1], both ends included.
		public static float value { get { return (Next() & 0x007FFFFFu) * (1f / 8388607f); } }

		// In [min, max], both ends included.
		public static float Range(float min, float max)
		{
			float t = value;
			return min * (1f - t) + max * t;
		}

		// In [min, max) when min < max, in (max, min] when min > max, min when equal.
		public static int Range(int min, int max)
		{
			if (min < max) return (int)((long)min + Next() % (uint)((long)max - min));
			if (min > max) return (int)((long)min - Next() % (uint)((long)min - max));
			return min;
		}
	}
}

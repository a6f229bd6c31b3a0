// Stand-in for the Unity engine: Random (xorshift128; integer Range excludes the maximum, float Range includes it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint x;
		static uint y;
		static uint z;
		static uint w;

		static Random()
		{
			InitState(Environment.TickCount);
		}

		public static void InitState(int seed)
		{
			x = (uint)seed;
			y = x * 1812433253u + 1u;
			z = y * 1812433253u + 1u;
			w = z * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y;
			y = z;
			z = w;
			w = w ^ (w >> 19) ^ t ^ (t >> 8);
			return w;
		}

		/// <summary>A number in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return (Next() & 0x7FFFFFu) / (float)0x7FFFFF; }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return min + (int)(Next() % (uint)(max - min));
			}
			if (min > max)
			{
				return min - (int)(Next() % (uint)(min - max));
			}
			return min;
		}
	}
}

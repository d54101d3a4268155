// Stand-in for the Unity engine's Random (UnityEngine.Random): a seedable xorshift128 generator.
namespace UnityEngine
{
	public static class Random
	{
		static uint x, y, z, w;
		static int s_seed;

		static Random() { seed = System.Environment.TickCount; }

		public static int seed
		{
			get { return s_seed; }
			set
			{
				s_seed = value;
				x = (uint)value;
				y = x * 1812433253u + 1u;
				z = y * 1812433253u + 1u;
				w = z * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y; y = z; z = w;
			return w = w ^ (w >> 19) ^ t ^ (t >> 8);
		}

		// 0..1, both ends included.
		public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

		// min..max, both ends included.
		public static float Range(float min, float max)
		{
			float t = value;
			return (1f - t) * min + t * max;
		}

		// min..max-1; when max < min, max+1..min; min when equal.
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + (long)(Next() % (uint)((long)max - min)));
			if (min > max) return (int)(min - (long)(Next() % (uint)((long)min - max)));
			return min;
		}
	}
}

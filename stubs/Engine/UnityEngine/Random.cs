// Stand-in for UnityEngine.Random: a seedable xorshift128 generator; the same seed gives the same sequence.
namespace UnityEngine
{
	public sealed class Random
	{
		private static int s_seed;
		private static uint s_x, s_y, s_z, s_w;

		static Random() { seed = System.Environment.TickCount; }

		public static int seed
		{
			get { return s_seed; }
			set
			{
				s_seed = value;
				s_x = (uint)value;
				s_y = s_x * 1812433253u + 1u;
				s_z = s_y * 1812433253u + 1u;
				s_w = s_z * 1812433253u + 1u;
			}
		}

		private static uint Next()
		{
			uint t = s_x ^ (s_x << 11);
			s_x = s_y; s_y = s_z; s_z = s_w;
			s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
			return s_w;
		}

		/// <summary>A float from 0.0 to 1.0, both included.</summary>
		public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

		/// <summary>A float from min to max, both included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>An int from min included to max excluded; min when they are equal.</summary>
		public static int Range(int min, int max)
		{
			if (min == max) { return min; }
			long span = (long)max - min;
			if (span > 0) { return (int)(min + (long)(Next() % (ulong)span)); }
			return (int)(min - (long)(Next() % (ulong)(-span)));
		}
	}
}

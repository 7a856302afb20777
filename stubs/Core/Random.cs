// Stand-in for Unity's UnityEngine.Random: one seeded generator, so that runs repeat exactly.
using System;

namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// The seed is always 0, unlike Unity, which seeds differently each run.
		/// </summary>
		private static System.Random s_tGenerator = new System.Random(0);

		// the generator as the program starts
		internal static void Reset() { s_tGenerator = new System.Random(0); }

		public static float value { get { return (float)s_tGenerator.NextDouble(); } }

		// the maximum is inclusive for floats
		public static float Range(float min, float max) { return min + (max - min) * (float)s_tGenerator.NextDouble(); }

		// the maximum is exclusive for ints
		public static int Range(int min, int max) { return max > min ? s_tGenerator.Next(min, max) : min; }
	}
}

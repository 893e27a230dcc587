// Stand-in for UnityEngine.Random: seedable pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static int seed { set { rng = new System.Random(value); } }

		// max is inclusive for floats
		public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }

		// max is exclusive for ints
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
	}
}

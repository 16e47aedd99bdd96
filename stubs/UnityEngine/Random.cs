// Stand-in for Unity's Random (scripting API), backed by System.Random; InitState(seed) repeats a run.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_rng = new System.Random();

		public static void InitState(int seed) { s_rng = new System.Random(seed); }

		// [0, 1], both ends included, as Unity's.
		public static float value => (float)(s_rng.Next() / (double)(int.MaxValue - 1));

		// Upper bound exclusive; Range(a, a) = a; with min > max the result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (min < max) return min + s_rng.Next(max - min);
			if (min > max) return min - s_rng.Next(min - max);
			return min;
		}

		// Both bounds inclusive.
		public static float Range(float min, float max)
		{
			float r = min + (max - min) * value;
			return min <= max ? Mathf.Clamp(r, min, max) : Mathf.Clamp(r, max, min);
		}
	}
}

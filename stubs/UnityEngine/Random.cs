// Stand-in for Unity's Random (UnityEngine), for running the game's scripts outside Unity.
namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so runs repeat; Unity seeds randomly each start.
		/// </summary>
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) { rng = new System.Random(seed); }

		public static float value { get { return rng.Next(0, 16777217) / 16777216f; } }

		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			if (min > max)
				return rng.Next(max + 1, min + 1);
			return rng.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true) {
					float x = Range(-1f, 1f), y = Range(-1f, 1f), z = Range(-1f, 1f);
					if (x * x + y * y + z * z <= 1f)
						return new Vector3(x, y, z);
				}
			}
		}
	}
}

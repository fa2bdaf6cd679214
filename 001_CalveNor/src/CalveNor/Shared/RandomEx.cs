/*
 * Wraps Unity's random ranges: integers exclude the upper bound, floats include both ends.
 */
namespace CalveNor.Shared
{
	public static class RandomEx
	{
		// 0 to count - 1
		public static int Random(int count) => UnityEngine.Random.Range(0, count);

		public static float BetweenInclusive(float min, float max) => UnityEngine.Random.Range(min, max);
	}
}

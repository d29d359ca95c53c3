// Stand-in for the Unity engine (UnityEngine): math value types. Written from Unity's documentation, not Unity's code.
using System;

namespace UnityEngine
{
	// Not a static class: game code declares fields of this type. Every member is static.
	public sealed class Random
	{
		static global::System.Random s_Rng = new global::System.Random();

		// Uniform on [0, 1] with both ends included, at float (24-bit) resolution.
		public static float value => s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (maxExclusive <= minInclusive) return minInclusive;
			return s_Rng.Next(minInclusive, maxExclusive);
		}
	}
}

// Stand-in for Unity's Mathf and Random: float helpers with the engine's rounding and sign rules,
// Perlin noise, and a seedable random source.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		private static int[] g_Permutation;

		public static int Abs(int in_Value) => Math.Abs(in_Value);
		public static float Abs(float in_Value) => Math.Abs(in_Value);
		public static int Min(int in_A, int in_B) => in_A < in_B ? in_A : in_B;
		public static float Min(float in_A, float in_B) => in_A < in_B ? in_A : in_B;
		public static int Max(int in_A, int in_B) => in_A > in_B ? in_A : in_B;
		public static float Max(float in_A, float in_B) => in_A > in_B ? in_A : in_B;
		public static float Clamp(float in_Value, float in_Min, float in_Max) => in_Value < in_Min ? in_Min : (in_Value > in_Max ? in_Max : in_Value);
		public static float Clamp01(float in_Value) => Clamp(in_Value, 0f, 1f);

		// in_T is clamped to 0..1.
		public static float Lerp(float in_A, float in_B, float in_T) => in_A + (in_B - in_A) * Clamp01(in_T);

		// Halves round to the even neighbour, as in the engine.
		public static float Round(float in_Value) => (float)Math.Round(in_Value, MidpointRounding.ToEven);

		public static int RoundToInt(float in_Value) => (int)Math.Round(in_Value, MidpointRounding.ToEven);
		public static float Sqrt(float in_Value) => (float)Math.Sqrt(in_Value);

		// Sign(0) is 1, as in the engine.
		public static float Sign(float in_Value) => in_Value >= 0f ? 1f : -1f;

		// Wraps in_T into 0..in_Length.
		public static float Repeat(float in_T, float in_Length) => Clamp(in_T - (float)Math.Floor(in_T / in_Length) * in_Length, 0f, in_Length);

		// Goes 0..in_Length and back again.
		public static float PingPong(float in_T, float in_Length) => in_Length - Math.Abs(Repeat(in_T, in_Length * 2f) - in_Length);

		// Smooth 2D gradient noise, about 0..1; the same inputs always give the same value.
		public static float PerlinNoise(float in_X, float in_Y)
		{
			if (g_Permutation == null)
			{
				int[] permutation = new int[512];
				System.Random shuffle = new System.Random(0);
				for (int i = 0; i < 256; ++i)
				{
					permutation[i] = i;
				}
				for (int i = 255; i > 0; --i)
				{
					int j = shuffle.Next(i + 1);
					int swap = permutation[i];
					permutation[i] = permutation[j];
					permutation[j] = swap;
				}
				for (int i = 0; i < 256; ++i)
				{
					permutation[i + 256] = permutation[i];
				}
				g_Permutation = permutation;
			}
			int[] p = g_Permutation;
			float floorX = (float)Math.Floor(in_X);
			float floorY = (float)Math.Floor(in_Y);
			int cellX = (int)floorX & 255;
			int cellY = (int)floorY & 255;
			float x = in_X - floorX;
			float y = in_Y - floorY;
			float u = x * x * x * (x * (x * 6f - 15f) + 10f);
			float v = y * y * y * (y * (y * 6f - 15f) + 10f);
			float bottom = Interpolate(Gradient(p[p[cellX] + cellY], x, y), Gradient(p[p[cellX + 1] + cellY], x - 1f, y), u);
			float top = Interpolate(Gradient(p[p[cellX] + cellY + 1], x, y - 1f), Gradient(p[p[cellX + 1] + cellY + 1], x - 1f, y - 1f), u);
			return Clamp01((Interpolate(bottom, top, v) + 1f) * 0.5f);
		}

		private static float Interpolate(float in_A, float in_B, float in_T) => in_A + (in_B - in_A) * in_T;

		private static float Gradient(int in_Hash, float in_X, float in_Y)
		{
			switch (in_Hash & 3)
			{
				case 0: return in_X + in_Y;
				case 1: return -in_X + in_Y;
				case 2: return in_X - in_Y;
				default: return -in_X - in_Y;
			}
		}
	}

	// Unseeded it starts from the clock, like the engine; setting seed makes the sequence repeat.
	public static class Random
	{
		private static int g_Seed = Environment.TickCount;
		private static System.Random g_Generator = new System.Random(g_Seed);

		public static int seed
		{
			get
			{
				return g_Seed;
			}
			set
			{
				g_Seed = value;
				g_Generator = new System.Random(value);
			}
		}

		// 0..1, both ends included.
		public static float value => g_Generator.Next(0, 16777217) / 16777216f;

		// Both ends included.
		public static float Range(float in_Min, float in_Max) => in_Min + (in_Max - in_Min) * value;

		// in_Max is excluded.
		public static int Range(int in_Min, int in_Max) => in_Min < in_Max ? g_Generator.Next(in_Min, in_Max) : in_Min;

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (point.sqrMagnitude <= 1f)
					{
						return point;
					}
				}
			}
		}
	}
}

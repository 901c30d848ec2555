// Stand-in for Unity's Mathf and Random (float maths helpers and the game's random numbers).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		// Halves go to the even number, as in Unity.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta)
				return target;
			return current + Math.Sign(target - current) * maxDelta;
		}

		// t wrapped into [0, length).
		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}

		// Shortest signed difference between two angles in degrees, in (-180, 180].
		public static float DeltaAngle(float current, float target)
		{
			float d = Repeat(target - current, 360f);
			return d > 180f ? d - 360f : d;
		}

		// Equal up to float precision (relative 1e-6, with a tiny absolute floor near zero).
		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
		}

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, current + DeltaAngle(current, target), ref currentVelocity, smoothTime, Time.deltaTime);
		}

		// Critically damped spring towards target, reaching it in about smoothTime; never overshoots.
		static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float deltaTime)
		{
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float k = omega * deltaTime;
			float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
			float change = current - target;
			float temp = (velocity + omega * change) * deltaTime;
			velocity = (velocity - omega * temp) * decay;
			float result = target + (change + temp) * decay;
			if ((target - current > 0f) == (result > target))
			{
				result = target;
				velocity = 0f;
			}
			return result;
		}
	}

	public static class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		// Setting the seed restarts the sequence, so equal seeds give equal numbers.
		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}

		// In [0, 1], both ends included.
		public static float value { get { return s_Rng.Next(0x1000001) / (float)0x1000000; } }

		// In [min, max], both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// In [min, max), max excluded.
		public static int Range(int min, int max) { return s_Rng.Next(min, max); }
	}
}

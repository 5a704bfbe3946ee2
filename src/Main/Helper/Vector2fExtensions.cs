/*
 * Adds distance, length and normalization helpers to SFML's Vector2f, with each square-root
 * version built on its squared counterpart.
 */
using SFML.Window;
using System;

namespace StarCoder.Main.Helper {
	public static class Vector2fExtensions {

		/// <summary>
		/// The squared distance has no square root, which is enough for comparing distances.
		/// </summary>
		public static float DistanceSquared(this Vector2f a, Vector2f b) {
			float xDist = a.X - b.X;
			float yDist = a.Y - b.Y;
			return xDist * xDist + yDist * yDist;
		}

		public static float Distance(this Vector2f a, Vector2f b) {
			return (float) Math.Sqrt(DistanceSquared(a, b));
		}

		public static float DistanceSquared(this Vector2f a, float x, float y) {
			float xDist = a.X - x;
			float yDist = a.Y - y;
			return xDist * xDist + yDist * yDist;
		}

		public static float Distance(this Vector2f a, float x, float y) {
			return (float) Math.Sqrt(DistanceSquared(a, x, y));
		}

		public static float LengthSquared(this Vector2f vector) {
			return vector.X * vector.X + vector.Y * vector.Y;
		}

		public static float Length(this Vector2f vector) {
			return (float) Math.Sqrt(LengthSquared(vector));
		}

		public static Vector2f GetNormalized(this Vector2f vector) {
			float length = vector.Length();
			// A zero vector is returned unchanged to avoid division by zero, and a unit vector
			// skips the work; (3, 4) has length 5 and becomes (0.6, 0.8).
			if(length == 0 || length == 1) return vector;
			return new Vector2f(vector.X / length, vector.Y / length);
		}
	}
}

// Stand-in for the Unity engine's maths: Vector3, Quaternion (kept as Euler angles), Mathf, Random.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static float Distance(Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			float distance = Distance(current, target);
			return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
		}

		public override string ToString() {
			return FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
		}
	}

	/// <summary>
	/// A default Quaternion here means no rotation, whereas Unity's default has all four components
	/// zero rather than the identity.
	/// </summary>
	public struct Quaternion {
		public Vector3 eulerAngles { get; private set; }

		public static Quaternion Euler(float x, float y, float z) {
			return new Quaternion { eulerAngles = new Vector3(Degrees(x), Degrees(y), Degrees(z)) };
		}

		static float Degrees(float angle) {
			return (angle % 360f + 360f) % 360f;
		}
	}

	public static class Mathf {
		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}
}

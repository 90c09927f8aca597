// A plain stand-in for the Unity engine's value types and static helpers that the scripts call.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	}

	public static class Random {
		static System.Random rng = new System.Random();
		public static void InitState(int seed) { rng = new System.Random(seed); }
		// The upper bound is exclusive.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}

	public static class Time {
		/// <summary>
		/// A fixed step here, where Unity measures each frame, so 60 frames make exactly one
		/// second.
		/// </summary>
		public static float deltaTime = 1f / 60;
	}

	public static class Input {
		public static Vector3 mousePosition;
		/// <summary>
		/// True for the whole frame after Engine.Click, with no mouse position checked, whereas
		/// Unity reports a real button release.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.clicked != null; }
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public class CanvasGroup : Component {
		public float alpha = 1;
	}

	public class ExecuteInEditModeAttribute : Attribute {}

	// No controller is loaded, so no state is ever entered and no parameter is kept.
	public class Animator : Component {
		public void SetBool(string name, bool value) {}
		public bool GetBool(string name) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
	}

	public struct AnimatorStateInfo {
		public bool IsTag(string tag) { return false; }
	}
}

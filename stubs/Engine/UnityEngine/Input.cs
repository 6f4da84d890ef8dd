// Stand-in for UnityEngine.Input: a headless device with no mouse and idle axes. Keys are pressed by the
// host or a test through SetKey (the Android back button is KeyCode.Escape), one or two fingers through
// SetTouch/SetTouches.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		private static readonly Dictionary<KeyCode, int> s_held = new Dictionary<KeyCode, int>();
		private static readonly Gyroscope s_gyro = new Gyroscope();

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		private static Vector2[] s_touches = new Vector2[0];
		private static readonly int[] s_touchFrame = new int[2];

		public static int touchCount { get { return s_touches.Length; } }
		public static bool multiTouchEnabled { get; set; }
		public static Gyroscope gyro { get { return s_gyro; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_touches.Length) throw new System.ArgumentException("Index out of bounds.");
			return new Touch(s_touches[index], s_touchFrame[index] == EngineLoop.s_frame ? TouchPhase.Began : TouchPhase.Moved);
		}

		/// <summary>Host/test side: the finger down at (or moved to) a screen position, or lifted with null. It begins in the next frame.</summary>
		public static void SetTouch(Vector2? position)
		{
			SetTouches(position.HasValue ? new[] { position.Value } : new Vector2[0]);
		}

		/// <summary>Host/test side: up to two fingers at these positions (none: all lifted); a finger not down before begins in the next frame.</summary>
		public static void SetTouches(params Vector2[] positions)
		{
			for (int i = s_touches.Length; i < positions.Length; i++) s_touchFrame[i] = EngineLoop.s_frame + 1;
			s_touches = positions;
		}

		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static float GetAxis(string axisName) { return 0f; }

		/// <summary>Host/test side: holds a key down or lets it go. GetKeyDown reports it in the next frame.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (!down) { s_held.Remove(key); }
			else if (!s_held.ContainsKey(key)) { s_held[key] = EngineLoop.s_frame + 1; }
		}

		public static bool GetKey(KeyCode key) { return s_held.ContainsKey(key); }

		public static bool GetKeyDown(KeyCode key)
		{
			return s_held.TryGetValue(key, out int frame) && frame == EngineLoop.s_frame;
		}
	}
}

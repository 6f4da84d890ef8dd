// Stand-in for UnityEngine.Touch and UnityEngine.TouchPhase: one finger's position and phase.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1
	}

	public struct Touch
	{
		private Vector2 m_position;
		private TouchPhase m_phase;

		internal Touch(Vector2 position, TouchPhase phase) { m_position = position; m_phase = phase; }

		public Vector2 position { get { return m_position; } }
		public TouchPhase phase { get { return m_phase; } }
	}
}

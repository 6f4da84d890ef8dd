// Stand-in for UnityEngine.GUIStyle and UnityEngine.GUIStyleState: immediate-mode GUI styles (kept, never drawn).
namespace UnityEngine
{
	public sealed class GUIStyle
	{
		private GUIStyleState m_normal = new GUIStyleState();

		public GUIStyleState normal { get { return m_normal; } set { m_normal = value; } }
	}

	public sealed class GUIStyleState
	{
		public Color textColor { get; set; }
	}
}

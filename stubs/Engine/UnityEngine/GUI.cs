// Stand-in for UnityEngine.GUI: immediate-mode GUI that draws nothing. A button reports a click once
// after the host queued a press of a button with that text (EngineLoop.PressGuiButton).
namespace UnityEngine
{
	public class GUI
	{
		private static Matrix4x4 s_matrix = Matrix4x4.identity;

		public static Matrix4x4 matrix { get { return s_matrix; } set { s_matrix = value; } }

		public static bool Button(Rect position, string text) { return EngineLoop.ConsumeGuiButtonPress(text); }

		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}

// Stand-in for UnityEngine.Screen: a fixed portrait screen of the game's base size (640 x 960).
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}
}

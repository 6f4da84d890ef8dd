// Stand-in for UnityEngine.Handheld and UnityEngine.FullScreenMovieControlMode: device features. Movies are
// not shown: playing one logs its name and returns.
namespace UnityEngine
{
	public sealed class Handheld
	{
		public static void Vibrate() { }
		public static void ClearShaderCache() { }

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("PlayFullScreenMovie " + path);
			return true;
		}
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2
	}
}

// Stands in for UnityEngine.Application: scenes load through the builders registered with
// EngineLoop.RegisterScene (an unknown name builds nothing); paths live under the GAME_SAVE_DIR setting
// (a fresh temporary folder per process when unset); Quit ends the host's loop (EngineLoop.QuitRequested).
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		static string s_saveDir;

		internal static string SaveDir
		{
			get
			{
				if (s_saveDir == null)
				{
					string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
					if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-save-" + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(dir);
					s_saveDir = dir;
				}
				return s_saveDir;
			}
		}

		// A test's Reset: the save folder is chosen again (GAME_SAVE_DIR or a fresh one), the frame rate unset.
		internal static void ResetState() { s_saveDir = null; targetFrameRate = -1; }

		static string SubDir(string name) { string d = Path.Combine(SaveDir, name); Directory.CreateDirectory(d); return d; }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get { return EngineLoop.s_loadedLevel; } }
		public static string persistentDataPath { get { return SubDir("files"); } }
		public static string temporaryCachePath { get { return SubDir("cache"); } }
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// Like Unity, the load happens at the end of the frame.
		public static void LoadLevel(string name) { EngineLoop.QueueLoad(name, false, null); }
		public static void LoadLevelAdditive(string name) { EngineLoop.QueueLoad(name, true, null); }

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			var op = new AsyncOperation();
			EngineLoop.QueueLoad(levelName, true, op);
			return op;
		}

		public static void Quit() { EngineLoop.QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void CaptureScreenshot(string filename) { }
	}
}

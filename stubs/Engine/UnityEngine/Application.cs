// Stands in for UnityEngine.Application: scenes load through the builders registered with
// EngineLoop.RegisterScene (an unknown name builds nothing, or the "*" builder for LoadLevel); paths live
// under the GAME_SAVE_DIR setting (when unset, a temporary folder of the process's own, emptied by
// EngineLoop.Reset and removed at exit); Quit ends the host's loop (EngineLoop.QuitRequested).
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		static string s_saveDir;
		static string s_tempDir;   // this process's own folder when GAME_SAVE_DIR is unset, removed at exit

		internal static string SaveDir
		{
			get
			{
				if (s_saveDir == null)
				{
					string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
					if (string.IsNullOrEmpty(dir))
					{
						if (s_tempDir == null)
						{
							s_tempDir = Path.Combine(Path.GetTempPath(), "game-save-" + Guid.NewGuid().ToString("N"));
							AppDomain.CurrentDomain.ProcessExit += (s, e) => DeleteTempDir();
						}
						dir = s_tempDir;
					}
					Directory.CreateDirectory(dir);
					s_saveDir = dir;
				}
				return s_saveDir;
			}
		}

		static void DeleteTempDir()
		{
			if (s_tempDir != null && Directory.Exists(s_tempDir)) Directory.Delete(s_tempDir, true);
		}

		// A test's Reset: the save folder is chosen again (GAME_SAVE_DIR, or the process's own one emptied),
		// the frame rate unset.
		internal static void ResetState()
		{
			if (s_saveDir != null && s_saveDir == s_tempDir) DeleteTempDir();
			s_saveDir = null;
			targetFrameRate = -1;
		}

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
		// Nothing is drawn: the shot is an empty file where the device puts it (under persistentDataPath).
		public static void CaptureScreenshot(string filename) { File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]); }
	}
}

// The start of the game in src/: Unity's part and no more. Starts the game server stand-in on loopback
// and points the game at it (GAME_SERVER_URL), puts the game's Resources behind any folders the user
// gave (GAME_RESOURCES), registers the scene builders, loads the boot scene (the first argument, default
// "title"; the others are listed in Scenes.Register; "browser" loads the arguments after it) and runs the
// frame loop until Application.Quit. Console input while it runs:
//   click <object path>   sends OnClick to that object, as NGUI does on a tap (dialog buttons)
//   gui <text>            presses the OnGUI button with that text
//   touch <x> <y> [<x> <y>]  one or two fingers down at (or moved to) these screen positions
//   lift                  lifts the fingers
//   show <object path>    logs that object's position and rotation
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using LocalServer;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace Host
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			using GameServer server = GameServer.Start(Environment.GetEnvironmentVariable("GAME_SAVE_DIR"));
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
			string own = Path.Combine(AppContext.BaseDirectory, "Resources");
			string roots = Environment.GetEnvironmentVariable("GAME_RESOURCES");
			Environment.SetEnvironmentVariable("GAME_RESOURCES", string.IsNullOrEmpty(roots) ? own : roots + Path.PathSeparator + own);
			Debug.Log("Game server stand-in at " + server.BaseUrl);

			string scene = args.Length > 0 ? args[0] : "title";
			if (args.Length > 1) Scenes.Addresses = args[1..];
			Scenes.Register();
			Scenes.Serve(scene, server);
			Application.LoadLevel(scene);

			ConcurrentQueue<string> input = new ConcurrentQueue<string>();
			new Thread(() => { string line; while ((line = Console.ReadLine()) != null) input.Enqueue(line); }) { IsBackground = true }.Start();

			// Frames run in real time, at the frame rate the game asked for (30 until it sets one).
			Stopwatch clock = Stopwatch.StartNew();
			double next = 0;
			while (!EngineLoop.QuitRequested)
			{
				if (input.TryDequeue(out string line)) Command(line.Trim()); // one line a frame, so a finger moves after it is down
				EngineLoop.Step();
				next += 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
				double wait = next - clock.Elapsed.TotalSeconds;
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
				else next = clock.Elapsed.TotalSeconds;
			}
		}

		static void Command(string line)
		{
			if (line.StartsWith("click "))
			{
				string path = line.Substring(6).Trim();
				GameObject go = GameObject.Find(path);
				if (go == null)
				{
					Debug.Log("click: no active object " + path);
					return;
				}
				UICamera.currentTouch = new UICamera.MouseOrTouch { current = go };
				go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				UICamera.currentTouch = null;
			}
			else if (line.StartsWith("gui "))
			{
				EngineLoop.PressGuiButton(line.Substring(4));
			}
			else if (line.StartsWith("touch ") || line == "lift")
			{
				string[] at = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Vector2[] fingers = new Vector2[Math.Min((at.Length - 1) / 2, 2)];
				for (int i = 0; i < fingers.Length; i++) fingers[i] = new Vector2(float.Parse(at[2 * i + 1]), float.Parse(at[2 * i + 2]));
				Input.SetTouches(fingers);
			}
			else if (line.StartsWith("show "))
			{
				GameObject go = GameObject.Find(line.Substring(5).Trim());
				Debug.Log(go == null ? "show: no active object " + line.Substring(5)
					: line.Substring(5) + ": position " + go.transform.position + ", rotation " + go.transform.rotation.eulerAngles);
			}
			else if (line.Length > 0)
			{
				Debug.Log("Commands: click <object path> | gui <text> | touch <x> <y> [<x> <y>] | lift | show <object path>");
			}
		}
	}
}

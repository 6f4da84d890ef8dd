// Stands in for UnityEngine.Time: every frame of EngineLoop lasts 1/Application.targetFrameRate seconds
// of game time (1/30 when no rate is set). realtimeSinceStartup is the real clock, as in Unity: the code
// (SystemIO.resourceLoad, AssetList) spends a slice of real time per frame in loops that watch it.
using System.Diagnostics;

namespace UnityEngine
{
	public sealed class Time
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();

		public static float time { get { return EngineLoop.s_time; } }
		public static float deltaTime { get { return EngineLoop.FrameTime; } }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
	}
}

// Stand-in for UnityEngine.Profiler: heap figures from the .NET runtime.
namespace UnityEngine
{
	public sealed class Profiler
	{
		public static uint usedHeapSize { get { return (uint)System.Math.Min(System.GC.GetTotalMemory(false), uint.MaxValue); } }
	}
}

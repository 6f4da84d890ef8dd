// Stand-in for UnityEngine.RenderSettings and UnityEngine.FogMode: scene fog and ambient settings, kept as set.
namespace UnityEngine
{
	public sealed class RenderSettings : Object
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Color ambientLight { get; set; }
		public static float haloStrength { get; set; }
		public static float flareStrength { get; set; }
	}

	public enum FogMode
	{
		Linear = 1
	}
}

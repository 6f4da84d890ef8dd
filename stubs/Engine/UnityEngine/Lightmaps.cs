// Stand-in for UnityEngine.LightmapData, LightmapSettings, LightmapsMode and LightProbes: baked lighting
// settings, kept as set (nothing is lit).
namespace UnityEngine
{
	public sealed class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
	}

	public sealed class LightmapSettings : Object
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
		public static LightmapsMode lightmapsMode { get; set; }
		public static LightProbes lightProbes { get; set; }
	}

	public enum LightmapsMode
	{
		NonDirectional = 0
	}

	public sealed class LightProbes : Object
	{
		public float[] coefficients { get; set; } = new float[0];
	}
}

// Stand-in for UnityEngine.Gyroscope: the device gyro, which headless only switches on or off.
namespace UnityEngine
{
	public sealed class Gyroscope
	{
		public bool enabled { get; set; }
	}
}

// Stand-in for UnityEngine.AudioListener: the ears of the scene; keeps the master volume.
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}

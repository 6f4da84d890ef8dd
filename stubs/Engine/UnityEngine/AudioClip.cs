// Stand-in for UnityEngine.AudioClip: a sound asset. Sound is missing, so it is a blank clip of length 0.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip() { }

		public float length { get { return 0f; } }
	}
}

// Stand-in for UnityEngine.AudioSource: plays no sound but keeps its settings and play state. A clip that
// does not loop ends when its length has passed (Time.time); a placeholder clip has length 0.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		private bool m_playing;
		private float m_position;
		private float m_stamp;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }

		public bool isPlaying
		{
			get
			{
				if (!m_playing || clip == null) { return false; }
				if (loop || m_position + (Time.time - m_stamp) < clip.length) { return true; }
				Stop();
				return false;
			}
		}

		/// <summary>Starts the clip, from where it was paused or else from the start.</summary>
		public void Play()
		{
			m_playing = true;
			m_stamp = Time.time;
		}

		public void Pause()
		{
			if (!m_playing) { return; }
			m_position += Time.time - m_stamp;
			m_playing = false;
		}

		public void Stop()
		{
			m_playing = false;
			m_position = 0f;
		}
	}

	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1
	}
}

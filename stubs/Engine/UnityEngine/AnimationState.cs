// Stand-in for UnityEngine.AnimationState: one clip of an Animation with its playing time and speed.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		private readonly Animation m_owner;
		private bool m_enabled;
		private float m_time;
		private float m_stamp;
		private float m_speed = 1f;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_owner = owner;
			this.clip = clip;
			this.name = name;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public float length { get { return clip != null ? clip.length : 0f; } }

		/// <summary>Seconds into the clip; it runs on with Time.time while the state plays.</summary>
		public float time
		{
			get { return m_enabled ? m_time + (Time.time - m_stamp) * m_speed : m_time; }
			set { m_time = value; m_stamp = Time.time; }
		}

		public float speed
		{
			get { return m_speed; }
			set { time = time; m_speed = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal bool IsPlaying
		{
			get
			{
				if (!m_enabled) { return false; }
				WrapMode mode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_owner.wrapMode;
				if (mode == WrapMode.Loop) { return true; }
				float t = time;
				if (m_speed >= 0f ? t < length : t > 0f) { return true; }
				// A state that ran past its end stops only when IsPlaying is read here, not on a
				// frame update as in Unity.
				Stop();
				return false;
			}
		}

		internal void Start()
		{
			m_time = m_speed >= 0f ? 0f : length;
			m_stamp = Time.time;
			m_enabled = true;
		}

		internal void Stop()
		{
			m_enabled = false;
			m_time = 0f;
		}
	}
}

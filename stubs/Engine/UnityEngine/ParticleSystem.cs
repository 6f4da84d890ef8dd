// Stand-in for UnityEngine.ParticleSystem: play state only. It plays from the start (play on awake); a
// looping system plays until stopped, and a non-looping one has no particles to emit, so it is stopped.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool m_stopped;

		public bool loop { get; set; } = true;
		public bool isStopped { get { return m_stopped || !loop; } }

		public void Play(bool withChildren)
		{
			m_stopped = false;
			if (withChildren) { foreach (ParticleSystem p in Children()) { p.m_stopped = false; } }
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_stopped = true;
			if (withChildren) { foreach (ParticleSystem p in Children()) { p.m_stopped = true; } }
		}

		private ParticleSystem[] Children() { return gameObject.GetComponentsInChildren<ParticleSystem>(true); }

		internal override void ResetEngineState(GameObject owner)
		{
			base.ResetEngineState(owner);
			m_stopped = false;
		}
	}
}

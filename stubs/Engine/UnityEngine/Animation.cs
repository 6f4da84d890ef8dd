// Stand-in for UnityEngine.Animation: a set of named clip states. Playing a state runs its time from
// Time.time; a state that does not loop stops when its time reaches the clip length (a placeholder clip
// has length 0, so it ends at once). Nothing is sampled onto the transforms and no events are fired.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> m_states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get { return m_states.Find(s => s.name == name); }
		}

		public bool isPlaying
		{
			get { return m_states.Exists(s => s.IsPlaying); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_states.RemoveAll(s => s.name == newName);
			m_states.Add(new AnimationState(this, clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			if (clip == null) { return false; }
			AnimationState state = m_states.Find(s => s.clip == clip);
			if (state == null) { AddClip(clip, clip.name); state = this[clip.name]; }
			return Play(state);
		}

		public bool Play(string animation) { return Play(this[animation]); }

		/// <summary>No blending headless: the state is played at once.</summary>
		public void CrossFade(string animation, float fadeLength) { Play(this[animation]); }

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.IsPlaying;
		}

		public void Stop() { foreach (AnimationState s in m_states) { s.Stop(); } }

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null) { state.Stop(); }
		}

		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

		// Plays one state and stops the others; a state that is already playing is not rewound.
		private bool Play(AnimationState state)
		{
			if (state == null) { return false; }
			foreach (AnimationState s in m_states) { if (s != state) { s.Stop(); } }
			if (!state.IsPlaying) { state.Start(); }
			return true;
		}

		internal override void ResetEngineState(GameObject owner)
		{
			base.ResetEngineState(owner);
			List<AnimationState> states = m_states;
			m_states = new List<AnimationState>();
			foreach (AnimationState s in states) { m_states.Add(new AnimationState(this, s.clip, s.name)); }
		}
	}
}

// Stand-in for UnityEngine.AnimationClip, AnimationEvent and WrapMode: a clip keeps its frame rate, wrap mode
// and events. Art is missing, so a clip has no curves and its length is 0.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		private List<AnimationEvent> m_events = new List<AnimationEvent>();

		public AnimationClip() { }

		public float length { get { return 0f; } }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }

		public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }

		internal override Object CloneAsset()
		{
			AnimationClip copy = (AnimationClip)base.CloneAsset();
			copy.m_events = new List<AnimationEvent>(m_events);
			return copy;
		}
	}

	public sealed class AnimationEvent
	{
		public string stringParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public string functionName { get; set; }
		public float time { get; set; }
	}

	public enum WrapMode
	{
		Default = 0,
		Loop = 2
	}
}

// Stands in for UnityEngine.MonoBehaviour: the base of scripts; the frame loop (EngineLoop) calls their
// Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnGUI/OnDisable/OnDestroy and runs their coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_live, m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this); }
		public static void print(object message) { Debug.Log(message); }

		internal override void ResetEngineState(GameObject owner)
		{
			base.ResetEngineState(owner);
			m_awoken = m_live = m_started = false;
		}
	}
}

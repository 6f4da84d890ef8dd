/*
 * Counts m_time down by frame time and, once it reaches zero or below, marks the assigned
 * AnimationHandle as ended.
 */
using UnityEngine;

public class AnimationAutoKillTimer : MonoBehaviour {

	AnimationHandle m_handle;

	[SerializeField]
	float m_time;

	public AnimationHandle handle{
		set{ m_handle = value;}
		get{ return m_handle;}
	}

	public float time{
		set{ m_time = value;}
		get{ return m_time;}
	}

	// Update is called once per frame
	void Update () {
		m_time -= Time.deltaTime;

		if(m_time <= 0){
			m_handle.end = true;
			// Destroys only this component, not its GameObject; m_handle must be assigned before
			// time runs out.
			GameObject.Destroy(this);
		}
	}
}

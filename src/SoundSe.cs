/*
 * Destroys its one-shot SE GameObject once its AudioSource stops playing or SE becomes muted.
 */
using UnityEngine;

public class SoundSe : MonoBehaviour {
	
	public void Update()
	{
			if (!gameObject.audio.isPlaying || Common.GlobalWork.userData.m_option.m_seMute) {
					Destroy( gameObject );
			}
	}
}

/*
 * Wraps one AudioSource that it adds to its own GameObject, which is kept across scene loads. The
 * source plays a clip with an optional timed fade-in and can stop after a timed fade-out.
 * m_fVolume is the base volume; Update scales it by the fade progress each frame until the fade
 * completes.
 */
using UnityEngine;

public class SoundBgm : MonoBehaviour
{
	private AudioSource     m_Audio;
	
	private float			m_fTime;
	private float			m_fTotalTime;
	private int				m_iFade;	// 0 なし 1　フェードイン　2　フェードアウト
	private float			m_fVolume;
	

	public void Awake()
	{
		m_Audio = gameObject.AddComponent<AudioSource>();
		m_Audio.loop = true;
		m_fVolume = 1f;
		
		DontDestroyOnLoad(this);
	}
	
	public void Update()
	{
		if (m_iFade > 0)
		{
			// fRate runs from 1 down to 0 over the fade. A fade-in applies 1 − fRate, a fade-out
			// applies fRate. Example: 2 s fade, 1 s elapsed, so rate 0.5 and half volume either
			// way.
			float fRate    = m_fTotalTime > 0f ? m_fTime / m_fTotalTime : 0f;
			float fVolume = m_fVolume;
			if (m_iFade == 1)
				fVolume *= 1f - fRate;
			else
				fVolume *= fRate;
			
			m_Audio.volume = fVolume;
			
			m_fTime -= Time.deltaTime;
			if (m_fTime < 0f) m_fTime = 0f;
			// Rate is taken before the time is reduced, so the frame that reaches zero first sets
			// the final volume. With a zero duration, a fade-in reaches full volume at once and a
			// fade-out silences and stops on the next Update.
			if (fRate <= 0f)
			{
				if (m_iFade == 2)
				{
					m_Audio.Stop();
				}
				
				m_iFade = 0;
			}
		}
	}
	
	public void Play(AudioClip audioClip, float fTime, bool bLoop)
	{
		m_Audio.clip = audioClip;
		m_Audio.Play();
		
		if (fTime > 0f) m_Audio.volume = 0f;
		
		m_Audio.loop  = bLoop;
		m_fTime       = fTime;
		m_fTotalTime  = m_fTime;
		
		m_iFade       = 1;
	}

	public void Play(bool bLoop)
	{
		// Restarts the current clip without a fade; the volume is left as it was.
		m_Audio.Play();

		m_Audio.loop  = bLoop;
		m_fTime       = 0f;
		m_fTotalTime  = 0f;
		
		m_iFade       = 0;
	}

	public void Stop(float fTime)
	{
		m_fTime       = fTime;
		m_fTotalTime  = m_fTime;
		m_iFade       = 2;
	}
	
	public void Pause()
	{
		m_Audio.Pause();
	}

	// AudioSource.isPlayingにしたいが、タグ付けされるとこっちが呼ばれる
	public bool isEnd()
	{
		// gameObject.audio is the AudioSource that Awake added.
		return (!gameObject.audio.isPlaying);
	}
	
	public bool isPlaying()
	{
		return gameObject.audio.isPlaying;
	}
	
	public void setVolume(float fVolume)
	{
		m_fVolume = fVolume;
		// During a fade only the base is stored; Update applies it on later frames.
		if (m_iFade <= 0)
			m_Audio.volume = fVolume;
	}
}

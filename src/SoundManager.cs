/*
 * Central audio service: owns two persistent SoundBgm players, one for BGM and one for jingles,
 * creates one-shot SE objects, and keeps reference-counted looping SEs. Clips are looked up from
 * SystemIO by path; the Load methods request loads and record their ids for later release. Update
 * eases BGM volume toward a quarter while a jingle plays. LateUpdate destroys loops whose count
 * reached zero and resets the per-frame duplicate-SE table. Mute options are checked on each play
 * and load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniqueID = SystemIO.UniqueID;

public class SoundManager {
		
	private SoundBgm         m_BGM;
	private SoundBgm		 m_Jingle;
	private List<SLoopSE>	 m_LoopSeList;
	private float			 m_fVolumeBGM;

	/// <summary>
	/// Target BGM volume (0.25) while a jingle plays.
	/// </summary>
	private const float		 m_BGMVolumeJingle = (float)1.0 / (float)4.0;
	private const string BGM_DIR = "Sound/BGM/";
	private const string SE_DIR = "Sound/SE/";

	/// <summary>
	/// SE paths already started in the current frame; cleared in LateUpdate.
	/// </summary>
	private HashSet<string> m_playStartTable = new HashSet<string>();

	private List<UniqueID> m_loadBgmList = new List<UniqueID>();
	private List<UniqueID> m_loadSeList = new List<UniqueID>();

	private float			m_audioListenerVol;
	
	// コンストラクタ
	public SoundManager()
	{
		m_LoopSeList   = new List<SLoopSE>();
		createBGM();
		createJingle();
		m_fVolumeBGM   = 1f;

		m_audioListenerVol = AudioListener.volume;
	}

	// ループSE用のユニークIDカウンター
	static private uint	    s_m_uiId = 0;

	public void ClearIdList()
	{
	}

	/// <summary>
	/// BGMの再生
	/// </summary>
	/// <param name="bgmId">BGMのID</param>    
	public void PlayBGM(string bgmId)
	{
		PlayBGM(bgmId, 0f);
	}

	public void PlayBGM(string bgmId, float fTime)
	{
		PlayBGM(bgmId, fTime, true);
	}

	/// <summary>
	/// The mute check happens here; the shorter overloads default to no fade and looping.
	/// </summary>
	public void PlayBGM(string bgmId, float fTime, bool bLoop)
	{
		if (Common.GlobalWork.userData.m_option.m_bgmMute) {
			return;
		}
		m_BGM.Play(getBGMResource(bgmId), fTime, bLoop);
	}

	public void PlayBGM()
	{
		PlayBGM(true);
	}

	public void PlayBGM(bool bLoop)
	{
		// Resumes the current clip without a mute check or a fade.
		m_BGM.Play(bLoop);
	}

	public void StopBGM()
	{
		StopBGM(0f);
	}
	
	public void StopBGM(float fTime)
	{
		m_BGM.Stop(fTime);
	}

	public void PauseBGM()
	{
		m_BGM.Pause();
	}

	public bool isEndBGM() 
	{
		return m_BGM.isEnd ();
	}
	
	public bool isPlayingBGM()
	{
		return m_BGM.isPlaying();
	}

	public void PlayJingle(string jingleId)
	{
		PlayJingle(jingleId, 0f);
	}

	public void PlayJingle(string jingleId, float fTime)
	{
		if (Common.GlobalWork.userData.m_option.m_bgmMute) {
			return;
		}
		// Jingles always play once, without looping.
		m_Jingle.Play(getBGMResource(jingleId), fTime, false);
	}

	public void PlayJingle()
	{
		m_Jingle.Play(false);
	}

	public void StopJingle()
	{
		StopJingle(0f);
	}
	
	public void StopJingle(float fTime)
	{
		m_Jingle.Stop(fTime);
	}
	
	public void PauseJingle()
	{
		m_Jingle.Pause();
	}

	public bool isEndJingle()
	{
		return m_Jingle.isEnd();
	}
	
	
	// SE再生
	public AudioSource PlaySE(string seId)
	{
		return PlaySE(seId, Vector3.zero);
	}
	public AudioSource PlaySE(string seId, Vector3 vPos)
	{
		if (Common.GlobalWork.userData.m_option.m_seMute) {
			return null;
		}

		// 同一フレーム再生阻止対象か？
		if (!m_playStartTable.Contains(seId))
		{
			// 同一フレーム再生テーブルにつっこむ
			m_playStartTable.Add(seId);

			GameObject seBase = new GameObject("SE");
			seBase.transform.position = vPos;
			// SoundSe destroys this object once playback ends or SE becomes muted.
			seBase.AddComponent<SoundSe>();
			AudioSource audio = seBase.gameObject.AddComponent<AudioSource>();

			// The AudioSource is returned even if no clip is found for the path.
			audio.clip = getSEResource(seId);
			audio.rolloffMode = AudioRolloffMode.Linear;
			audio.Play();

			return audio;
		}

		return null;
	}

	/// <summary>
	/// refcnt counts the PlayLoopSE calls not yet matched by StopLoopSE for this seId.
	/// </summary>
	public struct SLoopSE
	{
		public AudioSource audio;
		public uint uiId;
		public string seId;
		public int refcnt;
	}

	private bool DeleteLoopSe(SLoopSE data)
	{
		return (data.refcnt == 0) ? true : false;
	}

	public uint PlayLoopSE(string seId, out AudioSource audio) 
	{
		// 再生中の物から探す
		if (0 < m_LoopSeList.Count) {

			for (int i = 0; i < m_LoopSeList.Count; ++i) {
				SLoopSE data = m_LoopSeList [i];

				// A playing loop with the same path is shared: its count rises and its id is
				// returned. This happens before the mute check, so a running loop can still be
				// reused while muted.
				if (seId == data.seId &&
					null != data.audio &&
					0 < data.uiId) {
					audio = data.audio;
					data.refcnt++;
					// SLoopSE is a struct, so the changed copy must be written back or the count
					// change is lost.
					m_LoopSeList[i] = data;
					return data.uiId;
				}
			}
		}

		if (Common.GlobalWork.userData.m_option.m_seMute) {
			audio = null;
			return 0;
		}

		SLoopSE sLoopSe = new SLoopSE ();   
		GameObject seObj = new GameObject ("LOOPSE");
		sLoopSe.audio = seObj.gameObject.AddComponent<AudioSource> ();
		sLoopSe.audio.clip = getSEResource (seId);
		sLoopSe.audio.loop = true;
		sLoopSe.audio.Play ();
		sLoopSe.uiId = ++s_m_uiId;
		sLoopSe.seId = seId;
		sLoopSe.refcnt = 1;

		m_LoopSeList.Add (sLoopSe);
		audio = sLoopSe.audio;

		if (s_m_uiId == 0)
			s_m_uiId++;

		return sLoopSe.uiId;
	}

	public uint PlayLoopSE(string seId) 
	{
		AudioSource audio;
		return PlayLoopSE(seId, out audio);
	}

	public void StopLoopSE(string seId)
	{
		if (0 < m_LoopSeList.Count) {
			
			for (int i = 0; i < m_LoopSeList.Count; ++i) {
				SLoopSE data = m_LoopSeList [i];
				
				// 再生中の物から探す
				if (seId == data.seId &&
				    null != data.audio &&
				    0 < data.uiId) {
					
					// Only decrements; the source is stopped and destroyed in LateUpdate once the
					// count reaches zero.
					data.refcnt--;
					m_LoopSeList[i] = data;
				}
			}
		}
	}
	public void StopAllLoopSE()
	{
		foreach(SLoopSE data in m_LoopSeList)
		{
			if( null != data.audio )
			{
				data.audio.Stop();
				GameObject.Destroy( data.audio.gameObject );
			}
		}
		
		// Every source is destroyed, but only entries with a zero count leave the list.
		m_LoopSeList.RemoveAll( DeleteLoopSe );
	}
	
	// メインルーチン以外からの呼ばれることはない
	public void Update()
	{
		// ミュート中はBGMの音量を0にする
		// ミュート中じゃなければ、モードに応じて音量調整
		if (Common.GlobalWork.userData.m_option.m_bgmMute) {
			// Returns without touching m_fVolumeBGM, so after unmuting the easing resumes from its
			// last value.
			m_BGM.setVolume(0f);
			m_Jingle.setVolume(0f);
			return;
		} else {
			m_Jingle.setVolume(1f);
			if( m_Jingle.isPlaying())
			{
				// Moves 10% of the remaining gap per call. Example: from 1.0, the next value is 1
				// + (0.25 − 1) × 0.1 = 0.925, and it approaches 0.25 over later calls.
				m_fVolumeBGM += (m_BGMVolumeJingle - m_fVolumeBGM) * 0.1f;
			}
			else
			{
				m_fVolumeBGM += (1f - m_fVolumeBGM) * 0.1f;
			}
			
			m_BGM.setVolume(m_fVolumeBGM);
		}


	}

	public void LateUpdate()
	{
		foreach(SLoopSE data in m_LoopSeList)
		{
			// While SE is muted every loop source is destroyed, but entries with a nonzero count
			// stay. Their destroyed AudioSource compares equal to null under Unity's null check,
			// so lookups pass over them.
			if (data.refcnt == 0 || Common.GlobalWork.userData.m_option.m_seMute)
			{
				if (null != data.audio) {
					data.audio.Stop ();
					GameObject.Destroy (data.audio.gameObject);
				}
			}
		}

		m_LoopSeList.RemoveAll( DeleteLoopSe );

		// 同一フレーム再生阻止対象か？
		if ( m_playStartTable != null )
		{
			// Resetting each frame limits the duplicate block of PlaySE to a single frame.
			m_playStartTable.Clear();
		}
	}

	public void CloseAllBGM()
	{
		foreach(UniqueID uid in m_loadBgmList)
		{
			SystemManager.Instance.GetIO().Release( uid, true );
		}
		
	}
	
	public void CloseAllSE()
	{
		foreach(UniqueID uid in m_loadSeList)
		{
			SystemManager.Instance.GetIO().Release( uid, true );
		}
		
	}

	// BGMを読み込む
	// 戻り値 uid
	public UniqueID LoadBGM( string path ) 
	{
		UniqueID uid = UniqueID.invalid;

		// ミュート中は読み込まない
		if (!Common.GlobalWork.userData.m_option.m_bgmMute) {
			// When muted, UniqueID.invalid is returned and is still recorded in the list.
			uid = SystemManager.Instance.GetIO().RequestLoad (path, EResourceDataType.SOUND, EResourceLocation.ASSET_LIST, true);
		}
		// m_loadBgmList に追加
		m_loadBgmList.Add( uid );

		return uid;
	}

	// 特定のBGMを解放する
	public void CloseBGM(string path)
	{
		// Releases the uid currently mapped to the path and drops one matching entry from the
		// list.
		UniqueID uid = SystemManager.Instance.GetIO().GetUid( path );
		SystemManager.Instance.GetIO().Release( uid, true );
		// m_loadBgmList から削除
		m_loadBgmList.Remove( uid );
	}

	// SEを読み込む
	// 戻り値 uid
	public UniqueID LoadSE( string path )
	{
		UniqueID uid = UniqueID.invalid;

		// ミュート中は読み込まない
		if (!Common.GlobalWork.userData.m_option.m_seMute) {
			uid = SystemManager.Instance.GetIO().RequestLoad( path, EResourceDataType.SOUND, EResourceLocation.ASSET_LIST, true );
		}
		// m_loadSeList に追加
		m_loadSeList.Add( uid );
		
		return uid;
	}

	// 特定のSEを解放する
	public void CloseSE(string path)
	{
		UniqueID uid = SystemManager.Instance.GetIO().GetUid( path );
		SystemManager.Instance.GetIO().Release( uid, true );
		// m_loadSeList から削除
		m_loadSeList.Remove( uid );
	}
	
	// BGM用オブジェクトを作る
	private void createBGM()
	{
		GameObject obj = new GameObject("BGM");
		m_BGM = obj.AddComponent<SoundBgm>();
	}

	// ジングル用オブジェクトを作る
	private void createJingle()
	{
		GameObject obj = new GameObject("Jingle");
		m_Jingle = obj.AddComponent<SoundBgm>();
	}
	
	// BGMの読み込みリソース
	// パス名からBGMのリソースを読み込む
	private AudioClip getBGMResource(string path)
	{	
		UniqueID uid = SystemManager.Instance.GetIO().GetUid( path );
		AudioClip clip = SystemManager.Instance.GetIO().GetAudioClip( uid );
		
		return clip;
	}
	
	// SEのリソース
	// パス名からSEのリソースを読み込む
	private AudioClip getSEResource(string path)
	{	
		UniqueID uid = SystemManager.Instance.GetIO().GetUid( path );
		AudioClip clip = SystemManager.Instance.GetIO().GetAudioClip( uid );
		
		return clip;
	}

	/// <summary>
	/// ミュートをかける
	/// </summary>
	// シーンチェンジ時に使用する
	public void MuteStart()
	{
		m_audioListenerVol = AudioListener.volume;
		// Saves the listener volume before silencing, and MuteEnd restores it. Calling MuteStart
		// twice saves the silenced 0, so MuteEnd would then restore 0.
		AudioListener.volume = 0;
	}

	/// <summary>
	/// ミュートを解除する
	/// </summary>
	// シーンチェンジ時に使用する
	public void MuteEnd()
	{
		AudioListener.volume = m_audioListenerVol;
	}

	// パスのフォーマット(BGMフォルダ用)
	public static string GetBgmPath(string bgmName)
	{
		// Prefixes the BGM folder. The FromFilename helpers below route bare names through these
		// two prefixes.
		return BGM_DIR + bgmName;
	}

	// パスのフォーマット(SEフォルダ用)
	public static string GetSePath(string seName)
	{
		return SE_DIR + seName;
	}

	// ここから、直接書くとうざいので。
	public UniqueID LoadBGMFromFilename( string name )
	{
		return LoadBGM(GetBgmPath(name));
	}
	public void CloseBGMFromFilename( string name )
	{
		CloseBGM(GetBgmPath(name));
	}
	
	public void PlayBGMFromFilename(string name, float fTime, bool bLoop)
	{
		PlayBGM(GetBgmPath(name), fTime, bLoop);
	}

	public void PlayJingleFromFilename(string name, float fTime)
	{
		PlayJingle(GetBgmPath(name), fTime);
	}

	public UniqueID LoadSEFromFilename( string name )
	{
		return LoadSE(GetSePath(name));
	}
	public void CloseSEFromFilename( string name )
	{
		CloseSE(GetSePath(name));
	}
	public AudioSource PlaySEFromFilename(string name)
	{
		return PlaySE(GetSePath(name));
	}

	public uint PlayLoopSEFromFilename(string name)
	{
		return PlayLoopSE(GetSePath(name));
	}

	public void StopLoopSEFromFilename(string name)
	{
		StopLoopSE(GetSePath(name));
	}


}

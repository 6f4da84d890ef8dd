/*
 * Plays a queued list of BGM tracks one after another through SoundManager. AddData fills the
 * queue, Play starts at the first entry, and Update advances to the next entry once the BGM player
 * stops. Stop and ClearData set m_index to -1, which halts the advancing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundBattleBgm : MonoBehaviour {

	private SoundManager m_soundMng;

	// Use this for initialization
	void Start () {
		m_soundMng = SystemManager.Instance.GetSoundManager ();
	}
	
	// Update is called once per frame
	void Update () {
		// Example with two entries: track 0 ends, so index 1 plays; track 1 ends, so index becomes
		// 2, _Play does nothing and the condition stays false. A looping entry never stops, so
		// later entries never play.
		if (m_index >= 0 && !m_soundMng.isPlayingBGM() && m_list.Count > m_index) {
			m_index++;
			_Play();
		}
	}

	private void _Play()
	{
		if (m_list.Count > m_index) {
			m_soundMng.PlayBGM(SoundManager.GetBgmPath(m_list[ m_index ].name), 0f, m_list[ m_index ].loop );
		}
	}
	public void Play(){
		if (m_list.Count > 0) {
			// With BGM muted, m_index stays at its old value, so a stopped queue stays stopped.
			if(Common.GlobalWork.userData.m_option.m_bgmMute) {
				return;
			}
			m_index = 0;
			_Play ();
		}
	}

	// BGMの停止
	// また、次のBGMも再生しなくする
	public void Stop() {
		if (m_index >= 0) {
			m_index = -1;
			m_soundMng.StopBGM ();
		}
	}

	// BGM追加
	public void AddData(string name, bool loop)
	{
		m_list.Add( new BattleBgmData( name, loop ) );
	}

	// データの全クリア
	public void ClearData()
	{
		if (m_index >= 0) {
			Stop ();
		}
		m_list.Clear ();
	}

	class BattleBgmData{
		public BattleBgmData(string _name, bool _loop){
			m_name = _name;
			m_loop = _loop;
		}

		// BGM名
		private string m_name = null;
		public string name { get {return m_name;}set {m_name = value;} }

		// ループ設定
		private bool m_loop = false;
		public bool loop { get {return m_loop;}set {m_loop = value;} }
	}

	private List< BattleBgmData >	m_list = new List<BattleBgmData>();
	/// <summary>
	/// Minus one means idle; values from zero to m_list.Count mark the current or finished
	/// position.
	/// </summary>
	private int		m_index = -1;
}

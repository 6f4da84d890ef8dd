/*
 * Holds the shared flags and the target object for one playing animation. AnimationAutoKillTimer
 * sets end to true when its countdown runs out.
 */
using UnityEngine;

public class AnimationHandle  {

	//終了したか?
	bool m_end = false;
	public bool end{
		set{ m_end = value;}
		get{ return m_end;}
	}

	//ループ設定しても終了させる
	bool m_killImmediate = false;
	public bool killImmediate{
		set{ m_killImmediate = value;}
		get{ return m_killImmediate;}
	}

	//ループ設定か?
	bool m_isLoop = false;
	public bool isLoop{
		set{ m_isLoop = value;}
		get{ return m_isLoop;}
	}

	//削除するゲームオブジェクト
	GameObject m_gameObj;
	public GameObject gameObj{
		set{ m_gameObj = value;}
		get{ return m_gameObj;}
	}

}

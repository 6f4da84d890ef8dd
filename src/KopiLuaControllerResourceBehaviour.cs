/*
 * Runs one Lua script per component through a KopiLuaControllerResource: Awake creates and
 * initializes it with the serialized path, Start begins loading, Update polls every frame until
 * loading ends and then runs the code, and OnDestroy releases it.
 */
using UnityEngine;

// リソースを利用したKopiLuaController
public class KopiLuaControllerResourceBehaviour : MonoBehaviour {
	// KopiLuaControllerの内部クラス
	KopiLuaControllerResource m_lua = null;
	// 自身の状態
	ELuaResBehaviourState m_state;
	// LUAリソースパス
	[SerializeField]
	string m_lua_path;
	// 状態
	enum ELuaResBehaviourState{
		LOAD_WAIT,
		IDLE
	}

	// 初期化
	void Awake () {
		m_lua = new KopiLuaControllerResource();
		m_lua.Init( "lua_script", m_lua_path, this.gameObject );
	}
	
	// 開始処理
	void Start () {
		// LUAファイルロード開始
		m_lua.Load();
		
		// 次の状態にする
		m_state = ELuaResBehaviourState.LOAD_WAIT;
	}

	// 更新処理
	void Update () {
		// Once IDLE is set, no state has a case, so the script runs only once.
		switch( m_state ){
			// 読み込み待ち
		case ELuaResBehaviourState.LOAD_WAIT:
			// 外部イベントから読み込みを待ちます
			if( m_lua.IsLoadEnd() ){
				// LUAファイル実行
				m_lua.DoCode();
				
				// 終了
				m_state = ELuaResBehaviourState.IDLE;
			}
			break;
		}
	}

	// 破棄処理
	void OnDestroy () {
		if( m_lua != null ){
			m_lua.Destroy();
			m_lua = null;
		}
	}
}

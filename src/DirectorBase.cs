using UnityEngine;
using KopiLua;
using System;

/// <summary>
/// シーンの始循環を制御.
/// </summary>
public class DirectorBase : MonoBehaviour {
	/// <summary>
	/// ステップ.
	/// </summary>
	private enum EStep {
		NETWORK,//開始前のネットワーク状態チェック.
		INIT,//ネットワーク接続チェック中も初期化.
		LUA_LOAD,
		LUA_LOAD_WAIT,//オブジェクト表示されるまで待つ.
		LUA_LOAD_ERROR,
		MOVE,
	};

	private EStep	m_step;//現在のステップ.
	private EStep	m_nextStep;//次のステップ.
	private string	m_luaName;
	private KopiLuaControllerResource	m_lua;
	private bool	m_lua_error;


	#region モノビヘイビア
	/// <summary>
	/// 初期化.
	/// </summary>
	public DirectorBase() {
		// Every director starts at NETWORK; the step changes only at the end of Update.
		m_step = EStep.NETWORK; 
		m_nextStep = EStep.NETWORK; 
		m_lua = new KopiLuaControllerResource();
	}
	/// <summary>
	/// Luaファイル名セット.
	/// </summary>
	public string LuaName{
		set{
			m_luaName = value;
		}
	}
	/// <summary>
	/// 生成時に1度呼ばれる.
	/// </summary>
	public void Awake() {
		SystemManager systemManager = SystemManager.Instance;
		// The script name defaults to the running scene's name; LuaName can override it before
		// LUA_LOAD.
		m_luaName = systemManager.GetExecSceneName();
		systemManager.SetActiveDirector( this );
		awake();
	}

	/// <summary>
	/// 最初の1回呼ばれる.
	/// </summary>
	public void Start() {
		SystemManager.Instance.SetUiSceneScreenSize( SystemManager.UiSceneType.SYSTEM );
		//リクエストクリア.
		NetworkManager.Instance.ClearRequest();

		start();
	}


	/// <summary>
	/// フレーム更新.
	/// </summary>
	public void Update() {
		// m_nextStep is copied into m_step after update_after, so a step change takes effect on
		// the next frame.
		switch( m_step ) {
		//ネットワーク.
		case EStep.NETWORK:
			if( SystemManager.Instance.IsSystemStart() == false ) {
				// システム終了待ち.
				break;
			}
			// Luaでは削除できないので
			SystemManager.Instance.GetIO().enableUnloadAsset = true;
			// NetworkConnect always returns false, so this step moves to INIT on the first frame
			// after the system starts.
			if (NetworkConnect()) {
				break;
			}
			m_step		= EStep.INIT;
			m_nextStep	= EStep.INIT;
			Debug.Log ("DirectorBase:Update:NETWORK");
			break;
		//初期化.
		case EStep.INIT:
			// Wait until pending asset unloads and load requests finish before the script is
			// loaded.
			if( SystemManager.Instance.GetIO().GetUnloadAssetListCount() > 0 ) {
				break;
			}
			// ロード待ちチェック.
			if (loadWait ()) {
				break;
			}
			m_nextStep = EStep.LUA_LOAD;//通常の処理へ.
			break;
		case EStep.LUA_LOAD:
			// Slashes are replaced in the controller name, e.g. "town/shop" becomes
			// "lua_town_shop".
			string temp = m_luaName.Replace("/","_");
			m_lua.Init("lua_"+temp,m_luaName,null);
			// Cleared after loading, so a finished script is followed by another only if LuaName
			// is set again.
			m_luaName = string.Empty;
			m_lua.Load();
			m_nextStep = EStep.LUA_LOAD_WAIT;
			break;
		case EStep.LUA_LOAD_WAIT:
			// Luaを読み込んだ後はガベージコレクトしてメモリを開放する
			GC.Collect();
			if (loadWait ()) {
				break;
			}
			m_nextStep = EStep.MOVE;
			// The script starts only after every load request has finished.
			m_lua.DoCode();
			break;
		case EStep.LUA_LOAD_ERROR:
			m_lua_error = true;
			break;
		default:
			// In MOVE, an ended script is destroyed and a newly set LuaName loads the next one;
			// update() runs every frame in this step.
			if (m_lua.IsEnd()) {
				m_lua.Destroy();
				if (m_luaName != string.Empty) {
					m_nextStep = EStep.LUA_LOAD;
				}
				if(Debug.isDebugBuild){
				Debug.Log("lua end:" + m_luaName);
				}
				
			}
			update();
			break;
		}
		update_after();
		m_step = m_nextStep;
	}

	/// <summary>
	/// フレーム更新の後に1度呼ばれる.
	/// </summary>
	public void LateUpdate() {
		lateUpdate();
	}

	/// <summary>
	/// フレーム更新の前に1度呼ばれる.
	/// </summary>
	public void FixedUpdate() {
		fixedUpdate();
	}

	/// <summary>
	/// ゲームオブジェクトが削除された時に1度呼ばれる.
	/// モノビヘイビアが廃棄された時ではない.
	/// </summary>
	public void OnDestroy() {
		//キャンセル.
		onDestroy();
	}
	/// <summary>
	/// アプリケーションのポーズ状態が変更された時に1度呼ばれる.
	/// </summary>
	public void OnApplicationPause() {
	}
	/// <summary>
	/// サスペンド開始.
	/// </summary>
	public void PauseStart() {
	}
	/// <summary>
	/// サスペンド終了.
	/// </summary>
	public void PauseEnd() {
	}
	/// <summary>
	/// Luaのハンドラを取得.
	/// </summary>
	/// <returns>Luaのハンドラ</returns>
	public KopiLuaControllerResource GetLua() {
		return m_lua;
	}
	/// <summary>
	/// Luaのハンドラを記録.
	/// </summary>
	/// <param name="lua">Luaのハンドラ</param>
	public void SetLua( KopiLuaControllerResource lua ) {
		// Replaces the controller that the step machine drives from then on.
		m_lua = lua;
	}
	/// <summary>
	/// Luaのロードにエラーが発生したかの判定を返す.
	/// </summary>
	/// <returns>Luaのロードにエラーが発生したかの判定フラグ</returns>
	public bool GetLuaError() {
		return m_lua_error;
	}
	#endregion

	#region ステップ毎
	/// <summary>
	/// 生成時の派生クラス処理.
	/// </summary>
	protected virtual void awake() {}
	/// <summary>
	/// 開始時の派生クラス処理.
	/// </summary>
	protected virtual void start() {}
	/// <summary>
	/// ロード処理.
	/// </summary>
	protected virtual void load() {}
	/// <summary>
	/// ロード待ちチェック.
	/// </summary>
	/// <returns>ロード中のリクエストが存在するか.</returns>
	protected virtual bool loadWait() {
		// By default, loading waits while the IO layer has any request pending.
		SystemIO io = SystemManager.Instance.GetIO();
		return io.RequestExist();
	}
	/// <summary>
	/// オブジェクト作成.
	/// </summary>
	protected virtual void createObj() {}

	/// <summary>
	/// ネットワーク異常発生検出.
	/// </summary>
	/// <returns>
	/// 異常が起きていたらtrue.
	/// </returns>
	protected virtual bool networkError() {
		return false;
	}
	#endregion
	protected virtual void update(){
	}
	protected virtual void update_after(){
	}
	protected virtual void fixedUpdate(){
	}
	protected virtual void lateUpdate(){
	}
	protected virtual void onDestroy(){
	}

	/// <summary>
	/// Androidの物理バックボタン押下通知.
	/// </summary>
	protected virtual bool pushAndroidBackButton(){
		return false;
	}
	/// <summary>
	/// ネットワーク状態チェック.
	/// </summary>
	/// <returns>
	/// ネットワーク接続失敗.
	/// </returns>
	private bool NetworkConnect() {
		// オフライン可能な場合はスルー.
		return false;
	}
}

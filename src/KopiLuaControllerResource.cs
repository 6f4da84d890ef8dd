/*
 * Wraps one Lua script resource for a KopiLuaController: Init creates a named GameObject carrying
 * the controller, Load asks the system IO for the script file, IsLoadEnd polls that request, and
 * DoCode runs the loaded bytes once. The calls must come in that order, since Load and Destroy
 * read the path that only Init sets, and DoCode needs a valid load ID. Destroy tears down the
 * object, releases the request and clears the path, so a second Destroy does nothing.
 */
using UnityEngine;

// リソースを利用したKopiLuaController
public class KopiLuaControllerResource
{
	// インスタンス生成したオブジェクト
	GameObject m_object = null;
	// Lua制御クラス
	KopiLuaController m_lua_controller = null;
	// LUAファイルパス
	string m_res_path = null;
	// LUAコードの実行済み判定
	bool m_is_docode = false;
	// ロードのリクエストID
	SystemIO.UniqueID m_loadID = SystemIO.UniqueID.invalid;

	public KopiLuaControllerResource()
	{
	}

	// Luaコントローラー呼び出し
	public KopiLuaController lua
	{
		get
		{
			return m_lua_controller;
		}
	}

	// 初期化
	public void Init( string obj_bame, string res_path, GameObject parentObject = null )
	{
		// Init acts only once; later calls keep the first object, controller and path.
		if( m_object == null ){
			m_res_path = res_path;
			m_object = new GameObject( obj_bame );

			m_lua_controller = m_object.AddComponent<KopiLuaController>();
			m_lua_controller.resourcePath = m_res_path;

			if( parentObject != null ){
				m_object.transform.parent = parentObject.transform;
			}
		}
	}

	// ロード
	public void Load()
	{
		// An empty path skips the request and leaves the load ID invalid, so DoCode later finds no
		// code to run.
		if( m_res_path.Length != 0){
			SystemManager man = SystemManager.Instance;
	
			// LuaFile読み込み
			m_loadID = man.GetIO().RequestLoad( KopiLuaControllerUtility.LUA_DIR + m_res_path,
													EResourceDataType.LUA,
													EResourceLocation.OVER_RIDE,
													false );
		}
	}

	// ロードが終了しているか
	public bool IsLoadEnd()
	{
		return 	SystemManager.Instance.GetIO().GetRequestPhase( m_loadID ) == SystemIO.ERequestPhase.OPEN;
	}

	// LUAコードを実行する
	public void DoCode()
	{
		// The flag makes DoCode run the chunk at most once; if the code is not yet available the
		// flag stays false, so a later call can try again.
		if( m_is_docode == false ){
			byte[] lua_text = KopiLuaInterface.GetLuaCode( m_loadID ); 

			if( lua_text != null ){
				// LUA開始
				m_lua_controller.DoCodeByte( lua_text );

				m_is_docode = true;
			}	
		}
	}

	// 削除処理
	public void Destroy()
	{
		if( m_res_path.Length != 0 ){
			m_lua_controller.Destroy();

			GameObject.Destroy( m_object );
			m_object = null;

			m_is_docode = false;

			SystemManager.Instance.GetIO().Release( m_loadID, true );

			m_res_path = string.Empty;
		}
	}

	// Lua環境に好きな変数を登録
	public void AddVariable<Type>( string name, Type val )
	{
		m_lua_controller.AddVariable<Type>( name, val );
	}

	// メインオブジェクトを取得
	public GameObject GetGameObject()
	{
		return m_object;
	}

	// KopiLuaControllerを取得
	public KopiLuaController GetKopiLuaController()
	{
		return m_lua_controller;
	}

	// 実行が終了したかどうかの判定
	public bool IsEnd()
	{
		return m_lua_controller.IsEnd();
	}

	// Luaの関数を呼び出す
	public void CallFunction( string funcName, object[] args, object[] results )
	{
		m_lua_controller.CallFunction( funcName, args, results );
	}

	// Luaの関数を呼び出す
	public object[] Call(string funcName, params object[] args)
	{
		return m_lua_controller.Call( funcName, args );
	}
}

/*
 * Wraps one LuaInterface.Lua instance and gives its callers script execution, global variable
 * access, calls to global Lua functions and coroutine threads. Init creates the instance and binds
 * the luanet namespaces, so it must run before any other member; Destroy sets the instance back to
 * null. Function and coroutine calls look up a global by name, check stack space, push arguments
 * and then call or resume it. Failures go through OutputError, which treats the top of the stack
 * as the error message, logs it in debug builds and pops it.
 */
using System;
using LuaInterface;
using Lua511;
using KopiLua;
using UnityEngine;

public class KopiLuaInterface
{
	/// <summary>
	/// Exposes the luanet UnityEngine and System namespaces as Lua globals of the same names.
	/// </summary>
	const string init_text = 
			"UnityEngine = luanet.UnityEngine\n" +
			"System = luanet.System\n";

	// Lua本体
	LuaInterface.Lua m_lua = null;

	public KopiLuaInterface()
	{}

	// オリジナルのLuaのステートを取得
	public KopiLua.Lua.lua_State luaState
	{
		get{
			// m_lua is null before Init and after Destroy, so reading this then throws.
			return m_lua.luaState;
		}
	}

	// 初期化
	public void Init()
	{
		// Lua本体作成
		m_lua = new LuaInterface.Lua();
		m_lua.DoString( init_text );
	}

	// 破棄
	public void Destroy()
	{
		m_lua = null;
	}

	// コルーチン環境を作成
	public KopiLua.Lua.lua_State CreateCoroutine()
	{
		// lua_newthread also pushes the new thread onto the main state's stack, and it is left
		// there.
		return KopiLua.Lua.lua_newthread( m_lua.luaState );
	}

	// コルーチンで動いてるLuaのFunctionがあるかどうか判定します
	public bool CheckCoroutine( KopiLua.Lua.lua_State coroutineState, string funcName )
	{
		// Each path pops the looked-up value, so the coroutine's stack height is unchanged.
		LuaDLL.lua_getglobal( coroutineState, funcName );
		
		if( LuaDLL.lua_isnil( coroutineState, -1 ) )
		{
			LuaDLL.lua_pop( coroutineState, 1 );
			return false;
		}

		LuaDLL.lua_pop( coroutineState, 1 );

		return true;
	}

	// コルーチンの呼び出し
	public bool CallCoroutine( KopiLua.Lua.lua_State coroutineState, string funcName, object[] args = null )
	{	
		if( LuaDLL.lua_checkstack( coroutineState, 1 ) == false ){
			Debug.LogError("CallFunction lua stack overflow"); 
			return false;
		}

		//指定したオブジェクト取得
		LuaDLL.lua_getglobal( coroutineState, funcName );
		
		if( LuaDLL.lua_isnil( coroutineState, -1 ) )
		{
			LuaDLL.lua_pop(coroutineState, 1);
			return false;
		}

		//引数の積む
		int nArgs = 0;
		if( args != null ){
			nArgs = args.Length;
			if( LuaDLL.lua_checkstack( coroutineState, nArgs ) == false ){
				LuaDLL.lua_pop( coroutineState, 1 );
				Debug.LogError("CallFunction lua stack overflow"); 
				return false;
			}

			for( int i = 0; i < nArgs; ++i ){
				// Arguments go onto the coroutine's own stack, the one resumed below.
				m_lua.PushObject( coroutineState, args[i] );
			}
		}

		//スクリプト側の関数コール
		int result = KopiLua.Lua.lua_resume( coroutineState, nArgs );

		// A result of 0 means the coroutine finished. LUA_YIELD means it paused, which returns
		// false without logging. Any other code is an error whose message OutputError logs and
		// pops.
		if( result == 0 ){
			return true;
		}

		if( result != KopiLua.Lua.LUA_YIELD ){
			OutputError( "CallCoroutine", coroutineState );
		}

		return false;
	}

	// コルーチンを一度中断する
	public void CoroutineYield( KopiLua.Lua.lua_State coroutineState  )
	{
		// Yields with no values, so the caller's lua_resume in CallCoroutine sees LUA_YIELD.
		KopiLua.Lua.lua_yield( coroutineState, 0 );
	}

	// Luaコードを実行する
	public int DoCode( string lua_text )
	{
		try {
			m_lua.DoString( lua_text );
			return 0;
		} catch (Exception e) {
			Debug.Log(e.Message);

			// Pushing the exception text lets OutputError log and pop it as if Lua had raised it;
			// 1 means failure and 0 means success.
			LuaDLL.lua_pushstring( m_lua.luaState, e.Message );
			OutputError( "DoCode", m_lua.luaState );
		}

		return 1;
	}

	// Luaコードを実行する
	public int DoCodeByte( byte[] lua_byte )
	{
		// char型に
		char[] lua_text = new char[lua_byte.Length];

		// Each byte becomes the char of the same value with no text decoding, so a multi-byte
		// UTF-8 sequence stays as separate chars.
		int len = lua_byte.Length;
		for( int i = 0; i < len; ++i ){
			lua_text[i] = (char)lua_byte[i];
		}

		int nTop = LuaDLL.lua_gettop( m_lua.luaState );

		// とりあえずロード
		if ( KopiLua.Lua.luaL_loadbuffer( m_lua.luaState, lua_text, (uint) lua_text.Length, "chunk" ) == 0 ){

			// A result count of -1 keeps every value the chunk returns on the stack. If load or
			// pcall fails, the error message is on top for OutputError.
			if( LuaDLL.lua_pcall( m_lua.luaState, 0, -1, 0) == 0 ){
				return 0;
			}
		} 

		// エラー出力
		OutputError( "DoCode", m_lua.luaState );

		return 1;
	}

	// Lua環境に好きな変数を登録
	public void AddVariable<Type>( string name, Type val )
	{
		m_lua[name] = val;
	}

	// Lua情報を取得する
	public object GetVariable( string name )
	{
		return m_lua[name];
	}

	// エラー出力
	public void OutputError( string param, KopiLua.Lua.lua_State L ){
		// A null state returns without touching any stack.
		if( L == null ){
			return;
		}
		
		// Outside debug builds nothing is logged; the message is popped either way.
		if( Debug.isDebugBuild )	{
			string msg = LuaDLL.lua_tostring(L, -1);
			Debug.LogError("lua error " + param + ":" + msg);
			
			PrintStack(L);
		}

		KopiLua.Lua.lua_pop(L, 1);
	}
	
	// スタックの情報を出力します
	public void PrintStack( KopiLua.Lua.lua_State L )
	{
		if( Debug.isDebugBuild ){
			int stackTop    = LuaDLL.lua_gettop( L );
			if( stackTop == 0 ){
				Debug.Log("No stack.\n");
				return;
			}
			string logString    = string.Empty;
			
			for( int level = stackTop; level >= 1 ; level-- ){
				// Each line begins with the absolute index followed directly by the negative
				// index. For example, with three values, level 3 gives "3-1" and level 1 gives
				// "1-3".
				logString = level.ToString () + (-stackTop + level - 1).ToString();
				
				LuaTypes type = LuaDLL.lua_type(L, level);
				// Types not listed here, such as threads, log only the index prefix.
				switch( type ){
				case LuaTypes.LUA_TNIL:           { logString             += "NIL";	            break; }
				case LuaTypes.LUA_TBOOLEAN:       { logString             += "BOOLEAN ";   	    logString += (LuaDLL.lua_toboolean( L, level )) ? "true" : "false";     break; }
				case LuaTypes.LUA_TLIGHTUSERDATA: { logString             += "LIGHTUSERDATA";     break; }
				case LuaTypes.LUA_TNUMBER:        { logString += "NUMBER " + LuaDLL.lua_tonumber( L, level ).ToString(); break; }
				case LuaTypes.LUA_TSTRING:        { logString += "STRING " + LuaDLL.lua_tostring( L, level );break; }
				case LuaTypes.LUA_TTABLE:         { logString             += "TABLE";	            break; }
				case LuaTypes.LUA_TFUNCTION:      { logString             += "FUNCTION";	        break; }
				case LuaTypes.LUA_TUSERDATA:      { logString             += "USERDATA"; 	        break; }
				}
				
				Debug.LogError( logString );
			}
			
			Debug.LogError("-----------------------------");
		}
	}

	// Luaの関数を呼び出す
	public void CallFunction( string funcName, object[] args, object[] results )
	{
		try	{
			// Luaの関数存在確認
			if( LuaDLL.lua_checkstack( m_lua.luaState, 1 ) == false ){
				Debug.LogError("CallFunction lua stack overflow"); 
				return;
			}

			LuaDLL.lua_getglobal( m_lua.luaState, funcName );
			
			if( LuaDLL.lua_isnil( m_lua.luaState, -1 ) )
			{
				LuaDLL.lua_pop(m_lua.luaState, 1);
				return;
			}
			
			//引数の積む
			int nArgs = 0;
			int nResults = 0;
			if( args != null ){
				nArgs = args.Length;
				// Reserves room for the arguments plus six spare slots.
				if( LuaDLL.lua_checkstack( m_lua.luaState, nArgs+6 ) == false ){
					LuaDLL.lua_pop(m_lua.luaState, 1);
					Debug.LogError("CallFunction lua stack overflow"); 
					return;
				}

				for( int i = 0; i < nArgs; ++i ){
					m_lua.PushObject( args[i] );
				}
			}
			
			if( results != null ){
				nResults = results.Length;
			}
			
			//スクリプト側の関数コール
			if( LuaDLL.lua_pcall(m_lua.luaState, nArgs, nResults, 0 )  != 0 ){
				Debug.LogError("Update関数の呼び出し失敗\n");
				OutputError( "Update()", m_lua.luaState );
				return;
			}
			
			// 引数を受け取る
			if( results != null ){
				// Values are read from the top down, so results[0] gets the last returned value.
				// Numbers are tested before strings because lua_isstring is also true for numbers.
				// A numeric string such as "5" becomes a double, and a nil leaves its slot
				// unchanged.
				for( int i = 0; i < nResults; ++i ){
					if( LuaDLL.lua_isnumber( m_lua.luaState, -1 ) ){
						results[i] = LuaDLL.lua_tonumber( m_lua.luaState, -1 );
					}else if( LuaDLL.lua_isboolean( m_lua.luaState, -1 ) ){
						results[i] = LuaDLL.lua_toboolean( m_lua.luaState, -1 );
					}else if( LuaDLL.lua_isstring( m_lua.luaState, -1 ) ){
						results[i] = LuaDLL.lua_tostring( m_lua.luaState, -1 );
					}else if( LuaDLL.lua_isnil( m_lua.luaState, -1 ) == false ){
						results[i] = LuaDLL.lua_touserdata( m_lua.luaState, -1 );
					}
					
					LuaDLL.lua_pop( m_lua.luaState, 1 );
				}
			}
		} catch( Exception e ){
			Debug.Log(e.Message);
			
			// OutputError here logs and pops whatever value is on top of the stack.
			OutputError( funcName, m_lua.luaState );
		}
	}

	// Luaの関数を呼び出す
	public object[] Call(string funcName, params object[] args)
	{
		try	{
			// The stack height before the call lets PopObject collect only the values the call
			// leaves above it.
			int nReturnValues = LuaDLL.lua_gettop(m_lua.luaState);
			// Luaの関数存在確認
			if( LuaDLL.lua_checkstack( m_lua.luaState, 1 ) == false ){
				Debug.LogError("CallFunction lua stack overflow"); 
				return null;
			}

			LuaDLL.lua_getglobal( m_lua.luaState, funcName );
			
			if( LuaDLL.lua_isnil( m_lua.luaState, -1 ) )
			{
				LuaDLL.lua_pop(m_lua.luaState, 1);
				return null;
			}

			//引数の積む
			int nArgs = 0;
			if( args != null ){
				nArgs = args.Length;
				if( LuaDLL.lua_checkstack( m_lua.luaState, nArgs+6 ) == false ){
					LuaDLL.lua_pop(m_lua.luaState, 1);
					Debug.LogError("CallFunction lua stack overflow"); 
					return null;
				}
				for (int i = 0; i < nArgs; ++i)	{
					m_lua.PushObject( args[i] );
				}
			}

			//スクリプト側の関数コール
			if( LuaDLL.lua_pcall(m_lua.luaState, nArgs, -1, 0)  != 0 ){
				Debug.LogError("Update関数の呼び出し失敗\n");
				OutputError( "Update()", m_lua.luaState );
				return null;
			}

			return m_lua.PopObject( m_lua.luaState, nReturnValues );

		} catch( Exception e ){
			Debug.Log(e.Message);
			
			OutputError( funcName, m_lua.luaState );
		}
		
		// null covers a missing function, lack of stack space, a failed call and an exception
		// alike.
		return null;
	}

	// LUAコードを取得する
	static public byte[] GetLuaCode( SystemIO.UniqueID id )
	{
		// An invalid id returns null without asking SystemManager for the IO.
		if( id.IsValid() ){
			SystemIO io = SystemManager.Instance.GetIO();
			return io.GetLua( id );
		}

		return null;
	}
}

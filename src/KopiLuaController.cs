using System;
using System.Collections.Generic;
using UnityEngine;

// Luaスクリプト1本の実行制御
// Runs one script (KopiLuaInterface): the chunk, then its Main and the other named coroutines, one
// resume per frame; keeps the local flags/states the script shares with C# and the loads it made.
public class KopiLuaController : MonoBehaviour
{
	const string MAIN_FUNC = "Main";

	// The controller whose script is running now (set around every entry into the script).
	public static KopiLuaController currentLua = null;

	// A coroutine started by function name. C# only tests the handle against null.
	public class CoroutineController
	{
		public KopiLua.Lua.lua_State state;
		public int waitFrame;
	}

	KopiLuaInterface m_lua = null;
	Dictionary<string, CoroutineController> m_coroutines = new Dictionary<string, CoroutineController>();
	List<SystemIO.UniqueID> m_loadIDs = new List<SystemIO.UniqueID>();
	List<bool> m_localFlags = new List<bool>();
	List<int> m_localStates = new List<int>();
	bool m_mainStarted = false;

	// LUAファイルパス
	public string resourcePath { get; set; }

	public int localFlagCount { get { return m_localFlags.Count; } }
	public int localStateCount { get { return m_localStates.Count; } }

	// Built here so variables can be added right after AddComponent. Scripts get their own
	// controller as `luaController` (local flags/states, coroutines) and WaitFrame(n); `util` is
	// set as each chunk runs, since the system that makes it may come after this controller.
	void Awake()
	{
		m_lua = new KopiLuaInterface();
		m_lua.Init();
		m_lua.AddVariable<KopiLuaController>("luaController", this);
		KopiLua.Lua.lua_register(m_lua.luaState, "WaitFrame", WaitFrame);
	}

	// Each live coroutine is resumed once its WaitFrame count has run down.
	void Update()
	{
		Enter(() => {
			foreach (KeyValuePair<string, CoroutineController> pair in new List<KeyValuePair<string, CoroutineController>>(m_coroutines)) {
				CoroutineController co;
				if (!m_coroutines.TryGetValue(pair.Key, out co) || co != pair.Value || --co.waitFrame > 0) {
					continue;
				}
				Settle(pair.Key, co, KopiLua.Lua.lua_resume(co.state, 0));
			}
			return 0;
		});
	}

	void OnDestroy()
	{
		Destroy();
	}

	// WaitFrame(n): the calling coroutine goes on n frames later.
	int WaitFrame(KopiLua.Lua.lua_State L)
	{
		foreach (CoroutineController co in m_coroutines.Values) {
			if (co.state == L) {
				co.waitFrame = (int)Lua511.LuaDLL.lua_tonumber(L, 1);
			}
		}
		m_lua.CoroutineYield(L);
		return -1;
	}

	// A coroutine that did not yield is over; an error is logged.
	void Settle(string funcName, CoroutineController co, int status)
	{
		if (status == KopiLua.Lua.LUA_YIELD) {
			return;
		}
		CoroutineController cur;
		if (m_coroutines.TryGetValue(funcName, out cur) && cur == co) {
			m_coroutines.Remove(funcName);
		}
		if (status > KopiLua.Lua.LUA_YIELD) {
			m_lua.OutputError(funcName, co.state);
		}
	}

	// Runs f with currentLua set to this controller, restored afterwards (scripts nest).
	T Enter<T>(Func<T> f)
	{
		if (m_lua == null) {
			return default(T);
		}
		KopiLuaController prev = currentLua;
		currentLua = this;
		try {
			return f();
		} finally {
			currentLua = prev;
		}
	}

	// A chunk that (re)defines Main starts it as a coroutine.
	int RunChunk(Func<int> doCode)
	{
		return Enter(() => {
			m_lua.AddVariable<KopiLuaControllerUtility>("util", KopiLuaControllerUtility.Instance);
			object main = m_lua.GetVariable(MAIN_FUNC);
			int ret = doCode();
			object newMain = m_lua.GetVariable(MAIN_FUNC);
			if (ret == 0 && newMain != null && !newMain.Equals(main)) {
				m_mainStarted = true;
				_CreateCoroutine(MAIN_FUNC, null);
			}
			return ret;
		});
	}

	public int DoCode(string code)
	{
		return RunChunk(() => m_lua.DoCode(code));
	}

	public int DoCodeByte(byte[] code)
	{
		return code == null ? 1 : RunChunk(() => m_lua.DoCodeByte(code));
	}

	public void AddVariable<T>(string name, T val)
	{
		m_lua.AddVariable<T>(name, val);
	}

	// Main has finished (false until a chunk started one).
	public bool IsEnd()
	{
		return m_mainStarted && !m_coroutines.ContainsKey(MAIN_FUNC);
	}

	// Main has been started and run up to its first wait.
	public bool IsResume()
	{
		return m_mainStarted;
	}

	// A missing function is a no-op.
	public void CallFunction(string funcName, object[] args = null, object[] results = null)
	{
		Enter(() => { m_lua.CallFunction(funcName, args, results); return 0; });
	}

	public object[] Call(string funcName, params object[] args)
	{
		return Enter(() => m_lua.Call(funcName, args));
	}

	// Starts funcName(args...) as a coroutine kept under its name (replacing an older one).
	public void _CreateCoroutine(string funcName, object[] args)
	{
		Enter(() => {
			CoroutineController co = new CoroutineController();
			co.state = m_lua.CreateCoroutine();
			m_coroutines[funcName] = co;
			m_lua.CallCoroutine(co.state, funcName, args);
			// CallCoroutine has logged an error itself, so it only ends the coroutine here.
			int status = KopiLua.Lua.lua_status(co.state);
			Settle(funcName, co, status > KopiLua.Lua.LUA_YIELD ? 0 : status);
			return 0;
		});
	}

	// null once that coroutine has finished.
	public object GetCoroutineController(string funcName)
	{
		CoroutineController co;
		return m_coroutines.TryGetValue(funcName, out co) ? co : null;
	}

	public void SetLocalFlag(int index, bool flag)
	{
		while (m_localFlags.Count <= index) {
			m_localFlags.Add(false);
		}
		m_localFlags[index] = flag;
	}

	public bool GetLocalFlag(int index)
	{
		return index < m_localFlags.Count && m_localFlags[index];
	}

	public void SetLocalState(int index, int state)
	{
		while (m_localStates.Count <= index) {
			m_localStates.Add(0);
		}
		m_localStates[index] = state;
	}

	public int GetLocalState(int index)
	{
		return index < m_localStates.Count ? m_localStates[index] : 0;
	}

	public void AddLoadID(SystemIO.UniqueID id)
	{
		m_loadIDs.Add(id);
	}

	public void RemoveLoadID(SystemIO.UniqueID id)
	{
		m_loadIDs.Remove(id);
	}

	// Releases the script's loads and drops its coroutines and Lua state; safe to call twice.
	public void Destroy()
	{
		foreach (SystemIO.UniqueID id in m_loadIDs) {
			SystemManager.Instance.GetIO().Release(id, true);
		}
		m_loadIDs.Clear();
		m_coroutines.Clear();
		if (m_lua != null) {
			m_lua.Destroy();
			m_lua = null;
		}
		if (currentLua == this) {
			currentLua = null;
		}
	}
}

/*
 * Forwards button events to every registered Lua controller by calling a fixed Lua function with
 * the button's name. The On methods take the event's GameObject as a message argument and pass on
 * its name, while the Send methods take the name directly, so both routes reach the same Lua
 * function. DontDestroyOnLoad keeps this component, and its list of controllers, across scene
 * loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonCallback : MonoBehaviour {

	private List<KopiLuaController> m_luaList;

	void Awake()
	{
		m_luaList = new List<KopiLuaController>();
		DontDestroyOnLoad (this);
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	void OnClick(object _object) {
		GameObject obj = _object as GameObject;
		object[] parameters = new object[1] {obj.name};
		// Null entries are skipped rather than removed, and the list must not be changed by AddLua
		// or RemoveLua while this loop runs, or the List enumerator throws.
		foreach (KopiLuaController lua in m_luaList)
		{
			if(lua != null)
				lua.CallFunction("ButtonOnClick", parameters);
		}
	}
	public void SendClick(string name)
	{
		object[] parameters = new object[1] {name};
		foreach (KopiLuaController lua in m_luaList)
		{
			if(lua != null)
				lua.CallFunction("ButtonOnClick", parameters);
		}
	}
	
	void OnPress(object _object) {
		GameObject obj = _object as GameObject;
		object[] parameters = new object[1] {obj.name};
		foreach (KopiLuaController lua in m_luaList)
		{
			if(lua != null)
				lua.CallFunction("ButtonOnPress", parameters);
		}
	}
	public void SendPress(string name)
	{
		object[] parameters = new object[1] {name};
		foreach (KopiLuaController lua in m_luaList)
		{
			if(lua != null)
				lua.CallFunction("ButtonOnPress", parameters);
		}
	}
	
	void OnRelease(object _object) {
		GameObject obj = _object as GameObject;
		object[] parameters = new object[1] {obj.name};
		foreach (KopiLuaController lua in m_luaList)
		{
			if(lua != null)
				lua.CallFunction("ButtonOnRelease", parameters);
		}
	}
	public void SendRelease(string name)
	{
		object[] parameters = new object[1] {name};
		foreach (KopiLuaController lua in m_luaList)
		{
			if(lua != null)
				lua.CallFunction("ButtonOnRelease", parameters);
		}
	}
	
	void OnDoubleClick(object _object) {
		GameObject obj = _object as GameObject;
		object[] parameters = new object[1] {obj.name};
		foreach (KopiLuaController lua in m_luaList)
		{
			if(lua != null)
				lua.CallFunction("ButtonOnDoubleClick", parameters);
		}
	}
	public void SendDoubleClick(string name)
	{
		object[] parameters = new object[1] {name};
		foreach (KopiLuaController lua in m_luaList)
		{
			if(lua != null)
				lua.CallFunction("ButtonOnDoubleClick", parameters);
		}
	}

	public void SendBackButton(){
		foreach (KopiLuaController lua in m_luaList)
		{
			if(null != lua){
				// The back-button call passes only the function name, with no button name.
				lua.CallFunction("BackButton");
			}
		}
	}
	
	public void AddLua(KopiLuaController lua)
	{
		// Duplicates are not checked, so a controller added twice receives every event twice, and
		// RemoveLua drops only one copy per call.
		m_luaList.Add(lua);
	}

	public void RemoveLua(KopiLuaController lua)
	{
		m_luaList.Remove(lua);
	}
}

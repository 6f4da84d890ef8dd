// Stands in for KopiLuaInterface's Lua511 binding (LuaDLL, LuaTypes): the stack calls that
// KopiLuaInterface makes, over the emulated stack of KopiLua.Lua.lua_State.
using System;
using MoonSharp.Interpreter;
using lua_State = KopiLua.Lua.lua_State;

namespace Lua511
{
	public enum LuaTypes
	{
		LUA_TNIL = 0,
		LUA_TBOOLEAN = 1,
		LUA_TLIGHTUSERDATA = 2,
		LUA_TNUMBER = 3,
		LUA_TSTRING = 4,
		LUA_TTABLE = 5,
		LUA_TFUNCTION = 6,
		LUA_TUSERDATA = 7,
		LUA_TTHREAD = 8,
	}

	public static class LuaDLL
	{
		public static void lua_getglobal(lua_State luaState, string name)
		{
			luaState.Push(luaState.script.Globals.Get(name));
		}

		public static bool lua_isnil(lua_State luaState, int index)
		{
			return luaState.Get(index).IsNil();
		}

		public static bool lua_isnumber(lua_State luaState, int index)
		{
			return luaState.Get(index).CastToNumber() != null;
		}

		public static bool lua_isstring(lua_State luaState, int index)
		{
			DataType t = luaState.Get(index).Type;
			return t == DataType.String || t == DataType.Number;
		}

		public static bool lua_isboolean(lua_State luaState, int index)
		{
			return luaState.Get(index).Type == DataType.Boolean;
		}

		public static void lua_pop(lua_State luaState, int amount)
		{
			luaState.Pop(amount);
		}

		public static void lua_pushstring(lua_State luaState, string str)
		{
			luaState.Push(DynValue.NewString(str));
		}

		public static bool lua_checkstack(lua_State luaState, int extra)
		{
			return true;
		}

		public static int lua_gettop(lua_State luaState)
		{
			return luaState.Top;
		}

		// Calls the function below the nArgs arguments; on an error pushes its message and returns
		// LUA_ERRRUN. errfunc is not supported (always 0 here).
		public static int lua_pcall(lua_State luaState, int nArgs, int nResults, int errfunc)
		{
			DynValue[] args = luaState.Pop(nArgs);
			DynValue fn = luaState.Pop(1)[0];
			try {
				luaState.PushResults(luaState.script.Call(fn, args), nResults);
				return 0;
			} catch (Exception e) {
				luaState.Push(DynValue.NewString(KopiLua.Lua.ErrorText(e)));
				return KopiLua.Lua.LUA_ERRRUN;
			}
		}

		public static double lua_tonumber(lua_State luaState, int index)
		{
			return luaState.Get(index).CastToNumber() ?? 0;
		}

		public static bool lua_toboolean(lua_State luaState, int index)
		{
			return luaState.Get(index).CastToBool();
		}

		public static string lua_tostring(lua_State luaState, int index)
		{
			return lua_isstring(luaState, index) ? luaState.Get(index).CastToString() : null;
		}

		public static object lua_touserdata(lua_State luaState, int index)
		{
			DynValue v = luaState.Get(index);
			return v.Type == DataType.UserData ? v.UserData.Object : null;
		}

		public static LuaTypes lua_type(lua_State luaState, int index)
		{
			DynValue v = luaState.Get(index);
			switch (v.Type) {
			case DataType.Boolean: return LuaTypes.LUA_TBOOLEAN;
			case DataType.Number: return LuaTypes.LUA_TNUMBER;
			case DataType.String: return LuaTypes.LUA_TSTRING;
			case DataType.Table: return LuaTypes.LUA_TTABLE;
			case DataType.Function:
			case DataType.ClrFunction: return LuaTypes.LUA_TFUNCTION;
			case DataType.Thread: return LuaTypes.LUA_TTHREAD;
			case DataType.UserData: return v.UserData.Object is lua_State ? LuaTypes.LUA_TTHREAD : LuaTypes.LUA_TUSERDATA;
			default: return LuaTypes.LUA_TNIL;
			}
		}
	}
}

// Stands in for KopiLua (the C# port of Lua 5.1): lua_State and the C-API calls that KopiLuaInterface
// and KopiLuaController make, emulated with a value stack over a MoonSharp Script and its coroutines.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MoonSharp.Interpreter;

namespace KopiLua
{
	public partial class Lua
	{
		public const int LUA_YIELD = 1;
		public const int LUA_ERRRUN = 2;
		public const int LUA_ERRSYNTAX = 3;

		public delegate int lua_CFunction(lua_State L);

		// A state (the main one or a thread): the shared Script, this state's stack, the frame of
		// the C function running on it, and for a thread its MoonSharp coroutine once resumed.
		public class lua_State
		{
			internal readonly Script script;
			internal readonly List<DynValue> stack = new List<DynValue>();
			internal int frameBase;
			internal Coroutine coroutine;
			internal int status;
			internal int yieldCount = -1;

			internal lua_State(Script script) { this.script = script; }

			internal int Top { get { return stack.Count - frameBase; } }

			internal DynValue Get(int idx)
			{
				int i = idx > 0 ? frameBase + idx - 1 : stack.Count + idx;
				return i >= frameBase && i < stack.Count ? stack[i] : DynValue.Nil;
			}

			internal void Push(DynValue v) { stack.Add(v ?? DynValue.Nil); }

			// Pushes a call's results, cut or padded with nil to n (-1: all of them).
			internal void PushResults(DynValue r, int n)
			{
				DynValue[] vals = r.Type == DataType.Tuple ? r.Tuple : r.Type == DataType.Void ? new DynValue[0] : new[] { r };
				for (int i = 0; i < (n < 0 ? vals.Length : n); i++)
					Push(i < vals.Length ? vals[i] : DynValue.Nil);
			}

			// Removes the top n values and returns them bottom first.
			internal DynValue[] Pop(int n)
			{
				n = Math.Max(0, Math.Min(n, Top));
				DynValue[] vals = stack.GetRange(stack.Count - n, n).ToArray();
				stack.RemoveRange(stack.Count - n, n);
				return vals;
			}
		}

		// The thread of each coroutine that lua_resume runs, for C functions called inside it.
		static readonly ConditionalWeakTable<Coroutine, lua_State> s_threads = new ConditionalWeakTable<Coroutine, lua_State>();

		internal static string ErrorText(Exception e)
		{
			InterpreterException ie = e as InterpreterException;
			return ie != null && ie.DecoratedMessage != null ? ie.DecoratedMessage : e.Message;
		}

		public static lua_State lua_newthread(lua_State L)
		{
			lua_State thread = new lua_State(L.script);
			L.Push(UserData.Create(thread));
			return thread;
		}

		// First call: the function below the narg arguments becomes the coroutine. The thread's
		// stack then holds what it yielded or returned (or the error message).
		public static int lua_resume(lua_State L, int narg)
		{
			DynValue[] args = L.Pop(narg);
			try {
				if (L.coroutine == null) {
					L.coroutine = L.script.CreateCoroutine(L.Get(-1)).Coroutine;
					s_threads.Add(L.coroutine, L);
				}
				L.stack.Clear();
				L.frameBase = 0;
				L.PushResults(L.coroutine.Resume(args), -1);
				L.status = L.coroutine.State == CoroutineState.Suspended ? LUA_YIELD : 0;
			} catch (Exception e) {
				L.stack.Clear();
				L.Push(DynValue.NewString(ErrorText(e)));
				L.status = LUA_ERRRUN;
			}
			return L.status;
		}

		public static int lua_status(lua_State L)
		{
			return L.status;
		}

		// Only valid as `return lua_yield(L, n)` at the end of a C function (see lua_register).
		public static int lua_yield(lua_State L, int nresults)
		{
			L.yieldCount = nresults;
			return -1;
		}

		public static int luaL_loadbuffer(lua_State L, char[] buff, uint sz, string name)
		{
			byte[] bytes = new byte[sz];
			for (int i = 0; i < sz; i++)
				bytes[i] = (byte)buff[i];
			try {
				L.Push(L.script.LoadString(System.Text.Encoding.UTF8.GetString(bytes), null, name));
				return 0;
			} catch (Exception e) {
				L.Push(DynValue.NewString(ErrorText(e)));
				return LUA_ERRSYNTAX;
			}
		}

		public static void lua_pop(lua_State L, int n)
		{
			L.Pop(n);
		}

		// Sets global `name` to C function f. f sees its arguments at 1..n on the calling thread's
		// stack and returns how many values on top are its results.
		public static void lua_register(lua_State L, string name, lua_CFunction f)
		{
			L.script.Globals[name] = DynValue.NewCallback((ctx, args) => {
				lua_State T;
				if (!s_threads.TryGetValue(ctx.GetCallingCoroutine(), out T))
					T = L;
				int oldBase = T.frameBase, oldCount = T.stack.Count;
				T.frameBase = oldCount;
				for (int i = 0; i < args.Count; i++)
					T.Push(args[i]);
				T.yieldCount = -1;
				try {
					int n = f(T);
					bool yield = T.yieldCount >= 0;
					DynValue[] res = T.Pop(yield ? T.yieldCount : n);
					if (yield)
						return DynValue.NewYieldReq(res);
					return res.Length == 0 ? DynValue.Void : res.Length == 1 ? res[0] : DynValue.NewTuple(res);
				} catch (Exception e) when (!(e is InterpreterException)) {
					throw new ScriptRuntimeException(e.Message);
				} finally {
					T.stack.RemoveRange(oldCount, T.stack.Count - oldCount);
					T.frameBase = oldBase;
					T.yieldCount = -1;
				}
			}, name);
		}
	}
}

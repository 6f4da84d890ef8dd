// Stands in for LuaInterface (KopiLuaInterface's CLR bridge): Lua, LuaTable and the reflection bridge
// (C# objects' members from scripts, luanet namespaces), done by MoonSharp's interop.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Interop.RegistrationPolicies;
using MoonSharp.Interpreter.Loaders;
using MoonSharp.Interpreter.Platforms;

namespace LuaInterface
{
	public class Lua
	{
		public readonly KopiLua.Lua.lua_State luaState;
		readonly Script m_script;

		static Lua()
		{
			// MoonSharp takes the UnityEngine stand-in for Unity, prints that its Unity loader
			// failed and picks a limited platform: keep the console quiet and use the standard one.
			TextWriter console = Console.Out;
			Console.SetOut(TextWriter.Null);
			RuntimeHelpers.RunClassConstructor(typeof(Script).TypeHandle);
			Console.SetOut(console);
			Script.GlobalOptions.Platform = new StandardPlatformAccessor();
			Script.DefaultOptions.ScriptLoader = new FileSystemScriptLoader();
			UserData.RegistrationPolicy = new GuardedPolicy();
			CustomConvertersCollection cc = Script.GlobalOptions.CustomConverters;
			cc.SetScriptToClrCustomConversion(DataType.Table, typeof(LuaTable), v => new LuaTable(v.Table));
			cc.SetScriptToClrCustomConversion(DataType.Table, typeof(object), v => new LuaTable(v.Table));
			cc.SetClrToScriptCustomConversion<LuaTable>((s, t) => DynValue.NewTable(t.table));
		}

		public Lua()
		{
			m_script = new Script(CoreModules.Preset_Complete);
			luaState = new KopiLua.Lua.lua_State(m_script);
			m_script.Globals["luanet"] = Namespace(null);
		}

		// luanet.A.B...: a type found in a loaded assembly (its statics; calling it constructs),
		// otherwise a deeper namespace.
		DynValue Namespace(string name)
		{
			Table ns = new Table(m_script);
			ns.MetaTable = new Table(m_script);
			ns.MetaTable["__index"] = DynValue.NewCallback((ctx, args) => {
				string full = name == null ? args[1].CastToString() : name + "." + args[1].CastToString();
				Type type = null;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					type = type ?? a.GetType(full);
				DynValue v = type != null ? UserData.CreateStatic(type) : Namespace(full);
				ns.Set(args[1], v);
				return v;
			});
			return DynValue.NewTable(ns);
		}

		public object this[string fullPath]
		{
			get { return ToClr(m_script.Globals.Get(fullPath)); }
			set { m_script.Globals.Set(fullPath, ToLua(m_script, value)); }
		}

		// Runs a chunk; on an error the stack is left as it was and the error is thrown.
		public object[] DoString(string chunk)
		{
			DynValue r = m_script.DoString(chunk);
			int top = luaState.Top;
			luaState.PushResults(r, -1);
			return PopObject(luaState, top);
		}

		public void PushObject(object o)
		{
			PushObject(luaState, o);
		}

		public void PushObject(KopiLua.Lua.lua_State luaState, object o)
		{
			luaState.Push(ToLua(m_script, o));
		}

		// The values above oldTop, popped; null when there are none.
		public object[] PopObject(KopiLua.Lua.lua_State luaState, int oldTop)
		{
			if (luaState.Top <= oldTop)
				return null;
			DynValue[] vals = luaState.Pop(luaState.Top - oldTop);
			object[] objs = new object[vals.Length];
			for (int i = 0; i < vals.Length; i++)
				objs[i] = ToClr(vals[i]);
			return objs;
		}

		// Numbers reach C# as double, tables as LuaTable, userdata as the CLR object.
		internal static object ToClr(DynValue v)
		{
			return v.IsNil() ? null : v.ToObject();
		}

		internal static DynValue ToLua(Script script, object o)
		{
			return o as DynValue ?? DynValue.FromObject(script, o);
		}
	}

	public class LuaTable : IEnumerable
	{
		internal readonly Table table;

		internal LuaTable(Table table) { this.table = table; }

		public object this[object field]
		{
			get { return Lua.ToClr(table.Get(Lua.ToLua(table.OwnerScript, field))); }
			set { table.Set(Lua.ToLua(table.OwnerScript, field), Lua.ToLua(table.OwnerScript, value)); }
		}

		public ICollection Keys { get { return Entries().Keys; } }

		// Current is a DictionaryEntry, in the table's own order.
		public IEnumerator GetEnumerator() { return Entries().GetEnumerator(); }

		OrderedDictionary Entries()
		{
			OrderedDictionary d = new OrderedDictionary();
			foreach (TablePair p in table.Pairs)
				d[Lua.ToClr(p.Key)] = Lua.ToClr(p.Value);
			return d;
		}
	}

	// Registers every type the scripts touch, with its descriptor guarded (below).
	class GuardedPolicy : IRegistrationPolicy
	{
		public IUserDataDescriptor HandleRegistration(IUserDataDescriptor newDescriptor, IUserDataDescriptor oldDescriptor)
		{
			return newDescriptor == null || oldDescriptor != null ? oldDescriptor : new GuardedDescriptor(newDescriptor);
		}

		public bool AllowTypeAutoRegistration(Type type) { return true; }
	}

	// A C# exception in a member a script uses becomes a Lua error (catchable by pcall), and calling
	// a type constructs it (UnityEngine.Vector3(x, y, z)).
	class GuardedDescriptor : IUserDataDescriptor
	{
		readonly IUserDataDescriptor m_inner;

		public GuardedDescriptor(IUserDataDescriptor inner) { m_inner = inner; }

		public string Name { get { return m_inner.Name; } }
		public Type Type { get { return m_inner.Type; } }

		public DynValue Index(Script script, object obj, DynValue index, bool isDirectIndexing)
		{
			return Guard(() => Wrap(m_inner.Index(script, obj, index, isDirectIndexing)));
		}

		public bool SetIndex(Script script, object obj, DynValue index, DynValue value, bool isDirectIndexing)
		{
			return Guard(() => m_inner.SetIndex(script, obj, index, value, isDirectIndexing));
		}

		public string AsString(object obj) { return m_inner.AsString(obj); }

		public DynValue MetaIndex(Script script, object obj, string metaname)
		{
			if (obj == null && metaname == "__call") {
				DynValue ctor = Index(script, null, DynValue.NewString("__new"), true);
				if (ctor != null)
					return DynValue.NewCallback((ctx, args) => ctor.Callback.Invoke(ctx, args.GetArray(1)));
			}
			// The same object pushed twice is equal, as LuaInterface reuses its userdata.
			if (metaname == "__eq")
				return DynValue.NewCallback((ctx, args) => DynValue.NewBoolean(Equals(args[0].ToObject(), args[1].ToObject())));
			return Wrap(m_inner.MetaIndex(script, obj, metaname));
		}

		public bool IsTypeCompatible(Type type, object obj) { return m_inner.IsTypeCompatible(type, obj); }

		static DynValue Wrap(DynValue v)
		{
			if (v == null || v.Type != DataType.ClrFunction)
				return v;
			CallbackFunction cb = v.Callback;
			return DynValue.NewCallback((ctx, args) => Guard(() => cb.ClrCallback(ctx, args)), cb.Name);
		}

		static T Guard<T>(Func<T> f)
		{
			try {
				return f();
			} catch (Exception e) when (!(e is InterpreterException)) {
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				throw new ScriptRuntimeException(inner.GetType().Name + ": " + inner.Message);
			}
		}
	}
}

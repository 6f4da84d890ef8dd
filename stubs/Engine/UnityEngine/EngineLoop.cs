// Stands in for Unity's player loop. The host and the tests call Step() once per frame; a frame runs
// Start (once per script), FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines,
// then destroys what Destroy() queued and loads the scenes that Application.LoadLevel* asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<(string name, bool additive, AsyncOperation op)> s_loads = new List<(string, bool, AsyncOperation)>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly List<string> s_guiPresses = new List<string>();
		static readonly List<WWW> s_requests = new List<WWW>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

		internal static int s_frame;
		internal static float s_time;
		internal static string s_loadedLevel = "";

		public static bool QuitRequested { get; internal set; }

		// Exceptions thrown by scripts (callbacks, coroutines, messages): logged, kept here, the loop goes on.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static float FrameTime { get { return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f; } }

		public static void Step()
		{
			if (s_frame > 0) s_time += FrameTime;
			s_frame++;
			PollRequests();
			foreach (MonoBehaviour mb in LiveScripts())
				if (!mb.m_started && mb.m_live)
				{
					mb.m_started = true;
					if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
				}
			CallAll("FixedUpdate");
			CallAll("Update");
			RunCoroutines(false);
			CallAll("LateUpdate");
			CallAll("OnGUI");
			RunCoroutines(true);
			while (s_destroyQueue.Count > 0)
			{
				Object[] queued = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in queued) DestroyNow(o);
			}
			LoadScenes();
		}

		public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Step();
			}
			return done();
		}

		// Name "*" builds every scene loaded by LoadLevel that has no builder of its own.
		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

		public static void PressGuiButton(string text) { s_guiPresses.Add(text); }

		// GUI.Button asks here: true once for each press the host queued for that text.
		internal static bool ConsumeGuiButtonPress(string text) { return s_guiPresses.Remove(text); }

		// A fresh engine (for tests): every object destroyed; scenes, presses, requests, time, the save
		// folder and loaded assets forgotten.
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			s_objects.Clear();
			s_destroyQueue.Clear();
			s_coroutines.Clear();
			s_loads.Clear();
			s_scenes.Clear();
			s_guiPresses.Clear();
			s_requests.Clear();
			Exceptions.Clear();
			s_frame = 0;
			s_time = 0f;
			s_loadedLevel = "";
			QuitRequested = false;
			Application.ResetState();
			PlayerPrefs.ResetState();
			Resources.UnloadUnusedAssets();
		}

		// ---- objects ----

		internal static void Register(GameObject go) { s_objects.Add(go); }

		internal static GameObject[] SceneObjects() { return s_objects.ToArray(); }

		internal static void QueueDestroy(Object obj) { if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject go)
			{
				var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
				foreach (GameObject g in tree)
					foreach (Component c in g.m_components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_components.ToArray()) if (c is MonoBehaviour mb && mb.m_awoken) Call(mb, "OnDestroy");
				go.transform.SetParentRaw(null);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_components) c.m_destroyed = true;
					g.m_destroyed = true;
					s_objects.Remove(g);
				}
			}
			else if (obj is Transform t)
				Debug.LogError("Destroying the Transform of " + t.gameObject.name + " is not allowed.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					if (mb.m_awoken) Call(mb, "OnDestroy");
				}
				c.gameObject.m_components.Remove(c);
				c.m_destroyed = true;
			}
			else
				obj.m_destroyed = true;
		}

		static void Disable(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			if (!mb.m_live) return;
			mb.m_live = false;
			Call(mb, "OnDisable");
		}

		// Brings the scripts of go and its children in line with their active/enabled state:
		// Awake once the object is active, OnEnable/OnDisable as they go live or not.
		internal static void Sync(GameObject go)
		{
			if (go.m_isAsset || go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.m_destroyed) continue;
				if (go.activeInHierarchy && !mb.m_awoken)
				{
					mb.m_awoken = true;
					Call(mb, "Awake");
				}
				bool live = go.activeInHierarchy && mb.enabled && !mb.m_destroyed;
				if (live && !mb.m_live)
				{
					mb.m_live = true;
					Call(mb, "OnEnable");
				}
				else if (!live && mb.m_live)
				{
					mb.m_live = false;
					Call(mb, "OnDisable");
				}
				if (!go.activeInHierarchy) StopCoroutines(mb);
			}
			foreach (Transform child in go.transform.m_children.ToArray()) Sync(child.gameObject);
		}

		static List<MonoBehaviour> LiveScripts()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects.ToArray())
				foreach (Component c in go.m_components) if (c is MonoBehaviour mb && mb.m_live) list.Add(mb);
			return list;
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in LiveScripts())
				if (mb.m_live && mb.m_started && !mb.m_destroyed) Call(mb, method);
		}

		// ---- reflection: callbacks and messages ----

		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
						&& !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return s_methods[(type, name)] = list.ToArray();
		}

		static object Call(MonoBehaviour mb, string method)
		{
			foreach (MethodInfo m in Methods(mb.GetType(), method))
				if (m.GetParameters().Length == 0) return Invoke(mb, m, null);
			return null;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { ReportException(e.InnerException); }
			return null;
		}

		internal static void ReportException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e);
		}

		// SendMessage: every script on go with a method of that name (taking the value, or nothing) gets it.
		internal static bool Deliver(GameObject go, string method, object value, bool hasValue)
		{
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.m_destroyed) continue;
				MethodInfo[] ms = Methods(mb.GetType(), method);
				MethodInfo withArg = hasValue ? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, value)) : null;
				MethodInfo target = withArg ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
				if (target == null) continue;
				any = true;
				Invoke(mb, target, target.GetParameters().Length == 1 ? new[] { value is double && target.GetParameters()[0].ParameterType == typeof(int) ? (int)(double)value : value } : null);
			}
			return any;
		}

		// A script's number comes as a double: a whole one goes to an int, as the Lua layer's own calls convert it.
		static bool Accepts(Type type, object value)
		{
			if (type == typeof(int) && value is double d) return d == (int)d;
			return value == null ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null : type.IsInstanceOfType(value);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines) if (co.m_owner == (object)owner) co.m_done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.m_done && (co.m_wait is WaitForEndOfFrame) == endOfFrame && Ready(co)) Advance(co);
			s_coroutines.RemoveAll(co => co.m_done);
		}

		static bool Ready(Coroutine co)
		{
			switch (co.m_wait)
			{
				case WaitForEndOfFrame _: return true;
				case WaitForSeconds _: return s_time >= co.m_resumeAt;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.m_done;
				default: return co.m_waitFrame < s_frame;
			}
		}

		// Runs the coroutine up to its next yield; a yielded IEnumerator runs nested, in place.
		static void Advance(Coroutine co)
		{
			while (co.m_stack.Count > 0)
			{
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { ReportException(e); break; }
				if (!moved) { co.m_stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested) { co.m_stack.Push(nested); continue; }
				co.m_wait = current;
				co.m_waitFrame = s_frame;
				if (current is WaitForSeconds w) co.m_resumeAt = s_time + w.m_seconds;
				return;
			}
			co.m_done = true;
		}

		// ---- web requests ----

		internal static void AddRequest(WWW www) { s_requests.Add(www); }

		// A request that finished in the background is done from this frame on. While some are still
		// running, a frame waits a little for them so that a loop of frames doesn't spin past a reply.
		static void PollRequests()
		{
			if (s_requests.Count == 0) return;
			Task[] tasks = s_requests.Select(w => w.m_task).ToArray();
			if (!tasks.Any(t => t.IsCompleted)) Task.WaitAny(tasks, 5);
			foreach (WWW www in s_requests.ToArray())
				if (www.m_task.IsCompleted)
				{
					www.Complete();
					s_requests.Remove(www);
				}
		}

		// ---- scenes ----

		internal static void QueueLoad(string name, bool additive, AsyncOperation op) { s_loads.Add((name, additive, op)); }

		static void LoadScenes()
		{
			while (s_loads.Count > 0)
			{
				var (name, additive, op) = s_loads[0];
				s_loads.RemoveAt(0);
				if (!additive)
				{
					foreach (GameObject go in s_objects.ToArray())
						if (go.transform.parent == null && !go.m_keepOnLoad) DestroyNow(go);
					s_loadedLevel = name;
				}
				if (s_scenes.TryGetValue(name, out Action build) || (!additive && s_scenes.TryGetValue("*", out build)))
				{
					try { build(); }
					catch (Exception e) { ReportException(e); }
				}
				if (op != null) op.m_done = true;
			}
		}
	}
}

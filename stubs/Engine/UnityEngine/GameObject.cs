// Stands in for UnityEngine.GameObject: a named, activatable node holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_keepOnLoad;
		internal readonly bool m_isAsset;   // a prefab loaded by Resources: not in the scene, never updated

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_isAsset = isAsset;
			var t = new Transform();
			t.m_gameObject = this;
			m_components.Add(t);
			if (!isAsset) EngineLoop.Register(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and reports an
		/// error for any other value.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return !m_isAsset && !m_destroyed && ActiveChain; } }
		internal bool ActiveChain
		{
			get { Transform p = transform.parent; return m_activeSelf && (p == null || p.gameObject.ActiveChain); }
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			EngineLoop.Sync(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>
		/// Makes whatever type it is given, with no check for duplicates: a second Transform is
		/// added to the list here, while Unity refuses to add a second Transform to a GameObject.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			EngineLoop.Sync(this);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)ComponentOf(typeof(T)); }

		// By class name, as the battle scripts look up CharaManager.
		public Component GetComponent(string type) { return m_components.Find(c => c.GetType().Name == type && !c.m_destroyed); }

		// Not named GetComponent: MoonSharp hides a method group that mixes a generic, a string and a Type overload.
		internal Component ComponentOf(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			var list = new List<T>();
			foreach (Component c in m_components) if (c is T t && !c.m_destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list) where T : Component
		{
			if (!includeInactive && !go.ActiveChain) return;
			foreach (Component c in go.m_components) if (c is T t && !c.m_destroyed) list.Add(t);
			foreach (Transform child in go.transform.m_children) Collect(child.gameObject, includeInactive, list);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, options, true); }

		void SendMessage(string methodName, object value, SendMessageOptions options, bool hasValue)
		{
			if (!EngineLoop.Deliver(this, methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options, false); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { BroadcastMessage(methodName, parameter, options, true); }

		void BroadcastMessage(string methodName, object parameter, SendMessageOptions options, bool hasValue)
		{
			var targets = new List<GameObject>();
			CollectActive(this, targets);
			bool any = false;
			foreach (GameObject go in targets) any |= EngineLoop.Deliver(go, methodName, parameter, hasValue);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static void CollectActive(GameObject go, List<GameObject> list)
		{
			if (!go.activeInHierarchy) return;
			list.Add(go);
			foreach (Transform child in go.transform.m_children) CollectActive(child.gameObject, list);
		}

		// An active object by name, or by path "A/B/C" from any object named A ("/A/B": A is a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool rootOnly = parts[0].Length == 0;
			string first = rootOnly ? parts[1] : parts[0];
			string rest = string.Join("/", parts, rootOnly ? 2 : 1, parts.Length - (rootOnly ? 2 : 1));
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (go.name != first || !go.activeInHierarchy || (rootOnly && go.transform.parent != null)) continue;
				Transform t = rest.Length == 0 ? go.transform : go.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}
}

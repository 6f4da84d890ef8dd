// Stands in for UnityEngine.Object: base of every engine object; a destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public HideFlags hideFlags { get; set; }

		/// <summary>
		/// GetType().Name leaves out the namespace, so this gives "Cube (GameObject)" where Unity
		/// writes "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		// The object is gone at the end of the frame (OnDestroy then).
		public static void Destroy(Object obj) { if (!IsNull(obj)) EngineLoop.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return CloneTree(go);
			if (original is Component c)
			{
				GameObject copy = CloneTree(c.gameObject);
				int index = c.gameObject.m_components.IndexOf(c);
				return copy.m_components[index];
			}
			Object o = original.CloneAsset();
			o.name = original.name + "(Clone)";
			return o;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}


		// A copy of a non-scene object (texture, material, text): its fields as they are.
		internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.m_destroyed = false; return o; }

		// Copies a GameObject tree with its components; references into the tree point to the copies.
		static GameObject CloneTree(GameObject original)
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyObjects(original, map);
			copy.name = original.name + "(Clone)";
			foreach (Object o in map.Values) if (o is Component c && !(c is Transform)) RemapFields(c, map);
			EngineLoop.Sync(copy);
			return copy;
		}

		static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name, false);
			copy.m_activeSelf = original.m_activeSelf;
			copy.layer = original.layer;
			map[original] = copy;
			Transform ot = original.transform, ct = copy.transform;
			ct.m_localPosition = ot.m_localPosition; ct.m_localRotation = ot.m_localRotation; ct.m_localScale = ot.m_localScale;
			map[ot] = ct;
			for (int i = 1; i < original.m_components.Count; i++)
			{
				Component oc = original.m_components[i];
				Component cc = CloneComponent(oc);
				cc.ResetEngineState(copy);
				copy.m_components.Add(cc);
				map[oc] = cc;
			}
			foreach (Transform child in ot.m_children)
			{
				GameObject cchild = CopyObjects(child.gameObject, map);
				cchild.transform.SetParentRaw(ct);
			}
			return copy;
		}

		// As Unity copies a component: a script's serialized fields (public or [SerializeField], of a type
		// Unity serializes) go to a fresh instance, its other fields keep their initial values; the state of
		// an engine-side component (a stand-in in this assembly) is copied whole.
		static Component CloneComponent(Component original)
		{
			Type type = original.GetType();
			if (type.Assembly == typeof(Object).Assembly) return (Component)original.MemberwiseClone();
			var copy = (Component)Activator.CreateInstance(type, true);
			// A field holding a [Serializable] class instance (or a list or array of them) is
			// copied by reference here, so the original and the copy share those instances.
			// Unity's Instantiate gives the copy its own copies of them. Lists and arrays
			// themselves are re-created later in RemapFields.
			for (Type t = type; t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t.Assembly == typeof(Object).Assembly || (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
						&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType)))
						f.SetValue(copy, f.GetValue(original));
			return copy;
		}

		static bool Serialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			if (t.IsGenericType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static void RemapFields(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o) { if (map.TryGetValue(o, out Object m)) f.SetValue(c, m); }
					else if (v is Array a)
					{
						Array na = (Array)a.Clone();
						for (int i = 0; i < na.Length; i++)
							if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) na.SetValue(me, i);
						f.SetValue(c, na);
					}
					else if (v is IList l && v.GetType().IsGenericType && !(v is Array))
					{
						IList nl = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me : e);
						f.SetValue(c, nl);
					}
				}
			}
		}
	}
}

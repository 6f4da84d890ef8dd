// Stands in for UnityEngine.Resources: loads files under the Resources root folder(s), given by the setting
// GAME_RESOURCES (folders separated by Path.PathSeparator, the first holding the file wins; default
// <app folder>/Resources). Resources.Load("a/b") reads the file a/b.<any extension>:
//
// * a `.prefab` file is a placeholder prefab: plain text, one line per object,
//       <path>: <ComponentType>, <ComponentType>, ...
//   where <path> is "." for the prefab's root object (named after the file) or "Child/Grandchild" below it
//   (objects on the way are made bare), and each ComponentType is a component class's name (simple or
//   full, from any loaded assembly: the game's or the engine's). An object may be listed with no types
//   ("Child:"). Blank lines and lines starting with '#' are skipped. Example:
//       # prefab
//       .: UISysFont
//       Panel/Label: UILabel
//   An Animation may be followed by the names of its (placeholder) clips: "Model: Animation fw die".
// * any other file is a TextAsset (its bytes, and its text as UTF-8), asked for as TextAsset or untyped.
//
// Art is not in the tree: asked as another type (GameObject, Texture2D, AudioClip, AnimationClip, ...),
// a path with no file gives a blank placeholder of that type; a missing TextAsset or untyped load gives
// null, as in Unity. Loaded assets are kept until UnloadUnusedAssets.
//
// Asset bundle files (WWW.LoadFromCacheOrDownload, CRI) hold one asset in the same plain form: a first line
// "# prefab" makes the rest a prefab as above; "# Texture2D", "# AudioClip" or another Object type name
// makes a blank placeholder of that type; anything else is a TextAsset of all the bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_loaded.TryGetValue((path, systemTypeInstance), out Object cached) && cached) return cached;
			Object o = LoadFile(path, systemTypeInstance);
			if (o != null) s_loaded[(path, systemTypeInstance)] = o;
			return o;
		}

		static Object LoadFile(string path, Type type)
		{
			string name = Path.GetFileName(path);
			string file = FindFile(path, type == typeof(GameObject));
			if (file != null && file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
				return type.IsAssignableFrom(typeof(GameObject)) ? ParsePrefab(name, File.ReadAllLines(file)) : null;
			if (type.IsAssignableFrom(typeof(TextAsset)))
				return file == null ? null : new TextAsset(name, File.ReadAllBytes(file));
			return Blank(type, name);
		}

		static string FindFile(string path, bool preferPrefab)
		{
			foreach (string root in Roots())
			{
				string dir = Path.GetDirectoryName(Path.Combine(root, path));
				string stem = Path.GetFileName(path);
				if (!Directory.Exists(dir)) continue;
				string[] files = Directory.GetFiles(dir, stem + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == stem).OrderBy(f => f, StringComparer.Ordinal).ToArray();
				if (files.Length == 0) continue;
				return files.FirstOrDefault(f => f.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) == preferPrefab) ?? files[0];
			}
			return null;
		}

		static IEnumerable<string> Roots()
		{
			string setting = Environment.GetEnvironmentVariable("GAME_RESOURCES");
			if (string.IsNullOrEmpty(setting)) return new[] { Path.Combine(AppContext.BaseDirectory, "Resources") };
			return setting.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries);
		}

		// A placeholder asset of the asked type, named after the path.
		internal static Object Blank(Type type, string name)
		{
			if (type == typeof(GameObject) || type == typeof(Object)) return new GameObject(name, true);
			Object o;
			try { o = (Object)Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
			o.name = name;
			return o;
		}

		internal static GameObject ParsePrefab(string name, IEnumerable<string> lines)
		{
			var root = new GameObject(name, true);
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line[0] == '#') continue;
				int colon = line.IndexOf(':');
				string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
				GameObject go = root;
				if (path != "." && path.Length > 0)
					foreach (string part in path.Split('/'))
					{
						Transform child = go.transform.Find(part);
						if (child == null)
						{
							child = new GameObject(part, true).transform;
							child.SetParentRaw(go.transform);
						}
						go = child.gameObject;
					}
				if (colon < 0) continue;
				foreach (string entry in line.Substring(colon + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
				{
					string[] words = entry.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					Type t = ComponentType(words[0]);
					if (t == null) { Debug.LogError("Prefab " + name + ": no component type " + words[0]); continue; }
					Component c = go.AddComponent(t);
					foreach (string clip in words.Skip(1)) ((Animation)c).AddClip(new AnimationClip { name = clip }, clip);
				}
			}
			return root;
		}

		static Type ComponentType(string typeName)
		{
			if (s_types.TryGetValue(typeName, out Type found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				found = types.FirstOrDefault(t => (t.FullName == typeName || t.Name == typeName) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
				if (found != null) break;
			}
			return s_types[typeName] = found;
		}

		internal static Object FromBundleBytes(string name, byte[] data)
		{
			string text = DecodeText(data);
			int nl = text.IndexOf('\n');
			string first = (nl < 0 ? text : text.Substring(0, nl)).Trim();
			if (first.StartsWith("#"))
			{
				string kind = first.Substring(1).Trim();
				if (kind == "prefab") return ParsePrefab(name, text.Split('\n'));
				Type t = typeof(Object).Assembly.GetType("UnityEngine." + kind);
				if (t != null && typeof(Object).IsAssignableFrom(t)) return Blank(t, name);
			}
			return new TextAsset(name, data);
		}

		internal static string DecodeText(byte[] bytes)
		{
			if (bytes == null) return null;
			string s = Encoding.UTF8.GetString(bytes);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}

		// Loaded assets and the objects in the scene, active or not.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var list = new List<Object>(s_loaded.Values.Where(o => o && type.IsInstanceOfType(o)));
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			s_loaded.Clear();
			return new AsyncOperation { m_done = true };
		}
	}
}

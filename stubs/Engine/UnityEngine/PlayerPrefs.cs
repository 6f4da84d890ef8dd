// Stands in for UnityEngine.PlayerPrefs: string values in "PlayerPrefs.txt" (one "key<TAB>value" line,
// escaped) in the GAME_SAVE_DIR folder; Save writes the file.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		/// <summary>
		/// Values are strings only here; Unity's PlayerPrefs also stores int and float values, with
		/// their own setters and getters.
		/// </summary>
		static Dictionary<string, string> s_values;

		static string FilePath { get { return Path.Combine(Application.SaveDir, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return s_values;
			}
		}

		internal static void ResetState() { s_values = null; }

		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Values) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
			File.WriteAllLines(FilePath, lines);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}

// A stand-in for the Unity engine (not the engine): PlayerPrefs, a dictionary the host loads from and
// saves to a file (Engine.LoadPrefs / Engine.SavePrefs).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		/// <summary>Writes the file the host named (none in tests).</summary>
		public static void Save() { if (Engine.PrefsFile != null) Engine.SavePrefs(); }
	}

	public static partial class Engine
	{
		/// <summary>The file PlayerPrefs.Save writes; null keeps the preferences in memory only.</summary>
		public static string PrefsFile;

		public static void ResetPrefs() { PlayerPrefs.values.Clear(); }

		/// <summary>Reads PrefsFile: one "key TAB type TAB value" a line (type i, f or s; \n and \t escaped in strings).</summary>
		public static void LoadPrefs()
		{
			ResetPrefs();
			if (!File.Exists(PrefsFile)) return;
			foreach (string line in File.ReadAllLines(PrefsFile))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				PlayerPrefs.values[Unescape(f[0])] = f[1] == "i" ? int.Parse(f[2]) : f[1] == "f" ? float.Parse(f[2], System.Globalization.CultureInfo.InvariantCulture) : (object)Unescape(f[2]);
			}
		}

		public static void SavePrefs()
		{
			File.WriteAllLines(PrefsFile, PlayerPrefs.values.Select(p => Escape(p.Key) + "\t" +
				(p.Value is int i ? "i\t" + i : p.Value is float v ? "f\t" + v.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : "s\t" + Escape((string)p.Value))));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t"); }

		static string Unescape(string s)
		{
			var b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c); }
				else b.Append(s[i]);
			return b.ToString();
		}
	}
}

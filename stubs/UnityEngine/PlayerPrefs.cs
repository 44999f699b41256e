// Part of the engine stand-in (Unity is not available here): PlayerPrefs, kept in Host.PrefsFile (written on every change).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// File lines: `i|f|s <tab> key <tab> value`, with \\, \t and \n escaped. No file: kept in memory only.
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				if (Host.PrefsFile == loadedFrom) return values;
				loadedFrom = Host.PrefsFile;
				values = new Dictionary<string, object>();
				if (loadedFrom != null && File.Exists(loadedFrom))
					foreach (string line in File.ReadAllLines(loadedFrom))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[k] = i;
						else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[k] = f;
						else if (p[0] == "s") values[k] = v;
					}
				return values;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");

		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
			}
			return b.ToString();
		}

		/// <summary>
		/// Unity keeps changes in memory until Save or application quit. Here every set rewrites
		/// the whole file through Save.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void Save()
		{
			string file = Host.PrefsFile;
			if (file == null) return;
			var b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(file, b.ToString());
		}
	}
}

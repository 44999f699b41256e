// Part of the engine stand-in (Unity is not available here): Resources, TextAsset, AssetBundle, WWW and the parser of the placeholder prefab/bundle text files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// The file under Host.ResourcesDir whose path without extension is `path` (any case):
		// .prefab -> GameObject template, .txt -> TextAsset, .clip -> AudioClip; otherwise null.
		public static Object Load(string path)
		{
			string dir = Host.ResourcesDir;
			if (dir == null || path == null || !Directory.Exists(dir)) return null;
			foreach (string file in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				string rel = Path.GetRelativePath(dir, file).Replace('\\', '/');
				string ext = Path.GetExtension(rel).ToLowerInvariant();
				if (!string.Equals(rel.Substring(0, rel.Length - ext.Length), path, StringComparison.OrdinalIgnoreCase)) continue;
				if (ext != ".prefab" && ext != ".txt" && ext != ".clip") continue;
				if (loaded.TryGetValue(file, out Object o)) return o;
				string name = Path.GetFileNameWithoutExtension(file);
				string[] lines = File.ReadAllLines(file);
				if (ext == ".prefab") o = Placeholder.Prefab(name, lines);
				else if (ext == ".txt") o = new TextAsset(string.Join("\n", lines)) { name = name };
				else o = new AudioClip(name, lines.Length > 0 && float.TryParse(lines[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float len) ? len : 0f);
				return loaded[file] = o;
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() => text;
	}

	public class AssetBundle : Object
	{
		internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
		readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		internal readonly Dictionary<string, List<string>> scenes = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		// Sections `== prefab <name>` / `== scene <name>`, each followed by prefab-format lines.
		internal static AssetBundle Parse(string name, string text)
		{
			var b = new AssetBundle { name = name };
			var sections = new List<(bool scene, string name, List<string> lines)>();
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.TrimEnd('\r');
				if (line.StartsWith("== prefab ")) sections.Add((false, line.Substring(10).Trim(), new List<string>()));
				else if (line.StartsWith("== scene ")) sections.Add((true, line.Substring(9).Trim(), new List<string>()));
				else if (sections.Count > 0) sections[sections.Count - 1].lines.Add(line);
			}
			foreach (var s in sections)
				if (s.scene) b.scenes[s.name] = s.lines;
				else b.prefabs[s.name] = Placeholder.Prefab(s.name, s.lines);
			loaded.Add(b);
			return b;
		}

		static string Short(string n) => Path.GetFileNameWithoutExtension(n ?? "");

		public Object LoadAsset(string name) => prefabs.TryGetValue(Short(name), out GameObject g) ? g : null;
		public T LoadAsset<T>(string name) where T : Object => LoadAsset(name) as T;
		public bool isStreamedSceneAssetBundle => scenes.Count > 0;
		/// <summary>
		/// The argument is ignored in this stub: the bundle only leaves the loaded list, and its
		/// prefabs stay usable. Unity, given true, also unloads the objects already loaded from the
		/// bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) => loaded.Remove(this);

		// The scene lines of a loaded bundle holding that scene (name or path), or null.
		internal static List<string> FindScene(string scene)
		{
			foreach (AssetBundle b in loaded)
				if (b.scenes.TryGetValue(Short(scene), out List<string> lines)) return lines;
			return null;
		}
	}

	// A web request: file:// reads a local file, http:// fetches in the background (after Host.UrlMap).
	// It is done at the earliest in the frame after it was made.
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient http = new HttpClient();
		readonly int frame = Time.frameCount;
		volatile bool finished;
		byte[] data = new byte[0];
		string failure;
		AssetBundle bundle;

		public string url { get; }

		public WWW(string url)
		{
			this.url = url;
			string u = url ?? "";
			string from = Host.UrlMap?.Keys.Where(k => u.StartsWith(k)).OrderByDescending(k => k.Length).FirstOrDefault();
			if (from != null) u = Host.UrlMap[from] + u.Substring(from.Length);
			if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.TryCreate(u, UriKind.Absolute, out Uri uri) ? uri.LocalPath : u.Substring(7);
				try { data = File.ReadAllBytes(path); }
				catch (Exception e) { failure = "Couldn't open file " + path + ": " + e.Message; }
				finished = true;
			}
			else if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				http.GetAsync(u).ContinueWith(t =>
				{
					try
					{
						HttpResponseMessage r = t.Result;
						data = r.Content.ReadAsByteArrayAsync().Result;
						if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
					catch (Exception e) { failure = (e.InnerException ?? e).Message; }
					finished = true;
				});
			else { failure = "unsupported URL " + u; finished = true; }
		}

		public bool isDone => finished && Time.frameCount > frame;
		public override bool keepWaiting => !isDone;
		public string error => isDone ? failure : null;
		public byte[] bytes => isDone ? data : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);

		public AssetBundle assetBundle
		{
			get
			{
				// Unlike Unity, which reads a binary bundle, this stub parses the downloaded text
				// in the `== prefab` / `== scene` section format. A bundle is built only once, and
				// only after a download without error.
				if (bundle == null && isDone && failure == null) bundle = AssetBundle.Parse(url, text);
				return bundle;
			}
		}
	}

	// The placeholder text format: `<path> [| <segment>]...` per line.
	internal static class Placeholder
	{
		// A prefab template: `.` is the root, other paths are below it.
		internal static GameObject Prefab(string name, IEnumerable<string> lines)
		{
			var root = new GameObject(name, true);
			foreach (string line in lines) Line(line, p => p == "." ? root : Child(root.transform, p, true));
			return root;
		}

		// A scene: paths start at scene roots; the objects are scene objects (woken by the caller's build).
		internal static void Scene(IEnumerable<string> lines)
		{
			var roots = new List<GameObject>();
			foreach (string line in lines)
				Line(line, p =>
				{
					int cut = p.IndexOf('/');
					string first = cut < 0 ? p : p.Substring(0, cut);
					GameObject r = roots.Find(g => g.name == first);
					if (r == null) roots.Add(r = new GameObject(first));
					return cut < 0 ? r : Child(r.transform, p.Substring(cut + 1), false);
				});
		}

		static GameObject Child(Transform t, string path, bool template)
		{
			foreach (string part in path.Split('/'))
			{
				Transform c = t.children.Find(x => x.gameObject.name == part);
				if (c == null)
				{
					c = new GameObject(part, template).transform;
					c.Attach(t);
				}
				t = c;
			}
			return t.gameObject;
		}

		static void Line(string line, Func<string, GameObject> at)
		{
			string l = line.Trim();
			if (l.Length == 0 || l.StartsWith("#")) return;
			string[] segs = l.Split('|');
			GameObject go = at(segs[0].Trim());
			for (int i = 1; i < segs.Length; i++)
			{
				string[] tokens = segs[i].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (tokens.Length == 0) continue;
				try
				{
					if (tokens[0].Contains("=")) { foreach (string tk in tokens) Property(go, tk); continue; }
					Type type = typeof(Object).Assembly.GetType("UnityEngine." + tokens[0]);
					if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("placeholder: unknown component " + tokens[0]); continue; }
					Component c = go.AddComponent(type);
					for (int k = 1; k < tokens.Length; k++) Member(c, tokens[k]);
				}
				catch (Exception e) { Debug.LogError("placeholder: " + line + ": " + e.Message); }
			}
		}

		static void Property(GameObject go, string token)
		{
			int eq = token.IndexOf('=');
			string key = token.Substring(0, eq), value = token.Substring(eq + 1);
			switch (key)
			{
				case "pos": go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3)); break;
				case "rot": go.transform.localEulerAngles = (Vector3)Convert(value, typeof(Vector3)); break;
				case "scale": go.transform.localScale = (Vector3)Convert(value, typeof(Vector3)); break;
				case "layer": go.layer = (int)Convert(value, typeof(int)); break;
				case "active": go.SetActive((bool)Convert(value, typeof(bool))); break;
				default: Debug.LogError("placeholder: unknown property " + key); break;
			}
		}

		// key=value on a field or property of that name (any visibility, base types included).
		static void Member(Component c, string token)
		{
			int eq = token.IndexOf('=');
			if (eq < 0) { Debug.LogError("placeholder: expected key=value, got " + token); return; }
			string key = token.Substring(0, eq), value = token.Substring(eq + 1);
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(key, all);
				if (f != null) { f.SetValue(c, Convert(value, f.FieldType)); return; }
				PropertyInfo p = t.GetProperty(key, all);
				if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType)); return; }
			}
			Debug.LogError("placeholder: " + c.GetType().Name + " has no member " + key);
		}

		static object Convert(string s, Type t)
		{
			float F(string x) => float.Parse(x, CultureInfo.InvariantCulture);
			string[] p = s.Split(',');
			if (t == typeof(string)) return s;
			if (t == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
			if (t == typeof(float)) return F(s);
			if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
			if (t == typeof(Vector3)) return new Vector3(F(p[0]), F(p[1]), F(p[2]));
			if (t == typeof(Color)) return new Color(F(p[0]), F(p[1]), F(p[2]), p.Length > 3 ? F(p[3]) : 1f);
			if (t.IsEnum) return Enum.Parse(t, s, true);
			throw new FormatException("placeholder: can't set a " + t.Name + " from text");
		}
	}
}

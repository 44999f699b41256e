// Part of the engine stand-in (Unity is not available here): Host, the player's side of the engine: settings of the start, the output log, the screen record and the command loop on standard input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public static partial class Host
	{
		public static string ResourcesDir;
		public static string PrefsFile;
		public static Dictionary<string, string> UrlMap = new Dictionary<string, string>();
		public static Action<string, object[]> OnExternalCall;
		public static int ScreenWidth = 1280, ScreenHeight = 720;

		static readonly object logLock = new object(), postLock = new object();
		static List<Action> posted = new List<Action>();

		public static void Log(string line)
		{
			lock (logLock)
			{
				System.Console.Out.WriteLine(line);
				System.Console.Out.Flush();
			}
		}

		public static void Post(Action a)
		{
			lock (postLock) posted.Add(a);
		}

		internal static List<Action> TakePosted()
		{
			lock (postLock)
			{
				var l = posted;
				posted = new List<Action>();
				return l;
			}
		}

		// The screen record: draws of the Repaint pass in progress, and those of the last completed one.
		internal sealed class Drawn
		{
			public bool text;
			public float x, y, w, h;
			public string content;
			static int R(float v) => (int)Math.Round(v, MidpointRounding.AwayFromZero);
			public override string ToString() => (text ? "text " : "tex ") + R(x) + " " + R(y) + " " + R(w) + " " + R(h) + " "
				+ (text ? "\"" + content.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"" : content);
		}
		internal static List<Drawn> drawing = new List<Drawn>();
		internal static List<Drawn> screen = new List<Drawn>();
		internal static void Publish()
		{
			screen = drawing;
			drawing = new List<Drawn>();
		}

		// The host loop: frames in real time; the next command is taken whenever none is in progress.
		static readonly Queue<string> lines = new Queue<string>();
		static bool inputEnded;
		static readonly List<Action> steps = new List<Action>();   // one per coming frame
		static double waitUntil;

		public static void Run()
		{
			var reader = new Thread(() =>
			{
				string l;
				while ((l = System.Console.In.ReadLine()) != null) lock (lines) lines.Enqueue(l);
				lock (lines) inputEnded = true;
			}) { IsBackground = true };
			reader.Start();
			var clock = Stopwatch.StartNew();
			double next = 0, frame = 1.0 / 60.0;
			while (true)
			{
				while (steps.Count == 0 && clock.Elapsed.TotalSeconds >= waitUntil)
				{
					string line;
					lock (lines)
					{
						if (lines.Count == 0)
						{
							if (inputEnded) { PlayerLoop.Quit(); return; }
							break;
						}
						line = lines.Dequeue();
					}
					if (line.Trim().Length == 0) continue;
					Log("> " + line);
					if (line.Trim() == "quit") { PlayerLoop.Quit(); return; }
					try { Execute(line.TrimStart(), clock.Elapsed.TotalSeconds); }
					catch (Exception e) { Log("error: " + e.Message); }
				}
				if (steps.Count > 0) { steps[0](); steps.RemoveAt(0); }
				try { PlayerLoop.RunFrame(); }
				catch (Exception e) { Debug.LogException(e); }
				next += frame;
				double now = clock.Elapsed.TotalSeconds;
				if (next > now) Thread.Sleep(TimeSpan.FromSeconds(next - now));
				else if (now - next > 0.25) next = now;
			}
		}

		static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		static void Execute(string line, double now)
		{
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1);
			string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (cmd)
			{
				case "wait": waitUntil = now + F(words[0]); break;
				case "screen": foreach (var d in screen) Log(d.ToString()); break;
				case "mouse": steps.Add(() => Input.Move(F(words[0]), F(words[1]))); break;
				case "click":
					float x, y;
					if (rest.Trim().StartsWith("\""))
					{
						string t = rest.Trim();
						t = t.Substring(1, t.Length > 1 && t.EndsWith("\"") ? t.Length - 2 : t.Length - 1);
						t = t.Replace("\\n", "\n").Replace("\\\"", "\"").Replace("\\\\", "\\");
						var d = screen.LastOrDefault(s => s.text && s.content == t);
						if (d == null) { Log("no text \"" + rest.Trim().Trim('"') + "\""); break; }
						x = d.x + d.w / 2f; y = d.y + d.h / 2f;
					}
					else { x = F(words[0]); y = F(words[1]); }
					steps.Add(() => { if (Input.pointer.x != x || Input.pointer.y != y) Input.Move(x, y); Input.Mouse(0, true); });
					steps.Add(() => Input.Mouse(0, false));
					break;
				case "down": steps.Add(() => Input.Mouse(0, true)); break;
				case "up": steps.Add(() => Input.Mouse(0, false)); break;
				case "rdown": steps.Add(() => Input.Mouse(1, true)); break;
				case "rup": steps.Add(() => Input.Mouse(1, false)); break;
				case "key":
				case "hold":
				case "release":
					var k = (KeyCode)Enum.Parse(typeof(KeyCode), words[0], true);
					if (cmd != "release") steps.Add(() => Input.Key(k, true));
					if (cmd != "hold") steps.Add(() => Input.Key(k, false));
					break;
				case "type": foreach (char c in rest) steps.Add(() => Input.Char(c)); break;
				case "look": steps.Add(() => Input.Look(F(words[0]), F(words[1]))); break;
				case "tap":
					float tx = F(words[0]), ty = F(words[1]);
					steps.Add(() => Input.TouchAt(tx, ty, TouchPhase.Began));
					steps.Add(() => Input.TouchAt(tx, ty, TouchPhase.Ended));
					break;
				case "send":
					var p = rest.Trim().Split(' ', 3);
					var go = GameObject.Find(p[0]);
					if (go == null) { Log("error: no object " + p[0]); break; }
					if (p.Length < 3) go.SendMessage(p[1]); else go.SendMessage(p[1], p[2].Trim());
					break;
				case "call": Call(words); break;
				default: Log("unknown command"); break;
			}
		}

		// call Class.Method [ARGS]: a public static method of a loaded type, arguments converted to the parameter types.
		static void Call(string[] words)
		{
			int dot = words[0].LastIndexOf('.');
			string cls = words[0].Substring(0, dot), name = words[0].Substring(dot + 1);
			var args = words.Skip(1).ToArray();
			var entry = Assembly.GetEntryAssembly();
			var asms = AppDomain.CurrentDomain.GetAssemblies().OrderBy(x => x == entry ? 0 : x == typeof(Host).Assembly ? 1 : 2);
			MethodInfo m = null;
			foreach (var asm in asms)
			{
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var t in types.Where(t => t.Name == cls || t.FullName == cls))
				{
					m = t.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args.Length);
					if (m != null) break;
				}
				if (m != null) break;
			}
			if (m == null) { Log("error: no method " + words[0] + " with " + args.Length + " arguments"); return; }
			var ps = m.GetParameters();
			var values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				var pt = ps[i].ParameterType;
				if (pt.IsEnum) values[i] = Enum.Parse(pt, args[i], true);
				else if (pt == typeof(bool)) values[i] = args[i] == "1" || args[i].Equals("true", StringComparison.OrdinalIgnoreCase);
				else values[i] = Convert.ChangeType(args[i], pt, CultureInfo.InvariantCulture);
			}
			object r;
			try { r = m.Invoke(null, values); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
			if (m.ReturnType != typeof(void)) Log(r == null ? "null" : Convert.ToString(r, CultureInfo.InvariantCulture));
		}
	}
}

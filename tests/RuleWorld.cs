/*
 * In-process rig of the rule tests: builds the startup objects once the way the client's start
 * does (settings, Host.BuildScene, frames until the common bundle has loaded), runs frames and
 * feeds input through the engine stand-in's internal frame driver and input queue, and plays a
 * loopback peer that speaks the game's frame format.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class World
{
	static bool built;
	static readonly Assembly Engine = typeof(Host).Assembly;

	public static void Ensure()
	{
		if (built) return;
		built = true;
		Program.Start(new[] { "--lobby", "127.0.0.1:" + Harness.FreePort(), "--account", "rules@test",
			"--prefs", Path.Combine(Path.GetTempPath(), "rules-prefs-" + Environment.ProcessId + ".txt") });
		DateTime end = DateTime.Now.AddSeconds(20);
		while (Shooter.weapon[0] == null && DateTime.Now < end) Frame();
		Frame();
		if (Shooter.weapon[0] == null) throw new InvalidOperationException("the common bundle did not load");
	}

	public static void Frame(int n = 1)
	{
		MethodInfo run = Engine.GetType("UnityEngine.PlayerLoop").GetMethod("RunFrame", BindingFlags.Static | BindingFlags.NonPublic);
		for (int i = 0; i < n; i++) run.Invoke(null, null);
	}

	static void InputCall(string method, params object[] args)
	{
		typeof(Input).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
	}

	/// <summary>A left click at a GUI point: press in one frame, release in the next.</summary>
	public static void Click(Vector2 p)
	{
		InputCall("Move", p.x, p.y);
		InputCall("Mouse", 0, true);
		Frame();
		InputCall("Mouse", 0, false);
		Frame();
	}

	/// <summary>Types the text, one character a frame, as the host's `type` command does.</summary>
	public static void Type(string text)
	{
		foreach (char c in text)
		{
			InputCall("Char", c);
			Frame();
		}
	}

	public static object Get(object target, string field)
	{
		Type t = target as Type ?? target.GetType();
		return t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.GetValue(target is Type ? null : target);
	}

	public static void Set(object target, string field, object value)
	{
		Type t = target as Type ?? target.GetType();
		t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.SetValue(target is Type ? null : target, value);
	}

	public static object Invoke(object target, string method, params object[] args)
	{
		Type t = target as Type ?? target.GetType();
		return t.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.Invoke(target is Type ? null : target, args);
	}

	public static Vector2 Centre(Rect r) => new Vector2(r.x + r.width / 2f, r.y + r.height / 2f);

	public static bool WaitFor(Func<bool> done, double seconds = 3)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!done())
		{
			if (DateTime.Now > end) return false;
			Thread.Sleep(20);
		}
		return true;
	}
}

/// <summary>The server side of one loopback connection, in the game's frame format.</summary>
sealed class Peer : IDisposable
{
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	TcpClient conn;
	NetworkStream stream;

	public Peer() { listener.Start(); }

	public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

	public void Accept()
	{
		conn = listener.AcceptTcpClient();
		stream = conn.GetStream();
		stream.ReadTimeout = 3000;
	}

	/// <summary>A frame: marker 245, the id, the length of the whole frame, then the body.</summary>
	public static byte[] Frame(int id, byte[] body, int length = -1)
	{
		byte[] f = new byte[4 + body.Length];
		if (length < 0) length = f.Length;
		f[0] = 245;
		f[1] = (byte)id;
		f[2] = (byte)length;
		f[3] = (byte)(length >> 8);
		Array.Copy(body, 0, f, 4, body.Length);
		return f;
	}

	public void Send(byte[] bytes, int from = 0, int count = -1)
	{
		stream.Write(bytes, from, count < 0 ? bytes.Length - from : count);
		stream.Flush();
	}

	/// <summary>The next frame the client sent.</summary>
	public byte[] Read()
	{
		byte[] head = ReadExactly(4);
		int len = head[2] | (head[3] << 8);
		byte[] f = new byte[len];
		Array.Copy(head, f, 4);
		Array.Copy(ReadExactly(len - 4), 0, f, 4, len - 4);
		return f;
	}

	byte[] ReadExactly(int n)
	{
		byte[] b = new byte[n];
		stream.ReadExactly(b, 0, n);
		return b;
	}

	public void Dispose()
	{
		try { conn?.Close(); } catch (Exception) { }
		listener.Stop();
	}
}

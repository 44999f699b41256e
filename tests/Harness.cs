/*
 * Plays the game as a player plays it: the server stand-in as its own process on free loopback
 * ports, and the client's start (Game.dll) fed host commands on standard input. Each test gets a
 * fresh server, so accounts and the match start empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ServerProcess : IDisposable
{
	public readonly int LobbyPort = Harness.FreePort(), GamePort = Harness.FreePort();
	readonly Process proc;
	readonly StringBuilder log = new StringBuilder();

	public ServerProcess(int prepare = 2)
	{
		proc = Harness.Start(Harness.ServerDll, "--lobby-port " + LobbyPort + " --game-port " + GamePort + " --prepare " + prepare, log);
		Harness.WaitFor(() => Log.Contains("game listening"), 20);
	}

	public string Log { get { lock (log) return log.ToString(); } }

	public void Dispose()
	{
		try { proc.Kill(); proc.WaitForExit(5000); } catch (Exception) { }
	}
}

public static class Harness
{
	static readonly string Bin = AppContext.BaseDirectory;
	public static readonly string Root = Path.GetFullPath(Path.Combine(Bin, "../../../.."));
	public static readonly string ServerDll = Path.Combine(Root, "stubs/Server/bin", new DirectoryInfo(Path.Combine(Bin, "..")).Name, "net10.0/Server.dll");
	public static readonly string GameDll = Path.Combine(Bin, "Game.dll");

	public static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public static Process Start(string dll, string args, StringBuilder output)
	{
		ProcessStartInfo startInfo = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args)
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			UseShellExecute = false, StandardOutputEncoding = Encoding.UTF8, WorkingDirectory = Path.GetTempPath()
		};
		Process process = Process.Start(startInfo);
		DataReceivedEventHandler append = (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
		process.OutputDataReceived += append;
		process.ErrorDataReceived += append;
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		return process;
	}

	public static void WaitFor(Func<bool> done, double seconds)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!done() && DateTime.Now < end) Thread.Sleep(50);
	}

	/// <summary>Runs one client to the end of its commands; returns everything it printed.</summary>
	public static string Client(ServerProcess server, string account, params string[] commands)
	{
		return ClientAsync(server, account, commands).Result;
	}

	public static Task<string> ClientAsync(ServerProcess server, string account, params string[] commands)
	{
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + account + "-" + (server == null ? 0 : server.LobbyPort) + ".txt");
		return ClientAsync(server, account, prefs, commands);
	}

	public static Task<string> ClientAsync(ServerProcess server, string account, string prefs, params string[] commands)
	{
		int lobby = server == null ? FreePort() : server.LobbyPort;
		return Task.Run(() =>
		{
			StringBuilder output = new StringBuilder();
			Process process = Start(GameDll, "--lobby 127.0.0.1:" + lobby + " --account " + account + " --prefs \"" + prefs + "\"", output);
			foreach (string command in commands) process.StandardInput.WriteLine(command);
			process.StandardInput.WriteLine("quit");
			if (!process.WaitForExit(120000)) process.Kill();
			process.WaitForExit();
			lock (output) return output.ToString();
		});
	}

	/// <summary>The draws printed by the n-th `screen` command (the last one by default).</summary>
	public static List<string> Screen(string output, int n = -1)
	{
		List<List<string>> blocks = new List<List<string>>();
		foreach (string line in output.Split('\n').Select(l => l.TrimEnd('\r')))
		{
			if (line == "> screen") blocks.Add(new List<string>());
			else if (line.StartsWith("> ")) continue;
			else if (blocks.Count > 0 && (line.StartsWith("text ") || line.StartsWith("tex "))) blocks[blocks.Count - 1].Add(line);
		}
		return blocks[n < 0 ? blocks.Count + n : n];
	}

	/// <summary>The strings of the text draws in a screen.</summary>
	public static List<string> Texts(List<string> screen)
	{
		return screen.Where(l => l.StartsWith("text ")).Select(l => l.Substring(l.IndexOf('"') + 1).TrimEnd('"')).ToList();
	}

	/// <summary>Host commands that sign in and walk a player from the main menu into the match of the
	/// server browser's first row (its number badge, the last "1" drawn), with the class of the given card chosen.</summary>
	public static string[] JoinMatch(string classCard = "ШТУРМОВИК")
	{
		return new[] { "wait 3", "click \"НАЙТИ ИГРУ\"", "wait 1", "click \"1\"", "wait 0.3",
			"click \"ПОДКЛЮЧИТЬСЯ\"", "wait 3", "click \"" + classCard + "\"", "wait 1" };
	}

	public static string[] Concat(params string[][] parts)
	{
		return parts.SelectMany(part => part).ToArray();
	}
}

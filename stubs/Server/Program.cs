// Part of the server stand-in (the lobby and game servers are not available here): the start.
// Settings --lobby-port 8889 --game-port 25000 --map map3 --prepare 10 (seconds before a round);
// it starts the lobby and the game server on loopback and runs until killed.
using System;
using System.Collections.Generic;
using System.Threading;

static class Program
{
	static void Main(string[] args)
	{
		Dictionary<string, string> opt = new Dictionary<string, string>();
		for (int i = 0; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-')] = args[i + 1];
		string Get(string k, string d) => opt.TryGetValue(k, out string v) ? v : d;

		int lobbyPort = int.Parse(Get("lobby-port", "8889"));
		int gamePort = int.Parse(Get("game-port", "25000"));
		Lobby.Start(lobbyPort);
		Server.Log("lobby listening on " + lobbyPort);
		Game.Start(gamePort, Get("map", "map3"), int.Parse(Get("prepare", "10")));
		Server.Log("game listening on " + gamePort);
		Thread.Sleep(Timeout.Infinite);
	}
}

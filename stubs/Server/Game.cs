// Part of the server stand-in (the lobby and game servers are not available here): the game
// server. One match of capture-point rounds for up to ten players: auth against the lobby's
// accounts, class spawns, relayed moves and shots, damage, skills, throwables, rounds and the end.
// Everything runs under Server.Lock: the frame handlers and a tick every 100 ms.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

/// <summary>
/// Authenticated peers become Player records in slots, indexed by slot number and linked back
/// through Peer.Tag. OnFrame reads from byte 4, just past the header, and dispatches on the id at
/// byte 1; it ignores every id except 0 until Auth has tagged the peer. Replies are written with
/// Begin and the NET writers into NET's single write buffer, then finished and sent by To, ToAll or
/// ToInMap, so each frame must go out before the next Begin. The first Auth starts a round, and
/// Tick handles respawns, regeneration, the end of slowdowns, and capture progress once a second.
/// RoundOver either starts the next round or ends the match, crediting each player through
/// Lobby.Credit, and the last player to leave resets the match.
/// </summary>
public static class Game
{
	class Player
	{
		public Peer Peer;
		public int Slot, Igid, Team, Level;
		public string Name;
		public int[] Loadout = new int[12];	// primary, secondary, special per class
		public int Class = -1, NextClass = -1, WeaponSlot, Health;
		public bool Alive, InMap;	// InMap: the map is loaded (its first class choice came)
		public float X, Y, Z;
		public double RespawnAt, SpecialAt, NextRegen, SlowUntil;
		public int RegenLeft, Score, Frags, Deaths, Damage, Ultimate;

		public int Weapon(int slot) { return Class < 0 ? -1 : Loadout[Class * 3 + slot]; }
	}

	class Ent
	{
		public Player Owner;
		public int Type, Wid;
	}

	public static int Port;
	public static string MapName = "map3";
	static int prepare = 10;

	static readonly Player[] slots = new Player[10];
	static readonly Dictionary<int, int> roster = new Dictionary<int, int>();	// igid -> team
	static readonly Dictionary<int, Ent> ents = new Dictionary<int, Ent>();
	static int nextUuid = 1;
	static readonly int[] score = new int[2], progress = new int[2];
	static int pointsTeam = 2;
	enum Phase { Waiting, Prepare, Round, Ended }
	static Phase phase = Phase.Waiting;
	static double prepareEnd, roundEnd, nextCapture;
	static readonly Stopwatch clock = Stopwatch.StartNew();

	static double Now { get { return clock.Elapsed.TotalSeconds; } }

	public static void Start(int port, string map, int prepareSeconds)
	{
		Port = port;
		if (!string.IsNullOrEmpty(map)) MapName = map;
		prepare = prepareSeconds;
		Thread t = new Thread(() =>
		{
			while (true)
			{
				Thread.Sleep(100);
				lock (Server.Lock)
				{
					try { Tick(); }
					catch (Exception e) { Server.Log("game: tick error: " + e); }
				}
			}
		});
		t.IsBackground = true;
		t.Start();
		Server.Listen(port, p => { }, OnFrame, OnClose);
	}

	public static int PlayerCount()
	{
		lock (Server.Lock)
		{
			int n = 0;
			foreach (Player p in slots) if (p != null) n++;
			return n;
		}
	}

	public static bool InMatch(int igid, out int team)
	{
		lock (Server.Lock)
		{
			team = 0;
			if (phase == Phase.Waiting || phase == Phase.Ended) return false;
			return roster.TryGetValue(igid, out team);
		}
	}

	// ---- sending: build a frame with Begin and the NET writers, then To/ToAll ----

	static void Begin(byte id)
	{
		NET.BEGIN_WRITE(245, id);
	}

	static void To(Player p)
	{
		NET.END_WRITE();
		p.Peer.SendFrame();
	}

	static void ToAll(Player except = null)
	{
		NET.END_WRITE();
		foreach (Player p in slots) if (p != null && p != except) p.Peer.SendFrame();
	}

	// round starts go only to players whose map has loaded: the client shows the block then
	static void ToInMap()
	{
		NET.END_WRITE();
		foreach (Player p in slots) if (p != null && p.InMap) p.Peer.SendFrame();
	}

	static void Bytes(params int[] v)
	{
		foreach (int b in v) NET.WRITE_BYTE((byte)b);
	}

	static void Floats(params float[] v)
	{
		foreach (float f in v) NET.WRITE_FLOAT(f);
	}

	// playerinfo: the byte the client reads as the team goes to PLC.Create as the level
	static void WriteInfo(Player p)
	{
		Begin(2);
		NET.WRITE_BYTE((byte)p.Slot);
		NET.WRITE_STRING(p.Name);
		NET.WRITE_BYTE((byte)p.Level);
	}

	static void WritePlayerUpdate(Player p)
	{
		Begin(27);
		Bytes(p.Slot, p.Team, p.Class, GameData.MaxHealth[p.Class], GameData.Speed[p.Class], p.Weapon(0), p.Weapon(1), p.Weapon(2));
	}

	static void WriteSpawn(Player p)
	{
		Begin(7);
		NET.WRITE_BYTE((byte)p.Slot);
		Floats(p.X, p.Y, p.Z, GameData.SpawnRy[p.Team]);
		NET.WRITE_SHORT(RoundLeft());
	}

	static void WriteHealth(Player p)
	{
		Begin(5);
		NET.WRITE_BYTE((byte)p.Slot);
		NET.WRITE_SHORT(p.Health);
	}

	static void WriteScore(Player p)
	{
		Begin(24);
		NET.WRITE_BYTE((byte)p.Slot);
		foreach (int v in new[] { p.Score, p.Frags, p.Deaths, p.Damage }) NET.WRITE_SHORT(Math.Min(v, 65535));
	}

	static void WriteStartRound()
	{
		Begin(15);
		int left = phase == Phase.Prepare ? Math.Max(1, (int)Math.Ceiling(prepareEnd - Now)) : 0;
		NET.WRITE_LONG(left);
		NET.WRITE_LONG(left > 0 ? left + GameData.RoundTime : RoundLeft());
	}

	static void WriteCapture()
	{
		Begin(13);
		Bytes(progress[0], progress[1], pointsTeam);
	}

	static void WriteMatchScore(int team)
	{
		Begin(14);
		Bytes(score[0], score[1], team);
	}

	static int RoundLeft()
	{
		if (phase == Phase.Prepare) return GameData.RoundTime;
		if (phase == Phase.Round) return Math.Max(0, (int)Math.Ceiling(roundEnd - Now));
		return 0;
	}

	// ---- connections ----

	static void OnClose(Peer peer)
	{
		Player p = peer.Tag as Player;
		if (p != null) Leave(p);
	}

	static void Leave(Player p)
	{
		p.Peer.Tag = null;
		slots[p.Slot] = null;
		Begin(4);
		Bytes(p.Slot);
		ToAll();
		Server.Log("game: " + p.Name + " left slot " + p.Slot);
		if (PlayerCount() == 0) Reset();
	}

	static void Reset()
	{
		phase = Phase.Waiting;
		roster.Clear();
		ents.Clear();
		score[0] = score[1] = 0;
		progress[0] = progress[1] = 0;
		pointsTeam = 2;
		Server.Log("game: match reset");
	}

	static void OnFrame(Peer peer, byte[] buf, int len)
	{
		NET.BEGIN_READ(buf, len, 4);
		Player p = peer.Tag as Player;
		if (buf[1] == 0)
		{
			if (p == null) Auth(peer);
			return;
		}
		if (p == null) return;
		switch (buf[1])
		{
			case 1: OnPos(p); break;
			case 3: OnAttack(p, len); break;
			case 9: Begin(9); Bytes(p.Slot); ToAll(p); Server.Log("game: " + p.Name + " reloads"); break;
			case 10: OnSpecial(p); break;
			case 12: OnSpecialDrop(p); break;
			case 16: OnEntPos(p); break;
			case 18: OnEntDamage(); break;
			case 19: OnEntAttack(); break;
			case 22: p.WeaponSlot = Math.Min(NET.READ_BYTE(), 2); Begin(22); Bytes(p.Slot, p.WeaponSlot); ToAll(p); Server.Log("game: " + p.Name + " takes weapon slot " + p.WeaponSlot); break;
			case 23: { string text = NET.READ_STRING(); Begin(23); NET.WRITE_BYTE((byte)p.Slot); NET.WRITE_STRING(text); ToAll(); break; }
			case 26: OnChangeClass(p); break;
			case 28: break;
			case 111: Server.Log("game: command from " + p.Name + ": " + NET.READ_STRING()); break;
		}
	}

	static void Auth(Peer peer)
	{
		int igid = NET.READ_LONG();
		string key = NET.READ_STRING();
		NET.READ_STRING();	// the client's name; the account's is used
		NET.READ_BYTE();	// level, likewise
		int[] loadout = new int[12];
		for (int i = 0; i < 12; i++) loadout[i] = NET.READ_BYTE();
		Lobby.Account acc = Lobby.FindAccount(igid);
		bool ok = !NET.READ_ERROR() && acc != null && acc.GameKey == key;
		// an account plays once; a finished match gives way to the next player
		foreach (Player old in slots)
		{
			if (ok && old != null && (old.Igid == igid || phase == Phase.Ended)) { Leave(old); old.Peer.Close(); }
		}
		int slot = Array.IndexOf(slots, null);
		if (!ok || slot < 0)
		{
			Server.Log("game: auth refused for " + igid);
			peer.Close();
			return;
		}

		Player p = new Player { Peer = peer, Slot = slot, Igid = igid, Name = acc.Name, Level = acc.Level, Loadout = loadout };
		int team;
		if (!roster.TryGetValue(igid, out team))
		{
			int[] teamSize = new int[2];
			foreach (Player o in slots) if (o != null) teamSize[o.Team]++;
			team = teamSize[1] < teamSize[0] ? 1 : 0;
		}
		p.Team = roster[igid] = team;
		peer.Tag = p;
		slots[slot] = p;
		Server.Log("game: " + p.Name + " (" + igid + ") in slot " + slot + ", team " + team);

		Begin(0);
		Bytes(slot, 1);
		NET.WRITE_STRING(MapName);
		To(p);
		WriteInfo(p); ToAll();
		foreach (Player o in slots)
		{
			if (o == null || o == p) continue;
			WriteInfo(o); To(p);
			if (o.Class < 0) continue;
			WritePlayerUpdate(o); To(p);
			WriteHealth(o); To(p);
			if (o.Alive)
			{
				WriteSpawn(o); To(p);
				Begin(22); Bytes(o.Slot, o.WeaponSlot); To(p);
			}
			WriteScore(o); To(p);
		}
		if (phase == Phase.Waiting)
		{
			StartRound();
			return;
		}
		WriteCapture(); To(p);
		if (score[0] + score[1] > 0) { WriteMatchScore(2); To(p); }
	}

	// ---- players ----

	static void OnChangeClass(Player p)
	{
		int c = NET.READ_BYTE();
		if (c > 3 || phase == Phase.Ended) return;
		if (!p.InMap && phase != Phase.Waiting) { WriteStartRound(); To(p); }
		p.InMap = true;
		p.NextClass = c;
		// a change while alive (or waiting to respawn) takes effect at the next spawn
		if (!p.Alive && p.RespawnAt == 0) Spawn(p);
	}

	static void Spawn(Player p)
	{
		p.RespawnAt = 0;
		if (p.NextClass != p.Class)
		{
			p.Class = p.NextClass;
			WritePlayerUpdate(p);
			ToAll();
		}
		p.Alive = true;
		p.Health = GameData.MaxHealth[p.Class];
		p.WeaponSlot = 0;
		p.RegenLeft = 0;
		p.X = (p.Slot / 2 % 5 - 2) * 2f;	// opposite slots face each other
		p.Y = 0f;
		p.Z = GameData.SpawnZ[p.Team];
		WriteSpawn(p); ToAll();
		WriteHealth(p); ToAll();
	}

	static void OnPos(Player p)
	{
		float x = NET.READ_FLOAT(), y = NET.READ_FLOAT(), z = NET.READ_FLOAT();
		float pitch = NET.READ_FLOAT(), yaw = NET.READ_FLOAT();
		int keys = NET.READ_BYTE();
		if (NET.READ_ERROR()) return;
		p.X = x; p.Y = y; p.Z = z;
		Begin(1);
		NET.WRITE_BYTE((byte)p.Slot);
		Floats(x, y, z, pitch, yaw);
		NET.WRITE_BYTE((byte)keys);
		ToAll(p);
	}

	static void OnAttack(Player p, int len)
	{
		// origin x,y,z and time, then per hit: vid, hitbox, hit x,y,z
		List<int[]> hits = new List<int[]>();
		if (len > 4)
		{
			for (int i = 0; i < 3; i++) NET.READ_FLOAT();
			NET.READ_LONG();
			while (NET.READ_POS() + 14 <= len)
			{
				int vid = NET.READ_BYTE(), hitbox = NET.READ_BYTE();
				for (int i = 0; i < 3; i++) NET.READ_FLOAT();
				if (vid < slots.Length) hits.Add(new[] { vid, hitbox });
			}
		}
		if (!p.Alive) return;
		Begin(3);
		NET.WRITE_BYTE((byte)p.Slot);
		foreach (int[] h in hits) Bytes(h[0], h[1]);
		ToAll(p);

		// one health and damage message per victim and shot (a shotgun's pellets add up)
		int wid = p.Weapon(p.WeaponSlot);
		int[] sum = new int[slots.Length], box = new int[slots.Length];
		foreach (int[] h in hits)
		{
			sum[h[0]] += GameData.WeaponDamage(wid) * (h[1] == 1 ? 2 : 1);
			box[h[0]] = h[1];
		}
		for (int v = 0; v < slots.Length; v++) if (sum[v] > 0) Hurt(slots[v], p, sum[v], box[v], wid);
	}

	static void Hurt(Player v, Player attacker, int damage, int hitbox, int wid)
	{
		if (v == null || !v.Alive || attacker == null || slots[attacker.Slot] != attacker || v.Team == attacker.Team) return;
		damage = Math.Min(damage, v.Health);
		v.Health -= damage;
		attacker.Damage += damage;
		attacker.Score += damage;
		WriteHealth(v); ToAll();
		Begin(8);
		Bytes(v.Slot, 0);
		NET.WRITE_SHORT(damage);
		To(attacker);
		if (v.Health > 0) return;

		v.Alive = false;
		v.RespawnAt = Now + GameData.RespawnDelay;
		v.Deaths++;
		attacker.Frags++;
		attacker.Score += 100;
		attacker.Ultimate = Math.Min(100, attacker.Ultimate + 25);
		// PLC.Kill takes the attacker first, then the victim
		Begin(6);
		Bytes(attacker.Slot, v.Slot, hitbox, wid);
		ToAll();
		WriteScore(v); ToAll();
		WriteScore(attacker); ToAll();
		Begin(20);
		Bytes(attacker.Ultimate);
		To(attacker);
		Server.Log("game: " + attacker.Name + " killed " + v.Name + " with weapon " + wid);
	}

	static void OnSpecial(Player p)
	{
		if (!p.Alive || p.Class == 3 || Now < p.SpecialAt) return;
		p.SpecialAt = Now + GameData.Cooldown;
		Begin(10);
		if (p.Class == 0) Bytes(p.Slot, 0, 10, GameData.WeaponAmmo(p.Weapon(0)));
		else if (p.Class == 1) Bytes(p.Slot, 1, 0, 0);
		else Bytes(p.Slot, 2, 10, 0);
		To(p);
		if (p.Class != 2) return;
		p.RegenLeft = 10;
		p.NextRegen = Now + 1;
		Begin(21);
		Bytes(p.Slot, 0);
		ToAll(p);
	}

	// ---- throwables: each uuid acts once ----

	static void OnSpecialDrop(Player p)
	{
		float[] v = new float[7];
		for (int i = 0; i < 7; i++) v[i] = NET.READ_FLOAT();
		if (!p.Alive || NET.READ_ERROR()) return;
		int wid = p.Weapon(2);
		Ent e = new Ent { Owner = p, Wid = wid, Type = wid >= 5 && wid <= 8 ? wid - 5 : 0 };
		int uuid = nextUuid++;
		ents[uuid] = e;
		Begin(12);
		NET.WRITE_BYTE((byte)p.Slot);
		NET.WRITE_LONG(uuid);
		NET.WRITE_BYTE((byte)e.Type);
		Floats(v);
		ToAll();
	}

	static Ent Take(int uuid)
	{
		Ent e;
		if (!ents.TryGetValue(uuid, out e)) return null;
		ents.Remove(uuid);
		return e;
	}

	static void OnEntPos(Player p)
	{
		int uuid = NET.READ_LONG();
		float x = NET.READ_FLOAT(), y = NET.READ_FLOAT(), z = NET.READ_FLOAT();
		Ent e;
		if (!ents.TryGetValue(uuid, out e) || e.Owner != p || (e.Type != 0 && e.Type != 3)) return;
		Explode(Take(uuid), uuid, x, y, z);
	}

	static void OnEntDamage()
	{
		NET.READ_BYTE();	// the owner's slot; the stored owner counts
		int uuid = NET.READ_LONG();
		float x = NET.READ_FLOAT(), y = NET.READ_FLOAT(), z = NET.READ_FLOAT();
		Ent e = Take(uuid);
		if (e != null) Explode(e, uuid, x, y, z);
	}

	static void OnEntAttack()
	{
		int uuid = NET.READ_LONG();
		int vid = NET.READ_BYTE();
		Player v = vid < slots.Length ? slots[vid] : null;
		if (v == null || !v.Alive) return;
		Ent e = Take(uuid);
		if (e == null) return;
		if (e.Type == 2)
		{
			Hurt(v, e.Owner, GameData.TomahawkDamage, 0, e.Wid);
			return;
		}
		Explode(e, uuid, v.X, v.Y, v.Z);
		if (e.Type != 1 || !v.Alive) return;
		v.SlowUntil = Now + GameData.SlowTime;
		Begin(11);
		Bytes(v.Slot, GameData.SlowSpeed);
		To(v);
	}

	static void Explode(Ent e, int uuid, float x, float y, float z)
	{
		Begin(17);
		NET.WRITE_LONG(uuid);
		Floats(x, y, z);
		ToAll();
		foreach (Player v in slots)
		{
			if (v == null || !v.Alive) continue;
			float d = GameData.Dist(x, y, z, v.X, v.Y, v.Z);
			if (d < GameData.BlastRadius) Hurt(v, e.Owner, Math.Max(1, (int)(GameData.BlastDamage * (1 - d / GameData.BlastRadius))), 0, e.Wid);
		}
	}

	// ---- rounds ----

	static void StartRound()
	{
		phase = prepare > 0 ? Phase.Prepare : Phase.Round;
		prepareEnd = Now + prepare;
		roundEnd = prepareEnd + GameData.RoundTime;
		nextCapture = prepareEnd + 1;
		progress[0] = progress[1] = 0;
		pointsTeam = 2;
		ents.Clear();
		WriteStartRound(); ToInMap();
		WriteCapture(); ToAll();
		foreach (Player p in slots) if (p != null && p.NextClass >= 0) Spawn(p);
		Server.Log("game: round " + (score[0] + score[1] + 1) + " starts, score " + score[0] + ":" + score[1]);
	}

	static void Tick()
	{
		double now = Now;
		if (phase == Phase.Ended) return;
		foreach (Player p in slots)
		{
			if (p == null) continue;
			if (!p.Alive && p.RespawnAt > 0 && now >= p.RespawnAt) Spawn(p);
			if (p.RegenLeft > 0 && now >= p.NextRegen)
			{
				p.RegenLeft--;
				p.NextRegen += 1;
				if (p.Alive && p.Health < GameData.MaxHealth[p.Class])
				{
					p.Health = Math.Min(GameData.MaxHealth[p.Class], p.Health + 5);
					WriteHealth(p); ToAll();
				}
			}
			if (p.SlowUntil > 0 && now >= p.SlowUntil)
			{
				p.SlowUntil = 0;
				Begin(11);
				Bytes(p.Slot, GameData.Speed[Math.Max(p.Class, 0)]);
				To(p);
			}
		}
		if (phase == Phase.Prepare && now >= prepareEnd)
		{
			phase = Phase.Round;
			WriteStartRound(); ToInMap();
		}
		if (phase != Phase.Round) return;
		if (now >= roundEnd)
		{
			RoundOver(2);
			return;
		}
		if (now < nextCapture) return;
		nextCapture += 1;
		int[] inZone = new int[2];
		foreach (Player p in slots)
		{
			if (p != null && p.Alive && GameData.Dist(p.X, 0, p.Z, GameData.Zone[0], 0, GameData.Zone[2]) < GameData.ZoneRadius) inZone[p.Team]++;
		}
		int team = inZone[0] > 0 && inZone[1] == 0 ? 0 : inZone[1] > 0 && inZone[0] == 0 ? 1 : 2;
		if (team == 2 && pointsTeam == 2) return;
		pointsTeam = team;
		if (team < 2) progress[team] = Math.Min(100, progress[team] + 10);
		WriteCapture(); ToAll();
		if (team < 2 && progress[team] >= 100) RoundOver(team);
	}

	static void RoundOver(int team)
	{
		if (team < 2) score[team]++;
		WriteMatchScore(team); ToAll();
		Server.Log("game: round won by " + (team < 2 ? "team " + team : "nobody") + ", score " + score[0] + ":" + score[1]);
		if (team < 2 && score[team] >= GameData.RoundsToWin) EndMatch(team);
		else StartRound();
	}

	static void EndMatch(int winner)
	{
		phase = Phase.Ended;
		foreach (Player p in slots)
		{
			if (p == null) continue;
			bool won = p.Team == winner;
			int exp = won ? 100 : 50, gold = won ? 200 : 100;
			Begin(25);
			NET.WRITE_SHORT(exp);
			NET.WRITE_SHORT(gold);
			NET.WRITE_BYTE((byte)winner);
			To(p);
			Lobby.Credit(p.Igid, exp, gold, won, p.Frags, p.Deaths);
		}
		Server.Log("game: match won by team " + winner);
	}
}

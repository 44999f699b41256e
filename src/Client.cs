/*
 * Keeps one TCP connection to the game server and turns its byte stream into game events. A read
 * callback on a pool thread splits incoming bytes into whole packets and queues them under a lock.
 * Update then drains the queue on the main thread, putting each packet into the static buffer and
 * len before ProcessData dispatches it by its id byte. Outgoing messages are built in NET's write
 * buffer and sent by cl_send. Connect sends the auth message first, and the server's auth reply
 * starts the level load.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Net.Sockets;
using System.IO;
using GameClass;

public class Client : MonoBehaviour
{

bool usessl = true;

public static Client cs;

bool Active;
/// <summary>
/// Every frame must start with this byte: every send writes it first, and ProcessData drops any
/// packet whose first byte differs.
/// </summary>
static byte PP = 245;
TcpClient client;
/// <summary>
/// The largest byte count asked for per read; DoRead asks for less when readBuffer has less free
/// space.
/// </summary>
public static int Rate = 30000;
byte[] sendbuffer;

List<Packet> packetlist = new List<Packet>();
/// <summary>
/// Holds received bytes that are not yet framed; SplitRead counts the valid bytes from index 0.
/// </summary>
byte[] readBuffer = new byte[102400];
static bool forcedisconnect;
public static string IP = "192.168.1.201";
public static int PORT = 25000;
/// <summary>
/// buffer and len hold the packet being dispatched, and every recv_ handler reads from them through
/// NET.BEGIN_READ.
/// </summary>
static byte[] buffer;
static int len;
int SplitRead;
int BytesRead;

	public static bool isConnected()
	{
		// Returns false before the first Connect and after a failed one, since both leave client
		// null.
		if(cs.client == null)return false;
		return cs.client.Connected;
	}

	public void Awake()
	{
		cs = this;
	    sendbuffer = new byte[2050];
		Active = false;
		forcedisconnect = false;
		lock(packetlist)
		{
			packetlist.Clear();
		}
	}

	public void Connect( )
	{
		Active = false;
		// An old client that is still connected has its stream closed as well; a disconnected one is
		// closed and replaced.
		if(client != null)
		{
			if(client.Connected)
			{
				NetworkStream stream = client.GetStream();
				stream.Close();
				client.Close();
				client = null;
			}
			else client.Close();
		}

		try
		{
			client = new TcpClient();
			client.NoDelay = true;
			IAsyncResult result = client.BeginConnect(IP, PORT, null, null);
			// Blocks the calling thread for up to two seconds. Connected is checked afterwards, so
			// a connection that finishes later counts as a failure and its client is closed.
			result.AsyncWaitHandle.WaitOne(2000);
			if(!client.Connected)
			{
				Debug.Log("client connection error (server is not active)");
				Active = false;
				client.Close();
				client = null;
			}
			else
			{
				client.EndConnect(result);
				SplitRead = 0;
				// Starts the receive loop; each finished read runs DoRead, which queues whole
				// packets and starts the next read.
				client.GetStream().BeginRead(readBuffer, 0, Client.Rate, new AsyncCallback(DoRead), null);
				Debug.Log("client connected to server ok");
				Active = true;
			}
		}
		catch
		{
			Debug.Log("client connection error (server is not active)");
			Active = false;
			client = null;
		}
		// On failure the console returns to the menu and nothing is sent; on success, auth is the
		// first message sent.
		if(!Active)
		{
			Console.cs.Command("dropmenu");
			return;
		}
		send_auth();
	}

    void Update()
	{
		// Shares this lock with DoRead and AddMsg, which add packets from other threads.
		lock(packetlist)
		{
			for(int i = 0;i < packetlist.Count;i++)
			{
				buffer = packetlist[i].Buffer;
				len = packetlist[i].Len;
				try { ProcessData(); }
				catch(Exception e) { Debug.LogException(e); }
			}
			// Clears every packet just handled in one step, after the loop.
			packetlist.Clear();
		}
		if(forcedisconnect)
		{
			forcedisconnect = false;
		}
	}

	public void OnApplicationQuit()
	{
		Disconnect();
	}

	public void Disconnect( )
	{
		if(client != null)client.Close();
	}

void DoRead(IAsyncResult ar)
{
	// Runs on a callback thread. Any exception, such as one from a stream closed by Disconnect, ends
	// the read loop and flags the disconnect.
	try
	{
		BytesRead = client.GetStream().EndRead(ar);
		// A zero-byte read means the server closed the stream, so no further read is started.
		if(BytesRead < 1)
		{
			forcedisconnect = true;
			return;
		}
		SplitRead += BytesRead;
		while(true)
		{
			// The 4-byte header must be complete, because the packet length is stored at offsets 2
			// and 3.
			if(SplitRead < 4)break;
			// The length covers the whole packet, header included. For example, with SplitRead 30
			// and copylen 12, 12 bytes are queued, the other 18 move to the front, SplitRead
			// becomes 18, and the loop checks again.
			int copylen = NET.DecodeShort(readBuffer, 2);
			// A length below the header size or larger than the buffer cannot be framed, so
			// reading stops for good.
			if(copylen < 4 || copylen > readBuffer.Length)
			{
				forcedisconnect = true;
				return;
			}
			if(SplitRead < copylen)break;

			lock(packetlist)
			{
				packetlist.Add(new Packet(readBuffer, copylen));
			}

			int offset = 0;
			for(int i = copylen;i < SplitRead;i++)
			{
				readBuffer[offset] = readBuffer[i];
				offset++;
			}
			SplitRead -= copylen;
		}
		// The next read appends after the leftover bytes. For example, SplitRead 80000 leaves
		// 22400 free, which is below Rate, so 22400 bytes are asked for.
		int readlen = Math.Min(Client.Rate, readBuffer.Length - SplitRead);
		if(readlen < 1)
		{
			forcedisconnect = true;
			return;
		}
		client.GetStream().BeginRead(readBuffer, SplitRead, readlen, new AsyncCallback(DoRead), null);
	}
	catch(Exception){ forcedisconnect = true; }
}

/// <summary>
/// Queues a packet for the next Update as if the server had sent it, using the same lock as DoRead.
/// </summary>
public void AddMsg(byte[] buffer, int len)
{
	lock(packetlist)
	{
		packetlist.Add(new Packet(buffer, len));
	}
}

void ProcessData( )
{
	// Packets without an id byte or a matching first byte are ignored, and ids missing from the
	// switch have no effect.
	if(len < 2)return;
	if(buffer[0] != PP)return;

	switch(buffer[1])
	{
		case 0: recv_auth(); break;
		case 1: recv_pos(); break;
		case 2: recv_playerinfo(); break;
		case 3: recv_attack(); break;
		case 4: recv_disconnect(); break;
		case 5: recv_health(); break;
		case 6: recv_kill(); break;
		case 7: recv_spawn(); break;
		case 8: recv_damageinfo(); break;
		case 9: recv_reload(); break;
		case 10: recv_special(); break;
		case 11: recv_setspeed(); break;
		case 12: recv_specialdrop(); break;
		case 13: recv_capture(); break;
		case 14: recv_score(); break;
		case 15: recv_startround(); break;
		case 17: recv_detonate(); break;
		case 20: recv_ultimate(); break;
		case 21: recv_effect(); break;
		case 22: recv_changeweapon(); break;
		case 23: recv_chat(); break;
		case 24: recv_playerscore(); break;
		case 25: recv_gameend(); break;
		case 27: recv_playerupdate(); break;
	}
}

/// <summary>
/// Writes out whatever NET's buffer holds after END_WRITE; a write error is swallowed, so that
/// packet is lost.
/// </summary>
public void cl_send( )
{
	if(!Active)return;
	if(client == null)return;
	if(!client.Connected)return;
	NetworkStream stream = client.GetStream();
	try
	{
		stream.Write(NET.WRITE_DATA(), 0, NET.WRITE_LEN());
	}
	catch(Exception){ }
}

public void send_auth( )
{
	// Writes a LONG id, the key, the player name and the level, then primary, secondary and
	// special ids for four weapon sets, then a trailing 1; every id is cut to one byte.
	NET.BEGIN_WRITE(PP, 0);
	NET.WRITE_LONG(Main.igid);
	NET.WRITE_STRING(Main.key);
	NET.WRITE_STRING(Controll.playername);
	NET.WRITE_BYTE((byte)GUIInv.level);
	for(int i = 0;i < 4;i++)
	{
		NET.WRITE_BYTE((byte)GUIInv2.weaponset[i].primary.id);
		NET.WRITE_BYTE((byte)GUIInv2.weaponset[i].secondary.id);
		NET.WRITE_BYTE((byte)GUIInv2.weaponset[i].special.id);
	}
	NET.WRITE_BYTE(1);
	NET.END_WRITE( );
	cl_send();
}

public void send_pos(float rx, float ry, float rz, float lx, float ly, byte bitmask)
{
	NET.BEGIN_WRITE(PP, 1);
	NET.WRITE_FLOAT(rx);
	NET.WRITE_FLOAT(ry);
	NET.WRITE_FLOAT(rz);
	NET.WRITE_FLOAT(lx);
	NET.WRITE_FLOAT(ly);
	NET.WRITE_BYTE(bitmask);
	NET.END_WRITE( );
	cl_send();
}

public void send_attack(Vector3 pos, uint time, List<AttackData> adlist)
{
	NET.BEGIN_WRITE(PP, 3);
	// With no hits, only the header is sent; otherwise the origin and time come first, then vid,
	// hitbox and hit position for each target.
	if(adlist != null && adlist.Count > 0)
	{
		NET.WRITE_FLOAT(pos.x);
		NET.WRITE_FLOAT(pos.y);
		NET.WRITE_FLOAT(pos.z);
		// The unsigned time is cast to int, so values above int.MaxValue are written as negatives.
		NET.WRITE_LONG((int)time);
		for(int i = 0;i < adlist.Count;i++)
		{
			NET.WRITE_BYTE((byte)adlist[i].vid);
			NET.WRITE_BYTE((byte)adlist[i].hitbox);
			NET.WRITE_FLOAT(adlist[i].hitpos.x);
			NET.WRITE_FLOAT(adlist[i].hitpos.y);
			NET.WRITE_FLOAT(adlist[i].hitpos.z);
		}
	}
	NET.END_WRITE( );
	cl_send();
}

public void send_reload(int r)
{
	NET.BEGIN_WRITE(PP, 9);
	NET.WRITE_BYTE((byte)r);
	NET.END_WRITE( );
	cl_send();
}

public void send_command(string cmd)
{
	NET.BEGIN_WRITE(PP, 111);
	NET.WRITE_STRING(cmd);
	NET.END_WRITE( );
	cl_send();
}

public void send_special( )
{
	NET.BEGIN_WRITE(PP, 10);
	NET.END_WRITE( );
	cl_send();
}

public void send_specialdrop(Vector3 pos, Vector3 force, float ry)
{
	NET.BEGIN_WRITE(PP, 12);
	NET.WRITE_FLOAT(pos.x);
	NET.WRITE_FLOAT(pos.y);
	NET.WRITE_FLOAT(pos.z);
	NET.WRITE_FLOAT(force.x);
	NET.WRITE_FLOAT(force.y);
	NET.WRITE_FLOAT(force.z);
	NET.WRITE_FLOAT(ry);
	NET.END_WRITE( );
	cl_send();
}

public void send_entpos(int uid, Vector3 pos)
{
	NET.BEGIN_WRITE(PP, 16);
	NET.WRITE_LONG(uid);
	NET.WRITE_FLOAT(pos.x);
	NET.WRITE_FLOAT(pos.y);
	NET.WRITE_FLOAT(pos.z);
	NET.END_WRITE( );
	cl_send();
}

public void send_entdamage(int id, int uid, Vector3 pos)
{
	NET.BEGIN_WRITE(PP, 18);
	NET.WRITE_BYTE((byte)id);
	NET.WRITE_LONG(uid);
	NET.WRITE_FLOAT(pos.x);
	NET.WRITE_FLOAT(pos.y);
	NET.WRITE_FLOAT(pos.z);
	NET.END_WRITE( );
	cl_send();
}

public void send_entattack(int uid, int id)
{
	NET.BEGIN_WRITE(PP, 19);
	NET.WRITE_LONG(uid);
	NET.WRITE_BYTE((byte)id);
	NET.END_WRITE( );
	cl_send();
}

public void send_changeweapon(int val)
{
	NET.BEGIN_WRITE(PP, 22);
	NET.WRITE_BYTE((byte)val);
	NET.END_WRITE( );
	cl_send();
}

public void send_chat(string msg)
{
	NET.BEGIN_WRITE(PP, 23);
	NET.WRITE_STRING(msg);
	NET.END_WRITE( );
	cl_send();
}

public void send_changeclass(int i)
{
	NET.BEGIN_WRITE(PP, 26);
	NET.WRITE_BYTE((byte)i);
	NET.END_WRITE( );
	cl_send();
}

public void send_reloadend( )
{
	NET.BEGIN_WRITE(PP, 28);
	NET.END_WRITE( );
	cl_send();
}

void recv_auth( )
{
	// Every handler starts reading at offset 4, past the marker, id and length.
	NET.BEGIN_READ(buffer, len, 4);
	int id = NET.READ_BYTE();
	int netver = NET.READ_BYTE();
	string mapname = NET.READ_STRING();
	// Stored first, so that Map can choose the spectator view once CLoader has loaded the level.
	Map.mapname = mapname;
	PLC.cs.localID = id;
	HUDLoader.cs.SetMap(mapname, string.Empty);
	CLoader.LoadLevel(mapname);

	Console.Log("recv_auth mapname "+mapname);
}

void recv_pos( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	float vpsx = NET.READ_FLOAT();
	float vpsy = NET.READ_FLOAT();
	float vpsz = NET.READ_FLOAT();
	float vrot = NET.READ_FLOAT();
	float vhead = NET.READ_FLOAT();
	int stance = NET.READ_BYTE();
	PLC.cs.Move(uid, new Vector3(vpsx, vpsy, vpsz), vrot, vhead, stance);
}

void recv_playerinfo( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	string nick = NET.READ_STRING();
	int team = NET.READ_BYTE();
	PLC.cs.Create(uid, nick, team);
}

void recv_playerupdate( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	int state = NET.READ_BYTE();
	int health = NET.READ_BYTE();
	int weapon = NET.READ_BYTE();
	int mode = NET.READ_BYTE();
	int clip = NET.READ_BYTE();
	int c = NET.READ_BYTE();
	int e = NET.READ_BYTE();
	PLC.cs.UpdatePlayer(uid, state, health, weapon, mode, clip, c, e);
}

void recv_attack( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	PLC.cs.Shoot(uid);
	// After the 4-byte header and the shooter byte, the rest is vid and hitbox pairs; for example,
	// len 9 gives (9-5)/2 = 2 damage calls.
	int count = (len-5)/2;
	if(count > 0)
	{
		for(int i = 0;i < count;i++)
		{
			int vid = NET.READ_BYTE();
			int hitbox = NET.READ_BYTE();
			PLC.cs.Damage(uid, vid, hitbox);
		}
	}
}

void recv_disconnect( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	PLC.cs.Delete(uid);
}

void recv_health( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int id = NET.READ_BYTE();
	int health = NET.READ_SHORT();
	PLC.cs.Health(id, health);
}

void recv_kill( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int vuid = NET.READ_BYTE();
	int attuid = NET.READ_BYTE();
	int hitbox = NET.READ_BYTE();
	int wid = NET.READ_BYTE();
	PLC.cs.Kill(vuid, attuid, hitbox, wid);
}

void recv_spawn( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	float x = NET.READ_FLOAT();
	float y = NET.READ_FLOAT();
	float z = NET.READ_FLOAT();
	float ry = NET.READ_FLOAT();
	int time = NET.READ_SHORT();
	PLC.cs.Spawn(uid, new Vector3(x, y, z), ry);
	HUD.cs.SetTimer(time, time);
}

void recv_damageinfo( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int id = NET.READ_BYTE();
	int dur = NET.READ_BYTE();
	int dif = NET.READ_SHORT();
	HUD.cs.SetDamage(dur, dif);
}

void recv_reload( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int id = NET.READ_BYTE();
	PLC.cs.Reload(id);
}

void recv_special( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	int type = NET.READ_BYTE();

	int time = NET.READ_BYTE();

	int value = NET.READ_BYTE();

	//local player cooldown
	if(uid == PLC.cs.localID)
	{
		HUD.timeskill = Time.time + HUD.cooldown;
	}

	// type selects the special: 0 sets the primary's ammo to value, 1 marks players on other teams
	// for four seconds, and 2 attaches pool object 21 to the camera.
	if(type == 0 && Shooter.primary != null)
	{
		Shooter.primary.currammo = value;
		Shooter.primary.sCurrammo = Shooter.primary.currammo.ToString();
		HUDMessage.AddSkill(type, time);
	}
	else if(type == 1)
	{
		for(int i = 0;i < PLC.MAX_PLAYERS;i++)
		{
			// Only slots 0 to 9 are checked, and if there is no local player nobody is marked.
			Player local = PLC.cs.GetLocalPlayer();
			Player target = PLC.cs.GetPlayer(i);
			if(target == null)continue;
			if(local == null)continue;
			if(target.team == local.team)continue;
			target.visible = true;
			target.tVisible = Time.time + 4f;
			target.mark = true;
		}
		HUDMessage.AddSkill(type, 0);
	}
	else if(type == 2)
	{
		GOP.Create(21, Vector3.zero, Vector3.zero, Vector3.zero, Color.black, 0, 0);
		PullObject pull = GOP.Get();
		if(pull != null && pull.go != null)
		{
			pull.go.transform.parent = Controll.trCamera;
			pull.go.transform.localPosition = new Vector3(0f, -0.5f, 0.5f);
			pull.go.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
		}
		HUDMessage.AddSkill(type, time);
	}

	Player player = PLC.cs.GetPlayer(uid);
	if(player != null)
	{
		// Whatever the type, each special also spawns effect 18, 19 or 20 just above its user, if
		// that player exists.
		if(type == 0)GOP.Create(18, player.currPos+Vector3.up*0.1f, Vector3.zero, Vector3.zero, Color.black, 0, 0);
		if(type == 1)GOP.Create(19, player.currPos+Vector3.up*0.1f, Vector3.zero, Vector3.zero, Color.black, 0, 0);
		if(type == 2)GOP.Create(20, player.currPos+Vector3.up*0.1f, Vector3.zero, Vector3.zero, Color.black, 0, 0);
	}
}

void recv_setspeed( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	int value = NET.READ_BYTE();
	PLC.cs.SetSpeed(uid, value);
}

void recv_specialdrop( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	int uuid = NET.READ_LONG();
	int type = NET.READ_BYTE();
	float cx = NET.READ_FLOAT();
	float cy = NET.READ_FLOAT();
	float cz = NET.READ_FLOAT();
	float fx = NET.READ_FLOAT();
	float fy = NET.READ_FLOAT();
	float fz = NET.READ_FLOAT();
	float cry = NET.READ_FLOAT();

	Player player = PLC.cs.GetPlayer(uid);
	if(player == null)return;
	// type chooses pool class 12, 13, 14 or 17 and a rotation. The colour is red for team 0 and
	// blue for any other team, and uuid is stored so recv_detonate can find the object.
	if(type == 0)
	{
		GOP.Create(12, new Vector3(cx, cy, cz), new Vector3(0f, cry+90f, 90f), new Vector3(fx, fy, fz),
		player.team == 0 ? Color.red : Color.blue, uuid, uid);
	}
	else if(type == 1)
	{
		GOP.Create(13, new Vector3(cx, cy, cz), new Vector3(-90f, cry, 90f), new Vector3(fx, fy, fz),
		player.team == 0 ? Color.red : Color.blue, uuid, uid);
	}
	else if(type == 2)
	{
		GOP.Create(14, new Vector3(cx, cy, cz), new Vector3(0f, cry, 270f), new Vector3(fx, fy, fz),
		player.team == 0 ? Color.red : Color.blue, uuid, uid);
	}
	else if(type == 3)
	{
		GOP.Create(17, new Vector3(cx, cy, cz), new Vector3(0f, cry, 270f), new Vector3(fx, fy, fz),
		player.team == 0 ? Color.red : Color.blue, uuid, uid);
	}

	// Runs for any known thrower, even when type matched none of the branches.
	PLC.cs.PlayAnimation(uid, "Throw0");
}

void recv_capture( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int cpoint1 = NET.READ_BYTE();
	int cpoint2 = NET.READ_BYTE();
	int pointsteam = NET.READ_BYTE();
	HUD.cs.UpdatePoints(cpoint1, cpoint2);
	Map.cs.UpdateCapture(pointsteam);
	// Also kept on the HUD, besides the zone tint set just above.
	HUD.cs.pointsteam = pointsteam;
}

void recv_score( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int score1 = NET.READ_BYTE();
	int score2 = NET.READ_BYTE();
	int gamestate = NET.READ_BYTE();

	HUD.UpdateScore(score1, score2, gamestate);
	Player player = PLC.cs.GetLocalPlayer();
	// gamestate is compared with the local team to choose a three-second round caption. A score of
	// 2 for either side ends the match: a 999-second result caption is shown and all ten player
	// slots are stopped. Without a local player no caption is a success.
	if(player != null && gamestate == player.team)HUD.cs.SetScoreName("ТОЧКА ЗАХВАЧЕНА", 3f);
	else HUD.cs.SetScoreName("ЗАХВАТ НЕ УДАЛСЯ", 3f);
	if(score1 == 2 || score2 == 2)
	{
		if(player != null && (score1 == 2 && player.team == 0 || score2 == 2 && player.team == 1))HUD.cs.SetScoreName("ПОБЕДА", 999);
		else HUD.cs.SetScoreName("ПОРАЖЕНИЕ", 999);
		HUD.cs.SetSplit(true);
		for(int i = 0;i < PLC.MAX_PLAYERS;i++)PLC.cs.ForceStop(i);
	}
}

void recv_startround( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int prepare = NET.READ_LONG();
	int timer = NET.READ_LONG();
	// A positive prepare value shows a countdown and enables the block; otherwise the countdown is
	// cleared and the block is hidden.
	if(prepare > 0)
	{
		HUD.cs.SetPrepare(prepare);
		Map.cs.goBlock.SetActive(true);
	}
	else
	{
		HUD.TimerPrepare = 0;
		Map.cs.goBlock.SetActive(false);
	}
	HUD.cs.SetTimer(timer, timer-prepare);
	// Thrown classes 12 to 14 are removed at round start; class 17 is kept.
	GOP.KillClass(12);
	GOP.KillClass(13);
	GOP.KillClass(14);
}

void recv_detonate( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uuid = NET.READ_LONG();
	float x = NET.READ_FLOAT();
	float y = NET.READ_FLOAT();
	float z = NET.READ_FLOAT();

	// Removes the thrown object by the uuid it was dropped with, then spawns effect 15 at the
	// given point.
	GOP.KillbyUID(uuid);
	GOP.Create(15, new Vector3(x, y, z), Vector3.zero, Vector3.zero, Color.black, 0, 0);
}

void recv_ultimate( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int value = NET.READ_BYTE();
	Controll.timeultimate = value;
	// Cached as text with a percent sign, so the HUD does not format it every frame.
	Controll.sTimeultimate = value.ToString()+"%";
}

void recv_effect( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	int id = NET.READ_BYTE();
	PLC.cs.SetEffect(uid, id);
}

void recv_changeweapon( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	int weaponid = NET.READ_BYTE();
	PLC.cs.SelectWeapon(uid, weaponid);
}

void recv_chat( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	string text = NET.READ_STRING();
	HUDMessage.AddChat(uid, text, 0);
}

void recv_playerscore( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	int value = NET.READ_SHORT();
	int frags = NET.READ_SHORT();
	int deaths = NET.READ_SHORT();
	int damage = NET.READ_SHORT();
	Player player = PLC.cs.GetPlayer(uid);
	if(player == null)return;
	player.sScore = value.ToString();
	player.sFrags = frags.ToString();
	player.sDeaths = deaths.ToString();
	player.sDamage = damage.ToString();
}

void recv_usepistol( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int uid = NET.READ_BYTE();
	int usepistol = NET.READ_BYTE();
	PLC.cs.UsePistol(uid, usepistol > 0);
}

void recv_gameend( )
{
	NET.BEGIN_READ(buffer, len, 4);
	int addexp = NET.READ_SHORT();
	int addgold = NET.READ_SHORT();
	int gamestate = NET.READ_BYTE();
	
	GUIResult.sExp = addexp.ToString();
	GUIResult.sGold = addgold.ToString();

	// gamestate 2 is a draw; any other value is compared with the local team. The result texts are
	// copied before the connection closes and the menu drops.
	if(gamestate == 2)HUD.cs.SetScoreName("НИЧЬЯ", 999);
	else if(PLC.cs.GetLocalPlayer() != null && PLC.cs.GetLocalPlayer().team == gamestate)HUD.cs.SetScoreName("ПОБЕДА", 999);
	else HUD.cs.SetScoreName("ПОРАЖЕНИЕ", 999);
	GUIResult.CopyData();

	Disconnect();
	HUD.cs.DevDropMenu();
}

}

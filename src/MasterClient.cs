/*
 * Keeps one TCP connection to the lobby server, splits the incoming byte stream into packets, and
 * applies each packet to the GUI and game state. DoRead runs on the socket's callback thread and
 * queues complete packets in packetlist under a lock. Update drains that queue on the main thread
 * and points the static buffer and len at each packet. ProcessData then routes the packet by its
 * second byte to a recv_ handler. Outgoing messages are built through NET and written by cl_send,
 * which sends only once Connect has set Active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using GameClass;

public class MasterClient : MonoBehaviour
{
	/// <summary>
	/// Holds the bytes received but not yet consumed; DoRead always keeps the start of the next
	/// packet at index 0.
	/// </summary>
	byte[] readBuffer = new byte[102400];
	public static MasterClient cs;
	List<Packet> packetlist = new List<Packet>();
	public static int Rate = 30000;
	public static string IP = "203.0.113.10";
	public static int PORT = 8889;
	/// <summary>
	/// First byte of every message in both directions; ProcessData ignores packets that start with
	/// anything else.
	/// </summary>
	static byte PP = 245;
	public static int POLICYPORT = 843;
	public static string PASSWORD = string.Empty;
	public static bool Lock = false;
	public static bool Auth = false;
	public static bool Loaded = false;

	// tcp part
	bool Active = false;
	TcpClient client;
	public byte[] sendbuffer;
	/// <summary>
	/// Set by DoRead when the stream closes, a read fails or a frame size is out of range; Update only
	/// clears it.
	/// </summary>
	static bool forcedisconnect = false;
	/// <summary>
	/// Handoff shared with every recv_ handler: Update sets buffer and len for one packet before
	/// each ProcessData call.
	/// </summary>
	static byte[] buffer;
	static int len;

	// websocket part
	WebSocket ws;
	int concount = 0;
	float sendtimer = 0f;

	/// <summary>
	/// Must run before Connect: it sets the singleton cs and drops any packets still queued from an
	/// earlier session.
	/// </summary>
	public void PostAwake ()
	{
		cs = this;
		sendbuffer = new byte[2050];
		forcedisconnect = false;
		Active = false;

		lock (packetlist){ packetlist.Clear(); }
	}

	/// <summary>
	/// SplitRead counts the valid bytes at the front of readBuffer; only DoRead advances it, and
	/// Connect and WebSocketUpdate reset it.
	/// </summary>
	int SplitRead;
	int BytesRead;
	
	/// <summary>
	/// Blocks the caller for up to two seconds while connecting; it does nothing if a connected
	/// client already exists.
	/// </summary>
	public void Connect ()
	{
		if (client != null && client.Connected)
		{
			return;
		}

		if (client != null) client.Close();

		try
		{
			client = new TcpClient();
			client.NoDelay = true;

			IAsyncResult conn = client.BeginConnect(IP, PORT, null, null);
			// If the two-second wait ends without a connection, the attempt counts as failed and
			// the client is closed, which ends the pending connect.
			conn.AsyncWaitHandle.WaitOne(2000);
			if (!client.Connected)
			{
				client.Close();
				Active = false;
			}
			else
			{
				client.EndConnect(conn);
				SplitRead = 0;
				client.GetStream().BeginRead(readBuffer, 0, Rate, new AsyncCallback(DoRead), null);
				Active = true;
			}
		}
		catch
		{
			Active = false;
		}

		// Lock is cleared after every attempt, whether it connected or not.
		Lock = false;

		if (!Active) return;

		// Store sign-in is the first message sent; its reply leads to send_auth and then
		// send_stats.
		send_authgoogle ();
	}

	IEnumerator WebSocketUpdate ()
	{
		SplitRead = 0;

		Debug.Log ("ws uri: " + "wss://" + IP + ":" + PORT);

		// The websocket listens on PORT + 1000, and the time query value differs on each attempt.
		ws = new WebSocket (new Uri ("wss://"+IP+":"+(PORT+1000)+"/?time=" + Time.realtimeSinceStartup));
		// Starts the three-second watchdog before the connect yields, so a connect that stalls
		// still gets retried.
		StartCoroutine ("StartReconnect");

		yield return StartCoroutine (ws.Connect());

		if (ws.error != null)
		{
			Debug.Log("ws error: " + ws.error);
			yield break;
		}

		StopCoroutine ("StartReconnect");

		Debug.Log ("w.m_IsConnected " + ws.isConnected ());
		send_auth ();
	}

	/// <summary>
	/// Retries while the socket is still down and appends the attempt number to the status text,
	/// e.g. " (3)" on the third retry. When concount reaches 11, it shows the connection error and
	/// stops.
	/// </summary>
	IEnumerator StartReconnect ()
	{
		yield return new WaitForSeconds (3);

		if (ws.isConnected ())
			yield break; // all ok - game continues ...

		// cannot connect >> try again
		StopCoroutine ("WebSocketUpdate");	
		yield return null;

		concount++;
		if (concount > 10)
		{
			GUIMain.sAuth = GUIMain.sConnectionError;
			yield break;
		}

		GUIMain.sAuth = GUIMain.sAuth+" ("+concount+")";
		StartCoroutine ("WebSocketUpdate");
	}

	void Update ()
	{
		lock (packetlist)
		{
			// Packets are handled in arrival order, and the lock is held until Clear. DoRead
			// therefore can't add a packet between the last dispatch and the Clear.
			for (int i=0; i<packetlist.Count; i++)
			{
				buffer = packetlist[i].Buffer;
				len = packetlist[i].Len;
				try { ProcessData (); }
				catch (Exception e) { Debug.LogException (e); }
			}

			packetlist.Clear();
		}

		if (forcedisconnect)
		{
			forcedisconnect = false;
		}
	
		// Pings every 60 seconds; because sendtimer starts at zero, the first Update pings at
		// once.
		float t = Time.time;
		if (sendtimer == 0f || t > sendtimer)
		{
			sendtimer = t + 60f;
			send_ping ();
		}
	}

	void OnApplicationQuit ()
	{
		if (client != null) client.Close ();
	}

	public void CloseClient ()
	{
		if (client != null)
		{
			client.Close ();
			client = null;
			Active = false;
		}
	}

	/// <summary>
	/// Frame layout: byte 0 is PP, byte 1 the message id, and bytes 2–3 the total packet size
	/// including this header. Example: with 10 bytes held and a 6-byte packet at the front, the
	/// packet is queued, the last 4 bytes move to index 0, and SplitRead drops to 4.
	/// </summary>
	void DoRead (IAsyncResult ar)
	{
		try
		{
			BytesRead = client.GetStream().EndRead (ar);

			// A read of zero bytes means the peer closed the stream; returning without another
			// BeginRead stops reading.
			if (BytesRead < 1)
			{
				forcedisconnect = true;
				return;
			}

			SplitRead += BytesRead;

			while (SplitRead >= 4) // is minimum
			{
				int packetsize = NET.DecodeShort (readBuffer,2);

				// A size below the 4-byte header, or one larger than readBuffer, can never
				// complete, so reading stops here.
				if (packetsize < 4 || packetsize > readBuffer.Length)
				{
					forcedisconnect = true;
					return;
				}

				if (SplitRead < packetsize)
					break;

				lock (packetlist)
					packetlist.Add (new Packet (readBuffer, packetsize));


				int offset = 0;
				for (int i=packetsize; i<SplitRead; i++)
				{
					readBuffer[offset] = readBuffer[i];
					offset++;
				}

				SplitRead -= packetsize;
			}

			// The next read appends after the retained tail. Math.Min keeps the count within the
			// space left in readBuffer.
			client.GetStream().BeginRead(readBuffer, SplitRead, Math.Min(Rate, readBuffer.Length - SplitRead), new AsyncCallback(DoRead), null);
		}
		catch (Exception)
		{
			forcedisconnect = true;
		}
	}

	/// <summary>
	/// Lets callers outside DoRead queue a packet for the same main-thread dispatch.
	/// </summary>
	public void AddMsg (byte[] buffer, int len)
	{
		lock (packetlist)
			packetlist.Add (new Packet (buffer, len));
	}

	void ProcessData ()
	{
		// Ids with no case fall through to default and are dropped.
		if (len < 2) return;
		if (buffer [0] != PP) return;

		switch (buffer [1])
		{
		case 0:
			recv_auth ();
				break;
			
			case 1:
				recv_status ();
				break;
			
			case 2:
				recv_play ();
				break;

			case 3:
				recv_mmstatus ();
				break;
			
			case 4:
				recv_lobbyplayer ();
				break;

			case 5:
				recv_reconnect ();
				break;

			case 6:
				recv_chat ();
				break;

			case 7:
				recv_money ();
				break;

			case 8:
				recv_stats ();
				break;

			case 11:
				recv_inv ();
				break;
			
			case 12:
				recv_name ();
				break;
			
			case 13:
				recv_list ();
				break;
			
		case 14:
			recv_rank ();
				break;

		case 200: // auth_google
			recv_auth_google();
			break;

		case 201: // purchase 
			recv_purchase();
			break;

		default:
			break;
		}
	}

	void recv_auth ()
	{
		// Every handler starts reading at offset 4, just past the header.
		NET.BEGIN_READ(buffer, len, 4);
		int code = NET.READ_BYTE();
		
		Main.igid = NET.READ_LONG();
		Main.key = NET.READ_STRING(); // ключ указывается для входа в игру и вывода из нее
		string name = NET.READ_STRING();
		Main.gid = Main.igid.ToString ();

		GUIMain.auth = true;
		Controll.playername = name;

		cs.send_stats();
	}

	/// <summary>
	/// Stores the account id and key returned for the store sign-in, then sends them straight back
	/// through send_auth.
	/// </summary>
	void recv_auth_google()
	{
		NET.BEGIN_READ(buffer, len, 4);
		string uid = NET.READ_STRING();
		string ukey = NET.READ_STRING();

		Console.Log ("auth google: " + uid);

		Main.uid = uid;
		Main.ukey = ukey;

		// final auth ...
		this.send_auth();	
	}

	void recv_purchase ()
	{
		NET.BEGIN_READ(buffer, len, 4);
		int crystal_id = NET.READ_BYTE();

		// Consumes the store purchase, then removes only the first list entry titled "crystal_"
		// plus the id; e.g. id 3 removes "crystal_3".
		GP.cs.consume ("crystal_"+crystal_id);

		for (int i=0; i<GUIOptions.items.Count; i++)
		{
			if ("crystal_"+crystal_id == GUIOptions.items[i].title)
			{
				GUIOptions.items.RemoveAt (i);
				break;
			}
		}

		Console.Log ("recv_pruchase(consume) " + crystal_id);
	}

	void recv_mmstatus ()
	{
		NET.BEGIN_READ(buffer, len, 4);
		int qid = NET.READ_BYTE(); // очередь на сервере
		int count = NET.READ_BYTE(); // кол-во игроков в очереди		
		
		Debug.Log ("recv_mmstatus QID = "+qid+" COUNT = "+count);
		GUIPlay.cs.UpdateQueue(qid, count);
	}
	
	void recv_status ()
	{
		NET.BEGIN_READ(buffer, len, 4);
		int count = NET.READ_LONG();		// общее кол-во игроков в игре
		int q1 = NET.READ_SHORT();			// кол-во игроков в очереди 1го сервера
		int q2 = NET.READ_SHORT();			// кол-во игроков в очереди 2го сервера
		int q3 = NET.READ_SHORT();			// кол-во игроков в очереди 3го сервера
		
		GUIMain.sInfo = "ОНЛАЙН: "+count;
		GUIPlay.sQueue [0] = "В ОЧЕРЕДИ "+q1;
		GUIPlay.sQueue [1] = "В ОЧЕРЕДИ "+q2;
		GUIPlay.sQueue [2] = "В ОЧЕРЕДИ "+q3;
	}

	void recv_play ()
	{
		NET.BEGIN_READ(buffer, len, 4);
		int ip = NET.READ_LONG();
		int port = NET.READ_SHORT();
		Controll.team = NET.READ_BYTE(); // 0/1

		// The address bytes come in machine byte order. The port's two bytes are swapped by
		// HostToNetworkOrder, so on a little-endian machine 0x1234 becomes 0x3412.
		string address = new IPAddress (BitConverter.GetBytes (ip)).ToString ();
		int portfix = IPAddress.HostToNetworkOrder((short)port);
		Debug.Log ("GAMESERVER: ip " +ip+ " port "+port+" | converted "+address+" "+((ushort)portfix));

		// The game client takes this class's IP together with the port from the packet.
		Client.IP = IP;
		Client.PORT = (ushort)portfix;

		GUIMain.cs.HideAll ();
		GUILobby.SetActive (true);
	}

	void recv_lobbyplayer ()
	{
		// The lobby list is rebuilt on every packet, holding at most 255 players since the count
		// is one byte.
		GUILobby.pl.Clear ();

		NET.BEGIN_READ(buffer, len, 4);
		int count = NET.READ_BYTE();
		for (int i=0; i<count; i++)
		{
			int account = NET.READ_LONG();
			string name = NET.READ_STRING();
			int team = NET.READ_BYTE();
			int weaponid = NET.READ_BYTE();

			// weaponid indexes GUIInv.weapon, and that weapon's classid selects the player's
			// picture.
			int pic = GUIInv.weapon[weaponid].classid;

			GUILobby.pl.Add (new PlayerLobby(account, name, team, pic));
		}
		Debug.Log ("recv_lobbyplayer count "+count);
	}

	void recv_reconnect ()
	{
		NET.BEGIN_READ(buffer, len, 4);
		Debug.Log ("reconnect");
		int ip = NET.READ_LONG();
		int port = NET.READ_SHORT();
		int gametype = NET.READ_BYTE();
		int rejoin = NET.READ_BYTE();
		int maxplayer = NET.READ_BYTE();
		int team = NET.READ_BYTE();

		Client.IP = IP;
		Client.PORT = (ushort)IPAddress.HostToNetworkOrder((short)port);
		Controll.team = team;

		GUIMain.cs.Connect ();
	}

	void recv_inv ()
	{
		NET.BEGIN_READ(buffer, len, 4);

		// Reads 32 weapon levels and then 32 module levels. Null weapon slots still consume their
		// byte, which keeps later offsets aligned, and any level above zero marks the weapon as
		// purchased.
		for (int i=0; i<32; i++)
		{
			int weaponlvl = NET.READ_BYTE();
			if (GUIInv.weapon[i] == null) continue;

			if (weaponlvl > 0)
			{
				GUIInv.weapon[i].purch = true;
			}
		}

		for (int i=0; i<32; i++)
		{
			// Module levels are read only to advance past them.
			int modulelvl = NET.READ_BYTE();
		}

		string key = NET.READ_STRING(); // для запросов индивидуального лидерборда
		GUIInv2.cs.LoadSetPrefs ();

		// The main screen is refreshed by toggling it off and on, but only when no resource
		// download is pending.
		if (CLoader.inDownload || CLoader.LoadList.Count>0)
		{
			// ждем загрузки ресурсов
		}
		else
		if (GUIMain.show)
		{
			GUIMain.SetActive (false);
			GUIMain.SetActive (true);
		}

		Debug.Log ("recv_inv key = "+key);
	}

	void recv_chat ()
	{
		NET.BEGIN_READ(buffer, len, 4);
		int account = NET.READ_LONG();
		string msg = NET.READ_STRING();

		// Chat that arrives while the lobby is hidden is discarded.
		if (GUILobby.show)
		{
			GUILobby.cs.AddChat (account, msg);
		}
	}

	void recv_money ()
	{
		NET.BEGIN_READ(buffer, len, 4);
		int crystal = NET.READ_LONG();
		int coin = NET.READ_LONG();
		
		GUITop.iCrystal = crystal;
		GUITop.iCoin = coin;
		GUITop.sCrystal = crystal.ToString ();
		GUITop.sCoin = coin.ToString ();
	}

	void recv_stats ()
	{
		NET.BEGIN_READ(buffer, len, 4);
		int lvl = NET.READ_LONG();
		int xp = NET.READ_LONG();
		int plusx = NET.READ_LONG();
		int minusx = NET.READ_LONG();
		int kill = NET.READ_LONG();
		int death = NET.READ_LONG();
		int money = NET.READ_LONG();
		int crystal = NET.READ_LONG();
		
		GUIInv.cs.SetStats (lvl, xp, plusx, minusx, kill, death, money, crystal);
	}

	void recv_name ()
	{
		NET.BEGIN_READ(buffer, len, 4);
		string newname = NET.READ_STRING();
		int error = NET.READ_BYTE();
		
		Controll.playername = newname;
		GUIName.errorname = error;
	}

	void recv_list ()
	{
		NET.BEGIN_READ(buffer, len, 4);
		// A first flag of 1 clears the list; otherwise entries append, so one list can span
		// several packets.
		int first = NET.READ_BYTE();
		if (first == 1)
		{
			GUIServer.cs.server.Clear ();
			Debug.Log ("srvlist_clear( )");
		}

		for (int i=0; i<256; i++)
		{
			int id = NET.READ_BYTE();
			int ip = NET.READ_LONG();
			int port = NET.READ_SHORT();
			int bot  = NET.READ_BYTE();
			string name = NET.READ_STRING();

			// The loop stops when NET reports a read past the data, so a truncated last entry is
			// not added.
			if (NET.READ_ERROR ()) break;

			string address = new IPAddress (BitConverter.GetBytes (ip)).ToString ();
			int portfix = IPAddress.HostToNetworkOrder((short)port);
			GUIServer.cs.server.Add (new ServerInfo(id, address, (ushort)portfix, bot, name));
		}
	}

	void recv_rank ()
	{
		NET.BEGIN_READ(buffer, len, 4);

		int pos = NET.READ_SHORT();
		int progress = NET.READ_BYTE(); // только для 9999
		int page = NET.READ_BYTE(); // 0/1

		// Reads records until the read position reaches len; each one overwrites the GUIRank.tp
		// entry keyed by its account.
		while (NET.READ_POS() < len)
		{
			int acc = NET.READ_LONG();
			string name = NET.READ_STRING();
			int xp = NET.READ_LONG();
			int matchcount = NET.READ_LONG();
			int plus = NET.READ_LONG();
			int minus = NET.READ_LONG();
			int kill = NET.READ_LONG();
			int style = NET.READ_BYTE();

			GUIRank.tp[acc] = new TopPlayer (acc, name, xp, matchcount, plus, minus, kill, style);
		}

		GUIRank.position = pos;

		// At position 9999 the progress byte is shown as a percentage (45 gives 0.45 and "45%").
		// Other positions are shown 1-based, so pos 0 reads as first place.
		if (pos == 9999)
		{
			GUIRank.progress = progress * 0.01f;
			GUIRank.sProgress = progress.ToString () + "%";
		}
		else
		{
			GUIRank.sProgress = "ВЫ ЗАНИМАЕТЕ <color=#FF0>"+ (pos+1).ToString () + "</color> МЕСТО В РЕЙТИНГЕ";
		}
	}

	/// <summary>
	/// Sends the account id and key taken from recv_auth_google, together with Main.version; the
	/// reply is handled by recv_auth.
	/// </summary>
	public void send_auth()
	{
		NET.BEGIN_WRITE(PP, 0);
		NET.WRITE_STRING(Main.uid); // длина не ограничена (самое детское 10)
		NET.WRITE_STRING(Main.ukey); // обычно это 32 символа (16 не ограничено)
		NET.WRITE_LONG (Main.version);
		NET.WRITE_BYTE (0);
		NET.END_WRITE();
		
		cl_send();
	}

	public void send_authgoogle()
	{
		NET.BEGIN_WRITE (PP, 200);
		NET.WRITE_STRING (GP.email); // длина не ограничена (самое детское 10)
		NET.WRITE_STRING (GP.token);
		NET.END_WRITE();
		
		cl_send();
	}

	public void send_purchasegoogle(string product, string token)
	{
		NET.BEGIN_WRITE (PP, 201);
		NET.WRITE_STRING (product); 
		NET.WRITE_STRING (token);
		NET.END_WRITE();
		
		cl_send();
	}

	/// <summary>
	/// status and qid are each truncated to a byte.
	/// </summary>
	public void send_play (int status, int qid)
	{
		NET.BEGIN_WRITE();
		NET.BEGIN_WRITE (PP, 2);
		NET.WRITE_BYTE ((byte)status);
		NET.WRITE_BYTE ((byte)qid);
		NET.END_WRITE();
		cl_send();
	}

	public void send_chat (string msg)
	{
		NET.BEGIN_WRITE (PP, 6);
		NET.WRITE_STRING (msg);
		NET.END_WRITE();

		cl_send();
	}

	public void send_inv ()
	{
		NET.BEGIN_WRITE (PP, 11);
		NET.END_WRITE();
		
		cl_send();
	}

	public void send_ping ()
	{
		NET.BEGIN_WRITE (PP, 101);
		NET.END_WRITE();
		cl_send();
	}

	public void send_name (string newname)
	{
		NET.BEGIN_WRITE (PP, 12);
		NET.WRITE_STRING (newname);
		NET.END_WRITE();
		
		cl_send();
	}
	
	public void send_lobbyplayer (int classid, int moduleid, int modifid, int weaponid)
	{
		Debug.Log ("send_lobbyplayer classid " + classid);
		NET.BEGIN_WRITE (PP, 4);
		NET.WRITE_BYTE ((byte)classid);
		NET.WRITE_BYTE ((byte)moduleid);
		NET.WRITE_BYTE ((byte)modifid);
		NET.WRITE_BYTE ((byte)weaponid);
		NET.END_WRITE();
		
		cl_send();
	}

	public void send_reload ()
	{
		NET.BEGIN_WRITE (PP, 7);
		NET.END_WRITE();
		
		cl_send();
	}

	public void send_stats ()
	{
		NET.BEGIN_WRITE (PP, 8);
		NET.END_WRITE();
		
		cl_send();
	}

	/// <summary>
	/// c and currency are truncated to a byte, while iid is written as a long.
	/// </summary>
	public void send_buy (int c, int iid, int currency)
	{
		NET.BEGIN_WRITE (PP, 9);
		NET.WRITE_BYTE ((byte)c);
		NET.WRITE_LONG (iid);
		NET.WRITE_BYTE ((byte)currency);
		NET.END_WRITE();

		cl_send();
	}

	public void send_list ()
	{
		NET.BEGIN_WRITE (PP, 13);
		NET.WRITE_BYTE (0); 
		NET.END_WRITE();
		
		cl_send();
	}

	public void send_rank (int pageid)
	{			
		NET.BEGIN_WRITE (PP, 14);
		NET.WRITE_BYTE ((byte)pageid);
		NET.END_WRITE();
		cl_send();
	}

	/// <summary>
	/// Sends whatever NET built in its last BEGIN_WRITE/END_WRITE, so each send_ method must finish
	/// building before calling this. Messages are dropped silently while not Active. If the write
	/// fails, the client is closed and the exception is rethrown to the caller.
	/// </summary>
	public void cl_send ()
	{
		if (!Active)
		{
			return;
		}

		try
		{
			NetworkStream SendStream = client.GetStream ();
			SendStream.Write (NET.WRITE_DATA (), 0, NET.WRITE_LEN ());			
		}
		catch (Exception)
		{
			CloseClient ();
			throw;
		}
	}
}

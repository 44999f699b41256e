// Part of the server stand-in (the lobby and game servers are not available here): the shared
// plumbing. Server listens on loopback, gives each connection a Peer with its own read thread that
// splits the stream into frames and hands them on under Server.Lock; Peer sends the frame NET built.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class Server
{
	/// <summary>
	/// Guards all state of the stand-ins and NET's static buffers.
	/// </summary>
	public static readonly object Lock = new object();
	static readonly object logLock = new object();

	public static void Log(string line)
	{
		lock (logLock)
		{
			Console.WriteLine(line);
			Console.Out.Flush();
		}
	}

	public static void Listen(int port, Action<Peer> onOpen, Action<Peer, byte[], int> onFrame, Action<Peer> onClose)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Thread t = new Thread(() =>
		{
			while (true)
			{
				TcpClient c;
				try { c = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				Peer p = new Peer(c);
				lock (Lock) Call(() => onOpen(p));
				Thread r = new Thread(() => p.ReadLoop(onFrame, onClose));
				r.IsBackground = true;
				r.Start();
			}
		});
		t.IsBackground = true;
		t.Start();
	}

	/// <summary>
	/// Runs a handler; an exception is logged and the connection goes on.
	/// </summary>
	internal static void Call(Action a)
	{
		try { a(); }
		catch (Exception e) { Log("handler error: " + e); }
	}
}

public class Peer
{
	public object Tag;
	TcpClient client;
	NetworkStream stream;
	bool closed;

	internal Peer(TcpClient c)
	{
		client = c;
		client.NoDelay = true;
		client.SendTimeout = 5000;
		stream = c.GetStream();
	}

	/// <summary>
	/// Frames are byte 0 the marker 245 and bytes 2-3 the little-endian total length (at least the
	/// 4-byte header); anything else ends the connection.
	/// </summary>
	internal void ReadLoop(Action<Peer, byte[], int> onFrame, Action<Peer> onClose)
	{
		byte[] buf = new byte[131072];
		int have = 0;
		try
		{
			while (true)
			{
				int n = stream.Read(buf, have, buf.Length - have);
				if (n < 1) break;
				have += n;
				int pos = 0;
				while (have - pos >= 4)
				{
					int len = buf[pos + 2] | (buf[pos + 3] << 8);
					if (buf[pos] != 245 || len < 4) throw new Exception("bad frame");
					if (have - pos < len) break;
					byte[] frame = new byte[len];
					Array.Copy(buf, pos, frame, 0, len);
					pos += len;
					lock (Server.Lock) Server.Call(() => onFrame(this, frame, len));
				}
				Array.Copy(buf, pos, buf, 0, have - pos);
				have -= pos;
			}
		}
		catch (Exception) { }
		Close();
		lock (Server.Lock) Server.Call(() => onClose(this));
	}

	public void SendFrame()
	{
		if (closed) return;
		try { stream.Write(NET.WRITE_DATA(), 0, NET.WRITE_LEN()); }
		catch (Exception) { Close(); }
	}

	public void Close()
	{
		closed = true;
		try { client.Close(); }
		catch (Exception) { }
	}
}

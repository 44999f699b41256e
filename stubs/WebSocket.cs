// Stand-in for the WebSocket plugin of the web build: the members MasterClient calls, over
// System.Net.WebSockets.ClientWebSocket.
using System;
using System.Collections;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

public class WebSocket
{
	Uri url;
	ClientWebSocket socket = new ClientWebSocket();
	/// <summary>
	/// Null unless Connect failed.
	/// </summary>
	public string error = null;

	public WebSocket(Uri url)
	{
		this.url = url;
	}

	/// <summary>
	/// Yields every frame until the connection attempt has ended.
	/// </summary>
	public IEnumerator Connect()
	{
		Task t = socket.ConnectAsync(url, CancellationToken.None);
		while (!t.IsCompleted)
			yield return null;

		if (t.IsFaulted)
			error = t.Exception.GetBaseException().Message;
		else if (t.IsCanceled)
			error = "connect canceled";
	}

	public bool isConnected()
	{
		return socket.State == WebSocketState.Open;
	}
}

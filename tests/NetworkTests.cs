using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// Requests go through the game's own LDNetworkManager to an HttpListener on 127.0.0.1 (the address
// NetworkMessenger.LocalServerAddress sets), and the frame loop of the engine stand-in pumps them.
public class NetworkTests
{
	[Fact]
	public void SendReachesLocalServerAndCallbackGetsReply()
	{
		const string strAck = "{\"result\":\"success\",\"serverTime\":\"2026-01-01T00:00:00\"}";
		string strPath, strBody;
		string strReply = Exchange(strAck, out strPath, out strBody);

		Assert.Equal("/EFUserLogin", strPath);
		Assert.Equal("guest-1", NJson.Decode<LD.EFUserLogin.Req>(strBody).userKey);
		Assert.Equal(strAck, strReply);
	}

	[Fact]
	public void ErrorResultIsShownAndDoesNotReachCallback()
	{
		string strPath, strBody;
		string strReply = Exchange("{\"result\":\"Need_Refresh\"}", out strPath, out strBody);

		Assert.Equal("/EFUserLogin", strPath);
		Assert.Null(strReply);
		Assert.NotNull(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.POPUP_PANEL));
	}

	// Sends EFUserLogin and answers it with strAck; returns what the request's callback got.
	static string Exchange(string strAck, out string strPath, out string strBody)
	{
		string path = null, body = null, reply = null;
		int port = FreePort();

		using (HttpListener listener = new HttpListener())
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			listener.BeginGetContext(ar =>
			{
				HttpListenerContext ctx = listener.EndGetContext(ar);
				using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				byte[] data = Encoding.UTF8.GetBytes(strAck);
				ctx.Response.OutputStream.Write(data, 0, data.Length);
				ctx.Response.Close();
				path = ctx.Request.Url.AbsolutePath;
			}, null);

			NetworkMessenger.LocalServerAddress = "127.0.0.1";
			NetworkMessenger.LocalServerPort = port.ToString();
			NetworkMessenger.SetServerPath(SERVER_TYPE.PRIVITIA_DEV_KOREA_SERVER);
			GameManager gameManager = StartGameManager();

			LD.EFUserLogin.Req req = new LD.EFUserLogin.Req();
			req.userKey = "guest-1";
			req.SetLoading(INDICATOR_TYPE.NONE_INDICATOR);
			req.SetCallBack(data => reply = data);
			gameManager.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);

			// A few frames after the server answered, so the reply has been handled.
			DateTime limit = DateTime.Now.AddSeconds(10);
			int iAfter = 0;
			while (reply == null && iAfter < 20 && DateTime.Now < limit)
			{
				Engine.RunFrame(0.02f);
				Thread.Sleep(5);
				if (path != null)
					iAfter++;
			}
		}

		strPath = path;
		strBody = body;
		return reply;
	}

	// The start scene's GameManager object (GameManager + UIManager), started once per run.
	static GameManager StartGameManager()
	{
		if (!Singleton<GameManager>.HasReferences())
		{
			GameObject go = new GameObject("GameManager");
			go.AddComponent<UIManager>();
			go.AddComponent<GameManager>();
		}
		return Singleton<GameManager>.instance;
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}

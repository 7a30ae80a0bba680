using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// A request sent through the game's own LDNetworkManager reaches a local HTTP endpoint (the address
// NetworkMessenger.LocalServerAddress sets) as NJson text on /<message name>, and the reply text
// reaches the callback stored on the request. The engine stand-in's frame loop pumps the queue.
public class NetworkTests
{
	[Fact]
	public void SendReachesLocalServerAndCallbackGetsReply()
	{
		const string strAck = "{\"result\":\"success\",\"serverTime\":\"2026-01-01T00:00:00\"}";
		string strPath = null, strBody = null, strReply = null;
		int port = FreePort();

		using (HttpListener listener = new HttpListener())
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			listener.BeginGetContext(ar =>
			{
				HttpListenerContext ctx = listener.EndGetContext(ar);
				strPath = ctx.Request.Url.AbsolutePath;
				using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
					strBody = reader.ReadToEnd();
				byte[] data = Encoding.UTF8.GetBytes(strAck);
				ctx.Response.OutputStream.Write(data, 0, data.Length);
				ctx.Response.Close();
			}, null);

			GameManager gameManager = World.Start();
			NetworkMessenger.LocalServerAddress = "127.0.0.1";
			NetworkMessenger.LocalServerPort = port.ToString();
			NetworkMessenger.SetServerPath(SERVER_TYPE.PRIVITIA_DEV_KOREA_SERVER);

			LD.EFUserLogin.Req req = new LD.EFUserLogin.Req();
			req.userKey = "guest-1";
			req.SetLoading(INDICATOR_TYPE.NONE_INDICATOR);
			req.SetCallBack(data => strReply = data);
			gameManager.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);

			DateTime limit = DateTime.Now.AddSeconds(10);
			while (strReply == null && DateTime.Now < limit)
			{
				Engine.RunFrame(0.02f);
				Thread.Sleep(5);
			}
		}

		Assert.Equal("/EFUserLogin", strPath);
		Assert.Equal("guest-1", NJson.Decode<LD.EFUserLogin.Req>(strBody).userKey);
		Assert.Equal(strAck, strReply);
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

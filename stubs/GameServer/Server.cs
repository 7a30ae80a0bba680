// Plain stand-in of the game server: a small HTTP/1.1 server on 127.0.0.1 over TcpListener. POST /<message name>
// goes to the game messages (always answered with 200), GET of a file name the CDN folder holds serves that file
// (whatever folders lead to it), GET .../branch/getzone answers the platform's zone lookup with this server's
// addresses, .../urgent-notice/info and .../image-notice/list with the notices of data/server/notices.json, and a
// WebSocket upgrade goes to the chat.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public class Server
	{
		TcpListener kListener;
		string strCdnDir;
		readonly Dictionary<string, string> dicNotices = new Dictionary<string, string>();	// the platform's notice replies by their address's end
		GameMessages kMessages;
		Chat kChat;

		public int Port { get { return ((IPEndPoint)kListener.LocalEndpoint).Port; } }

		// Builds the CDN files from strDataDir/tables and strDataDir/bundles.txt into strCdnDir and starts listening; port 0 takes a free port.
		public static Server Create(string strDataDir, string strCdnDir, int iPort)
		{
			int iVersion = Cdn.TableBuilder.Build(Path.Combine(strDataDir, "tables"), strCdnDir);
			Cdn.BundleBuilder.Build(Path.Combine(strDataDir, "bundles.txt"), strCdnDir);	// the asset bundles

			Server kServer = new Server();
			kServer.strCdnDir = strCdnDir;
			kServer.kMessages = new GameMessages(strDataDir, iVersion);
			kServer.kChat = new Chat(kServer.kMessages);
			kServer.kListener = new TcpListener(IPAddress.Loopback, iPort);
			kServer.kListener.Start();
			kServer.ReadNotices(Path.Combine(strDataDir, "server/notices.json"));
			kServer.ReadSalePictures(Path.Combine(strDataDir, "tables/Table_Shop.json"));
			kServer.ReadEventPictures(Path.Combine(strDataDir, "tables/event.json"));
			new Thread(kServer.Accept) { IsBackground = true }.Start();
			return kServer;
		}

		// The platform's notice service: the replies of the notice file by their address; each image notice's
		// picture (a file name) is written into the CDN folder as a blank image, and its picture and link addresses are
		// made this server's.
		void ReadNotices(string strFile)
		{
			JsonData kNotices = JsonMapper.ToObject(File.ReadAllText(strFile));
			JsonData kList = kNotices["/image-notice/list"]["result"];
			for (int i = 0; kList.IsObject && i < kList["imageNotice"].Count; i++)
			{
				JsonData kNotice = kList["imageNotice"][i];
				WriteBlankPicture((string)kNotice["image_path"]);
				foreach (string strKey in new[] { "image_path", "image_path2", "url" })
					kNotice[strKey] = "http://127.0.0.1:" + Port + "/" + (string)kNotice[strKey];
			}
			foreach (string strAddress in new[] { "/image-notice/list", "/urgent-notice/info" })
				dicNotices[strAddress] = kNotices[strAddress].ToJson();
		}

		// The sale offers' pictures: each InductionPayment_IMAGE_URL row's Image_URL (a file name) is written into
		// the CDN folder as a blank image, as the notices' are.
		void ReadSalePictures(string strFile)
		{
			JsonData kSheet = JsonMapper.ToObject(File.ReadAllText(strFile))["InductionPayment_IMAGE_URL"];
			for (int i = 0; i < kSheet["rows"].Count; i++)
			{
				for (int c = 0; c < kSheet["columns"].Count; c++)
				{
					if ((string)kSheet["columns"][c] == "Image_URL")
						WriteBlankPicture((string)kSheet["rows"][i][c]);
				}
			}
		}

		// The events' pictures: each file name event.json's urls give (by picture, language and market) is
		// written into the CDN folder as a blank image, as the notices' are.
		void ReadEventPictures(string strFile)
		{
			foreach (JsonData kLanguages in ((IDictionary)JsonMapper.ToObject(File.ReadAllText(strFile))["urls"]).Values)
			{
				foreach (JsonData kMarkets in ((IDictionary)kLanguages).Values)
				{
					foreach (JsonData kName in ((IDictionary)kMarkets).Values)
						WriteBlankPicture((string)kName);
				}
			}
		}

		// A picture the CDN serves (by its file name, whatever folders lead to it): a blank image.
		void WriteBlankPicture(string strName)
		{
			File.WriteAllBytes(Path.Combine(strCdnDir, strName), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
		}

		public void Stop()
		{
			kListener.Stop();
		}

		void Accept()
		{
			while (true)
			{
				TcpClient kClient;
				try { kClient = kListener.AcceptTcpClient(); }
				catch (Exception) { return; }
				new Thread(() => Serve(kClient)) { IsBackground = true }.Start();
			}
		}

		// One request per connection (answered with Connection: close), or a WebSocket for as long as it stays open.
		void Serve(TcpClient kClient)
		{
			using (kClient)
			using (NetworkStream kStream = kClient.GetStream())
			{
				try
				{
					string[] aRequestLine = ReadLine(kStream).Split(' ');
					Dictionary<string, string> dicHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					for (string strLine = ReadLine(kStream); strLine.Length > 0; strLine = ReadLine(kStream))
					{
						int iColon = strLine.IndexOf(':');
						if (iColon > 0)
							dicHeaders[strLine.Substring(0, iColon).Trim()] = strLine.Substring(iColon + 1).Trim();
					}
					string strPath = Uri.UnescapeDataString(aRequestLine[1].Split('?')[0]);

					string strUpgrade;
					if (dicHeaders.TryGetValue("Upgrade", out strUpgrade) && strUpgrade.Equals("websocket", StringComparison.OrdinalIgnoreCase))
					{
						string strAccept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(dicHeaders["Sec-WebSocket-Key"] + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
						string strProtocol;
						Write(kStream, "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + strAccept + "\r\n"
							+ (dicHeaders.TryGetValue("Sec-WebSocket-Protocol", out strProtocol) ? "Sec-WebSocket-Protocol: " + strProtocol.Split(',')[0].Trim() + "\r\n" : "") + "\r\n", null);
						kChat.Run(kStream);
						return;
					}

					if (aRequestLine[0] == "POST")
					{
						string strLength;
						byte[] aBody = new byte[dicHeaders.TryGetValue("Content-Length", out strLength) ? int.Parse(strLength) : 0];
						for (int iRead = 0; iRead < aBody.Length;)
						{
							int n = kStream.Read(aBody, iRead, aBody.Length - iRead);
							if (n <= 0) return;
							iRead += n;
						}
						string strContentType;
						bool bEncrypt = dicHeaders.TryGetValue("Content-Type", out strContentType) && strContentType.StartsWith("mode=3");
						string strReply = kMessages.Handle(strPath.Trim('/'), Encoding.UTF8.GetString(aBody), bEncrypt);
						Reply(kStream, "200 OK", "application/json; charset=utf-8", Encoding.UTF8.GetBytes(strReply));
						return;
					}

					// The platform's branch server: the zone lookup names this server for every address.
					if (strPath.EndsWith("/branch/getzone"))
					{
						string strHere = "http://127.0.0.1:" + Port;
						Reply(kStream, "200 OK", "application/json; charset=utf-8", Encoding.UTF8.GetBytes("{\"sys\":\"" + strHere + "\",\"bill\":\"" + strHere
							+ "\",\"account\":\"" + strHere + "\",\"content\":\"" + strHere + "\",\"push\":\"" + strHere + "\",\"game_server\":\"" + strHere
							+ "\",\"game_cdn\":\"127.0.0.1:" + Port + "\"}"));
						return;
					}

					// Its image notices and its urgent notice, as the notice file holds them.
					foreach (KeyValuePair<string, string> kNotice in dicNotices)
					{
						if (strPath.EndsWith(kNotice.Key))
						{
							Reply(kStream, "200 OK", "application/json; charset=utf-8", Encoding.UTF8.GetBytes(kNotice.Value));
							return;
						}
					}

					string strFile = Path.Combine(strCdnDir, Path.GetFileName(strPath));
					if (Path.GetFileName(strPath).Length > 0 && File.Exists(strFile))
					{
						Console.WriteLine("CDN: " + strPath);
						Reply(kStream, "200 OK", "application/octet-stream", File.ReadAllBytes(strFile));
					}
					else
					{
						Console.WriteLine("CDN: no file for " + strPath);
						Reply(kStream, "404 Not Found", "text/plain", Encoding.ASCII.GetBytes("Not Found"));
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("Connection dropped: " + e.Message);
				}
			}
		}

		static string ReadLine(Stream kStream)
		{
			StringBuilder kLine = new StringBuilder();
			for (int b = kStream.ReadByte(); b >= 0 && b != '\n'; b = kStream.ReadByte())
			{
				if (b != '\r')
					kLine.Append((char)b);
			}
			return kLine.ToString();
		}

		static void Reply(Stream kStream, string strStatus, string strContentType, byte[] aBody)
		{
			Write(kStream, "HTTP/1.1 " + strStatus + "\r\nContent-Type: " + strContentType + "\r\nContent-Length: " + aBody.Length + "\r\nConnection: close\r\n\r\n", aBody);
		}

		static void Write(Stream kStream, string strHead, byte[] aBody)
		{
			byte[] aHead = Encoding.ASCII.GetBytes(strHead);
			kStream.Write(aHead, 0, aHead.Length);
			if (aBody != null)
				kStream.Write(aBody, 0, aBody.Length);
			kStream.Flush();
		}
	}
}

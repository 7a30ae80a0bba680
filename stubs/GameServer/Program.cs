// Plain stand-in of the game server and CDN on 127.0.0.1: builds the CDN files from the table data that ships
// with the game, then serves game messages, chat and those files on one port until it is stopped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		// Settings: GameServer.settings beside the program, then key=value arguments, e.g.
		//   mono GameServer.exe port=8030 data=001_LD/data cdn=/tmp/cdn
		// port: the port on 127.0.0.1; data: the game's data folder (tables/, server/account.json);
		// cdn: where the CDN files are written and served from.
		public static int Main(string[] args)
		{
			Dictionary<string, string> dicSettings = new Dictionary<string, string>();
			dicSettings["port"] = "8030";
			dicSettings["data"] = "001_LD/data";
			dicSettings["cdn"] = Path.Combine(Path.GetTempPath(), "GameServerCdn");

			string strSettingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameServer.settings");
			List<string> ltLines = new List<string>(File.Exists(strSettingsPath) ? File.ReadAllLines(strSettingsPath) : new string[0]);
			ltLines.AddRange(args);
			foreach (string strLine in ltLines)
			{
				int iEq = strLine.IndexOf('=');
				if (iEq > 0 && !strLine.TrimStart().StartsWith("#"))
					dicSettings[strLine.Substring(0, iEq).Trim()] = strLine.Substring(iEq + 1).Trim();
			}

			Server kServer = Server.Create(dicSettings["data"], dicSettings["cdn"], int.Parse(dicSettings["port"]));
			Console.WriteLine("Game server stand-in on http://127.0.0.1:" + kServer.Port + "/ (CDN files in " + dicSettings["cdn"] + ")");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}

/*
 * Checks the table pipeline end to end: tables are built into a temp folder and served by a local
 * HTTP listener, the game's repository downloads them while engine frames are pumped, and a second
 * load must fetch no .dsf files. A bundle catalog is fetched, then read again after its server has
 * closed. The battle-power calculation is checked against a hand-made reference, and a generated
 * table file is compiled in memory. Each test sets the engine's data path to a fresh temp folder,
 * so earlier runs leave no cached files behind.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using LD;
using Xunit;

// The engine stand-in and the game's singletons are one per process: test classes must not run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Tables: the builder's files through the game's own download, the battle-power reference, the bundle catalog cache
// and the table generator (its start, stubs/TableCodeGenerator).
public class TableTests
{
	static string TempDir()
	{
		// A new GUID on each call keeps folders from different tests and runs apart; nothing here
		// deletes them.
		string strDir = Path.Combine(Path.GetTempPath(), "ld-tables-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(strDir);
		return strDir;
	}

	static string BuildTables()
	{
		string strOut = TempDir();
		Cdn.TableBuilder.Build(World.RepoPath("001_LD/data/tables"), strOut);
		return strOut;
	}

	// Serves the files of one folder on 127.0.0.1 and counts the requests by file name.
	sealed class FileServer : IDisposable
	{
		readonly HttpListener kListener = new HttpListener();
		public readonly string strURL;
		public readonly List<string> ltRequests = new List<string>();

		public FileServer(string strDir)
		{
			// The port is drawn from 20000 to 39999, since Next's upper bound is exclusive; a port
			// already in use is not retried.
			int iPort = new Random().Next(20000, 40000);
			strURL = "http://127.0.0.1:" + iPort + "/cdn";
			kListener.Prefixes.Add(strURL + "/");
			kListener.Start();
			// A background thread answers the requests, so a blocked GetContext never keeps the
			// process alive; closing the listener makes GetContext throw, which ends the loop.
			new Thread(() =>
			{
				while (kListener.IsListening)
				{
					HttpListenerContext kContext;
					try { kContext = kListener.GetContext(); } catch (Exception) { return; }
					string strName = Path.GetFileName(kContext.Request.Url.LocalPath);
					// The list is locked because the test thread reads and clears it while this
					// thread adds to it. Only the file name is kept, so every URL path maps into
					// the one folder.
					lock (ltRequests) ltRequests.Add(strName);
					string strPath = Path.Combine(strDir, strName);
					if (File.Exists(strPath))
					{
						byte[] arrBytes = File.ReadAllBytes(strPath);
						kContext.Response.OutputStream.Write(arrBytes, 0, arrBytes.Length);
					}
					else
						kContext.Response.StatusCode = 404;
					kContext.Response.Close();
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose() { kListener.Close(); }
	}

	/// <summary>
	/// Frames advance 0.02 s each until the condition holds or 30 s of wall-clock time pass. A
	/// timeout returns quietly, so the asserts that follow report the failure.
	/// </summary>
	static void RunFramesUntil(Func<bool> kDone)
	{
		DateTime kEnd = DateTime.Now.AddSeconds(30);
		while (!kDone() && DateTime.Now < kEnd)
			UnityEngine.Engine.RunFrame(0.02f);
	}

	[Fact]
	public void BattlePointCountsOnlyTheChosenActiveSkills()
	{
		BpRef kBpRef = new BpRef();
		kBpRef.chars["101_1"] = new BpRef.CharRef();
		kBpRef.chars["101_1"].baseStat["ATK"] = 50;
		kBpRef.chars["101_1"].levelStat["ATK"] = 10;
		kBpRef.statBP["ATK"] = 2;
		kBpRef.activeBP = 20;

		Character kCharacter = new Character { charGrp = 101, grade = 1, level = 3 };
		kCharacter.active["101001"] = new Character.Skill { level = 1 };
		kCharacter.active["101002"] = new Character.Skill { level = 4 };

		// A null list counts every active skill: levels 1 and 4 give 5 × activeBP 20 = 100, added
		// to ATK 70 × 2 = 140. With only 101002 chosen, the skill part is 4 × 20 = 80.
		LDBattlePoint.Result kAll = LDBattlePoint.CalculateBP(kCharacter, null, kBpRef);
		LDBattlePoint.Result kChosen = LDBattlePoint.CalculateBP(kCharacter, new List<long> { 101002 }, kBpRef);

		Assert.Equal(70.0f, kAll.stats["ATK"]);
		Assert.Equal(70 * 2 + 5 * 20, kAll.totalBp);
		Assert.Equal(70 * 2 + 4 * 20, kChosen.totalBp);
	}

	[Fact]
	public void DownloadedTablesLoadAndAreReusedWhenTheServerHashMatches()
	{
		string strDir = BuildTables();
		// The data path points to an empty folder, so the first load finds no cached tables and
		// must download them.
		UnityEngine.Engine.SetDataPath(TempDir());
		using (FileServer kServer = new FileServer(strDir))
		{
			bool bFinished = false; string strError = null;
			RowDataContainer.Repository kFirst = new RowDataContainer.Repository();
			kFirst.LoadTableFromURL(kServer.strURL, true, () => bFinished = true, null, s => strError = s);
			RunFramesUntil(() => bFinished || strError != null);
			Assert.Null(strError);
			Assert.Equal(18, kFirst.GetTableDataCount());

			// The log is cleared so the assert below sees only the second load's requests. The
			// data path still holds the first load's copies, and with the server's hash unchanged
			// no .dsf file is fetched again.
			kServer.ltRequests.Clear(); bFinished = false;
			RowDataContainer.Repository kSecond = new RowDataContainer.Repository();
			kSecond.LoadTableFromURL(kServer.strURL, true, () => bFinished = true, null, s => strError = s);
			RunFramesUntil(() => bFinished || strError != null);
			Assert.Null(strError);
			Assert.Equal(18, kSecond.GetTableDataCount());
			Assert.DoesNotContain(kServer.ltRequests, s => s.EndsWith(".dsf"));
		}
	}

	[Fact]
	public void BundleContentLoaderReadsTheCatalogItCached()
	{
		string strDir = TempDir();
		UnityEngine.Engine.SetDataPath(TempDir());
		BundleContent kCatalog = new BundleContent();
		kCatalog.iBundleVersion = 7;
		kCatalog.AddBundleGroup("Characters");
		using (FileStream kFile = File.Create(Path.Combine(strDir, "BundleContents.bcf")))
			new BinaryFormatter().Serialize(kFile, kCatalog);

		BundleContent kLoaded = null;
		string strURL;
		using (FileServer kServer = new FileServer(strDir))
		{
			strURL = kServer.strURL + "/BundleContents.bcf";
			BundleContentLoader.LoadBundleContent(strURL, c => kLoaded = c);
			RunFramesUntil(() => kLoaded != null);
		}
		// The using block has closed the listener by now, so the next load cannot reach the
		// server.
		Assert.Equal(7, kLoaded.iBundleVersion);

		// The server is gone: the copy the loader cached answers.
		kLoaded = null;
		// This call can only succeed from the copy the loader kept under the data path set above.
		BundleContentLoader.LoadBundleContent(strURL, c => kLoaded = c);
		RunFramesUntil(() => kLoaded != null);
		Assert.Equal(7, kLoaded.iBundleVersion);
		Assert.NotNull(kLoaded.GetBundleGroup("Characters"));
	}

	[Fact]
	public void GeneratorWritesCompilableTableCodeFromAWorkbook()
	{
		// Generate returns the folder it wrote the table code into.
		string strImpl = TableCodeGenerator.Program.Generate(World.RepoPath("tests/data"), TempDir());

		Assert.True(File.Exists(Path.Combine(strImpl, "Repository.cs")));
		string strTableFile = Path.Combine(strImpl, "Table_Sample.cs");
		Assert.Contains("GetMonsterByGrade", File.ReadAllText(strTableFile));

		// The generated table file must build alone against the table runtime, protobuf and engine
		// assemblies. The compiler's errors become the failure message.
		CompilerParameters kParameters = new CompilerParameters { GenerateInMemory = true };
		kParameters.ReferencedAssemblies.Add("System.dll");
		kParameters.ReferencedAssemblies.Add(typeof(RowDataContainer.SheetData).Assembly.Location);
		kParameters.ReferencedAssemblies.Add(typeof(ProtoBuf.Serializer).Assembly.Location);
		kParameters.ReferencedAssemblies.Add(typeof(UnityEngine.Debug).Assembly.Location);
		CompilerResults kResults = CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromFile(kParameters, strTableFile);
		Assert.False(kResults.Errors.HasErrors, string.Join("\n", kResults.Errors.Cast<CompilerError>()));
	}
}

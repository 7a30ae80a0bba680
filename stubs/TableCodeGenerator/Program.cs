// Stands in for the Unity editor's menu that runs the table code generator: the workbooks of a folder (its
// TableManagement workbook lists each table's workbook, sheets and attributes) read into a RowDataCache, and
// CodeGenerateProvider writing the table code from it into the folder it is given (Nest/, Impl/).
//   mono TableCodeGenerator.exe <output folder>      (from the repository's root: reads the workbooks of tests/data)
using System;
using System.IO;

namespace TableCodeGenerator
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.WriteLine("TableCodeGenerator.exe <output folder>");
				return 1;
			}
			string strImpl = Generate("tests/data", args[0]);
			Console.WriteLine(strImpl != null ? "Table code written to " + strImpl : "No table list workbook in " + Path.GetFullPath("tests/data"));
			return strImpl != null ? 0 : 1;
		}

		// The workbooks of strDataDir read as the essential table lists them, the code written under strOutDir; returns
		// the folder of the table classes and the repository (Impl), or null without the table list workbook.
		public static string Generate(string strDataDir, string strOutDir)
		{
			RowStreamExcel kMaster = (RowStreamExcel)RowStreamManager.GetStream(RowStreamManager.StreamType.Type_RowStreamExcel);
			if (!kMaster.Load(Path.Combine(strDataDir, RowConfiguration.strEssentialTable + RowConfiguration.strExcelExtension)))
				return null;
			EssentialTable kEssential = new EssentialTable();
			kEssential.LoadFromStream(kMaster);

			RowDataCache kCache = new RowDataCache();
			CollectionSheet kCollection = (CollectionSheet)kEssential.GetSheetData(RowConfiguration.strEssentialSheet_Collection);
			foreach (CollectionSheet.ContentTable kTable in kCollection.GetContentTablesToArray())
			{
				kCache.AddRowTableData(new RowDataCache.RowTableData(kTable.strTableName, kTable.kAttribute));
				RowStreamExcel kBook = (RowStreamExcel)RowStreamManager.GetStream(RowStreamManager.StreamType.Type_RowStreamExcel);
				kBook.Load(Path.Combine(strDataDir, kTable.strTableName + RowConfiguration.strExcelExtension));
				foreach (CollectionSheet.ContentSheet kSheet in kTable.GetContentSheetsToArray())
					kCache.AddRowSheetData(kTable.strTableName, RowDataParser.ParseRowSheetData(kBook.FindDataTable(kSheet.strSheetName), kSheet.strSheetName, kSheet.kAttribute));
			}

			string strImpl = Path.GetFullPath(Path.Combine(strOutDir, "Impl"));
			CodeGenerateProvider kProvider = new CodeGenerateProvider();
			kProvider.Initialize(Path.GetFullPath(Path.Combine(strOutDir, "Nest")), strImpl);
			kProvider.BuildCodeFromCache(kCache);
			return strImpl;
		}
	}
}

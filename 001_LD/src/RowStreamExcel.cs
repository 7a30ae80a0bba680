using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ExcelDataReader;

// A table workbook (.xlsx) read with ExcelDataReader: each sheet becomes a DataTable whose
// columns are named Column0, Column1, … and whose rows are the sheet's rows from the first.
public class RowStreamExcel : RowStream
{
	private Dictionary<string, DataTable> dicDataTables = new Dictionary<string, DataTable>();

	public override bool Load(string strPath)
	{
		if (!File.Exists(strPath))
			return false;

		Close();
		using (FileStream kFileStream = File.Open(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		using (IExcelDataReader kReader = ExcelReaderFactory.CreateReader(kFileStream))
		{
			do
			{
				DataTable kDataTable = new DataTable(kReader.Name);
				while (kReader.Read())
				{
					while (kDataTable.Columns.Count < kReader.FieldCount)
						kDataTable.Columns.Add("Column" + kDataTable.Columns.Count, typeof(string));

					DataRow kRow = kDataTable.NewRow();
					for (int x = 0; x < kReader.FieldCount; x++)
						kRow[x] = kReader.IsDBNull(x) ? string.Empty : Convert.ToString(kReader.GetValue(x), System.Globalization.CultureInfo.InvariantCulture);

					kDataTable.Rows.Add(kRow);
				}

				dicDataTables[kReader.Name] = kDataTable;
			} while (kReader.NextResult());
		}

		return true;
	}

	public virtual DataTable FindDataTable(string strSheetName)
	{
		DataTable kDataTable = null;
		if (!dicDataTables.TryGetValue(strSheetName, out kDataTable))
			return null;

		return kDataTable;
	}

	// The sheets as read, when asked as DataTable[].
	public override T ConvReadStreamTo<T>()
	{
		return (T)(object)new List<DataTable>(dicDataTables.Values).ToArray();
	}

	public override void Close()
	{
		dicDataTables.Clear();
	}
}

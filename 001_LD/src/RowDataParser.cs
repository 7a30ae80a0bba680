/*
 * Turns the text of workbook cells into parse results. ParseSubjectArguments splits a
 * `Name<Arg,…>` subject and is the base that ParseOptionalType, ParseTypeElement and
 * CreateArrangeOptionByKeyword build on. ParseRowSheetData uses ParseTypeElement on each column's
 * header cells to turn one DataTable into a cached sheet. Every method is static and keeps no
 * state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;

// Text rules of the table workbooks: paths, `Name<Arg,…>` subjects, type cells and arrange options.
public class RowDataParser
{
	public static string AppendPath(params string[] arrPaths)
	{
		string strPath = string.Empty;
		foreach (string strPart in arrPaths)
		{
			if (string.IsNullOrEmpty(strPart))
				continue;

			// Null or empty parts are skipped, and each join trims slashes and backslashes at the
			// seam so exactly one '/' separates the parts. For example, ("Data/", "/Table")
			// becomes "Data" + "/" + "Table", which gives "Data/Table".
			strPath = string.IsNullOrEmpty(strPath) ? strPart : strPath.TrimEnd('/', '\\') + "/" + strPart.TrimStart('/', '\\');
		}

		return strPath;
	}

	// "Table_Text<Localize>" gives { "Table_Text", "Localize" }; "Dictionary<eh,hi>" gives
	// { "Dictionary", "eh", "hi" }; a plain name gives { name }.
	public static string[] ParseSubjectArguments(string strSubject)
	{
		List<string> ltArguments = new List<string>();
		// IndexOf finds the first opening tag and LastIndexOf finds the last closing tag, so any
		// inner brackets stay inside the argument text.
		int iIn = strSubject.IndexOf(RowConfiguration.strTag_Subject_In);
		int iOut = strSubject.LastIndexOf(RowConfiguration.strTag_Subject_Out);
		// When there is no opening tag (iIn is -1), or no closing tag after it (iOut is below
		// iIn), the whole trimmed subject is the only element.
		if (iIn < 0 || iOut < iIn)
		{
			ltArguments.Add(strSubject.Trim());
			return ltArguments.ToArray();
		}

		ltArguments.Add(strSubject.Substring(0, iIn).Trim());
		// Empty pieces are dropped, so "List<>" gives only { "List" }.
		foreach (string strArgument in strSubject.Substring(iIn + 1, iOut - iIn - 1).Split(new string[] { RowConfiguration.strTag_Subject_Argumnet }, StringSplitOptions.RemoveEmptyEntries))
			ltArguments.Add(strArgument.Trim());

		return ltArguments.ToArray();
	}

	public static TypeDefinition.OptionalType ParseOptionalType(string strSubject)
	{
		string[] arrArguments = ParseSubjectArguments(strSubject);
		// Index 0 is the subject's own name, so only its arguments are tried. The first argument
		// that matches an OptionalType member once "Type_" is prefixed wins; if none matches, the
		// result is Type_None.
		for (int i = 1; i < arrArguments.Length; i++)
		{
			foreach (TypeDefinition.OptionalType enOptional in Enum.GetValues(typeof(TypeDefinition.OptionalType)))
			{
				if (enOptional.ToString() == "Type_" + arrArguments[i])
					return enOptional;
			}
		}

		return TypeDefinition.OptionalType.Type_None;
	}

	// A type cell: a plain keyword ("hi") or a reserve kind with its keywords ("List<hi>",
	// "Dictionary<eh,hi>", "ColumnList<hi>", "LocalizeString<eh>").
	public static RowDataCache.RowTypeElement ParseTypeElement(string strFieldName, string strTypeCell)
	{
		RowDataCache.RowTypeElement kTypeElement = new RowDataCache.RowTypeElement();
		kTypeElement.strName = strFieldName;

		string[] arrArguments = ParseSubjectArguments(strTypeCell);
		if (arrArguments.Length == 1)
		{
			kTypeElement.ltPlatformTypes.Add(arrArguments[0]);
			return kTypeElement;
		}

		// The name before the bracket must match a ReserveType member once "Type_" is prefixed, or
		// Enum.Parse throws ArgumentException.
		kTypeElement.enReserveType = (TypeDefinition.ReserveType)Enum.Parse(typeof(TypeDefinition.ReserveType), "Type_" + arrArguments[0]);
		for (int i = 1; i < arrArguments.Length; i++)
			kTypeElement.ltPlatformTypes.Add(arrArguments[i]);

		return kTypeElement;
	}

	// Arrange options, split by ';': "Dictionary<FixcByParameter:Parameter>" makes the index
	// dicFixcByParameterRegistry over the column Parameter, with GetFixcByParameter/SetFixcByParameter.
	public static CollectionSheet.ArrangeOption[] CreateArrangeOptionByKeyword(string strArrangeOptions)
	{
		// Null or empty text gives null, not an empty array.
		if (string.IsNullOrEmpty(strArrangeOptions))
			return null;

		List<CollectionSheet.ArrangeOption> ltOptions = new List<CollectionSheet.ArrangeOption>();
		foreach (string strOption in strArrangeOptions.Split(new string[] { RowConfiguration.strTag_ArrangeOption_Delimiter }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] arrArguments = ParseSubjectArguments(strOption);
			// An option with no argument is skipped without notice, and so is one whose first
			// argument lacks the method separator. Any arguments after the first are ignored.
			if (arrArguments.Length < 2)
				continue;

			string[] arrMethod = arrArguments[1].Split(new string[] { RowConfiguration.strTag_Subject_Method }, StringSplitOptions.None);
			if (arrMethod.Length < 2)
				continue;

			RowDataCache.RowTypeElement kTypeElement = new RowDataCache.RowTypeElement();
			kTypeElement.enReserveType = (TypeDefinition.ReserveType)Enum.Parse(typeof(TypeDefinition.ReserveType), "Type_" + arrArguments[0]);
			kTypeElement.strMethod = arrMethod[0].Trim();
			// The text after the separator is both the index's column name and its key type, so
			// "FixcByParameter:Parameter" gives the method "FixcByParameter" and the name
			// "Parameter".
			kTypeElement.strName = arrMethod[1].Trim();
			kTypeElement.ltPlatformTypes.Add(arrMethod[1].Trim());
			ltOptions.Add(new CollectionSheet.ArrangeOption(kTypeElement));
		}

		return ltOptions.ToArray();
	}

	// One sheet of a Table_X workbook into the cache: row 0 names, row 1 types, one consecutive
	// data per value row from iTable_DataValueRow until a row whose first cell is EOF.
	public static RowDataCache.RowSheetData ParseRowSheetData(DataTable kDataTable, string strSheetName, CollectionSheet.ContentSheetAttribute kAttribute)
	{
		RowDataCache.RowSheetData kRowSheetData = new RowDataCache.RowSheetData(strSheetName, kAttribute);

		List<RowDataCache.RowTypeElement> ltTypes = new List<RowDataCache.RowTypeElement>();
		for (int x = 0; x < kDataTable.Columns.Count; x++)
		{
			string strName = kDataTable.Rows[RowConfiguration.iTable_DataNameRow][x].ToString();
			string strType = kDataTable.Rows[RowConfiguration.iTable_DataTypeRow][x].ToString();
			// A column with an empty name or type cell gets a null slot. This keeps the list
			// indices aligned with the sheet's columns, and the value loop skips these slots.
			ltTypes.Add((string.IsNullOrEmpty(strName) || string.IsNullOrEmpty(strType)) ? null : ParseTypeElement(strName, strType));
		}

		for (int y = RowConfiguration.iTable_DataValueRow; y < kDataTable.Rows.Count; y++)
		{
			DataRow kRow = kDataTable.Rows[y];
			// Only the first column is checked for the end tag; without that tag, every remaining
			// row is read.
			if (kRow[0].ToString() == RowConfiguration.strTag_EndofData)
				break;

			RowDataCache.RowConsecutiveData kConsecutiveData = new RowDataCache.RowConsecutiveData();
			for (int x = 0; x < ltTypes.Count; x++)
			{
				if (ltTypes[x] == null)
					continue;

				RowDataCache.RowValueElement kValue = new RowDataCache.RowValueElement();
				// Each cell is stored as its raw string, as the single value of an element paired
				// with that column's type element.
				kValue.ltValues.Add(kRow[x].ToString());
				kConsecutiveData.AddDataElement(new RowDataCache.RowDataElement(ltTypes[x], kValue));
			}

			kRowSheetData.AddConsecutiveData(kConsecutiveData);
		}

		return kRowSheetData;
	}
}

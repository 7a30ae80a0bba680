// Stand-in for the publisher's table pipeline: turns the readable table data that ships with the
// game (001_LD/data/tables) into the files the CDN serves, with the game's own table classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using LitJson;
using RowDataContainer;

namespace Cdn
{
	// Data layout: one Table_X.json per Repository.TableType, an object of sheets, each
	//   { "index": { "SetXByY": "Column", … }, "columns": [ "Column", … ], "rows": [ [ value, … ], … ] }
	// (sheets of the table that the file leaves out are written empty), and beside them version.txt
	// (the data version), tables.json, bpRef.json, groups.json, event.json.
	// Output: Table_X.dsf + Table_X.hash for each table, tables.<ver>.json, bpRef.<ver>.dat,
	// groups.<ver>.json, event.<ver>.json. Returns the data version.
	public static class TableBuilder
	{
		public const string strBpKey = "BP_DATA_AES_KEY_PLACEHOLDER";

		public static int Build(string strDataDir, string strOutDir)
		{
			Directory.CreateDirectory(strOutDir);
			int iVersion = int.Parse(File.ReadAllText(Path.Combine(strDataDir, "version.txt")).Trim());

			foreach (string strTableName in Enum.GetNames(typeof(Repository.TableType)))
			{
				string strSource = Path.Combine(strDataDir, strTableName + ".json");
				TableData kTable = BuildTable(strTableName, File.Exists(strSource) ? JsonMapper.ToObject(File.ReadAllText(strSource)) : null);

				string strDsfPath = Path.Combine(strOutDir, strTableName + RowConfiguration.strDataStorageExtension);
				new RowStreamPB().Save<TableData>(strDsfPath, kTable);
				EncryptionUtility.WriteHashToFile(EncryptionUtility.CreateEncryptionHashByFile(EncryptionUtility.EncryptType.Type_MD5, strDsfPath),
					Path.Combine(strOutDir, strTableName + CodeConfiguration.strGenerateHashExtension));
			}

			File.Copy(Path.Combine(strDataDir, "tables.json"), Path.Combine(strOutDir, "tables." + iVersion + ".json"), true);
			File.Copy(Path.Combine(strDataDir, "groups.json"), Path.Combine(strOutDir, "groups." + iVersion + ".json"), true);
			File.Copy(Path.Combine(strDataDir, "event.json"), Path.Combine(strOutDir, "event." + iVersion + ".json"), true);
			File.WriteAllText(Path.Combine(strOutDir, "bpRef." + iVersion + ".dat"), EncodeBpRef(File.ReadAllText(Path.Combine(strDataDir, "bpRef.json"))));

			return iVersion;
		}

		public static TableData BuildTable(string strTableName, JsonData kSource)
		{
			Type kTableType = TypeDefinition.GetAssemblyType(CodeConfiguration.strContainerNamespace + "." + strTableName);
			TableData kTable = (TableData)Activator.CreateInstance(kTableType);
			kTable.strTableName = strTableName;

			foreach (string strSheetName in Enum.GetNames(kTableType.GetNestedType(CodeConfiguration.strSheetEnumName)))
			{
				Type kSheetType = TypeDefinition.GetAssemblyType(CodeConfiguration.strContainerNamespace + "." + strSheetName);
				SheetData kSheet = (SheetData)Activator.CreateInstance(kSheetType);
				if (kSource != null && ((IDictionary)kSource).Contains(strSheetName))
					FillSheet(kSheet, kSheetType, kSource[strSheetName]);

				kTable.SetSheetData(strSheetName, kSheet);
			}

			return kTable;
		}

		// Rows through the DataSegment's SetFieldValueByName, indexes through the sheet's own
		// Set methods by SetFieldValuesByMethodName.
		static void FillSheet(SheetData kSheet, Type kSheetType, JsonData kSheetSource)
		{
			Type kSegmentType = kSheetType.GetNestedType(CodeConfiguration.strData_SegmentClassName);
			JsonData kColumns = kSheetSource["columns"];
			JsonData kRows = kSheetSource["rows"];
			JsonData kIndex = ((IDictionary)kSheetSource).Contains("index") ? kSheetSource["index"] : null;

			for (int y = 0; y < kRows.Count; y++)
			{
				SheetData.DataUnit kSegment = (SheetData.DataUnit)Activator.CreateInstance(kSegmentType);
				Dictionary<string, string> dicKeys = new Dictionary<string, string>();
				for (int x = 0; x < kColumns.Count; x++)
				{
					string strColumn = (string)kColumns[x];
					FieldInfo kField = kSegmentType.GetField(strColumn);
					if (kField == null)
						throw new InvalidDataException(kSheetType.Name + ": no column " + strColumn);

					object kValue = ConvValue(kRows[y][x], kField.FieldType);
					kSegment.SetFieldValueByName(strColumn, kValue);
					dicKeys[strColumn] = kValue as string;
				}

				kSheet.AddDataUnit(kSegment);
				if (kIndex == null)
					continue;

				foreach (string strMethod in ((IDictionary)kIndex).Keys)
				{
					MethodInfo kMethod = kSheetType.GetMethod(strMethod);
					if (kMethod == null)
						throw new InvalidDataException(kSheetType.Name + ": no method " + strMethod);

					kSheet.SetFieldValuesByMethodName(strMethod, kMethod.GetParameters()[0].ParameterType, dicKeys[(string)kIndex[strMethod]], typeof(int), y.ToString());
				}
			}
		}

		// Plain values go as text (bool as 1/0), as the workbook cells would; arrays and
		// dictionaries are built to the field's own type.
		static object ConvValue(JsonData kValue, Type kFieldType)
		{
			if (kFieldType.IsArray)
			{
				Array arrValues = Array.CreateInstance(kFieldType.GetElementType(), kValue.Count);
				for (int i = 0; i < kValue.Count; i++)
					arrValues.SetValue(Convert.ChangeType(ConvText(kValue[i]), kFieldType.GetElementType(), CultureInfo.InvariantCulture), i);

				return arrValues;
			}

			if (kFieldType.IsGenericType && kFieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				Type[] arrArguments = kFieldType.GetGenericArguments();
				IDictionary dicValues = (IDictionary)Activator.CreateInstance(kFieldType);
				foreach (string strKey in ((IDictionary)kValue).Keys)
					dicValues.Add(Convert.ChangeType(strKey, arrArguments[0], CultureInfo.InvariantCulture), Convert.ChangeType(ConvText(kValue[strKey]), arrArguments[1], CultureInfo.InvariantCulture));

				return dicValues;
			}

			return ConvText(kValue);
		}

		static string ConvText(JsonData kValue)
		{
			if (kValue == null)
				return null;
			if (kValue.IsBoolean)
				return (bool)kValue ? "1" : "0";
			if (kValue.IsDouble)
				return ((double)kValue).ToString(CultureInfo.InvariantCulture);

			return kValue.ToString();
		}

		// bpRef: UTF-8 JSON, GZip, Base64, then AES-128-CBC/PKCS7 with key and IV the first 16
		// bytes of the key text, as Base64: the reverse of TableManager.LoadBpTable.
		public static string EncodeBpRef(string strJson)
		{
			MemoryStream kZipped = new MemoryStream();
			using (GZipOutputStream kGZip = new GZipOutputStream(kZipped))
			{
				byte[] arrPlain = Encoding.UTF8.GetBytes(strJson);
				kGZip.Write(arrPlain, 0, arrPlain.Length);
			}

			byte[] arrKey = new byte[16];
			byte[] arrKeyText = Encoding.UTF8.GetBytes(strBpKey);
			Array.Copy(arrKeyText, arrKey, Math.Min(arrKeyText.Length, arrKey.Length));
			using (RijndaelManaged kAes = new RijndaelManaged())
			{
				kAes.Mode = CipherMode.CBC;
				kAes.Padding = PaddingMode.PKCS7;
				kAes.KeySize = 128;
				kAes.BlockSize = 128;
				kAes.Key = arrKey;
				kAes.IV = arrKey;
				byte[] arrText = Encoding.UTF8.GetBytes(Convert.ToBase64String(kZipped.ToArray()));
				using (ICryptoTransform kEncryptor = kAes.CreateEncryptor())
					return Convert.ToBase64String(kEncryptor.TransformFinalBlock(arrText, 0, arrText.Length));
			}
		}
	}
}

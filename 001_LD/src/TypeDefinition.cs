using System;

// Names of the reserved column kinds and table options that the table tools read from the
// workbooks, and the lookup of a type by its full name in the loaded assemblies.
public class TypeDefinition
{
	// Column kind, from the type row of a sheet: a plain value, a localize key, or a collection
	// written in one cell (List, Array, Dictionary) or over several columns of one name (Column*).
	public enum ReserveType
	{
		Type_None = 0,
		Type_LocalizeString,
		Type_List,
		Type_Array,
		Type_Dictionary,
		Type_ColumnList,
		Type_ColumnArray,
		Type_ColumnDictionary,
	}

	// Table option, from the `<…>` tag of a table name in the Collection sheet.
	public enum OptionalType
	{
		Type_None = 0,
		Type_Localize,
	}

	public static Type GetAssemblyType(string strTypeName)
	{
		if (string.IsNullOrEmpty(strTypeName))
			return null;

		Type kType = Type.GetType(strTypeName);
		if (kType != null)
			return kType;

		foreach (System.Reflection.Assembly kAssembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			kType = kAssembly.GetType(strTypeName);
			if (kType != null)
				return kType;
		}

		return null;
	}
}

/*
 * Runtime support for sheet loading: reflection helpers that set a field or call a method on a
 * target by name, a registry of exception substrings grouped by integer id, and a registry that
 * maps keywords to type names. Both registries live in static dictionaries shared by every caller
 * and keep their contents until their Clear methods run.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using static CollectionSheet;

public class DataConfirmation
{
	//!< 제네릭 타입 또는 라이브러리 내부 리플렉션 타입 사용 의 문제에 대한 대안 마련하기 쉽지 않고.. 응용해서 할 수 있는 방법은 웨이퍼에서 Type을 유지해서 불러오는 것 뿐인데 리플렉션은 C#라이브러리 내부에 브릿지가 없으니 못함.
	public static void CommitFieldValue(Type kClasses, object PropertyTarget, string strName, object kValue)
	{
		// This does the same lookup and conversion as the generated commit method, but the type is
		// passed in and nothing is caught, so conversion errors reach the caller; an unknown field
		// or null value does nothing.
		FieldInfo kFieldInfo = kClasses.GetField(strName);
		if (kFieldInfo != null && kValue != null)
			kFieldInfo.SetValue(PropertyTarget, RowDataContainer.SheetData.ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
	}

	//!< 위와 같은 이유로 Invoke 함수도 사용할 수 없다.
	public static void CommitFieldValuesByMethod(Type kClasses, object PropertyTarget, string strMethodName, Type TypeKey, string strKey, Type TypeValue, string strValue)
	{
		// Exceptions thrown by the invoked method reach the caller wrapped by Invoke, and an
		// unknown method name does nothing.
		MethodInfo kMethodInfo = kClasses.GetMethod(strMethodName);
		if (kMethodInfo != null)
			kMethodInfo.Invoke(PropertyTarget, new object[] { RowDataContainer.SheetData.ConvToSystemTypeObject(TypeKey, strKey), RowDataContainer.SheetData.ConvToSystemTypeObject(TypeValue, strValue) });
	}
}

public class ExceptionSheet : RowDataContainer.SheetData
{
	public static Dictionary<int, ExceptionSet> dicExcetionSets = new Dictionary<int, ExceptionSet>();

	public class ExceptionSet
	{
		public List<string> ltExceptionString = new List<string>();

		public ExceptionSet()
		{
		}

		public void AddString(string strString)
		{
			// Each string is added only once per group.
			if (string.IsNullOrEmpty(ltExceptionString.Find(x => x == strString)))
				ltExceptionString.Add(strString);
		}

		public string[] GetStringsToArray()
		{
			return ltExceptionString.ToArray();
		}

		public bool CheckContain(string strCheckString)
		{
			foreach (string it in ltExceptionString.ToArray())
			{
				// This is a substring test: the check passes if any stored string appears anywhere
				// in the input, so {"tmp"} matches "item_tmp_01".
				if (strCheckString.Contains(it))
					return true;
			}

			return false;
		}
	}

	public static void AddExceptionString(int iExceptGroup, string strExceptString)
	{
		ExceptionSet kExceptSet = null;
		// The group is created on its first string.
		if (!dicExcetionSets.TryGetValue(iExceptGroup, out kExceptSet))
		{
			kExceptSet = new ExceptionSet();
			dicExcetionSets.Add(iExceptGroup, kExceptSet);
		}

		kExceptSet.AddString(strExceptString);
	}

	public static ExceptionSet GetExceptionSet(int iExceptGroup)
	{
		ExceptionSet kExceptSet = null;
		if (!dicExcetionSets.TryGetValue(iExceptGroup, out kExceptSet))
			return null;

		return kExceptSet;
	}

	public static bool ValidateExceptionString(int iExceptGroup, string strCheckString)
	{
		ExceptionSet kExceptSet = GetExceptionSet(iExceptGroup);
		// An unknown group or an empty input gives false.
		if (kExceptSet == null || string.IsNullOrEmpty(strCheckString))
			return false;

		return kExceptSet.CheckContain(strCheckString);
	}

	public static void ClearExceptionSets()
	{
		dicExcetionSets.Clear();
	}
}

public class DeclarationSheet : RowDataContainer.SheetData
{
	public static Dictionary<string, DeclarationSet> dicDeclarationSets = new Dictionary<string, DeclarationSet>();

	public class DeclarationSet
	{
		public string strTypeName;
		public string strTypeKeyword;

		public DeclarationSet(string _strTypeName, string _strTypeKeyword)
		{
			strTypeName = _strTypeName;
			strTypeKeyword = _strTypeKeyword;
		}
	}

	public static bool AddDeclaration(string strTypeName, string strTypeKeyword)
	{
		// Duplicate keywords are rejected and logged before the empty check. Entries are keyed by
		// keyword, so one type name may appear under several keywords.
		if (dicDeclarationSets.ContainsKey(strTypeKeyword)) {
			Debug.LogError(@"DeclarationSheet::SetDeclaration - Conflict Declaration Type.. strTypeName: " + strTypeName + " / strTypeKeyword: " + strTypeKeyword);
			return false;
		}

		if (string.IsNullOrEmpty(strTypeName) || string.IsNullOrEmpty(strTypeKeyword))
			return false;

		dicDeclarationSets.Add(strTypeKeyword, new DeclarationSet(strTypeName, strTypeKeyword));

		return true;
	}

	public static DeclarationSet GetDeclarationByKeyword(string strTypeKeyword)
	{
		DeclarationSet kFindSet = null;
		if (!dicDeclarationSets.TryGetValue(strTypeKeyword, out kFindSet))
			return null;

		return kFindSet;
	}

	public static DeclarationSet GetDeclarationByTypeName(string strTypeName)
	{
		List<DeclarationSet> ltDeclarationSets = new List<DeclarationSet>(GetDeclarationsToArray());
		if (ltDeclarationSets.Count <= 0)
			return null;

		// This is a linear search, and the first match in dictionary enumeration order wins when a
		// type name has several keywords.
		return ltDeclarationSets.Find(x => x.strTypeName == strTypeName);
	}

	public static DeclarationSet[] GetDeclarationsToArray()
	{
		List<DeclarationSet> ltDeclarations = new List<DeclarationSet>();

		// The non-generic enumerator yields boxed values, so each value is cast back to
		// DeclarationSet.
		System.Collections.IDictionaryEnumerator iter = dicDeclarationSets.GetEnumerator();
		while (iter.MoveNext())
		{
			DeclarationSet it = iter.Value as DeclarationSet;
			if (it == null)
				continue;

			ltDeclarations.Add(it);
		}

		return ltDeclarations.ToArray();
	}

	public static void ClearDeclarations()
	{
		dicDeclarationSets.Clear();
	}
}

/*
 * Turns cached spreadsheet data into a CodeDom source graph: for one table, each sheet becomes a
 * public class deriving from RowDataContainer.SheetData, with a nested data-unit class deriving
 * from SheetData.DataUnit. CreateGraphFromCache adds the namespace, looks up the table and hands
 * each sheet to CreateSheetGraph. CreateSheetGraph adds, in order, the arrange-option lookup
 * indexes and their Get/Set methods, one field per column, the reflection-based value commit
 * methods and, for localize tables, a string dictionary with accessors. Every generated method
 * body is built as raw source lines in a MethodContentDeclaration, which is cleared before it is
 * reused for the next method. The GenerateMetaInformation methods are separate: they resolve an
 * already compiled container type by name and emit a static method that registers its ProtoBuf
 * inheritance metadata.
 */
using System;
using System.Reflection;
using System.CodeDom;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// The actual CodeDom nodes are produced by helpers inherited from CodeGenerateUnit, such as
/// GenerateClassDeclaration, GenerateMethodDeclaration, the field generators and
/// GetSystemTypeFromDeclarations; this class chooses what to emit for each sheet.
/// </summary>
public class CodeGenerateUnit_Sheet : CodeGenerateUnit
{
    public CodeGenerateUnit_Sheet()
        : base()
    {
    }

	//!< 엑셀 캐쉬 데이터를 통해서 코드 파일을 작성한다.
	public override bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName)
	{
		// The namespace is attached before the table lookup, so when the table is missing the
		// compile unit still holds an empty namespace even though false is returned.
		kCodeCompileUnit.Namespaces.Add(kCodeNamespace);

		RowDataCache.RowTableData kRowTableData = kRowDataCache.GetRowTableData(strTableName);
		
		if (kRowTableData == null)
			return false;

		RowDataCache.RowSheetData[] kSheetDatas = kRowTableData.GetRowSheetDatasToArray();
		// Each sheet yields its own class; a table with no sheets returns true and leaves the
		// namespace empty.
		foreach (RowDataCache.RowSheetData it in kSheetDatas)
			CreateSheetGraph(kCodeNamespace, kRowTableData, it);

		return true;
	}

	//!< 엑셀 캐쉬 데이터를 통해서 컨테이너 클래스 코드를 작성한다.
	public virtual void CreateSheetGraph(CodeNamespace kCodeNamespace, RowDataCache.RowTableData kRowTableData, RowDataCache.RowSheetData kRowSheetData)
	{
		//!< 클래스 정보
		CodeTypeDeclaration kClassDeclaration = GenerateClassDeclaration(kCodeNamespace, kRowSheetData.strSheetName, TypeAttributes.Public,  typeof(RowDataContainer.SheetData).ToString());
		// A null declaration stops this sheet before anything else is emitted for it.
		if (kClassDeclaration == null)
			return;

		// The unit class takes the sheet class as its parent rather than the namespace, so it is
		// declared as a nested type under the configured segment name.
		CodeTypeDeclaration kSegmentClassDeclaration = GenerateClassDeclaration(kClassDeclaration, CodeConfiguration.strData_SegmentClassName, TypeAttributes.Public, typeof(RowDataContainer.SheetData.DataUnit).ToString());
		// If the nested class cannot be created, the sheet class stays in the namespace with no
		// members.
		if (kSegmentClassDeclaration == null)
			return;

		//!< 정렬 옵션 설정
		GenerateArrangeOption(kClassDeclaration, kRowSheetData);

		//!< 클래스 데이터 필드
		GenerateSegmentDataFields(kSegmentClassDeclaration, kRowSheetData);

		//!< 특수 관리를 위한 디스패치 메서드
		GenerateSegmentValueCommitMethods(kClassDeclaration, kSegmentClassDeclaration, kRowTableData.strTableName);

		//!< 로컬라이즈 키가 필요한 경우 : 미들웨어에서 외부 캐쉬 파일로 로컬라이즈 변환 이후에 글자를 제공하는 특수한 기능
		if (kRowTableData.kAttribute.enOptional == TypeDefinition.OptionalType.Type_Localize)
			GenerateLocalizationFields(kClassDeclaration, kRowSheetData);
	}

	//!< 메타 데이터 생성
	public virtual void GenerateMetaInformation_Sheet(CodeTypeDeclaration kClassDeclaration, string strClassName)
	{
		// The named container type must already be loadable from an assembly, so this runs against
		// compiled container code. The simple names of its base type and of the type itself go
		// into the emitted line.
		Type kType = TypeDefinition.GetAssemblyType(CodeConfiguration.strContainerNamespace + "." + strClassName);

		MethodContentDeclaration kMethodContent = new MethodContentDeclaration();
		// The sheet variant first calls the static initializer of the same name on DataSegment, so
		// the unit type registers before the sheet type does; the DataUnit variant below emits
		// only the registration line.
		kMethodContent.AddContentLine(@"                DataSegment." + CodeConfiguration.strRepositoryMethod_InitializeStructureMetas + "();");
		kMethodContent.AddContentLine(string.Empty);
		kMethodContent.AddContentLine(@"                TableData.SetPBMetaInformations(typeof(" + kType.BaseType.Name + @"), typeof(" + kType.Name + @"), " + CodeConfiguration.iProtoBuf_InheritanceStartTags + ");");

		// The initializer is emitted as a public static parameterless void method, so it can run
		// before any instance exists.
		GenerateMethodDeclaration(kClassDeclaration, CodeConfiguration.strRepositoryMethod_InitializeStructureMetas, typeof(void), 0, MemberAttributes.Public | MemberAttributes.Static, kMethodContent);
	}

	//!< 메타 데이터 생성
	public virtual void GenerateMetaInformation_DataUnit(CodeTypeDeclaration kClassDeclaration, string strClassName)
	{
		Type kType = TypeDefinition.GetAssemblyType(CodeConfiguration.strContainerNamespace + "." + strClassName);

		MethodContentDeclaration kMethodContent = new MethodContentDeclaration();
		// For a unit class, only its own base/derived pair is registered, using the same
		// inheritance start tag constant.
		kMethodContent.AddContentLine(@"                TableData.SetPBMetaInformations(typeof(" + kType.BaseType.Name + @"), typeof(" + kType.Name + @"), " + CodeConfiguration.iProtoBuf_InheritanceStartTags + ");");

		GenerateMethodDeclaration(kClassDeclaration, CodeConfiguration.strRepositoryMethod_InitializeStructureMetas, typeof(void), 0, MemberAttributes.Public | MemberAttributes.Static, kMethodContent);
	}

	/**
	 * 미들웨어에서 외부 캐쉬 파일로 로컬라이즈 변환 이후에 글자를 제공하는 특수한 기능
	 * 특수한 기능 이므로 IsDowncastable 속성을 통해서 다운 캐스팅 여부를 체킹
	**/
	//!< 로컬라이즈 키 필드 생성
	public virtual void GenerateLocalizationFields(CodeTypeDeclaration kClassDeclaration, RowDataCache.RowSheetData kRowSheetData)
	{
		//!< 특수 로컬라이즈를 위한 필드 : 
		//!< *원래는 예외적인 방안은 방어코드를 만들어서 만들지 않으려 했으나.. ProtoBuf가 확장 프로퍼티를 선호함을 보장할 수 없으므로..
		//!< *ProtoBuf가 확장 프로퍼티를 선호하지 않지만 확장 프로퍼티는 XML로 묶였다.
		GenerateDictionaryField<string, string>(kClassDeclaration, CodeConfiguration.strLocalize_ContainerName, MemberAttributes.Public);

		//!< IDataLocalize 인터페이스
		MethodContentDeclaration kMethodContent = new MethodContentDeclaration();
		// The generated getter returns null both when the dictionary was never created and when
		// the key is missing, so a null result does not tell the two cases apart.
		kMethodContent.AddContentLine(@"            if (" + CodeConfiguration.strLocalize_ContainerName + @" == null) return null;");
		kMethodContent.AddContentLine(string.Empty);
		kMethodContent.AddContentLine(@"            string strLocalizeValue = null;");
		kMethodContent.AddContentLine(@"            if (!dicLocalizeReigstry.TryGetValue(strLocalizeKey, out strLocalizeValue))");
		kMethodContent.AddContentLine(@"                return null;");
		kMethodContent.AddContentLine(string.Empty);
		kMethodContent.AddContentLine(@"            return strLocalizeValue;");

		// The getter is emitted as an override, so the SheetData base must provide a matching
		// virtual string method; the setter emitted below is a plain public method.
		GenerateMethodDeclaration(kClassDeclaration, "Get" + CodeConfiguration.strLocalize_AccessMethod, typeof(string), 0, MemberAttributes.Public | MemberAttributes.Override, kMethodContent, new MethodParamDeclaration(typeof(string).ToString(), "strLocalizeKey"));

		kMethodContent.ClearContents();
		// The generated setter creates the dictionary on first use, and the first value stored for
		// a key is kept. For example, Set("a","x") followed by Set("a","y") leaves "x".
		kMethodContent.AddContentLine(@"            if (" + CodeConfiguration.strLocalize_ContainerName + @" == null)");
		kMethodContent.AddContentLine(@"                " + CodeConfiguration.strLocalize_ContainerName + @" = new System.Collections.Generic.Dictionary<System.String, System.String>();");
		kMethodContent.AddContentLine(string.Empty);
		kMethodContent.AddContentLine(@"            if (!" + CodeConfiguration.strLocalize_ContainerName + @".ContainsKey(strLocalizeKey))");
		kMethodContent.AddContentLine(@"                " + CodeConfiguration.strLocalize_ContainerName + @".Add(strLocalizeKey, strLocalizeValue);");

		GenerateMethodDeclaration(kClassDeclaration, "Set" + CodeConfiguration.strLocalize_AccessMethod, typeof(void), 0, MemberAttributes.Public, kMethodContent, new MethodParamDeclaration(typeof(string).ToString(), "strLocalizeKey"), new MethodParamDeclaration(typeof(string).ToString(), "strLocalizeValue"));
	}

	//!< 메서드 디스패치 코드 생성
	//!< 데이터 행 당 특수한 가공이 필요한 경우 아래와 같은 기능을 지원한다.
	public virtual void GenerateSegmentValueCommitMethods(CodeTypeDeclaration kSheetClassDeclaration, CodeTypeDeclaration kSegmentClassDeclaration, string strTableName)
	{
		MethodContentDeclaration kMethodContent = new MethodContentDeclaration();

		//!< 기본 시스템 인스턴스 초기화
		kMethodContent.AddContentLine(@"                try {");
		// Type.GetField(string) finds only public fields, so a name with no matching public field,
		// or a null value, makes the generated method do nothing. Otherwise the value is converted
		// to the field's type by ConvToSystemTypeObject.
		kMethodContent.AddContentLine(@"                    FieldInfo kFieldInfo = this.GetType().GetField(strName);");
		kMethodContent.AddContentLine(@"                    if (kFieldInfo != null && kValue != null)");
		kMethodContent.AddContentLine(@"                        kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));");
		kMethodContent.AddContentLine(@"                }");
		// Errors from conversion or assignment are logged and not rethrown. The table, sheet and
		// segment names are fixed into the message at generation time, while the field name and
		// value are added at run time.
		kMethodContent.AddContentLine(@"                catch (System.Exception ex) {");
		kMethodContent.AddContentLine(@"                    Debug.LogError(" + '"' + @"SetValueException - " + strTableName + "::" + kSheetClassDeclaration.Name + "::" + CodeConfiguration.strData_SegmentClassName + '"' + @" + " + @"""" + @" / FieldName: " + @"""" + @" + strName + " + @"""" + @" / FieldValue: " + @"""" + @" + kValue.ToString() + " + @"""" + @" / ExceptionDesc: " + @"""" + @" + ex.Message);");
		kMethodContent.AddContentLine(@"                }");

		// Emitted on the nested unit class as an override taking (string strName, object kValue).
		GenerateMethodDeclaration(kSegmentClassDeclaration, CodeConfiguration.strSegmentCommitValueMethodName, typeof(void), 0, MemberAttributes.Public | MemberAttributes.Override, kMethodContent, new MethodParamDeclaration(typeof(string).ToString(), "strName"), new MethodParamDeclaration(typeof(object).ToString(), "kValue"));
		// Without clearing, the next method body would also contain these lines.
		kMethodContent.ClearContents();

		//!< 귀찮아서 C#에서 기본 지원하는 Invoke 함수르 쓰지만, 컴파일 속도를 고려한다면 리플렉션을 사용하지 않고 스위번 메서드를 별도로 풀어주는 범용성이 부족한 방식을 선택해야한다.
		kMethodContent.AddContentLine(@"            try {");
		// The generated code looks up a public method on the sheet class by name, converts both
		// strings to the given types and calls it with two arguments. For example, a method "SetX"
		// with key type int, "3" and value type int, "7" becomes SetX(3, 7).
		kMethodContent.AddContentLine(@"                MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);");
		kMethodContent.AddContentLine(@"                if (kMethodInfo != null)");
		kMethodContent.AddContentLine(@"                    kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });");
		kMethodContent.AddContentLine(@"            }");
		kMethodContent.AddContentLine(@"            catch (System.Exception ex) {");
		// Failures are logged with both types and both raw strings and are swallowed, the same as
		// the field commit.
		kMethodContent.AddContentLine(@"                Debug.LogError(" + '"' + @"InvokeException - " + strTableName + "::" + kSheetClassDeclaration.Name + '"' + @" + " + @""" / TypeKey: "" + kTypeKey.ToString() + " + @"""" + @" / Key: " + @"""" + @" + strKey + " + @"""" + @" / TypeValue: " + @"""" + @" + kTypeValue.ToString() + " + @"""" + @" / Value: " + @"""" + @" + strValue + " + @"""" + @" / ExceptionDesc: " + @"""" + @" + ex.Message);");
		kMethodContent.AddContentLine(@"            }");

		// This one is emitted on the sheet class, not on the unit class, as an override with five
		// parameters.
		GenerateMethodDeclaration(kSheetClassDeclaration, CodeConfiguration.strSegmentCommitValuesByMethodName, typeof(void), 0, MemberAttributes.Public | MemberAttributes.Override, kMethodContent, new MethodParamDeclaration(typeof(string).ToString(), "strMethodName"), new MethodParamDeclaration(typeof(Type).ToString(), "kTypeKey"), new MethodParamDeclaration(typeof(string).ToString(), "strKey"), new MethodParamDeclaration(typeof(Type).ToString(), "kTypeValue"), new MethodParamDeclaration(typeof(string).ToString(), "strValue"));
	}

	//!< 시트에서 RowData 컬럼을 돌아다니면서 DataUnit 클래스에 넣을 필드를 생성한다.
	public virtual void GenerateSegmentDataFields(CodeTypeDeclaration kClassDeclaration, RowDataCache.RowSheetData kRowSheetData)
	{
		// A sheet with no row blocks gets a unit class with no fields.
		if (kRowSheetData.GetConsecutiveDataCount() <= 0)
			return;

		List<string> ltFieldNames = new List<string>();

		// Only the elements of the first row block decide the fields, so columns that appear only
		// in later blocks add no fields.
		RowDataCache.RowConsecutiveData kConsecutiveData = kRowSheetData.GetConsecutiveData(0);
		RowDataCache.RowDataElement[] kDataElements = kConsecutiveData.GetDataElementsToArray();
		foreach (RowDataCache.RowDataElement it in kDataElements)
		{
			RowDataCache.RowTypeElement kTypeDeclare = it.kTypeElement;
			// Elements without a type declaration produce no field.
			if (kTypeDeclare == null)
				continue;

			// Plain columns and localize-string columns each get one scalar field, typed from
			// their first platform type, and are not checked for duplicates.
			if (kTypeDeclare.enReserveType == TypeDefinition.ReserveType.Type_None)
			{
				GenerateDataField(kClassDeclaration, kTypeDeclare.strName, GetSystemTypeFromDeclarations(kTypeDeclare.ltPlatformTypes[0]), MemberAttributes.Public);
			} else if (kTypeDeclare.enReserveType == TypeDefinition.ReserveType.Type_LocalizeString)
			{
				GenerateDataField(kClassDeclaration, kTypeDeclare.strName, GetSystemTypeFromDeclarations(kTypeDeclare.ltPlatformTypes[0]), MemberAttributes.Public);
			} else
			{
				//!< 이미 추가된 필드라면 무시한다.
				if (!string.IsNullOrEmpty(ltFieldNames.Find(x => x == kTypeDeclare.strName)))
					continue;

				// A collection can span several columns that share one name, so the name is
				// recorded and only its first column emits a field; for example, three columns
				// named Rewards of list type give one List field. A name whose reserve type
				// matches none of the branches below is still recorded but gets no field.
				ltFieldNames.Add(kTypeDeclare.strName);

				//!< 컬럼 Dictionary<KeyType, List<TargetType>> 지원
				if (kTypeDeclare.enReserveType == TypeDefinition.ReserveType.Type_Dictionary || kTypeDeclare.enReserveType == TypeDefinition.ReserveType.Type_ColumnDictionary)
				{
					// Dictionary columns take the key type from platform type 0 and the value type
					// from platform type 1.
					GenerateDictionaryField(kClassDeclaration, kTypeDeclare.strName, GetSystemTypeFromDeclarations(kTypeDeclare.ltPlatformTypes[0]), GetSystemTypeFromDeclarations(kTypeDeclare.ltPlatformTypes[1]), MemberAttributes.Public);
				}
				//!< No.14 : List<> 필드 타입 지원
				else if (kTypeDeclare.enReserveType == TypeDefinition.ReserveType.Type_List || kTypeDeclare.enReserveType == TypeDefinition.ReserveType.Type_ColumnList)
				{
					// The list element type comes from platform type 0.
					GenerateListField(kClassDeclaration, kTypeDeclare.strName, GetSystemTypeFromDeclarations(kTypeDeclare.ltPlatformTypes[0]), MemberAttributes.Public);
				}
				//!< No.15 : []으로 끝나는 Array 목록 지원
				else if (kTypeDeclare.enReserveType == TypeDefinition.ReserveType.Type_Array || kTypeDeclare.enReserveType == TypeDefinition.ReserveType.Type_ColumnArray)
				{
					// A rank of 1 gives a single-dimension array of platform type 0.
					GenerateArrayField(kClassDeclaration, kTypeDeclare.strName, GetSystemTypeFromDeclarations(kTypeDeclare.ltPlatformTypes[0]), 1, MemberAttributes.Public);
				}
			}
		}
	}

	//!< 정렬 옵션에 대해서 쿼리 함수 및 데이터를 생성한다.
	public virtual void GenerateArrangeOption(CodeTypeDeclaration kClassDeclaration, RowDataCache.RowSheetData kRowSheetData)
	{
		// A sheet without an attribute, without arrange options or without row blocks gets no
		// lookup members.
		CollectionSheet.ContentSheetAttribute kAttribute = kRowSheetData.GetAttribute();
		if (kAttribute == null)
			return;

		CollectionSheet.ArrangeOption[] kArrangeOptions = kAttribute.GetArrangeOptionsToArray();
		if (kArrangeOptions == null || kRowSheetData.GetConsecutiveDataCount() <= 0)
			return;

		//!< 정렬 옵션에 대한 데이터 필드 생성 및 Query 구문 생성
		foreach (CollectionSheet.ArrangeOption it in kArrangeOptions)
		{
			if (it == null || it.kTypeDeclarations == null)
				continue;

			// The option's first platform type names the column to index. That column's own first
			// platform type gives the key type, and a column that cannot be found or typed is
			// skipped.
			RowDataCache.RowTypeElement kFindType = kRowSheetData.FindTypeDeclarationByName(it.kTypeDeclarations.ltPlatformTypes[0]);
			if (kFindType == null)
				continue;

			Type kFindColumnType = GetSystemTypeFromDeclarations(kFindType.ltPlatformTypes[0]);
			if (kFindColumnType == null)
				continue;

			// Only options with the Dictionary reserve type produce members; other arrange options
			// are ignored.
			if (it.kTypeDeclarations.enReserveType == TypeDefinition.ReserveType.Type_Dictionary)
			{
				// A private dictionary maps each column value to a list of row indices, named from
				// the option's method keyword.
				GenerateDictionaryField(kClassDeclaration, MakeDictionaryNameByKeyword(it.kTypeDeclarations.strMethod), kFindColumnType, typeof(List<int>), MemberAttributes.Private);

				//!< 메서드 생성 - 쿼리 함수
				MethodContentDeclaration kMethodContent = new MethodContentDeclaration();
				// The generated Get returns null when the index was never built or the key is
				// absent. Otherwise it resolves each stored row index through GetDataUnit, skips
				// nulls and returns the units in a ResultDataChunk; for example, with {5: [0, 3]},
				// Get(5) returns the units of rows 0 and 3.
				kMethodContent.AddContentLine(@"            if (" + MakeDictionaryNameByKeyword(it.kTypeDeclarations.strMethod) + " == null) return null;");
				kMethodContent.AddContentLine(@"            System.Collections.Generic.List<int> ltFindItems = null;");
				kMethodContent.AddContentLine(@"            if (!" + MakeDictionaryNameByKeyword(it.kTypeDeclarations.strMethod) + @".TryGetValue(" + CodeConfiguration.strGetDictionaryKeyName + @", out ltFindItems))");
				kMethodContent.AddContentLine(@"                return null;");
				kMethodContent.AddContentLine(string.Empty);
				kMethodContent.AddContentLine(@"            " + typeof(RowDataContainer.ResultDataChunk).ToString() + " kResultItems = new " + typeof(RowDataContainer.ResultDataChunk).ToString() + "();");
				kMethodContent.AddContentLine(@"            foreach (int iItemIndex in ltFindItems.ToArray()){");
				// The generated loop variable is typed as the configured container namespace's
				// SheetData.DataUnit.
				kMethodContent.AddContentLine(@"                " + CodeConfiguration.strContainerNamespace + ".SheetData.DataUnit kDataUnit = GetDataUnit(iItemIndex);");
				kMethodContent.AddContentLine(@"                if (kDataUnit != null)");
				kMethodContent.AddContentLine(@"                    kResultItems.AddDataUnit(kDataUnit);");
				kMethodContent.AddContentLine(@"            }");
				kMethodContent.AddContentLine(@"            return kResultItems;");
				GenerateMethodDeclaration(kClassDeclaration, @"Get" + it.kTypeDeclarations.strMethod, typeof(RowDataContainer.ResultDataChunk), 0, MemberAttributes.Public, kMethodContent, new MethodParamDeclaration(kFindColumnType.ToString(), CodeConfiguration.strGetDictionaryKeyName));
				kMethodContent.ClearContents();

				// The generated Set creates the dictionary on first use, typed by the column's
				// type, and appends the row index to the key's list without checking for
				// duplicates; Set(5, 0) then Set(5, 3) gives {5: [0, 3]}.
				kMethodContent.AddContentLine(@"            if (" + MakeDictionaryNameByKeyword(it.kTypeDeclarations.strMethod) + @" == null)");
				kMethodContent.AddContentLine(@"                " + MakeDictionaryNameByKeyword(it.kTypeDeclarations.strMethod) + @" = new System.Collections.Generic.Dictionary<" + kFindColumnType.ToString() + @", System.Collections.Generic.List<System.Int32>>();");
				kMethodContent.AddContentLine(string.Empty);
				kMethodContent.AddContentLine(@"            System.Collections.Generic.List<int> ltFindItems = null;");
				kMethodContent.AddContentLine(@"            if (!" + MakeDictionaryNameByKeyword(it.kTypeDeclarations.strMethod) + @".TryGetValue(" + CodeConfiguration.strGetDictionaryKeyName + @", out ltFindItems)){");
				kMethodContent.AddContentLine(@"                ltFindItems = new System.Collections.Generic.List<System.Int32>();");
				kMethodContent.AddContentLine(@"                " + MakeDictionaryNameByKeyword(it.kTypeDeclarations.strMethod) + @".Add(" + CodeConfiguration.strGetDictionaryKeyName + @", ltFindItems);");
				kMethodContent.AddContentLine(@"            }");
				kMethodContent.AddContentLine(@"            ltFindItems.Add(iDataIndex);");
				// Set takes a key and an int row index, which is the same two-argument shape as
				// the reflective method commit emitted by GenerateSegmentValueCommitMethods.
				GenerateMethodDeclaration(kClassDeclaration, "Set" + it.kTypeDeclarations.strMethod, typeof(void), 0, MemberAttributes.Public, kMethodContent, new MethodParamDeclaration(kFindColumnType.ToString(), CodeConfiguration.strGetDictionaryKeyName), new MethodParamDeclaration(typeof(int).ToString(), "iDataIndex"));
			}
		}
	}
}

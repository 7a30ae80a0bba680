/*
 * Emits the table-level container for one cached table: a public class named after the table and
 * deriving from RowDataContainer.TableData, an enum of its sheet names, and a method that turns an
 * enum value back into that sheet's data by name. GenerateMetaInformation is a separate step that
 * resolves the compiled table class and emits a static initializer. That initializer calls each
 * listed sheet's initializer and then registers the table's ProtoBuf inheritance metadata.
 */
using System;
using System.Reflection;
using System.CodeDom;
using ProtoBuf;
using UnityEngine;

public class CodeGenerateUnit_Table : CodeGenerateUnit
{
    public CodeGenerateUnit_Table()
        : base()
    {
    }

	public override void RegisterNamespaces()
	{
		// UnityEngine is added to the using list before the base class adds its own namespaces.
		ltUsingNamespaces.Add(@"UnityEngine");
		
		base.RegisterNamespaces();
	}

	//!< 엑셀 캐쉬 데이터를 통해서 코드 파일을 작성한다.
	public override bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName)
	{
		//!< 클래스 정보
		CodeTypeDeclaration kClassDeclaration = GenerateClassDeclaration(kCodeNamespace, strTableName, TypeAttributes.Public, typeof(RowDataContainer.TableData).ToString());
		if (kClassDeclaration == null)
			return false;

		//!< 시트 열거형 생성
		GenerateEnumDeclaration(kClassDeclaration, CodeConfiguration.strSheetEnumName, kRowDataCache.GetRowTableData(strTableName).GetRowSheetNamesToArray(), CodeConfiguration.strSheetEnumDeclarePrefix, MemberAttributes.Public);

		//!< 시트 데이터 쿼리 메서드
		MethodContentDeclaration kMethodContent = new MethodContentDeclaration();
		// The prefix branch is chosen at generation time. With a prefix, the generated code
		// removes it from the enum member name before the lookup, so with prefix "P_" the member
		// P_Items looks up "Items"; Replace removes every occurrence, not just the leading one.
		if (!string.IsNullOrEmpty(CodeConfiguration.strSheetEnumDeclarePrefix)) {
			kMethodContent.AddContentLine(@"            string strSheetName = Enum.GetName(typeof(SheetType), enSheetType);");
			kMethodContent.AddContentLine(@"            if (!string.IsNullOrEmpty(" + '"' + CodeConfiguration.strSheetEnumDeclarePrefix + '"' + @"))");
			kMethodContent.AddContentLine(@"                strSheetName = strSheetName.Replace(" + '"' + CodeConfiguration.strSheetEnumDeclarePrefix + '"' + @", " + '"' + '"' + @");");
			kMethodContent.AddContentLine(string.Empty);
			kMethodContent.AddContentLine(@"            return GetSheetData(strSheetName);");
		} else
			kMethodContent.AddContentLine(@"            return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));");

		// The generated method's parameter is typed as the generated enum, so callers choose a
		// sheet by enum member rather than by string.
		GenerateMethodDeclaration(kClassDeclaration, CodeConfiguration.strGetSheetMethodName, typeof(RowDataContainer.SheetData), 0, MemberAttributes.Public, kMethodContent, new MethodParamDeclaration(CodeConfiguration.strSheetEnumName, CodeConfiguration.strGetSheetMethodParameterName));

		return true;
	}

	//!< 메타 데이터 생성
	public virtual void GenerateMetaInformation(CodeTypeDeclaration kClassDeclaration, string strClassName, string[] arrInclusionSheetNames)
	{
		Type kType = TypeDefinition.GetAssemblyType(CodeConfiguration.strContainerNamespace + "." + strClassName);

		MethodContentDeclaration kMethodContent = new MethodContentDeclaration();
		// The body sits inside a preprocessor block, so the method compiles empty unless
		// USE_PROTOBUF is defined and USE_PBCUSTOMSERIALIZER is not.
		kMethodContent.AddContentLine(@"#if (USE_PROTOBUF && !USE_PBCUSTOMSERIALIZER)");

		// Sheet initializers run first, in array order, and then the table registers its own
		// metadata.
		foreach (string it in arrInclusionSheetNames)
			kMethodContent.AddContentLine(@"                " + it + "." + CodeConfiguration.strRepositoryMethod_InitializeStructureMetas + "();");
		
		kMethodContent.AddContentLine(string.Empty);
		kMethodContent.AddContentLine(@"                TableData.SetPBMetaInformations(typeof(" + kType.BaseType.Name + @"), typeof(" + kType.Name + @"), " + CodeConfiguration.iProtoBuf_InheritanceStartTags + ");");
		kMethodContent.AddContentLine(@"#endif");

		GenerateMethodDeclaration(kClassDeclaration, CodeConfiguration.strRepositoryMethod_InitializeStructureMetas, typeof(void), 0, MemberAttributes.Public | MemberAttributes.Static, kMethodContent);
	}
}

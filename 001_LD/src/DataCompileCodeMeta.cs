/*
 * Turns the sheet data held in a RowDataCache into C# source files through CodeDom.
 * CodeGenerateProvider groups generator units into declarations, keyed by output kind, and creates
 * each declaration the first time its kind is registered. BuildCodeFromCache walks those
 * declarations. A dependent declaration writes one file per table in the cache. A non-dependent
 * one writes a single file, named after its first unit's type. Within a declaration every unit
 * adds to the same namespace and compile unit, which is then printed to disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.CodeDom;
using System.CodeDom.Compiler;

/// <summary>
/// Mutable static names for generated identifiers, namespaces, prefixes and file extensions.
/// Changing a field affects every generation that runs afterwards. In this file only
/// strContainerNamespace, strGenerateCodeNamePrefix and strGenerateCodeExtension are read.
/// </summary>
public class CodeConfiguration
{
    public CodeConfiguration() { }

    public static string strData_SegmentClassName = "DataSegment";

    public static string strSheetEnumName = "SheetType";
    public static string strGetSheetMethodName = "GetSheetDataByType";
    public static string strGetSheetMethodParameterName = "enSheetType";

    public static string strGetDictionaryKeyName = "FindKey";
    public static string strGetDictionaryValueName = "iDataIndex";

    public static string strSegmentCommitValueMethodName = "SetFieldValueByName";
    public static string strSegmentCommitValuesByMethodName = "SetFieldValuesByMethodName";

    #region << Generate Path >>

    /// <summary>
    /// With the default empty prefixes, output names equal the table name as given. For example,
    /// strGenerateCodeNamePrefix "Gen" with table "Item" gives the file "GenItem.cs".
    /// </summary>
    public static string strTableClassNamePrefix = string.Empty;
    public static string strSheetClassNamePrefix = string.Empty;
    public static string strSheetEnumDeclarePrefix = string.Empty;
    public static string strGenerateCodeNamePrefix = string.Empty;

    public static string strContainerNamespace = "RowDataContainer";

    public static string strGenerateCodeExtension = ".cs";
    public static string strGenerateHashExtension = ".hash";

    #endregion

    #region << Localize Path >>

    public static string strLocalize_ContainerName = "dicLocalizeReigstry";
    public static string strLocalize_AccessMethod = "LocalizeString";
    
    #endregion

    #region << Generate Repository >>

    public static string strRepository_ClassName = "Repository";
    public static string strRepository_TableCachePath = "Application.persistentDataPath";
    public static string strRepository_TableCacheDirectory = "Tables";

    public static string strRepository_TableEnumName = "TableType";
    public static string strRepository_TableEnumName_Prefix = string.Empty;

    public static string strRepositoryVariable_LatestLoadedPath = "strLoadedDataPath";
    public static string strRepositoryVariable_DownloadRetryCount = "iRetryCount";
    public static string strRepositoryVariable_DownloadRetryInterval = "fRetryInterval";

    public static string strRepositoryVariable_TableDictionary = "dicTableRegistry";
    public static string strRepositoryVariable_TableHashDictionary = "dicTableHashRegistry";
    public static string strRepositoryVariable_TableValidCheckList = "ltValidCheckTableRegistry";

    public static string strRepositoryMethod_LoadAllTablesFromPath = "LoadAllTablesFromPath";
    public static string strRepositoryMethod_LoadTableFromPath = "LoadTableFromPath";
    public static string strRepositoryMethod_MemoryMemory = "LoadTableFromMemory";
    public static string strRepositoryMethod_GetTable = "GetTableData";
    public static string strRepositoryMethod_GetTableByType = "GetTableDataByType";
    public static string strRepositoryMethod_GetSheet = "GetSheetData";
    public static string strRepositoryMethod_GetDataUnit = "GetDataUnit";
    public static string strRepositoryMethod_SetTable = "SetTableData";
    public static string strRepositoryMethod_GetTableCount = "GetTableDataCount";
    public static string strRepositoryMethod_Initialize = "Initialize";

    public static string strRepositoryMethod_GetDataPath = "GetDataPath";
    public static string strRepositoryMethod_LoadTableFromURL = "LoadTableFromURL";
    public static string strRepositoryMethod_GetContentCachePath = "GetContentCachePath";
    public static string strRepositoryMethod_RemoveContentsFromCache = "RemoveContentsFromCache";
    public static string strRepositoryMethod_CompareHash = "CheckValidateHash";
    public static string strRepositoryMethod_GetTableNames = "GetTableNamesToArray";
    public static string strRepositoryMethod_CoroutineVerification = "Coroutine_ContentVerification";
    public static string strRepositoryMethod_LoadDataFromContentCache = "LoadDataFromContentCache";

    public static string strRepositoryMethod_AddTableHashKey = "AddTableHashKey";
    public static string strRepositoryMethod_InitializeStructureMetas = "InitializeStructureMetas";

    #endregion

    #region << ProtoBuf Generation >>

    public static int iProtoBuf_InheritanceStartTags = 100;

    #endregion
}

[Serializable]
public class CodeCompileDeclaration
{
    /// <summary>
    /// True means one output file per table name. False means one file for the whole cache, named
    /// from the type of the first unit.
    /// </summary>
    public bool bDependency = true;
    /// <summary>
    /// Output directory; it is joined with the computed file name through RowDataParser.AppendPath.
    /// </summary>
    public string strGeneratePath = string.Empty;
    /// <summary>
    /// Units run in insertion order. When bDependency is false, index 0 must exist, or the name
    /// lookup in GenerateGraphFromCache throws. RegisterCompileUnit always adds a unit right after
    /// creating a declaration.
    /// </summary>
    public List<CodeGenerateUnit> ltCodeGenerateUnits = new List<CodeGenerateUnit>();


    /// <summary>
    /// Sets only the two fields; units already added are kept.
    /// </summary>
    public void Initialize(bool _bDependency, string _strGeneratePath)
    {
        this.bDependency = _bDependency; this.strGeneratePath = _strGeneratePath;
    }

    public void AddCodeGenerateUnit(CodeGenerateUnit kCodeGenerateUnit)
    {
        ltCodeGenerateUnits.Add(kCodeGenerateUnit);
    }
    /// <summary>
    /// ToArray returns a new array, so changing it does not alter the list.
    /// </summary>
    public CodeGenerateUnit[] GetCodeGenerateUnitsToArray()
    {
        return ltCodeGenerateUnits.ToArray();
    }
    public int GetCodeGenerateUnitCount()
    {
        return ltCodeGenerateUnits.Count;
    }

    /// <summary>
    /// Every unit shares one namespace and one compile unit, so their types land in the same file.
    /// A unit whose Initialize returns false is skipped without failing the call. The method
    /// returns false only when the computed file name is empty.
    /// </summary>
    public virtual bool GenerateGraphFromCache(CodeCompileUnit kCodeCompileUnit, RowDataCache kRowDataCache, string strTableName)
    {
        CodeNamespace kCodeNamespace = new CodeNamespace(CodeConfiguration.strContainerNamespace);
        if (kCodeNamespace == null)
            return false;

        // Iterates a snapshot, so a unit that adds units during generation does not disturb this
        // loop.
        CodeGenerateUnit[] kCodeGenerates = ltCodeGenerateUnits.ToArray();
        foreach(CodeGenerateUnit kGenerate in kCodeGenerates)
        {
            if (kGenerate.Initialize(kCodeNamespace) == false)
                continue;

            kGenerate.CreateGraphFromCache(kCodeCompileUnit, kCodeNamespace, kRowDataCache, strTableName);
        }

        // Dependent case: prefix plus table name. With an empty prefix, table "Item" becomes
        // "Item.cs" under strGeneratePath.
        string strGenerateName = CodeConfiguration.strGenerateCodeNamePrefix + strTableName;

        if(bDependency == false)
        {
            // Type.ToString gives the full type name, and only the text after the last underscore
            // is kept. CodeGenerateUnit_Repository yields "Repository"; a name with no underscore
            // is used whole.
            strGenerateName = ltCodeGenerateUnits[0].GetType().ToString();
            if (strGenerateName.Contains("_"))
            {
                string[] values = strGenerateName.Split('_');
                strGenerateName = values[values.Length - 1];
            }
        }

        // With an empty prefix, an empty table name in the dependent case stops here and nothing
        // is written.
        if (string.IsNullOrEmpty(strGenerateName))
            return false;

        GenerateCodeFromGraph(kCodeCompileUnit, RowDataParser.AppendPath(strGeneratePath, strGenerateName) + CodeConfiguration.strGenerateCodeExtension);

        return true;
    }

    /// <summary>
    /// Code를 생성합니다.
    /// </summary>
    /// <param name="kCodeCompileUnit">코드 생성에 사용할 Root Unit</param>
    public virtual void GenerateCodeFromGraph(CodeCompileUnit kCodeCompileUnit, string strCreateFileName)
    {
        // C# CodeDom 생성
        CodeDomProvider kProvider = CodeDomProvider.CreateProvider("CSharp");
        // "C" bracing puts braces on their own lines; members are written without blank lines
        // between them.
        CodeGeneratorOptions kGenerateOption = new CodeGeneratorOptions();
        kGenerateOption.BracingStyle = "C";
        kGenerateOption.BlankLinesBetweenMembers = false;

        // StreamWriter creates the file or overwrites an existing one. Its directory must already
        // exist, which CodeGenerateProvider.Initialize ensures for its two paths. Disposing
        // flushes the output.
        using (System.IO.StreamWriter kSW = new System.IO.StreamWriter(strCreateFileName))
        {
            kProvider.GenerateCodeFromCompileUnit(kCodeCompileUnit, kSW, kGenerateOption);
        }
    }
}



[Serializable]
public class CodeGenerateProvider
{
    public enum CompileDeclarationType { Type_Structure, Type_TableData, Type_Repository, Type_PBSerializer }
    /// <summary>
    /// Each kind maps to one declaration, which may gather several units that write into the same
    /// file.
    /// </summary>
    public Dictionary<CompileDeclarationType, CodeCompileDeclaration> dicCompileDeclarations = new Dictionary<CompileDeclarationType, CodeCompileDeclaration>();

    /// <summary>
    /// Creates both output directories if they are missing, then registers the units and returns
    /// true. Calling it twice appends duplicate units to the existing declarations, so their code
    /// would be generated twice.
    /// </summary>
    public bool Initialize(string strCodeGeneratePath_Nest, string strCodeGeneratePath_Impl)
    {
        if (System.IO.Directory.Exists(strCodeGeneratePath_Nest) == false)
            System.IO.Directory.CreateDirectory(strCodeGeneratePath_Nest);

        if (System.IO.Directory.Exists(strCodeGeneratePath_Impl) == false)
            System.IO.Directory.CreateDirectory(strCodeGeneratePath_Impl);

        // Generate : DataUnits
        RegisterCompileUnit(CompileDeclarationType.Type_Structure, new CodeGenerateUnit_BaseStructures(), strCodeGeneratePath_Nest, false);

        // Generate : Table
        RegisterCompileUnit(CompileDeclarationType.Type_TableData, new CodeGenerateUnit_Sheet(), strCodeGeneratePath_Impl);
        // Reuses the Type_TableData declaration made by the line above. Sheet output therefore
        // comes before Table output in each per-table file, and the path and flag given here are
        // not applied.
        RegisterCompileUnit(CompileDeclarationType.Type_TableData, new CodeGenerateUnit_Table(), strCodeGeneratePath_Impl);

        // Generate : Repository
        RegisterCompileUnit(CompileDeclarationType.Type_Repository, new CodeGenerateUnit_Repository(), strCodeGeneratePath_Impl, false);

        return true;
    }

    /// <summary>
    /// Path and dependency flag are applied only when the kind is first seen. Later registrations
    /// for that kind only append their unit.
    /// </summary>
    public void RegisterCompileUnit(CompileDeclarationType enDeclarationType, CodeGenerateUnit kCodeGenerateUnit, string strGenereatePath, bool bDependency = true)
    {
        CodeCompileDeclaration kDeclaration = null;
        if(!dicCompileDeclarations.TryGetValue(enDeclarationType, out kDeclaration))
        {
            kDeclaration = new CodeCompileDeclaration();
            kDeclaration.Initialize(bDependency, strGenereatePath);
            dicCompileDeclarations.Add(enDeclarationType, kDeclaration);
        }

        kDeclaration.AddCodeGenerateUnit(kCodeGenerateUnit);
    }

    /// <summary>
    /// The result of GenerateGraphFromCache is ignored, so a declaration that writes nothing does
    /// not stop the others.
    /// </summary>
    public void BuildCodeFromCache(RowDataCache kRowDataCache)
    {
        // The non-generic enumerator yields Value as object, hence the cast with a null check.
        System.Collections.IDictionaryEnumerator kCompiler = dicCompileDeclarations.GetEnumerator();
        while(kCompiler.MoveNext())
        {
            CodeCompileDeclaration kDeclaration = kCompiler.Value as CodeCompileDeclaration; if (kDeclaration == null) continue;

            if(kDeclaration.bDependency)
            {
                string[] strRowTableName = kRowDataCache.GetRowTableNamesToArray();
                foreach (string strTableName in strRowTableName)
                {
                    // A fresh compile unit per table keeps one table's types out of another
                    // table's file.
                    CodeCompileUnit kCodeCompileUnit = new CodeCompileUnit();

                    // Tables that GetRowTableData returns null for are skipped.
                    RowDataCache.RowTableData kRowTableData = kRowDataCache.GetRowTableData(strTableName); if (kRowTableData == null) continue;
                    kDeclaration.GenerateGraphFromCache(kCodeCompileUnit, kRowDataCache, strTableName);
                }
            }
            else
            {
                // An empty table name is passed; the file name comes from the first unit's type
                // instead.
                kDeclaration.GenerateGraphFromCache(new CodeCompileUnit(), kRowDataCache, string.Empty);
            }
        }
    }
}

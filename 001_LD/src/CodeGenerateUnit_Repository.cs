/*
 * Builds a CodeDom graph for a repository class that, once emitted, downloads or reads serialized
 * table files, keeps them in a name-keyed registry and serves tables, sheets and data units to
 * callers. CreateGraphFromCache drives it: it derives a table enum from the row cache, declares
 * the shared fields and delegates, then calls the method helpers in turn, each of which fills a
 * MethodContentDeclaration with raw source lines and hands it to the base class's
 * GenerateMethodDeclaration. The emitted bodies call one another and the fields by literal names
 * such as LoadTableFromPath, GetContentCachePath, GetTableNamesToArray, AddTableHashKey and
 * dicTableRegistry, so renaming one side without the other breaks the emitted source. At runtime
 * the download coroutine, the cache-path helpers and the loaders share the table registry, the
 * hash registry and one cache directory.
 */
using System;
using System.IO;
using System.Media;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;

using ICSharpCode.SharpZipLib.Zip;
using System.CodeDom;
using System.CodeDom.Compiler;

/// <summary>
/// Code generation unit whose output is one repository class; the Generate* helpers it calls come
/// from the CodeGenerateUnit base, and the overrides here add the repository's namespaces and
/// graph.
/// </summary>
public class CodeGenerateUnit_Repository : CodeGenerateUnit
{
    public CodeGenerateUnit_Repository()
        : base()
    {
    }

    // RegisterNamespace
    public override void RegisterNamespaces()
    {
        // The emitted bodies use Mathf, Debug, Caching and WWW from UnityEngine and File, Path and
        // Directory from System.IO, so both namespaces are added to the emitted using list here.
        this.ltUsingNamespaces.Add("UnityEngine");
        this.ltUsingNamespaces.Add("System.IO");

        base.RegisterNamespaces();
    }

    #region [Functions - Generate CodeDom Graph]

    /// <summary>
    /// Returns false only when the class declaration cannot be created; after that every step runs
    /// without a check and the result is true. The namespace is attached to the compile unit before
    /// that check, so it stays in the unit even on the false return.
    /// </summary>
    public override bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName)
    {
        // CodeNamespaceCollection keeps the reference, so members added to kCodeNamespace after
        // this line still appear in the compile unit.
        kCodeCompileUnit.Namespaces.Add(kCodeNamespace);

        CodeTypeDeclaration kRepositoryClassDeclaration = GenerateClassDeclaration(kCodeNamespace, CodeConfiguration.strRepository_ClassName, TypeAttributes.Public, string.Empty, false);
        if (kRepositoryClassDeclaration == null)
            return false;

        List<string> ltTableEnumNames = new List<string>();

        RowDataCache.RowTableData[] arrRowTableDatas = kRowDataCache.GetRowTableDatasToArray();
        foreach (RowDataCache.RowTableData kRowTableData in arrRowTableDatas)
        {
            // Rows that are null or carry any optional type other than Type_None are left out;
            // every other table name becomes one enum member, in the order GetRowTableDatasToArray
            // returns them, and that order is the order the emitted loops load tables in.
            if (kRowTableData == null || kRowTableData.kAttribute.enOptional != TypeDefinition.OptionalType.Type_None)
                continue;

            ltTableEnumNames.Add(kRowTableData.strTableName);
        }

        // The enum feeds every emitted loop that counts TableType members and casts 0 to count-1
        // back to TableType. The emitted code strips
        // CodeConfiguration.strRepository_TableEnumName_Prefix from member names to turn them into
        // file names, class names and hash keys.
        GenerateEnumDeclaration(kRepositoryClassDeclaration, CodeConfiguration.strRepository_TableEnumName, ltTableEnumNames.ToArray(), CodeConfiguration.strRepository_TableEnumName_Prefix, MemberAttributes.Public);

        // The two dictionaries and the list are declared under configured names, while the emitted
        // bodies use dicTableRegistry, dicTableHashRegistry and ltValidCheckTableRegistry; the
        // configured names have to equal those for the output to build.
        GenerateDictionaryField<string, RowDataContainer.TableData>(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryVariable_TableDictionary, MemberAttributes.Private);
        GenerateDictionaryField<string, string>(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryVariable_TableHashDictionary, MemberAttributes.Private);

        GenerateListField<string>(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryVariable_TableValidCheckList, MemberAttributes.Private);

        // Public string starting empty; the emitted URL loader overwrites it with each path it is
        // asked to load, and the emitted getter returns it.
        GenerateDataField(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryVariable_LatestLoadedPath, typeof(string), MemberAttributes.Public, string.Empty);

        // These four literal names reappear as parameter type names in the coroutine and the URL
        // loader below, so changing one here means changing those strings too.
        GenerateLoadingMethod(kRepositoryClassDeclaration, "OnFinish_Verification", "OnLoading_Progress", "OnProgressStatus", "OnNotification_Error");

        // Both loader generators are virtual, so a subclass can replace the loading bodies while
        // keeping the method names the other emitted methods call.
        GenerateMethod_LoadAllTablesFromPath(kRepositoryClassDeclaration);
        GenerateMethod_LoadTableFromPath(kRepositoryClassDeclaration);

        // Emitted bodies refer to GetTableData, GetTableDataByType, GetSheetData and SetTableData
        // by those literal names, so the configured names passed here are expected to produce
        // them.
        GenerateMethod_TableAccessMothod(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_GetTable, CodeConfiguration.strRepositoryMethod_SetTable, CodeConfiguration.strRepositoryMethod_GetTableCount, CodeConfiguration.strRepositoryMethod_GetTableByType, CodeConfiguration.strRepositoryMethod_GetSheet, CodeConfiguration.strRepositoryMethod_GetDataUnit);

        GenerateMethod_LoadFromURLMethod(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_GetDataPath, CodeConfiguration.strRepositoryMethod_LoadTableFromURL);

        // The emitted CheckRegisteredValidTables calls CheckValidateHash by literal name, which is
        // the method emitted under the configured compare-hash name.
        GenerateMethod_ValidateHash(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_CompareHash);
        GenerateMethod_ReserveValidateCheckMethod(kRepositoryClassDeclaration);

        GenerateMethod_AddTablehashkeyMethod(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_AddTableHashKey);
        GenerateMethod_GetTableNames(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_GetTableNames);
        GenerateMethod_GetContentCachePath(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_GetContentCachePath);
        GenerateMethod_RemoveContentsFromCache(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_RemoveContentsFromCache);

        // The coroutine is the only emitted caller of AddTableHashKey; the URL loader emitted
        // earlier is what starts it.
        GenerateMethod_Coroutine_SyncVerification(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_CoroutineVerification);

        GenerateMethod_LoadDataFromCache(kRepositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_LoadDataFromContentCache);

        return true;
    }

    /// <summary>
    /// Emits a public constructor on the class passed in. The #if and #endif strings go through as
    /// plain content lines, so the call to the static Repository initializer exists only in builds
    /// defining USE_PROTOBUF without USE_PBCUSTOMSERIALIZER.
    /// </summary>
    public void GenerateSheetConstructor(CodeTypeDeclaration kClassDeclaration)
    {
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        kMethodContentDeclaration.AddContentLine("#if (USE_PROTOBUF && !USE_PBCUSTOMSERIALIZER)");
        kMethodContentDeclaration.AddContentLine("            Repository." + CodeConfiguration.strRepositoryMethod_InitializeStructureMetas + "();");
        kMethodContentDeclaration.AddContentLine("#endif");

        GenerateConstructorMethodDeclaration(kClassDeclaration, MemberAttributes.Public, kMethodContentDeclaration);
    }

    /// <summary>
    /// Declares three public delegate types and one helper that folds a single table's progress
    /// into overall progress before calling the progress delegate. The coroutine and URL loader
    /// write the delegate names as fixed strings, so callers must pass those same names here.
    /// </summary>
    public void GenerateLoadingMethod(CodeTypeDeclaration kClassDeclaration, string strVerificationField, string strProgressField, string strProgressMethod, string strErrorNotifyField)
    {
        //Delegate Verification   -   Callback (when Verification Complete)
        GenerateDelegateDeclaration(kClassDeclaration, strVerificationField, typeof(void), MemberAttributes.Public);

        //Delegate Progress   -   Callback (when Loading Progressing)
        GenerateDelegateDeclaration(kClassDeclaration, strProgressField, typeof(void), MemberAttributes.Public,
            new MethodParamDeclaration(typeof(string).ToString(), "strLoadingTableName"), // Current File Name
            new MethodParamDeclaration(typeof(float).ToString(), "fLoadingProgress"), // Current File Progress
            new MethodParamDeclaration(typeof(float).ToString(), "fTotalLoadingProgress")); // Total File Progress

        //Delegate Progress   -   Callback (when Loading Error Nofitication)
        GenerateDelegateDeclaration(kClassDeclaration, strErrorNotifyField, typeof(void), MemberAttributes.Public,
            new MethodParamDeclaration(typeof(string).ToString(), "strErrorMessage")); // Current Error Message

        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        // With N TableType members each table owns 1/N of the bar; the total is the loaded count
        // of slices plus the current table's fraction of one slice, clamped to 0..1. For N=4,
        // iLoadedCount=2, fLoadingProgress=0.5: 0.25*2 + 0.25*0.5 = 0.625. With one member the
        // per-table value passes through unchanged; with zero the float division gives infinity,
        // but the count test fails and the factor is never used.
        kMethodContentDeclaration.AddContentLine("            float fPartialFactor = 1.0f / (float)EnumUtility.GetEnumCount<TableType>();");
        // A null progress delegate makes the helper do nothing, so callers may pass none.
        kMethodContentDeclaration.AddContentLine("            if(kCallback_Progress != null)");
        kMethodContentDeclaration.AddContentLine("                kCallback_Progress(strLoadingTableName, fLoadingProgress, (EnumUtility.GetEnumCount<TableType>() > 1) ? Mathf.Clamp01((fPartialFactor * iLoadedCount) + (fPartialFactor * fLoadingProgress)) : fLoadingProgress);");

        //Method / Delegate Combined Method
        GenerateMethodDeclaration(kClassDeclaration, strProgressMethod, typeof(void), 0, MemberAttributes.Public, kMethodContentDeclaration,
            new MethodParamDeclaration(typeof(string).ToString(), "strLoadingTableName"),
            new MethodParamDeclaration(typeof(float).ToString(), "fLoadingProgress"), // Current File Progress
            new MethodParamDeclaration(typeof(int).ToString(), "iLoadedCount"), // Loaded File Count
            new MethodParamDeclaration(strProgressField, "kCallback_Progress"));
    }

    /// <summary>
    /// Emits a bool method that loads every table from the local cache directory through
    /// LoadAllTablesFromPath; the result is false at the first table that fails, with earlier
    /// tables already registered.
    /// </summary>
    public void GenerateMethod_LoadDataFromCache(CodeTypeDeclaration kClassDeclaration, string strMethodName)
    {
        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        kMethodContentDeclaration.AddContentLine("           return " + CodeConfiguration.strRepositoryMethod_LoadAllTablesFromPath + "(" + CodeConfiguration.strRepositoryMethod_GetContentCachePath + "());");

        GenerateMethodDeclaration(kClassDeclaration, strMethodName, typeof(bool), 0, MemberAttributes.Public, kMethodContentDeclaration);
    }

    /// <summary>
    /// Emits a public static method that calls the structure-meta initializer on each name in
    /// arrEnumValues, one line per name in array order; an empty array gives an empty body. Each
    /// entry is written as source text, so it must name a type that has that static method.
    /// </summary>
    public void GenerateMethod_InitStructureMetas(CodeTypeDeclaration kClassDeclaration, string strMethodName, string[] arrEnumValues)
    {
        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        foreach (string strEnum in arrEnumValues)
        {
            kMethodContentDeclaration.AddContentLine("           " + strEnum + "." + CodeConfiguration.strRepositoryMethod_InitializeStructureMetas + "();");
        }

        GenerateMethodDeclaration(kClassDeclaration, strMethodName, typeof(void), 0, MemberAttributes.Public | MemberAttributes.Static, kMethodContentDeclaration);
    }

    /// <summary>
    /// The emitted method overwrites: an existing key is removed first because Dictionary.Add
    /// throws on a duplicate key. Keys are table file names without extension, the same form
    /// CheckValidateHash builds by stripping the enum prefix.
    /// </summary>
    public void GenerateMethod_AddTablehashkeyMethod(CodeTypeDeclaration kClassDeclaration, string strMethodName)
    {
        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        kMethodContentDeclaration.AddContentLine("            if (dicTableHashRegistry.ContainsKey(strTableName))");
        kMethodContentDeclaration.AddContentLine("                dicTableHashRegistry.Remove(strTableName);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            dicTableHashRegistry.Add(strTableName, strHashKey);");

        MethodParamDeclaration kMethodParamDeclarationTableName = new MethodParamDeclaration(typeof(string).ToString(), "strTableName");
        MethodParamDeclaration kMethodParamDeclarationHashKey = new MethodParamDeclaration(typeof(string).ToString(), "strHashKey");

        GenerateMethodDeclaration(kClassDeclaration, strMethodName, typeof(void), 0, MemberAttributes.Private, kMethodContentDeclaration, kMethodParamDeclarationTableName, kMethodParamDeclarationHashKey);
    }

    /// <summary>
    /// Emits an IEnumerator coroutine that walks every table file name and, per table, loads the
    /// cached copy or downloads the table and its hash from kContentURI into the cache before
    /// loading it. Any download or load failure calls the error delegate, sets bCatchedException
    /// and breaks out of the whole table loop, so later tables are not processed.
    /// </summary>
    public void GenerateMethod_Coroutine_SyncVerification(CodeTypeDeclaration kClassDeclaration, string strMethodName)
    {
        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();

        // Caching.ready is polled once per frame; no file access starts before Unity's cache
        // reports ready.
        kMethodContentDeclaration.AddContentLine("            while (!Caching.ready)");
        kMethodContentDeclaration.AddContentLine("                yield return null;");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // Count of finished tables; OnProgressStatus uses it to offset the current table's
        // fraction by the slices of earlier tables.
        kMethodContentDeclaration.AddContentLine("            int iLoadedTableCount = 0;");

        kMethodContentDeclaration.AddContentLine("            bool bCatchedException = false;");
        // Wrapping the cache path in a Uri and reading LocalPath gives a file system path; new Uri
        // throws on a relative path string, so the cache path must be absolute.
        kMethodContentDeclaration.AddContentLine("            Uri kCachedPath = new Uri(GetContentCachePath());");

        // Names come from GetTableNamesToArray, so each is an enum name without the prefix plus
        // the storage extension, and the loop follows TableType order.
        kMethodContentDeclaration.AddContentLine("            string[] arrTableNames = GetTableNamesToArray();");
        kMethodContentDeclaration.AddContentLine("            foreach (string strTableName in arrTableNames){");

        // Reports 0 for the current table before any work so the listener learns which table is in
        // progress.
        kMethodContentDeclaration.AddContentLine("                OnProgressStatus(strTableName, 0.0f, iLoadedTableCount, kCallback_Progress);");

        kMethodContentDeclaration.AddContentLine("                string strFilePath = Path.Combine(kCachedPath.LocalPath, strTableName);");
        // The hash file sits beside the table file: same base name, with
        // CodeConfiguration.strGenerateHashExtension in place of the storage extension.
        kMethodContentDeclaration.AddContentLine("                string strFileHashPath = Path.Combine(kCachedPath.LocalPath, Path.GetFileNameWithoutExtension(strTableName) + CodeConfiguration.strGenerateHashExtension);");
        // An existing cached file takes the verification or direct-load branch; a missing one goes
        // straight to the download further down.
        kMethodContentDeclaration.AddContentLine("                if (File.Exists(strFilePath)){");

        // With verification on, the cached file is used only if its local hash equals the remote
        // one.
        kMethodContentDeclaration.AddContentLine("                    if (bVerification){");
        kMethodContentDeclaration.AddContentLine("                        if (!File.Exists(strFileHashPath))");
        // A missing local hash file is first written from the cached table's MD5, so a local value
        // exists for the comparison.
        kMethodContentDeclaration.AddContentLine("                            EncryptionUtility.WriteHashToFile(EncryptionUtility.CreateEncryptionHashByFile(EncryptionUtility.EncryptType.Type_MD5, strFilePath), strFileHashPath);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                        string strFileHash = EncryptionUtility.LoadHashKeyFromHashFile(strFileHashPath);");
        kMethodContentDeclaration.AddContentLine("                        if (!string.IsNullOrEmpty(strFileHash))");
        // The last two characters are cut from the stored hash, and the remote text gets the same
        // two-character cut below, so both sides are compared in the same form; a 34-character
        // text becomes 32.
        kMethodContentDeclaration.AddContentLine("                            strFileHash = strFileHash.Substring(0, strFileHash.Length - 2);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // The remote hash URL is kContentURI's string form, a slash, then the table's base name
        // and hash extension.
        kMethodContentDeclaration.AddContentLine("                        using (WWW www = new WWW(kContentURI.ToString() + " + '"' + "/" + '"' + " + Path.GetFileNameWithoutExtension(strTableName) + CodeConfiguration.strGenerateHashExtension)){");
        kMethodContentDeclaration.AddContentLine("                            while (!www.isDone) yield return www;");
        // A failed hash request breaks the enclosing foreach, so the whole coroutine loop stops,
        // not just this table.
        kMethodContentDeclaration.AddContentLine("                            if (www == null || (www != null && www.error != null)){");
        kMethodContentDeclaration.AddContentLine("                                if (kCallback_Error != null)");
        kMethodContentDeclaration.AddContentLine("                                    kCallback_Error(" + '"' + "file:///" + '"' + " + strFilePath + " + '"' + " error : + " + '"' + " + ((www != null) ? www.error : " + '"' + "www is null" + '"' + "));");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                                bCatchedException = true;");
        kMethodContentDeclaration.AddContentLine("                                break;");
        kMethodContentDeclaration.AddContentLine("                            }");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // An empty remote hash body skips the comparison and falls through to downloading the
        // table again.
        kMethodContentDeclaration.AddContentLine("                            if (www != null && www.bytes.Length > 0){");
        // The remote hash is recorded before the comparison, so CheckValidateHash can later check
        // the in-memory table against it whichever way the comparison goes.
        kMethodContentDeclaration.AddContentLine("                                AddTableHashKey(Path.GetFileNameWithoutExtension(strTableName), www.text.Substring(0, www.text.Length - 2));");
        // Matching hashes load from cache, report 1.0 and continue to the next table, skipping the
        // download and hash fetch below. A mismatch falls through to those steps, which overwrite
        // the cached table and its hash file.
        kMethodContentDeclaration.AddContentLine("                                if (EncryptionUtility.CheckCompareHash(strFileHash, www.text.Substring(0, www.text.Length - 2))){");
        kMethodContentDeclaration.AddContentLine("                                    if (!LoadTableFromPath(GetContentCachePath(), strTableName)){");
        kMethodContentDeclaration.AddContentLine("                                        bCatchedException = true;");
        kMethodContentDeclaration.AddContentLine("                                        if(kCallback_Error != null)");
        kMethodContentDeclaration.AddContentLine("                                            kCallback_Error(" + '"' + "LoadTableFromPath Failed, FileName: " + '"' + " + strTableName);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                                        www.Dispose();");
        kMethodContentDeclaration.AddContentLine("                                        break;");
        kMethodContentDeclaration.AddContentLine("                                    }");

        // Post-increment passes the count before this table, so the overall figure lands at the
        // end of this table's slice: with 4 tables and 1 already done, 0.25*1 + 0.25*1.0 = 0.5.
        kMethodContentDeclaration.AddContentLine("                                    OnProgressStatus(strTableName, 1.0f, iLoadedTableCount++, kCallback_Progress);");
        kMethodContentDeclaration.AddContentLine("                                    www.Dispose();");
        kMethodContentDeclaration.AddContentLine("                                    continue;");
        kMethodContentDeclaration.AddContentLine("                                }");
        kMethodContentDeclaration.AddContentLine("                            } www.Dispose();");
        kMethodContentDeclaration.AddContentLine("                        }");
        kMethodContentDeclaration.AddContentLine("                    }");
        kMethodContentDeclaration.AddContentLine("                    else{");
        // Without verification any existing cached file is loaded as is, with no hash download, so
        // AddTableHashKey is not called for that table.
        kMethodContentDeclaration.AddContentLine("                        if (!LoadTableFromPath(GetContentCachePath(), strTableName)){");
        kMethodContentDeclaration.AddContentLine("                            bCatchedException = true;");
        kMethodContentDeclaration.AddContentLine("                            if (kCallback_Error != null)");
        kMethodContentDeclaration.AddContentLine("                                kCallback_Error(" + '"' + "LoadTableFromPath Failed, FileName: " + '"' + " + strTableName);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                            break;");
        kMethodContentDeclaration.AddContentLine("                        }");

        kMethodContentDeclaration.AddContentLine("                        OnProgressStatus(strTableName, 1.0f, iLoadedTableCount++, kCallback_Progress);");
        kMethodContentDeclaration.AddContentLine("                        continue;");
        kMethodContentDeclaration.AddContentLine("                    }");
        kMethodContentDeclaration.AddContentLine("                }");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // Table download, reached when no cached file exists, or when verification found an empty
        // remote hash or a mismatch.
        kMethodContentDeclaration.AddContentLine("                using (WWW www = new WWW(kContentURI.ToString() + " + '"' + "/" + '"' + " + strTableName)){");
        // Starting below zero makes the first poll, even at progress 0, get reported; after that
        // only increases are reported, at most once per frame.
        kMethodContentDeclaration.AddContentLine("                    float fPrevProgress = -1.0f;");
        kMethodContentDeclaration.AddContentLine("                    while (!www.isDone){");
        kMethodContentDeclaration.AddContentLine("                        if (fPrevProgress < www.progress){");
        kMethodContentDeclaration.AddContentLine("                            fPrevProgress = www.progress;");
        kMethodContentDeclaration.AddContentLine("                            OnProgressStatus(strTableName, fPrevProgress, iLoadedTableCount, kCallback_Progress);");
        kMethodContentDeclaration.AddContentLine("                        }");
        kMethodContentDeclaration.AddContentLine("                        yield return null;");
        kMethodContentDeclaration.AddContentLine("                    }");

        kMethodContentDeclaration.AddContentLine(string.Empty);
        // A failed table download reports kContentURI with the request error and stops the loop.
        kMethodContentDeclaration.AddContentLine("                    if (www == null || (www != null && www.error != null)){");
        kMethodContentDeclaration.AddContentLine("                        if (kCallback_Error != null)");
        kMethodContentDeclaration.AddContentLine("                            kCallback_Error(kContentURI.ToString() + " + '"' + " error : + " + '"' + " + ((www != null) ? www.error : " + '"' + "www is null" + '"' + "));");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                        bCatchedException = true;");
        kMethodContentDeclaration.AddContentLine("                        break;");
        kMethodContentDeclaration.AddContentLine("                    }");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // Only a non-empty response is written and loaded; an empty body writes nothing and goes
        // on to the hash fetch.
        kMethodContentDeclaration.AddContentLine("                    if (www != null && www.bytes.Length > 0){");
        // Sends the final 1.0 report unless polling already reported 1.0.
        kMethodContentDeclaration.AddContentLine("                        if (fPrevProgress < 1.0f)");
        kMethodContentDeclaration.AddContentLine("                            OnProgressStatus(strTableName, 1.0f, iLoadedTableCount++, kCallback_Progress);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // The cache directory is created on first write so WriteBytesToFile has a target.
        kMethodContentDeclaration.AddContentLine("                        if (!Directory.Exists(kCachedPath.LocalPath))");
        kMethodContentDeclaration.AddContentLine("                            Directory.CreateDirectory(kCachedPath.LocalPath);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // The downloaded bytes overwrite the cached file and are then read back through
        // LoadTableFromPath, so downloaded and cached tables go through the same parsing.
        kMethodContentDeclaration.AddContentLine("                        EncryptionUtility.WriteBytesToFile(www.bytes, strFilePath);");
        kMethodContentDeclaration.AddContentLine("                        if (!LoadTableFromPath(GetContentCachePath(), strTableName)){");
        kMethodContentDeclaration.AddContentLine("                            bCatchedException = true;");
        kMethodContentDeclaration.AddContentLine("                            if (kCallback_Error != null)");
        kMethodContentDeclaration.AddContentLine("                                kCallback_Error(" + '"' + "LoadTableFromPath Failed, FileName: " + '"' + " + strTableName);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                            www.Dispose();");
        kMethodContentDeclaration.AddContentLine("                            break;");
        kMethodContentDeclaration.AddContentLine("                        }");
        kMethodContentDeclaration.AddContentLine("                    } www.Dispose();");
        kMethodContentDeclaration.AddContentLine("                }");

        kMethodContentDeclaration.AddContentLine(string.Empty);
        // After the table download the matching hash file is fetched from the same base URI, using
        // the name part of the local hash path so remote and local hash names agree.
        kMethodContentDeclaration.AddContentLine("                using (WWW www = new WWW(kContentURI.ToString() + " + '"' + "/" + '"' + " + Path.GetFileName(strFileHashPath))){");
        kMethodContentDeclaration.AddContentLine("                    while (!www.isDone) yield return www;");
        // A failed hash fetch also stops the loop, even though the table itself has already
        // loaded.
        kMethodContentDeclaration.AddContentLine("                    if (www == null || (www != null && www.error != null)){");
        kMethodContentDeclaration.AddContentLine("                        if (kCallback_Error != null)");
        kMethodContentDeclaration.AddContentLine("                            kCallback_Error(kContentURI.ToString() + " + '"' + " error : + " + '"' + " + ((www != null) ? www.error : " + '"' + "www is null" + '"' + "));");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                        bCatchedException = true;");
        kMethodContentDeclaration.AddContentLine("                        break;");
        kMethodContentDeclaration.AddContentLine("                    }");

        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                    if (www != null && www.bytes.Length > 0){");
        // Recording the hash gives each downloaded table an entry for CheckValidateHash; the bytes
        // are then saved so the next verified run reads them as the local hash.
        kMethodContentDeclaration.AddContentLine("                        AddTableHashKey(Path.GetFileNameWithoutExtension(strTableName), www.text.Substring(0, www.text.Length - 2));");
        kMethodContentDeclaration.AddContentLine("                        if (!Directory.Exists(kCachedPath.LocalPath))");
        kMethodContentDeclaration.AddContentLine("                            Directory.CreateDirectory(kCachedPath.LocalPath);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                        EncryptionUtility.WriteBytesToFile(www.bytes, strFileHashPath);");
        kMethodContentDeclaration.AddContentLine("                    } www.Dispose();");
        kMethodContentDeclaration.AddContentLine("                }");

        kMethodContentDeclaration.AddContentLine("            }");

        kMethodContentDeclaration.AddContentLine(string.Empty);
        // Completion fires only after a loop with no failure; on failure the error delegate has
        // already been called and completion is not.
        kMethodContentDeclaration.AddContentLine("            if (!bCatchedException && kCallback_Verification != null)");
        kMethodContentDeclaration.AddContentLine("                kCallback_Verification();");

        // Parameter types are given as type-name strings; the three delegate names must equal
        // those declared by GenerateLoadingMethod.
        MethodParamDeclaration kMethodParamDeclarationURI = new MethodParamDeclaration(typeof(Uri).ToString(), "kContentURI");
        MethodParamDeclaration kMethodParamDeclarationVerification = new MethodParamDeclaration(typeof(bool).ToString(), "bVerification");
        MethodParamDeclaration kMethodParamDeclarationOnFinishVerification = new MethodParamDeclaration("OnFinish_Verification", "kCallback_Verification");
        MethodParamDeclaration kMethodParamDeclarationOnLoadingProgress = new MethodParamDeclaration("OnLoading_Progress", "kCallback_Progress");
        MethodParamDeclaration kMethodParamDeclarationOnNotificationError = new MethodParamDeclaration("OnNotification_Error", "kCallback_Error");

        // The IEnumerator return type lets the yield statements compile as an iterator, which the
        // URL loader hands to SequentialCoroutine.DoCoroutine.
        GenerateMethodDeclaration(kClassDeclaration, strMethodName, typeof(System.Collections.IEnumerator), 0, MemberAttributes.Public, kMethodContentDeclaration,
            kMethodParamDeclarationURI, kMethodParamDeclarationVerification, kMethodParamDeclarationOnFinishVerification, kMethodParamDeclarationOnLoadingProgress, kMethodParamDeclarationOnNotificationError);
    }

    public void GenerateMethod_GetContentCachePath(CodeTypeDeclaration kClassDeclaration, string strGetMethodName)
    {
        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        // strRepository_TableCachePath is inserted verbatim as a source expression, followed by a
        // string literal holding a slash and the cache directory name, so the directory setting
        // ends up inside quotes and must not contain a quote character.
        kMethodContentDeclaration.AddContentLine("            return " + CodeConfiguration.strRepository_TableCachePath + " + " + '"' + "/" + CodeConfiguration.strRepository_TableCacheDirectory + '"' + ";");

        GenerateMethodDeclaration(kClassDeclaration, strGetMethodName, typeof(string), 0, MemberAttributes.Public, kMethodContentDeclaration);
    }

    /// <summary>
    /// Emits a method that empties each loaded table's sheet dictionary, clears the registry, sets
    /// it to null, then deletes each cached table file. Afterwards GetTableData returns null,
    /// GetTableCount returns 0 and the next SetTableData call creates a new registry.
    /// </summary>
    public void GenerateMethod_RemoveContentsFromCache(CodeTypeDeclaration kClassDeclaration, string strGetMethodName)
    {
        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        kMethodContentDeclaration.AddContentLine("            IDictionaryEnumerator dicEnumerator = dicTableRegistry.GetEnumerator();");
        kMethodContentDeclaration.AddContentLine("            while (dicEnumerator.MoveNext()){");
        // The as cast yields null for non-TableData values, and those entries are skipped.
        kMethodContentDeclaration.AddContentLine("                RowDataContainer.TableData kTableData = dicEnumerator.Value as RowDataContainer.TableData;");
        kMethodContentDeclaration.AddContentLine("                if (kTableData == null) continue;");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                kTableData.dicSheetDatas.Clear();");
        kMethodContentDeclaration.AddContentLine("            }");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            dicTableRegistry.Clear();");
        kMethodContentDeclaration.AddContentLine("            dicTableRegistry = null;");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // The files to delete come from the enum through GetTableNamesToArray, not from the
        // registry just cleared, so every table the build knows about is targeted whether or not
        // it was loaded.
        kMethodContentDeclaration.AddContentLine("            Uri kCachedPath = new Uri(GetContentCachePath());");
        kMethodContentDeclaration.AddContentLine("            string[] arrTableNames = GetTableNamesToArray();");
        kMethodContentDeclaration.AddContentLine("            foreach (string strTableName in arrTableNames){");
        kMethodContentDeclaration.AddContentLine("                string strFilePath = Path.Combine(kCachedPath.LocalPath, strTableName);");
        kMethodContentDeclaration.AddContentLine("                if (File.Exists(strFilePath))");
        kMethodContentDeclaration.AddContentLine("                    File.Delete(strFilePath);");
        kMethodContentDeclaration.AddContentLine("            }");

        GenerateMethodDeclaration(kClassDeclaration, strGetMethodName, typeof(void), 0, MemberAttributes.Public, kMethodContentDeclaration);
    }

    /// <summary>
    /// Emits the file name list used by the coroutine and the cache cleaner: one entry per
    /// TableType member, enum name plus storage extension, with the prefix removed.
    /// </summary>
    public void GenerateMethod_GetTableNames(CodeTypeDeclaration kClassDeclaration, string strMethodName)
    {
        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        kMethodContentDeclaration.AddContentLine("            List<string> ltFileList = new List<string>();");
        // Each index is cast to TableType, which takes members to be numbered 0 to count-1.
        kMethodContentDeclaration.AddContentLine("            for (int iIndex = 0; iIndex < EnumUtility.GetEnumCount<TableType>(); iIndex++){");
        kMethodContentDeclaration.AddContentLine("                string strFileName = EnumUtility.GetEnumNameByType<TableType>((TableType)iIndex) + RowConfiguration.strDataStorageExtension;");
        kMethodContentDeclaration.AddContentLine("                if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))");
        // Replace removes every occurrence of the prefix, not only a leading one, and runs after
        // the extension is appended. With prefix P_ and extension .x, P_Shop becomes Shop.x.
        kMethodContentDeclaration.AddContentLine("                    strFileName = strFileName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, " + '"' + '"' + ");");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("                ltFileList.Add(strFileName);");
        kMethodContentDeclaration.AddContentLine("            }");
        kMethodContentDeclaration.AddContentLine("            return ltFileList.ToArray();");

        // Passing 1 where the scalar-returning methods pass 0 matches the string array the body
        // returns.
        GenerateMethodDeclaration(kClassDeclaration, strMethodName, typeof(string), 1, MemberAttributes.Public, kMethodContentDeclaration);
    }

    /// <summary>
    /// Emits a check that returns false if the table is not loaded or no hash was recorded for it,
    /// and otherwise compares the stored hash with an MD5 that EncryptionUtility computes from the
    /// in-memory TableData object.
    /// </summary>
    public void GenerateMethod_ValidateHash(CodeTypeDeclaration kClassDeclaration, string strMethodName)
    {
        MethodParamDeclaration kMethodParamDeclarationTableType_TableType = new MethodParamDeclaration(CodeConfiguration.strRepository_TableEnumName, "enTableType");

        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        // The prefix is stripped so the key matches the one AddTableHashKey stored, which comes
        // from the file name without extension.
        kMethodContentDeclaration.AddContentLine("            string strTypeString = EnumUtility.GetEnumNameByType<TableType>(enTableType);");
        kMethodContentDeclaration.AddContentLine("            if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))");
        kMethodContentDeclaration.AddContentLine("                strTypeString = strTypeString.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, " + '"' + '"' + ");");
        kMethodContentDeclaration.AddContentLine("            TableData kTableData = GetTableDataByType(enTableType);");
        kMethodContentDeclaration.AddContentLine("            if (kTableData == null || !dicTableHashRegistry.ContainsKey(strTypeString))");
        kMethodContentDeclaration.AddContentLine("                return false;");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            return EncryptionUtility.CheckCompareHash(dicTableHashRegistry[strTypeString], EncryptionUtility.CreateEncryptionHashByObject(EncryptionUtility.EncryptType.Type_MD5, kTableData));");

        GenerateMethodDeclaration(kClassDeclaration, strMethodName, typeof(bool), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationTableType_TableType);
    }

    /// <summary>
    /// Emits four members over ltValidCheckTableRegistry: add, remove, clear, and a check that runs
    /// CheckValidateHash on each registered table. One content object is reused and cleared between
    /// bodies.
    /// </summary>
    public void GenerateMethod_ReserveValidateCheckMethod(CodeTypeDeclaration kClassDeclaration)
    {
        MethodParamDeclaration kMethodParamDeclarationTableType_TableType = new MethodParamDeclaration(CodeConfiguration.strRepository_TableEnumName, "enTableType");

        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        // Unlike the hash key, the stored name keeps the enum prefix, so GetEnumTypeByName in the
        // check can turn it back into a TableType. The Contains test keeps entries unique.
        kMethodContentDeclaration.AddContentLine("            string strTypeString = EnumUtility.GetEnumNameByType<TableType>(enTableType);");
        kMethodContentDeclaration.AddContentLine("            if (!ltValidCheckTableRegistry.Contains(strTypeString))");
        kMethodContentDeclaration.AddContentLine("                ltValidCheckTableRegistry.Add(strTypeString);");

        GenerateMethodDeclaration(kClassDeclaration, "AddValidCheckTable", typeof(void), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationTableType_TableType);

        //CODEDOM Like-method Declaration
        kMethodContentDeclaration.ClearContents();
        kMethodContentDeclaration.AddContentLine("            string strTypeString = EnumUtility.GetEnumNameByType<TableType>(enTableType);");
        kMethodContentDeclaration.AddContentLine("            if (ltValidCheckTableRegistry.Contains(strTypeString))");
        kMethodContentDeclaration.AddContentLine("                ltValidCheckTableRegistry.Remove(strTypeString);");

        GenerateMethodDeclaration(kClassDeclaration, "RemoveValidCheckTable", typeof(void), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationTableType_TableType);

        //CODEDOM Like-method Declaration
        kMethodContentDeclaration.ClearContents();
        kMethodContentDeclaration.AddContentLine("            ltValidCheckTableRegistry.Clear();");

        GenerateMethodDeclaration(kClassDeclaration, "ClearValidCheckTables", typeof(void), 0, MemberAttributes.Public, kMethodContentDeclaration);

        //CODEDOM Like-method Declaration
        kMethodContentDeclaration.ClearContents();
        // Iterates a copy of the list; returns false at the first table whose hash check fails,
        // and true when the list is empty or every check passes.
        kMethodContentDeclaration.AddContentLine("            foreach (string strTableName in ltValidCheckTableRegistry.ToArray()){");
        kMethodContentDeclaration.AddContentLine("                if (!CheckValidateHash(EnumUtility.GetEnumTypeByName<TableType>(strTableName)))");
        kMethodContentDeclaration.AddContentLine("                    return false;");
        kMethodContentDeclaration.AddContentLine("            } return true;");

        GenerateMethodDeclaration(kClassDeclaration, "CheckRegisteredValidTables", typeof(bool), 0, MemberAttributes.Public, kMethodContentDeclaration);
    }

    /// <summary>
    /// Emits a getter for the last requested data path and the URL loader that starts the download
    /// coroutine. The loader returns as soon as the coroutine is handed off; outcomes arrive only
    /// through the three delegates.
    /// </summary>
    public void GenerateMethod_LoadFromURLMethod(CodeTypeDeclaration kClassDeclaration, string strGetMethodName, string strSetMethodName)
    {
        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        kMethodContentDeclaration.AddContentLine("            return " + CodeConfiguration.strRepositoryVariable_LatestLoadedPath + ";");

        GenerateMethodDeclaration(kClassDeclaration, strGetMethodName, typeof(string), 0, MemberAttributes.Public, kMethodContentDeclaration);

        //CODEDOM Like-method Declaration
        kMethodContentDeclaration.ClearContents();
        // Serializer options are set up before the coroutine starts, so loads made inside it run
        // after this call.
        kMethodContentDeclaration.AddContentLine("            RowStreamManager.InitializeSerializeOption();");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // The path is stored before the coroutine runs, so the getter returns it while a load is
        // still in progress or after one failed.
        kMethodContentDeclaration.AddContentLine("            " + CodeConfiguration.strRepositoryVariable_LatestLoadedPath + " = strDataPath;");
        // The coroutine is called by the literal name Coroutine_ContentVerification, so the
        // configured coroutine name must produce it. new Uri throws on a relative path string,
        // before anything is handed off.
        kMethodContentDeclaration.AddContentLine("            SequentialCoroutine.DoCoroutine(Coroutine_ContentVerification(new Uri(strDataPath), bVerification, kCallback_Verification, kCallback_Progress, kCallback_Error));");

        MethodParamDeclaration kMethodParamDeclarationDataPath = new MethodParamDeclaration(typeof(string).ToString(), "strDataPath");
        MethodParamDeclaration kMethodParamDeclarationVerification = new MethodParamDeclaration(typeof(bool).ToString(), "bVerification");
        MethodParamDeclaration kMethodParamDeclarationOnFinishVerification = new MethodParamDeclaration("OnFinish_Verification", "kCallback_Verification");
        MethodParamDeclaration kMethodParamDeclarationOnLoadingProgress = new MethodParamDeclaration("OnLoading_Progress", "kCallback_Progress");
        MethodParamDeclaration kMethodParamDeclarationOnNotificationError = new MethodParamDeclaration("OnNotification_Error", "kCallback_Error");

        GenerateMethodDeclaration(kClassDeclaration, strSetMethodName, typeof(void), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationDataPath,
            kMethodParamDeclarationVerification, kMethodParamDeclarationOnFinishVerification, kMethodParamDeclarationOnLoadingProgress, kMethodParamDeclarationOnNotificationError);
    }

    /// <summary>
    /// Emits the registry accessors. Lookups by name or type return null rather than throwing when
    /// the registry is null or the key is missing, and each deeper accessor stops at the first
    /// null.
    /// </summary>
    public void GenerateMethod_TableAccessMothod(CodeTypeDeclaration kClassDeclaration, string strGetMethodName, string strSetMethodName, string strGetCountMethodName, string strGetMethodName_ByType, string strGetSheetMethodName, string strGetDataUnitMethodName)
    {
        MethodParamDeclaration kMethodParamDeclarationTableName = new MethodParamDeclaration(typeof(string).ToString(), "strTableName");
        MethodParamDeclaration kMethodParamDeclarationSheetName = new MethodParamDeclaration(typeof(string).ToString(), "strSheetName");
        MethodParamDeclaration kMethodParamDeclarationDataIndex = new MethodParamDeclaration(typeof(int).ToString(), "iDataIndex");
        MethodParamDeclaration kMethodParamDeclarationTableType_TableType = new MethodParamDeclaration(CodeConfiguration.strRepository_TableEnumName, "enTableType");
        MethodParamDeclaration kMethodParamDeclarationTableData_TableData = new MethodParamDeclaration(typeof(RowDataContainer.TableData).ToString(), "kTableData");

        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        // A null registry, as the cache cleaner leaves it, reads as empty.
        kMethodContentDeclaration.AddContentLine("            if (dicTableRegistry == null) return null;");
        kMethodContentDeclaration.AddContentLine("            TableData kTableData = null;");
        kMethodContentDeclaration.AddContentLine("            if (!dicTableRegistry.TryGetValue(strTableName, out kTableData))");
        kMethodContentDeclaration.AddContentLine("                return null;");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            return kTableData;");

        GenerateMethodDeclaration(kClassDeclaration, strGetMethodName, typeof(RowDataContainer.TableData), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationTableName);

        //CODEDOM Like-method Declaration
        kMethodContentDeclaration.ClearContents();
        // The enum name loses its prefix before the lookup by name.
        kMethodContentDeclaration.AddContentLine("            string strTableName = EnumUtility.GetEnumNameByType<TableType>(enTableType);");
        kMethodContentDeclaration.AddContentLine("            if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))");
        kMethodContentDeclaration.AddContentLine("                strTableName = strTableName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix," + '"' + '"' + ");");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            return GetTableData(strTableName);");

        GenerateMethodDeclaration(kClassDeclaration, strGetMethodName_ByType, typeof(RowDataContainer.TableData), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationTableType_TableType);

        //CODEDOM Like-method Declaration
        kMethodContentDeclaration.ClearContents();
        kMethodContentDeclaration.AddContentLine("            TableData kTableData = GetTableDataByType(enTableType);");
        kMethodContentDeclaration.AddContentLine("            if (kTableData == null)");
        kMethodContentDeclaration.AddContentLine("                return null;");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            return kTableData.GetSheetData(strSheetName);");

        GenerateMethodDeclaration(kClassDeclaration, strGetSheetMethodName, typeof(RowDataContainer.SheetData), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationTableType_TableType, kMethodParamDeclarationSheetName);


        //CODEDOM Like-method Declaration
        kMethodContentDeclaration.ClearContents();
        kMethodContentDeclaration.AddContentLine("            SheetData kSheetData = GetSheetData(enTableType, strSheetName);");
        kMethodContentDeclaration.AddContentLine("            if (kSheetData == null)");
        kMethodContentDeclaration.AddContentLine("                return null;");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // A missing table or sheet both yield null; the index goes to GetDataUnit as given.
        kMethodContentDeclaration.AddContentLine("            return kSheetData.GetDataUnit(iDataIndex);");

        GenerateMethodDeclaration(kClassDeclaration, strGetDataUnitMethodName, typeof(RowDataContainer.SheetData.DataUnit), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationTableType_TableType, kMethodParamDeclarationSheetName, kMethodParamDeclarationDataIndex);

        //CODEDOM Like-method Declaration
        kMethodContentDeclaration.ClearContents();
        // The registry is created on demand, so tables can be registered again after the cache
        // cleaner set it to null.
        kMethodContentDeclaration.AddContentLine("            if (dicTableRegistry == null)");
        kMethodContentDeclaration.AddContentLine("                dicTableRegistry = new System.Collections.Generic.Dictionary<string, TableData>();");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            if (dicTableRegistry.ContainsKey(strTableName))");
        kMethodContentDeclaration.AddContentLine("                strTableName = strTableName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix," + '"' + '"' + ");");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // Indexer assignment adds a new entry or replaces an existing one, so reloading a table
        // overwrites it; the method returns true in every case.
        kMethodContentDeclaration.AddContentLine("            dicTableRegistry[strTableName] = kTableData;");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            return true;");

        GenerateMethodDeclaration(kClassDeclaration, strSetMethodName, typeof(bool), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationTableName, kMethodParamDeclarationTableData_TableData);

        //CODEDOM Like-method Declaration
        kMethodContentDeclaration.ClearContents();
        // Returns the number of registered tables, or 0 when the registry is null.
        kMethodContentDeclaration.AddContentLine("            if (dicTableRegistry == null) return 0;");
        kMethodContentDeclaration.AddContentLine("            List<string> ltTableNames = new List<string>();");
        kMethodContentDeclaration.AddContentLine("            foreach (KeyValuePair<string, TableData> kPair in dicTableRegistry)");
        kMethodContentDeclaration.AddContentLine("                ltTableNames.Add(kPair.Key);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            return ltTableNames.Count;");

        GenerateMethodDeclaration(kClassDeclaration, strGetCountMethodName, typeof(int), 0, MemberAttributes.Public, kMethodContentDeclaration);
    }

    /// <summary>
    /// Emits a loader that walks TableType in order, passing enum names that still carry the prefix
    /// and have no extension; LoadTableFromPath strips the prefix and any extension. It returns
    /// false at the first failure, leaving tables registered before it.
    /// </summary>
    public virtual void GenerateMethod_LoadAllTablesFromPath(CodeTypeDeclaration kClassDeclaration)
    {
        MethodParamDeclaration kMethodParamDeclarationPath_LoadPath = new MethodParamDeclaration(typeof(string).ToString(), "strLoadPath");

        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        kMethodContentDeclaration.AddContentLine("            for (int iTableIndex = 0; iTableIndex < EnumUtility.GetEnumCount<TableType>(); iTableIndex++){");
        kMethodContentDeclaration.AddContentLine("                if (!LoadTableFromPath(strLoadPath, EnumUtility.GetEnumNameByType<TableType>((TableType)iTableIndex)))");
        kMethodContentDeclaration.AddContentLine("                    return false;");
        kMethodContentDeclaration.AddContentLine("            }");
        kMethodContentDeclaration.AddContentLine("            return true;");

        GenerateMethodDeclaration(kClassDeclaration, CodeConfiguration.strRepositoryMethod_LoadAllTablesFromPath, typeof(bool), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationPath_LoadPath);
    }

    /// <summary>
    /// Emits the single-table loader: get a stream, normalise the name, confirm a container class
    /// of that name exists, read the file, convert it to TableData and register it under the name
    /// stored inside the data.
    /// </summary>
    public virtual void GenerateMethod_LoadTableFromPath(CodeTypeDeclaration kClassDeclaration)
    {
        MethodParamDeclaration kMethodParamDeclarationPath_LoadPath = new MethodParamDeclaration(typeof(string).ToString(), "strLoadPath");
        MethodParamDeclaration kMethodParamDeclarationTableType_TableName = new MethodParamDeclaration(typeof(string).ToString(), "strTableName");

        //CODEDOM Like-method Declaration
        MethodContentDeclaration kMethodContentDeclaration = new MethodContentDeclaration();
        // The stream kind is read from RowConfiguration.enUseStreamType when the emitted code
        // runs; a null stream logs an error and returns false.
        kMethodContentDeclaration.AddContentLine("            RowStream kReadStream = RowStreamManager.GetStream(RowConfiguration.enUseStreamType);");
        kMethodContentDeclaration.AddContentLine("            if (kReadStream == null){");
        // The variable name and the stream type name are resolved here and baked into the message
        // literal, so the logged stream type is the one configured when the code was emitted, not
        // necessarily the one in use at runtime.
        kMethodContentDeclaration.AddContentLine("                Debug.LogError(" + '"' + "Repository::" + CodeConfiguration.strRepositoryVariable_LatestLoadedPath + " - kReadStream Creation Failed.. Stream: " + EnumUtility.GetEnumNameByType<RowStreamManager.StreamType>((object)RowConfiguration.enUseStreamType) + '"' + ");");
        kMethodContentDeclaration.AddContentLine("                return false;");
        kMethodContentDeclaration.AddContentLine("            }");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // Everything from the first dot on is dropped, so Shop.x and Shop.y.z both become Shop; a
        // name starting with a dot leaves an empty string and returns false.
        kMethodContentDeclaration.AddContentLine("            if (strTableName.Contains(" + '"' + '.' + '"' + ")){");
        kMethodContentDeclaration.AddContentLine("                strTableName = strTableName.Split('.')[0];");
        kMethodContentDeclaration.AddContentLine("                if (string.IsNullOrEmpty(strTableName))");
        kMethodContentDeclaration.AddContentLine("                    return false;");
        kMethodContentDeclaration.AddContentLine("            }");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // The class name is the container namespace, a dot and the table name, and the prefix
        // Replace runs over the whole qualified string, namespace included.
        kMethodContentDeclaration.AddContentLine("            string strTableClasses = CodeConfiguration.strContainerNamespace + " + '"' + '.' + '"' + " + strTableName;");
        kMethodContentDeclaration.AddContentLine("            if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))");
        kMethodContentDeclaration.AddContentLine("                strTableClasses = strTableClasses.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, " + '"' + '"' + ");");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            if(string.IsNullOrEmpty(strTableClasses)){");
        kMethodContentDeclaration.AddContentLine("                Debug.Log(" + '"' + "Repository::" + CodeConfiguration.strRepositoryVariable_LatestLoadedPath + " - Invalid TableName" + '"' + " + strTableClasses);");
        kMethodContentDeclaration.AddContentLine("                return false;");
        kMethodContentDeclaration.AddContentLine("            }");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // The type lookup only confirms that a container class exists for the table; the
        // custom-serializer branch below looks the type up again by its own name.
        kMethodContentDeclaration.AddContentLine("            System.Type kDataClasses = TypeDefinition.GetAssemblyType(strTableClasses);");
        kMethodContentDeclaration.AddContentLine("            if (kDataClasses == null){");
        kMethodContentDeclaration.AddContentLine("                Debug.Log(" + '"' + "Repository::" + CodeConfiguration.strRepositoryVariable_LatestLoadedPath + " - TableClasses TypeInfomation Failed.. TableClassesName: " + '"' + " + strTableClasses);");
        kMethodContentDeclaration.AddContentLine("                return false;");
        kMethodContentDeclaration.AddContentLine("            }");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // The file name is the table name plus storage extension with the prefix removed, joined
        // to strLoadPath by RowDataParser.AppendPath.
        kMethodContentDeclaration.AddContentLine("            string strFileName = strTableName + RowConfiguration.strDataStorageExtension;");
        kMethodContentDeclaration.AddContentLine("            if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))");
        kMethodContentDeclaration.AddContentLine("                strFileName = strFileName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, " + '"' + '"' + ");");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        // These preprocessor lines pass through as text: builds defining both symbols give Load
        // the container type, all others load by path only.
        kMethodContentDeclaration.AddContentLine("#if (USE_PROTOBUF && USE_PBCUSTOMSERIALIZER)");
        kMethodContentDeclaration.AddContentLine("            if (!kReadStream.Load(RowDataParser.AppendPath(strLoadPath, strFileName), TypeDefinition.GetAssemblyType(CodeConfiguration.strContainerNamespace + " + '"' + "." + '"' + " + strTableName))){");
        kMethodContentDeclaration.AddContentLine("#else");
        kMethodContentDeclaration.AddContentLine("            if (!kReadStream.Load(RowDataParser.AppendPath(strLoadPath, strFileName))){");
        kMethodContentDeclaration.AddContentLine("#endif");
        kMethodContentDeclaration.AddContentLine("                Debug.LogWarning(" + '"' + "Repository::" + CodeConfiguration.strRepositoryVariable_LatestLoadedPath + " - TableData(DSF) Load Failed.. : " + '"' + " + strTableName);");
        kMethodContentDeclaration.AddContentLine("                return false;");
        kMethodContentDeclaration.AddContentLine("            }");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            TableData kTableData = kReadStream.ConvReadStreamTo<TableData>();");
        kMethodContentDeclaration.AddContentLine("            if (kTableData == null)");
        kMethodContentDeclaration.AddContentLine("                return false;");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            kReadStream.Close();");
        kMethodContentDeclaration.AddContentLine("            kReadStream = null;");
        // The registry key is the strTableName stored in the loaded data, not the strTableName
        // argument, so the data's own name decides where GetTableData finds it.
        kMethodContentDeclaration.AddContentLine("            SetTableData(kTableData.strTableName, kTableData);");
        kMethodContentDeclaration.AddContentLine(string.Empty);
        kMethodContentDeclaration.AddContentLine("            return true;");

        GenerateMethodDeclaration(kClassDeclaration, CodeConfiguration.strRepositoryMethod_LoadTableFromPath, typeof(bool), 0, MemberAttributes.Public, kMethodContentDeclaration, kMethodParamDeclarationPath_LoadPath, kMethodParamDeclarationTableType_TableName);
    }

    #endregion
}

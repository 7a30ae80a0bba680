/*
 * Holds the loader's layout settings as public static fields: spreadsheet row and column indices,
 * tag and delimiter strings, sheet and table names, file extensions and output paths. None of the
 * fields is readonly, so any code can reassign a value and every later reader sees the change. The
 * derived paths near the end are computed once, in textual order, when the class is first
 * initialized.
 */
using System;

public class RowConfiguration
{
    ////////////////////////////////////////////////////////////////////////////
    // public : Static Variables
    public static RowStreamManager.StreamType       enUseStreamType                             = RowStreamManager.StreamType.Type_RowStreamPB;

    ////////////////////////////////////////////////////////////////////////////
    // public : unsafe Values
    #region [ unsafe Values ]
    public static int       iTable_DataNameRow                  = 0;
    public static int       iTable_DataTypeRow                  = 1;
    public static int       iTable_DataValueRow                 = 4;

    /// <summary>
    /// EssentialTable.ParseCollection starts at this row, and ParseDeclaration uses it as its start
    /// row too, so changing it moves the first data row of both sheets.
    /// </summary>
    public static int       iEssential_Collection_ValueRow      = 1;
    /// <summary>
    /// ParseCollection reads its three columns by these indices. A blank table cell inherits the
    /// previous row's table name, and a blank sheet cell skips the row with a warning.
    /// </summary>
    public static int       iEssential_Collection_TableColumn   = 0;
    public static int       iEssential_Collection_SheetColumn   = 1;
    public static int       iEssential_Collection_ArrangeOptionColumn = 2;

    public static int       iEssential_Definition_ValueRow      = 1;
    /// <summary>
    /// ParseDeclaration reads the type and keyword from these two columns and skips a row when
    /// either cell is empty.
    /// </summary>
    public static int       iEssential_Definition_TypeColumn    = 0;
    public static int       iEssential_Definition_KeywordColumn = 1;

    /// <summary>
    /// ParseException starts at this row and walks columns 0 through 4 with a fixed count of five,
    /// the same five indices listed here.
    /// </summary>
    public static int       iEssential_Exception_ValueRow      = 1;
    public static int       iEssential_Exception_TableColumn    = 0;
    public static int       iEssential_Exception_SheetColumn    = 1;
    public static int       iEssential_Exception_TypeColumn     = 2;
    public static int       iEssential_Exception_NameColumn     = 3;
    public static int       iEssential_Exception_ValueColumn    = 4;
    #endregion
    ////////////////////////////////////////////////////////////////////////////
    // public : unsafe Strings
    #region [ unsafe Strings ]
    public static string    strTag_Subject_In                               = "<";
    public static string    strTag_Subject_Out                              = ">";
    /// <summary>
    /// This and strTag_DictionaryKey_Delimiter are separate fields holding the same character, so
    /// editing one leaves the other unchanged.
    /// </summary>
    public static string    strTag_Subject_Method                           = ":";
    public static string    strTag_Subject_Argumnet                         = ",";

    /// <summary>
    /// The four fields holding ';' are independent, so each separator can be changed on its own.
    /// </summary>
    public static string    strTag_ArrangeOption_Delimiter                  = ";";      // delimiter for arrange option string.
    public static string    strTag_DictionaryKey_Delimiter                  = ":";      // delimiter for dictionary key string.
    public static string    strTag_DictionaryPair_Delimiter                 = ";";      // delimiter for dictionary pair string.
    public static string    strTag_ListValue_Delimiter                      = ";";      // delimiter for list string.
    public static string    strTag_ArrayValue_Delimiter                     = ";";      // delimiter for array string.

    public static string    strTag_EndofData                                = "EOF";    // mark for end of data

    public static string    strTag_DictionaryKey                            = "Key";    // key string of dictionary.
    public static string    strTag_DictionaryValue                          = "Value";  // value string of dictionary.
    public static string    strTag_DictionaryPair                           = "Pair";   // pair string of dictionary.

    public static string    strTag_LocalizeKey                              = "Key";
    public static string    strTag_LocalizeValue                            = "Value";

    /// <summary>
    /// EssentialTable.LoadFromStream assigns this as its strTableName before reading any sheet.
    /// </summary>
    public static string    strEssentialTable                               = "TableManagement";

    public static string    strExcelExtension                               = ".xlsx";          // property sheet file extension.
    public static string    strDataStorageExtension                         = ".dsf";        // property file extension

    /// <summary>
    /// LoadFromStream looks up these three sheets by name through FindDataTable. A missing sheet is
    /// logged by its parser and skipped, while loading still returns true. The collection sheet
    /// name is also the key under which ParseCollection stores its CollectionSheet.
    /// </summary>
    public static string    strEssentialSheet_Collection                    = "Collection";
    public static string    strEssentialSheet_Declaration                   = "Declaration";
    public static string    strEssentialSheet_Exception                     = "Exception"; 

    public static string    strTableRepositoryPath                          = "D:/Projects/KOR/ProjectLD/Table";
    public static string    strTableGenerateCodePath_Nest                   = "Assets/AssistSolution/TableGenerator/Scripts";
    public static string    strTableGenerateCodePath_Impl                   = "Assets/Scripts/DataTables";
    public static string    strTableGenerateAssetPath                       = "Assets/Resources/Propertys";
    /// <summary>
    /// Copied from strTableGenerateAssetPath during static initialization, so reassigning that
    /// field later does not update this one.
    /// </summary>
    public static string    strUploadTableRepository                        = RowConfiguration.strTableGenerateAssetPath;

    public static string    strExportProject_ProjectName                    = "AOTNativeSerializer";
    public static string    strExportProject_MetaLibraryName                = "ASMetaLibrary";
    public static string    strExportProject_MetaSerializerName             = "ASMetaSerializer";
    public static string    strExportProject_ProjectPath                    = RowConfiguration.strExportProject_ProjectName;
    /// <summary>
    /// Built by concatenation during static initialization, which runs in textual order, so the
    /// project and library names above are already set here. A derived field moved above its
    /// sources would read null for them, and renaming the project at runtime leaves these paths
    /// stale.
    /// </summary>
    public static string    strExportProject_MetaLibraryPath                = RowConfiguration.strExportProject_ProjectName + "/" + RowConfiguration.strExportProject_MetaLibraryName;
    public static string    strExportProject_MetaSerializerPath             = RowConfiguration.strExportProject_ProjectName + "/" + RowConfiguration.strExportProject_MetaSerializerName;
    public static string    strExportProject_ProjectResourcePath            = "Assets/AssistSolution/TableGenerator/" + RowConfiguration.strExportProject_ProjectName;
    /// <summary>
    /// Derived the same way: the project name with the zip extension appended once at
    /// initialization.
    /// </summary>
    public static string    strExportProject_ProjectResourceName            = RowConfiguration.strExportProject_ProjectName + ".zip";         // exported project zip file name
    #endregion
}

using System;
using System.Collections;
using System.Collections.Generic;

#if UNITY_EDITOR || UNITY_STANDALONE || UNITY_IOS || UNITY_ANDROID || UNITY_ASSERT
using UnityEngine;
#endif

public class CollectionSheet       : RowDataContainer.SheetData
{
	////////////////////////////////////////////////////////////////////////////
	// public : Members
    public Dictionary<string, ContentTable>                 dicContentTables                = new Dictionary<string, ContentTable>();

    ////////////////////////////////////////////////////////////////////////////
    // public : ColllectionSheet Methods
    public void                     AddContentSheet                 (string strContentTableName, ContentSheet kContentSheet)
    {
        string[] strArguments = RowDataParser.ParseSubjectArguments(strContentTableName);
        string strTableName = strArguments[0];

        ContentTable kTable = null;

        if (!this.dicContentTables.TryGetValue(strTableName, out kTable))
        {
            kTable = new ContentTable();
            kTable.strTableName = strTableName;
            kTable.kAttribute = new ContentTableAttribute();
            kTable.kAttribute.enOptional = RowDataParser.ParseOptionalType(strContentTableName);

            this.dicContentTables.Add(strTableName, kTable);
        }

        kTable.ltContentSheets.Add(kContentSheet);
    }

    public ContentTable             GetContentTable                 (string strTableName)
    {
        ContentTable kTable = null;

        if (!this.dicContentTables.TryGetValue(strTableName, out kTable))
        {
            return null;
        }

        return kTable;
    }

    public ContentTable[]           GetContentTablesToArray         ()
    {
        List<ContentTable> ltTables = new List<ContentTable>();
        
        IDictionaryEnumerator kEnumerator = (IDictionaryEnumerator)this.dicContentTables.GetEnumerator();
        while (kEnumerator.MoveNext())
        {
            ltTables.Add(kEnumerator.Value as ContentTable);
        }

        return ltTables.ToArray();
    }

    public string[]                 GetContentTableNamesToArray     ()
    {
        List<string> ltTableNames = new List<string>();

        ContentTable[] kContentTables = this.GetContentTablesToArray();
        foreach (ContentTable kContentTable in kContentTables)
        {
            ltTableNames.Add(kContentTable.strTableName);
        }

        return ltTableNames.ToArray();
    }

    public string                   GetContentTableNameByIndex      (int iContentIndex)
    {
        if (iContentIndex >= this.dicContentTables.Count)
        {
            return string.Empty;
        }

        return this.GetContentTableNamesToArray()[iContentIndex];
    }

    public ContentTable             GetContentTableByOptional       (TypeDefinition.OptionalType enOptional)
    {
        List<ContentTable> ltTables = new List<ContentTable>(this.GetContentTablesToArray());
        if (ltTables.Count <= 0)
        {
            return null;
        }

        return ltTables.Find((ContentTable x) => { return (x.kAttribute.enOptional == enOptional); });
    }

    public ContentSheet             GetContentSheet                 (string strTableName, string strSheetName)
    {
        ContentTable kTable = null;

        if (!this.dicContentTables.TryGetValue(strTableName, out kTable))
        {
            return null;
        }

        return kTable.ltContentSheets.Find((ContentSheet x) => { return (x.strSheetName == strSheetName); });
    }

    public ContentSheet[]           GetContentSheetsToArray         (string strTableName)
    {
        ContentTable kTable = null;

        if (!this.dicContentTables.TryGetValue(strTableName, out kTable))
        {
            return null;
        }

        return kTable.ltContentSheets.ToArray();
    }

    ////////////////////////////////////////////////////////////////////////////
    // public : ArrangeOption Class
    public class ArrangeOption
    {
        public RowDataCache.RowTypeElement      kTypeDeclarations;

        public ArrangeOption(RowDataCache.RowTypeElement _kTypeDeclarations)
        {
            this.kTypeDeclarations = _kTypeDeclarations;
        }
    }

    ////////////////////////////////////////////////////////////////////////////
    // public : ContentSheetAttribute Class
    public class ContentSheetAttribute
    {
        public List<ArrangeOption>              ltArrangeOptions        = new List<ArrangeOption>();

        public ContentSheetAttribute()
        {
            
        }

        public void             AddArrangeOption(ArrangeOption kArrangeOption)
        {
            this.ltArrangeOptions.Add(kArrangeOption);
        }

        public int              GetArrangeOptionsCount()
        {
            return this.ltArrangeOptions.Count;
        }

        public ArrangeOption[]  GetArrangeOptionsToArray()
        {
            return this.ltArrangeOptions.ToArray();
        }
    }

    ////////////////////////////////////////////////////////////////////////////
    // public : ContentTableAttribute Class
    public class ContentTableAttribute
    {
        public TypeDefinition.OptionalType      enOptional              = TypeDefinition.OptionalType.Type_None;    // optional contents
        public bool                             bFoldOutOnEditor        = true;         // variable for unity editor
        public bool                             bCheckedOnEditor        = true;         // variable for unity editor

        public ContentTableAttribute()
        {
            
        }
    }

    ////////////////////////////////////////////////////////////////////////////
    // public : ContentSheet Class
    public class ContentSheet
    {
        public ContentSheetAttribute            kAttribute;
        public string                           strSheetName;

        public ContentSheet()
        {
            
        }

        public void             Initialize(string _strSheetName, ContentSheetAttribute _kAttribute)
        {
            this.strSheetName = _strSheetName;
            this.kAttribute = _kAttribute;
        }
    }

    ////////////////////////////////////////////////////////////////////////////
    // public : ContentTable Class
    public class ContentTable
    {
        public ContentTableAttribute            kAttribute;
        public string                           strTableName;
        public List<ContentSheet>               ltContentSheets = new List<ContentSheet>();

        public ContentTable()
        {
            
        }

        public int              GetcontentSheetCount()
        {
            return this.ltContentSheets.Count;
        }

        public ContentSheet     GetContentSheet(string strSheetName)
        {
            return this.ltContentSheets.Find((ContentSheet x) => { return (x.strSheetName == strSheetName); });
        }

        public ContentSheet[]   GetContentSheetsToArray()
        {
            return this.ltContentSheets.ToArray();
        }

        public string[]         GetContentSheetNamesToArray()
        {
            List<string> ltSheetNames = new List<string>();

            ContentSheet[] kContentSheets = this.GetContentSheetsToArray();
            foreach (ContentSheet kContentSheet in kContentSheets)
            {
                ltSheetNames.Add(kContentSheet.strSheetName);
            }

            return ltSheetNames.ToArray();
        }
    }
}

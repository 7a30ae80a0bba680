/*
 * Stores parsed sheet content in a four-level hierarchy. A table name maps to a RowTableData, a
 * sheet name to a RowSheetData, and each sheet holds ordered blocks of RowDataElement, each
 * pairing a type element with a value element. A table must be registered through AddRowTableData
 * before sheets can be added under its name. Type lookups search only the first stored block of a
 * sheet.
 */
using System.Collections.Generic;

public class RowDataCache
{
    ////////////////////////////////////////////////////////////////////////////
    // public : Inner Classes
    public class RowTypeElement
    {
        /// <summary>
        /// The constructor sets this to Type_None, so an element whose type was never parsed reads
        /// as unreserved rather than as an arbitrary enum value.
        /// </summary>
        public TypeDefinition.ReserveType           enReserveType;
        public string                               strMethod;
        public string                               strName;
        
        /// <summary>
        /// Created empty in the constructor, so callers can add to it without a null check.
        /// </summary>
        public List<string>                         ltPlatformTypes;

        public RowTypeElement()
        {
            this.enReserveType = TypeDefinition.ReserveType.Type_None;
            this.ltPlatformTypes = new List<string>();
        }
    }

    public class RowValueElement
    {
        public List<string>                         ltValues = new List<string>();

        public RowValueElement()
        {
            
        }
    }

    public class RowDataElement
    {
        /// <summary>
        /// Both references are stored exactly as passed and may be null. The lookups in
        /// RowSheetData skip an element whose type element is null.
        /// </summary>
        public RowTypeElement               kTypeElement;
        public RowValueElement              kValueElment;

        public RowDataElement(RowTypeElement _kTypeElement, RowValueElement _kValueElement)
        {
            this.kTypeElement = _kTypeElement;
            this.kValueElment = _kValueElement;
        }
    }

    public class RowConsecutiveData
    {
        public List<RowDataElement>         ltDataElements = new List<RowDataElement>();

        public RowConsecutiveData()
        {
            
        }

        /// <summary>
        /// Appends in call order, which fixes each element's index for GetDataElement.
        /// </summary>
        public void                 AddDataElement              (RowDataElement kDataElement)
        {
            this.ltDataElements.Add(kDataElement);
        }

        public int                  GetDataCount                ()
        {
            return this.ltDataElements.Count;
        }

        /// <summary>
        /// Uses the List indexer, so an index outside 0 to GetDataCount()-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public RowDataElement       GetDataElement              (int iDataIndex)
        {
            return this.ltDataElements[iDataIndex];
        }

        public RowDataElement[]     GetDataElementsToArray      ()
        {
            return this.ltDataElements.ToArray();
        }
    }

    public class RowSheetData
    {
        /// <summary>
        /// Holds the ContentSheetAttribute passed in, whose ArrangeOptions each point to a
        /// RowTypeElement.
        /// </summary>
        public CollectionSheet.ContentSheetAttribute                kAttribute;
        public string                                               strSheetName;

        public List<RowConsecutiveData>                             ltRowConsecutiveDatas = new List<RowConsecutiveData>();

        public RowSheetData(string _strSheetName, CollectionSheet.ContentSheetAttribute _kAttribute)
        {
            this.kAttribute = _kAttribute;
            this.strSheetName = _strSheetName;
        }

        /// <summary>
        /// Empty blocks are dropped, so every stored block has at least one element. Index 0 is
        /// therefore the first non-empty block added, which the type lookups rely on. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public void                                         AddConsecutiveData                  (RowConsecutiveData kConsecutiveData)
        {
            if (kConsecutiveData.GetDataCount() > 0)
            {
                this.ltRowConsecutiveDatas.Add(kConsecutiveData);
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside the stored block count.
        /// </summary>
        public RowConsecutiveData                           GetConsecutiveData                  (int iIndex)
        {
            return this.ltRowConsecutiveDatas[iIndex];
        }

        public RowConsecutiveData[]                         GetConsecutiveDatasToArray          ()
        {
            return this.ltRowConsecutiveDatas.ToArray();
        }

        public void                                         SetAttribute                        (CollectionSheet.ContentSheetAttribute _kAttribute)
        {
            this.kAttribute = _kAttribute;
        }

        public CollectionSheet.ContentSheetAttribute        GetAttribute                        ()
        {
            return this.kAttribute;
        }

        public int                                          GetConsecutiveDataCount             ()
        {
            return this.ltRowConsecutiveDatas.Count;
        }

        /// <summary>
        /// Returns the first element in block 0 whose strName equals the argument. For example,
        /// with names "Id", "Name", "Id" it returns the first "Id". Returns null for an empty name,
        /// for a sheet with no blocks, or when nothing matches.
        /// </summary>
        public RowTypeElement                               FindTypeDeclarationByName           (string strFieldName)
        {
            if (string.IsNullOrEmpty(strFieldName) == true || this.GetConsecutiveDataCount() <= 0)
            {
                return null;
            }

            RowConsecutiveData kFirstData       = this.GetConsecutiveData(0);
            RowDataElement[] kDeclarationElements = kFirstData.GetDataElementsToArray();

            foreach (RowDataElement kDeclaration in kDeclarationElements)
            {
                if (kDeclaration.kTypeElement == null)
                {
                    continue;
                }

                if (kDeclaration.kTypeElement.strName == strFieldName)
                {
                    return kDeclaration.kTypeElement;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Collects every match in block 0, so the same "Id", "Name", "Id" example yields two
        /// elements, and a length above one means a duplicated field name. Returns null for an
        /// empty name or no blocks, but an empty array when nothing matches, so callers must handle
        /// both.
        /// </summary>
        public RowTypeElement[]                             FindTypeDeclarationByNamesToArray   (string strFieldName)
        {
            if (string.IsNullOrEmpty(strFieldName) == true || this.GetConsecutiveDataCount() <= 0)
            {
                return null;
            }

            List<RowTypeElement> ltCollisionDeclarations = new List<RowTypeElement>();

            RowConsecutiveData kFirstData = this.GetConsecutiveData(0);
            RowDataElement[] kDeclarationElements = kFirstData.GetDataElementsToArray();

            foreach (RowDataElement kDeclaration in kDeclarationElements)
            {
                if (kDeclaration.kTypeElement == null)
                {
                    continue;
                }

                if (kDeclaration.kTypeElement.strName == strFieldName)
                {
                    ltCollisionDeclarations.Add(kDeclaration.kTypeElement);
                }
            }

            return ltCollisionDeclarations.ToArray();
        }
    }

    public class RowTableData
    {
        /// <summary>
        /// Holds the ContentTableAttribute passed in, carrying the table's optional type and editor
        /// flags.
        /// </summary>
        public CollectionSheet.ContentTableAttribute                kAttribute;
        public string                                               strTableName;

        public Dictionary<string, RowSheetData>                     dicRowSheetDatas = new Dictionary<string, RowSheetData>();

        public RowTableData(string _strTableName, CollectionSheet.ContentTableAttribute _kAttribute)
        {
            this.kAttribute = _kAttribute;
            this.strTableName = _strTableName;
        }

        /// <summary>
        /// On a duplicate sheet name it logs an error and returns false, and the entry already
        /// stored is kept. A null argument throws before the check.
        /// </summary>
        public bool                     AddRowSheetData(RowSheetData kRowSheetData)
        {
            if (this.dicRowSheetDatas.ContainsKey(kRowSheetData.strSheetName))
            {
                UnityEngine.Debug.LogError("RowDataCache::RowTableData - dicRowSheetDatas Key was Conflict.. SheetName : " + kRowSheetData.strSheetName);
                return false;
            }

            this.dicRowSheetDatas.Add(kRowSheetData.strSheetName, kRowSheetData);
            return true;
        }

        public RowSheetData             GetRowSheetData(string strSheetName)
        {
            RowSheetData kRowSheetData = null;

            if (this.dicRowSheetDatas.TryGetValue(strSheetName, out kRowSheetData) == false)
            {
                return null;
            }

            return kRowSheetData;
        }

        /// <summary>
        /// Both array builders enumerate the dictionary, so their order is the dictionary's
        /// enumeration order, not a sorted order.
        /// </summary>
        public RowSheetData[]           GetRowSheetDatasToArray()
        {
            List<RowSheetData> ltRowSheetDatas = new List<RowSheetData>();

            foreach (KeyValuePair<string, RowSheetData> kRowSheetData in this.dicRowSheetDatas)
            {
                ltRowSheetDatas.Add(kRowSheetData.Value);
            }

            return ltRowSheetDatas.ToArray();
        }
        
        public string[]                 GetRowSheetNamesToArray()
        {
            List<string> ltRowSheetNames = new List<string>();

            foreach (KeyValuePair<string, RowSheetData> kRowSheetData in this.dicRowSheetDatas)
            {
                ltRowSheetNames.Add(kRowSheetData.Key);
            }

            return ltRowSheetNames.ToArray();
        }
    }
    
    ////////////////////////////////////////////////////////////////////////////
    // public : member Variables
    public Dictionary<string, RowTableData>         dicRowTableDatas = new Dictionary<string, RowTableData>();
    
    ////////////////////////////////////////////////////////////////////////////
    // public : Methods
    public RowDataCache()
    {
        
    }

    /// <summary>
    /// On a duplicate table name it logs an error and returns false, leaving the first registered
    /// table in place.
    /// </summary>
    public virtual bool                     AddRowTableData             (RowTableData kRowTableData)
    {
        if (this.dicRowTableDatas.ContainsKey(kRowTableData.strTableName))
        {
            UnityEngine.Debug.LogError("RowDataCache::AddRowTableData - dicRowTableDatas Key was Conflict.. TableName : " + kRowTableData.strTableName);
            return false;
        }

        this.dicRowTableDatas.Add(kRowTableData.strTableName, kRowTableData);
        return true;
    }

    /// <summary>
    /// Logs and returns false when no table with that name has been registered. Otherwise it
    /// delegates to that table's AddRowSheetData, which logs duplicate sheet names.
    /// </summary>
    public virtual bool                     AddRowSheetData             (string strTableName, RowSheetData kRowSheetData)
    {
        RowTableData kRowTableData = null;
       
        if (this.dicRowTableDatas.TryGetValue(strTableName, out kRowTableData) == false)
        {
            UnityEngine.Debug.LogError("RowDataCache::AddRowSheetData - RowTableData was not Exist.. TableName: " + strTableName);
            return false;
        }

        kRowTableData.AddRowSheetData(kRowSheetData);

        return true;
    }

    /// <summary>
    /// Returns null rather than throwing when the name is absent, so callers must null-check the
    /// result.
    /// </summary>
    public virtual RowTableData             GetRowTableData             (string strTableName)
    {
        RowTableData kRowTableData = null;

        if (this.dicRowTableDatas.TryGetValue(strTableName, out kRowTableData) == false)
        {
            return null;
        }

        return kRowTableData;
    }

    /// <summary>
    /// Builds a fresh array on each call, so modifying the array does not change the cache,
    /// although the RowTableData objects in it are shared.
    /// </summary>
    public virtual RowTableData[]           GetRowTableDatasToArray     ()
    {
        List<RowTableData> ltRowTableDatas = new List<RowTableData>();

        foreach (KeyValuePair<string, RowTableData> kRowTableData in this.dicRowTableDatas)
        {
            ltRowTableDatas.Add(kRowTableData.Value);
        }

        return ltRowTableDatas.ToArray();
    }

    public virtual string[]                 GetRowTableNamesToArray     ()
    {
        List<string> ltRowTableNames = new List<string>();

        foreach (KeyValuePair<string, RowTableData> kRowTableData in this.dicRowTableDatas)
        {
            ltRowTableNames.Add(kRowTableData.Key);
        }

        return ltRowTableNames.ToArray();
    }
}

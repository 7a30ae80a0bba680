#define UNITY_STANDALONE		// the game runs as a standalone player here; the editor tool logs through UnityEngine.Debug
using System;
using System.Data;

#if UNITY_EDITOR || UNITY_STANDALONE || UNITY_IOS || UNITY_ANDROID || UNITY_ASSERT
using UnityEngine;
#endif

public class EssentialTable        : RowDataContainer.TableData
{
    public EssentialTable()
    {
        
    }
	////////////////////////////////////////////////////////////////////////////
	// public : Virtual Methods
	public virtual bool                 LoadFromStream                  (RowStream kRowStream)
	{
        this.strTableName = RowConfiguration.strEssentialTable;

        RowStreamExcel kRowStreamExcel = kRowStream as RowStreamExcel;
        if (kRowStreamExcel == null)
        {
            Debug.LogError("TableCollection::LoadExcelFormat - RowStreamExcel is null..");
            return false;
        }

        // 1. Parsing Declaration Sheet.
        this.ParseDeclaration(kRowStreamExcel.FindDataTable(RowConfiguration.strEssentialSheet_Declaration));

        // 2. Parsing Exception Sheet.
        this.ParseException(kRowStreamExcel.FindDataTable(RowConfiguration.strEssentialSheet_Exception));

        // 3. Parsing Collection Sheet
        this.ParseCollection(kRowStreamExcel.FindDataTable(RowConfiguration.strEssentialSheet_Collection));

        return true;
	}

    public virtual void                 ParseDeclaration                (DataTable kDataTable)
    {
        if (kDataTable == null)
        {
            Debug.LogError("EssentialTable::ParseDeclaration - FindDataTable was Failed.. SheetName: " + RowConfiguration.strEssentialSheet_Declaration);
            return;
        }

        // Clearing Static Variables
        DeclarationSheet.ClearDeclarations();

        for (int y = RowConfiguration.iEssential_Collection_ValueRow; y < kDataTable.Rows.Count; y++)
        {
            DataRow kRow = kDataTable.Rows[y];
            if (kRow == null)
            {
                continue;
            }

            string strPlatFormType = kRow[kDataTable.Columns[RowConfiguration.iEssential_Definition_TypeColumn].ColumnName].ToString();
            string strKeyword = kRow[kDataTable.Columns[RowConfiguration.iEssential_Definition_KeywordColumn].ColumnName].ToString();

            if ((string.IsNullOrEmpty(strPlatFormType) == true) || (string.IsNullOrEmpty(strKeyword) == true))
            {
                continue;
            }

            DeclarationSheet.AddDeclaration(strPlatFormType, strKeyword);
        }
    }

    public virtual void                 ParseException                  (DataTable kDataTable)
    {
        if (kDataTable == null)
        {
            Debug.LogError("EssentialTable::ParseException - FindDataTable was Failed.. SheetName: " + RowConfiguration.strEssentialSheet_Exception);
            return;
        }

        // Clearing Static Variables
        ExceptionSheet.ClearExceptionSets();

        // Parsing Column ( ColumnName )
        for (int x = 0; x < 5; x++)
        {
            for (int y = RowConfiguration.iEssential_Exception_ValueRow; y < kDataTable.Rows.Count; y++)
            {
                DataRow kRow = kDataTable.Rows[y];
                if (kRow == null)
                {
                    continue;
                }
                
                string strExceptionString = kRow[kDataTable.Columns[x].ColumnName].ToString();

                if (string.IsNullOrEmpty(strExceptionString) == true)
                {
                    continue;
                }

                ExceptionSheet.AddExceptionString(x, strExceptionString);
            }
        }
    }

    public virtual void                 ParseCollection                 (DataTable kDataTable)
    {
        if (kDataTable == null)
        {
            Debug.LogError("EssentialTable::ParseCollection - FindDataTable was Failed.. SheetName: " + RowConfiguration.strEssentialSheet_Collection);
            return;
        }

        CollectionSheet kCollectionSheet = new CollectionSheet();

        string strTableName = string.Empty;
        for (int y = RowConfiguration.iEssential_Collection_ValueRow; y < kDataTable.Rows.Count; y++)
        {
            DataRow kRow = kDataTable.Rows[y];
            if (kRow == null)
            {
                continue;
            }

            string strTempTableName = kRow[kDataTable.Columns[RowConfiguration.iEssential_Collection_TableColumn].ColumnName].ToString();
            if (string.IsNullOrEmpty(strTempTableName) == true)
            {
                strTempTableName = strTableName;
            }
            strTableName = strTempTableName;

            string strSheetName = kRow[kDataTable.Columns[RowConfiguration.iEssential_Collection_SheetColumn].ColumnName].ToString();
            if (string.IsNullOrEmpty(strSheetName) == true)
            {
                Debug.LogWarning("EssentialTable::ParseCollection - Failed To GetSheetName.. Table: " + strTableName + " / TableColumnName: " + kDataTable.Columns[RowConfiguration.iEssential_Collection_SheetColumn].ColumnName + " / RowIndex: " + y);
                continue;
            }

            string strArrangeOptions = kRow[kDataTable.Columns[RowConfiguration.iEssential_Collection_ArrangeOptionColumn].ColumnName].ToString();
            CollectionSheet.ContentSheet kContentSheet = new CollectionSheet.ContentSheet();

            if (kContentSheet == null)
            {
                continue;
            }

            CollectionSheet.ContentSheetAttribute kAttribute = new CollectionSheet.ContentSheetAttribute();
            CollectionSheet.ArrangeOption[] kArrangeOptions = RowDataParser.CreateArrangeOptionByKeyword(strArrangeOptions);
            if (kAttribute != null && kArrangeOptions != null)
            {
                foreach (CollectionSheet.ArrangeOption kArrangeOption in kArrangeOptions)
                {
                    kAttribute.AddArrangeOption(kArrangeOption);
                }
            }
            kContentSheet.Initialize(strSheetName, kAttribute);

            kCollectionSheet.AddContentSheet(strTableName, kContentSheet);
        }

        this.SetSheetData(RowConfiguration.strEssentialSheet_Collection, kCollectionSheet);
    }
}

/*
 * Groups several SheetData objects of one table under unique sheet names, together with a table
 * name and hash string, and marks the set for protobuf-net serialization. SetSheetData is the only
 * method here that adds sheets; it rejects repeated names and stamps each sheet with its key. The
 * other methods read back names, sheets or the count from the same dictionary.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace RowDataContainer
{
    /// <summary>
    /// Every ProtoInclude tag names one concrete table class so protobuf-net can restore the right
    /// subtype. Tags must stay unique and fixed for existing data, while the attribute order is
    /// free.
    /// </summary>
    [System.Serializable()]		// Unity Prefab Object에 Serializable 정보를 담는다..
    [ProtoContract]
    [ProtoInclude(100, typeof(Localization))]
    [ProtoInclude(103, typeof(Table_GameData))]
    [ProtoInclude(104, typeof(Table_General))]
    [ProtoInclude(105, typeof(Table_Guide))]
    [ProtoInclude(106, typeof(Table_Guild))]
    [ProtoInclude(107, typeof(Table_Intro))]
    [ProtoInclude(108, typeof(Table_Item))]
    [ProtoInclude(109, typeof(Table_JewelTree))]
    [ProtoInclude(110, typeof(Table_Reward))]
    [ProtoInclude(111, typeof(Table_Shop))]
    [ProtoInclude(112, typeof(Table_Skill))]
    [ProtoInclude(113, typeof(Table_SoulStone))]
    [ProtoInclude(114, typeof(Table_Spirit))]
    [ProtoInclude(115, typeof(Table_StoreService))]
    [ProtoInclude(116, typeof(Table_SubSystems))]
    [ProtoInclude(117, typeof(Table_Training))]
    [ProtoInclude(101, typeof(Table_Attribute_Control))]
    [ProtoInclude(118, typeof(Table_VIP))]
    [ProtoInclude(102, typeof(Table_Character))]
    public class TableData
    {
        ////////// if you want to implement a new table, Do Not Add Below Columns ////////
        ////////// please modify above in order of protoinclude numbers ////////
       
        ////[Public Methods]////
        public static void SetPBMetaInformations(System.Type kBaseType, System.Type kExtendType, int iFieldStartingNumber)
        {
        }

        [ProtoBuf.ProtoMemberAttribute(2)]
        public string strTableName;

        /// <summary>
        /// Serialized as tag 1, ahead of the name at tag 2 and the hash at tag 3. The key is the
        /// sheet name also stored in each sheet's strSheetName.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1)]
        public Dictionary<string, SheetData> dicSheetDatas = new Dictionary<string, SheetData>();

        [ProtoBuf.ProtoMemberAttribute(3)]
        public string strTableHash;

        public virtual string[] GetSheetNamesToArray()
        {
            List<string> ltSheetNames = new List<string>();
            // Names come out in dictionary enumeration order, which is not guaranteed to be sorted
            // or to match insertion order.
            foreach(KeyValuePair<string, SheetData> kSheetDataPair in dicSheetDatas)
                ltSheetNames.Add(kSheetDataPair.Key);

            return ltSheetNames.ToArray();
        }

        public virtual SheetData GetSheetData(string strSheetName)
        {
            SheetData kSheetData = null;
            // A missing name yields null rather than an exception; a null name makes TryGetValue
            // throw ArgumentNullException.
            if (dicSheetDatas.TryGetValue(strSheetName, out kSheetData) == false)
                return null;

            return kSheetData;
        }

        public virtual SheetData[] GetSheetDatasToArray()
        {
            List<SheetData> ltSheetDatas = new List<SheetData>();
            foreach(KeyValuePair<string, SheetData> kSheetDataPair in dicSheetDatas)
                ltSheetDatas.Add(kSheetDataPair.Value);
            
            return ltSheetDatas.ToArray();
        }

        public virtual int GetSheetCount()
        {
            return dicSheetDatas.Count;
        }

        public virtual bool SetSheetData(string strSheetName, SheetData kSheetData)
        {
            // A repeated name is refused with an error log and false, and the sheet stored first
            // is kept.
            if (dicSheetDatas.ContainsKey(strSheetName))
            {
                UnityEngine.Debug.LogError("TableData::SetSheetData - SheetName was Conflict..");
                return false;
            }

            // Overwrites the sheet's own name with its key so the two always match. A null
            // kSheetData throws NullReferenceException here, after the duplicate check.
            kSheetData.strSheetName = strSheetName;
            dicSheetDatas.Add(strSheetName, kSheetData);
            return true;
        }
    }

}

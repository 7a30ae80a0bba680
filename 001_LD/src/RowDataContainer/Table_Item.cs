/*
 * Defines four item sheets: Equipment_Parts, Equipment_Grade and Equipment_Status, each indexed by
 * an int key, and Materials_Improvement, indexed by a long ItemID. Each sheet pairs a
 * proto-serialized registry from key to row indexes with a Set method that appends to it and a Get
 * method that turns the indexes back into a ResultDataChunk through GetDataUnit.
 * SetFieldValuesByMethodName is the entry point that converts two strings and invokes a Set method
 * by its name. Rows are DataSegment instances whose public fields are filled one at a time by
 * reflective name lookup in SetFieldValueByName.
 */
using System.Collections.Generic;
using ProtoBuf;
	
namespace RowDataContainer
{
    /// <summary>
    /// 기획테이블명: Table_Item.xlsx
    /// 생성된 클래스: Equipment_Parts
    /// </summary>
    [ProtoContractAttribute()]
    public class Equipment_Parts : SheetData
    {

        /// <summary>
        /// Several rows may share one Parts value, so each key holds a list of row indexes in the
        /// order they were registered.
        /// </summary>
        [ProtoMemberAttribute(1)]
        public Dictionary<int, List<int>> dicEquipmentPartsByPartsRegistry = new Dictionary<int, List<int>>();

        public Equipment_Parts() { }


        public virtual ResultDataChunk GetEquipmentPartsByParts(int FindKey)
        {
            // Returns null both when the registry is null and when the key is absent. Callers must
            // null-check before reading the chunk.
            if(null == dicEquipmentPartsByPartsRegistry)
                return null;
            
            List<int> listIndex = null;
            if (false == dicEquipmentPartsByPartsRegistry.TryGetValue(FindKey, out listIndex))
                return null;
            
            var resultDataChunk = new ResultDataChunk();
            // The snapshot from ToArray keeps the loop independent of later changes to the list.
            // Example: with a registry of {2: [0, 1, 5]}, a lookup of 2 yields rows 0, 1 and 5 in
            // that order, minus any that GetDataUnit cannot resolve.
            foreach (var iDataIndex in listIndex.ToArray())
            {
                var dataUnit = GetDataUnit(iDataIndex);
                if(dataUnit != null)
                    resultDataChunk.AddDataUnit(dataUnit);
            }
            return resultDataChunk;
        }

        /// <summary>
        /// Creates the registry if it is null, then creates the key's list on first use. Repeat
        /// registrations append again, so duplicate indexes are kept.
        /// </summary>
        public virtual void SetEquipmentPartsByParts(int FindKey, int iDataIndex)
        {
            if(null == dicEquipmentPartsByPartsRegistry)
                dicEquipmentPartsByPartsRegistry = new Dictionary<int, List<int>>();
            
            List<int> listIndex = null;
            if (false == dicEquipmentPartsByPartsRegistry.TryGetValue(FindKey, out listIndex))
            {
                listIndex = new List<int>();
                dicEquipmentPartsByPartsRegistry.Add(FindKey, listIndex);
            }
            
            listIndex.Add(iDataIndex);
        }

        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                // GetMethod returns null for an unknown name, and the call is then skipped without
                // logging. Only exceptions thrown by conversion or invocation reach the catch.
                System.Reflection.MethodInfo mi = this.GetType().GetMethod(strMethodName);

                if (null != mi)
                {
                    mi.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Item::Equipment_Parts / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }


        [ProtoContractAttribute()]
		public class DataSegment : SheetData.DataUnit
		{
            /// <summary>
            /// Parts at tag 1 holds the same kind of value that serves as the registry key of this
            /// sheet.
            /// </summary>
            [ProtoMemberAttribute(1)]
            public int Parts;
            [ProtoMemberAttribute(2)]
            public string PartsText;
            [ProtoMemberAttribute(3)]
            public string StatC;
            [ProtoMemberAttribute(4)]
            public int UpgradeIndex;
            [ProtoMemberAttribute(5)]
            public int JewelType;
            [ProtoMemberAttribute(6)]
            public string JewelTypeText;
            
            public DataSegment() { }
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    // Column names must equal the field names exactly (Parts, PartsText, StatC,
                    // UpgradeIndex, JewelType, JewelTypeText). A null value is skipped and leaves
                    // the field's default in place.
                    System.Reflection.FieldInfo fi = this.GetType().GetField(strName);
                    if(null != fi && null != kValue)
                    {
                        fi.SetValue(this, ConvToSystemTypeObject(fi.FieldType, kValue));
                    }
                }
                catch(System.Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Item::Equipment_Parts::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }

		}

    }

    
    /// <summary>
    /// 기획테이블명: Table_Item.xlsx
    /// 생성된 클래스: Equipment_Grade
    /// </summary>
    [ProtoContractAttribute()]
    public class Equipment_Grade : SheetData
    {

        /// <summary>
        /// The registry is keyed by a Parts value while the rows below have no Parts field, so the
        /// key stored here comes only from the caller of SetEquipmentGradeByParts.
        /// </summary>
        [ProtoMemberAttribute(1)]
        public Dictionary<int, List<int>> dicEquipmentGradeByPartsRegistry = new Dictionary<int, List<int>>();

        public Equipment_Grade() { }


        public virtual ResultDataChunk GetEquipmentGradeByParts(int FindKey)
        {
            // A missing registry or key yields null rather than an empty chunk.
            if(null == dicEquipmentGradeByPartsRegistry)
                return null;
            
            List<int> listIndex = null;
            if (false == dicEquipmentGradeByPartsRegistry.TryGetValue(FindKey, out listIndex))
                return null;
            
            var resultDataChunk = new ResultDataChunk();
            // A row index that no longer resolves is dropped, so the chunk can hold fewer rows
            // than were registered.
            foreach (var iDataIndex in listIndex.ToArray())
            {
                var dataUnit = GetDataUnit(iDataIndex);
                if(dataUnit != null)
                    resultDataChunk.AddDataUnit(dataUnit);
            }
            return resultDataChunk;
        }

        public virtual void SetEquipmentGradeByParts(int FindKey, int iDataIndex)
        {
            // The registry is recreated if it is null, and a new list is created for a key seen
            // for the first time.
            if(null == dicEquipmentGradeByPartsRegistry)
                dicEquipmentGradeByPartsRegistry = new Dictionary<int, List<int>>();
            
            List<int> listIndex = null;
            if (false == dicEquipmentGradeByPartsRegistry.TryGetValue(FindKey, out listIndex))
            {
                listIndex = new List<int>();
                dicEquipmentGradeByPartsRegistry.Add(FindKey, listIndex);
            }
            
            listIndex.Add(iDataIndex);
        }

        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                // The converted key must match the int FindKey of SetEquipmentGradeByParts; a type
                // mismatch makes Invoke throw, and that exception is logged.
                System.Reflection.MethodInfo mi = this.GetType().GetMethod(strMethodName);

                if (null != mi)
                {
                    mi.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Item::Equipment_Grade / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }


        [ProtoContractAttribute()]
		public class DataSegment : SheetData.DataUnit
		{
            /// <summary>
            /// Tags 1–5 fix the serialized position of each field and must not be renumbered
            /// without rebuilding the stored data.
            /// </summary>
            [ProtoMemberAttribute(1)]
            public int Grade;
            [ProtoMemberAttribute(2)]
            public string GradeText;
            [ProtoMemberAttribute(3)]
            public string GradeText2;
            [ProtoMemberAttribute(4)]
            public int LineImageType;
            [ProtoMemberAttribute(5)]
            public int BGColor;
            
            public DataSegment() { }
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    // Only the public fields Grade, GradeText, GradeText2, LineImageType and
                    // BGColor can be matched. Any other column name finds no field and is ignored.
                    System.Reflection.FieldInfo fi = this.GetType().GetField(strName);
                    if(null != fi && null != kValue)
                    {
                        fi.SetValue(this, ConvToSystemTypeObject(fi.FieldType, kValue));
                    }
                }
                catch(System.Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Item::Equipment_Grade::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }

		}

    }

    
    /// <summary>
    /// 기획테이블명: Table_Item.xlsx
    /// 생성된 클래스: Equipment_Status
    /// </summary>
    [ProtoContractAttribute()]
    public class Equipment_Status : SheetData
    {

        /// <summary>
        /// One Parts value can map to many status rows, so lookups return every row registered
        /// under it.
        /// </summary>
        [ProtoMemberAttribute(1)]
        public Dictionary<int, List<int>> dicEquipmentStatusByPartsRegistry = new Dictionary<int, List<int>>();

        public Equipment_Status() { }


        public virtual ResultDataChunk GetEquipmentStatusByParts(int FindKey)
        {
            // A null return means either that the registry is absent or that the Parts value was
            // never registered.
            if(null == dicEquipmentStatusByPartsRegistry)
                return null;
            
            List<int> listIndex = null;
            if (false == dicEquipmentStatusByPartsRegistry.TryGetValue(FindKey, out listIndex))
                return null;
            
            var resultDataChunk = new ResultDataChunk();
            // The result keeps registration order. Example: if rows 3 and 8 were registered under
            // Parts 1, a lookup of 1 returns row 3 and then row 8.
            foreach (var iDataIndex in listIndex.ToArray())
            {
                var dataUnit = GetDataUnit(iDataIndex);
                if(dataUnit != null)
                    resultDataChunk.AddDataUnit(dataUnit);
            }
            return resultDataChunk;
        }

        public virtual void SetEquipmentStatusByParts(int FindKey, int iDataIndex)
        {
            // Lazily creating the registry lets registration work even on an instance whose
            // registry was set to null.
            if(null == dicEquipmentStatusByPartsRegistry)
                dicEquipmentStatusByPartsRegistry = new Dictionary<int, List<int>>();
            
            List<int> listIndex = null;
            if (false == dicEquipmentStatusByPartsRegistry.TryGetValue(FindKey, out listIndex))
            {
                listIndex = new List<int>();
                dicEquipmentStatusByPartsRegistry.Add(FindKey, listIndex);
            }
            
            listIndex.Add(iDataIndex);
        }

        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                // Dispatch by name lets one generic caller fill any sheet's registry, as long as
                // the method name exists publicly on this type.
                System.Reflection.MethodInfo mi = this.GetType().GetMethod(strMethodName);

                if (null != mi)
                {
                    mi.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Item::Equipment_Status / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }


        [ProtoContractAttribute()]
		public class DataSegment : SheetData.DataUnit
		{
            /// <summary>
            /// Both Index and Parts are stored on the row, but only Parts is registered as a lookup
            /// key in this sheet.
            /// </summary>
            [ProtoMemberAttribute(1)]
            public int Index;
            [ProtoMemberAttribute(2)]
            public int Parts;
            [ProtoMemberAttribute(3)]
            public int Stat_Value;
            [ProtoMemberAttribute(4)]
            public int Grade;
            [ProtoMemberAttribute(5)]
            public string Status;
            /// <summary>
            /// Value and Value2 are floats while Stat_Value is an int, so ConvToSystemTypeObject is
            /// asked for different types depending on which field is set.
            /// </summary>
            [ProtoMemberAttribute(6)]
            public float Value;
            [ProtoMemberAttribute(7)]
            public float Value2;
            
            public DataSegment() { }
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    // The cell value is converted to the field's declared type, for example float
                    // for Value and int for Grade. A conversion failure is logged, and the field
                    // keeps its earlier value.
                    System.Reflection.FieldInfo fi = this.GetType().GetField(strName);
                    if(null != fi && null != kValue)
                    {
                        fi.SetValue(this, ConvToSystemTypeObject(fi.FieldType, kValue));
                    }
                }
                catch(System.Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Item::Equipment_Status::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }

		}

    }

    
    /// <summary>
    /// 기획테이블명: Table_Item.xlsx
    /// 생성된 클래스: Materials_Improvement
    /// </summary>
    [ProtoContractAttribute()]
    public class Materials_Improvement : SheetData
    {

        /// <summary>
        /// Keys are long ItemIDs, so the key conversion in SetFieldValuesByMethodName must produce
        /// a long for SetMaterialsImprovementByItemID to accept it.
        /// </summary>
        [ProtoMemberAttribute(1)]
        public Dictionary<long, List<int>> dicMaterialsImprovementByItemIDRegistry = new Dictionary<long, List<int>>();

        public Materials_Improvement() { }


        public virtual ResultDataChunk GetMaterialsImprovementByItemID(long FindKey)
        {
            // A null registry and an unregistered ItemID both yield null.
            if(null == dicMaterialsImprovementByItemIDRegistry)
                return null;
            
            List<int> listIndex = null;
            if (false == dicMaterialsImprovementByItemIDRegistry.TryGetValue(FindKey, out listIndex))
                return null;
            
            var resultDataChunk = new ResultDataChunk();
            // Indexes are resolved through GetDataUnit in registration order, and any that return
            // null are left out.
            foreach (var iDataIndex in listIndex.ToArray())
            {
                var dataUnit = GetDataUnit(iDataIndex);
                if(dataUnit != null)
                    resultDataChunk.AddDataUnit(dataUnit);
            }
            return resultDataChunk;
        }

        public virtual void SetMaterialsImprovementByItemID(long FindKey, int iDataIndex)
        {
            // The registry and each per-ItemID list are created on first use, and indexes are
            // appended with no duplicate check.
            if(null == dicMaterialsImprovementByItemIDRegistry)
                dicMaterialsImprovementByItemIDRegistry = new Dictionary<long, List<int>>();
            
            List<int> listIndex = null;
            if (false == dicMaterialsImprovementByItemIDRegistry.TryGetValue(FindKey, out listIndex))
            {
                listIndex = new List<int>();
                dicMaterialsImprovementByItemIDRegistry.Add(FindKey, listIndex);
            }
            
            listIndex.Add(iDataIndex);
        }

        public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
            try
            {
                // An unmatched method name is a silent no-op, and other failures are logged with
                // both raw strings and the message.
                System.Reflection.MethodInfo mi = this.GetType().GetMethod(strMethodName);

                if (null != mi)
                {
                    mi.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Item::Materials_Improvement / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }


        [ProtoContractAttribute()]
		public class DataSegment : SheetData.DataUnit
		{
            [ProtoMemberAttribute(1)]
            public long ItemID;
            /// <summary>
            /// Initialized empty, so an unset Material column reads as an empty dictionary. Setting
            /// it swaps in the converted object instead of adding to the existing one.
            /// </summary>
            [ProtoMemberAttribute(2)]
            public Dictionary<long, int> Material = new Dictionary<long, int>();
            [ProtoMemberAttribute(3)]
            public int Gold;
            
            public DataSegment() { }
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    // Exact, case-sensitive lookup: ItemID, Material and Gold are the only names
                    // that take effect here.
                    System.Reflection.FieldInfo fi = this.GetType().GetField(strName);
                    if(null != fi && null != kValue)
                    {
                        fi.SetValue(this, ConvToSystemTypeObject(fi.FieldType, kValue));
                    }
                }
                catch(System.Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Item::Materials_Improvement::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }

		}


    }

}

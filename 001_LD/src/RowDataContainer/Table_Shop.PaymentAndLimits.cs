/*
 * Holds six shop sheet tables, each a SheetData subclass that pairs a protobuf-serialized lookup
 * registry with a nested DataSegment row type, plus the Table_Shop sheet enum. Rows are filled one
 * field at a time through DataSegment.SetFieldValueByName. Each registry is built through
 * SetFieldValuesByMethodName, which finds a Set...By... method by name and calls it with a
 * converted key and row index. Reads go through the matching Get...By... method, which maps a key
 * to its stored row indices and fetches each row from the base class with SheetData.GetDataUnit
 * into a new ResultDataChunk. Registries store only indices, so they are valid only while those
 * indices still match the base class rows.
 */
namespace RowDataContainer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using ProtoBuf;
    using UnityEngine;

    /// <summary>
    /// Groups row indices under an int key, with one Get/Set pair over a single registry plus a
    /// reflective entry point into Set.
    /// </summary>
    [ProtoContract, Serializable]
    public class InductionPayment : SheetData
    {
        /// <summary>
        /// protobuf-net identifies members by tag number, so tag 1 must stay fixed or previously
        /// serialized registries will not load back into this field. The initializer gives a new
        /// instance an empty map, and the null checks below still handle a null field.
        /// </summary>
        [ProtoMember(1)] // Original Name : dicInductionPaymentByStart_TypeRegistry, FieldName : Index
        public Dictionary<int, List<int>> dicInductionPaymentByStart_TypeRegistry = new Dictionary<int, List<int>>();

        public InductionPayment()
        {
        }

        /// <summary>
        /// Returns null when the registry is null or the key was never registered. A known key
        /// always yields a non-null chunk, which is empty if none of its indices resolve. Example:
        /// key 2 registered with [5, 9], where GetDataUnit(9) gives null, returns a chunk holding
        /// only row 5.
        /// </summary>
        public virtual ResultDataChunk GetInductionPaymentByStart_Type(int FindKey)
        {
            if (this.dicInductionPaymentByStart_TypeRegistry == null)
                return null;

            List<int> kFindResult;

            if (!this.dicInductionPaymentByStart_TypeRegistry.TryGetValue(FindKey, out kFindResult))
                return null;

            ResultDataChunk kDataChunk = new ResultDataChunk();

            // ToArray copies the index list, so the loop walks a snapshot of it.
            int[] iDataArray = kFindResult.ToArray();

            for (int i = 0; i < iDataArray.Length; ++i)
            {
                // Indices are positions in the base sheet's row store; any index that resolves to
                // null is skipped silently rather than reported.
                SheetData.DataUnit kData = base.GetDataUnit(iDataArray[i]);

                if (kData != null)
                    kDataChunk.AddDataUnit(kData);
            }

            return kDataChunk;
        }

        /// <summary>
        /// Appends one row index under a key and creates the registry and the key's list on first
        /// use. There is no duplicate check: calling it twice with (3, 7) stores [7, 7], and Get
        /// then returns row 7 twice. Insertion order is kept and is the order Get returns rows in.
        /// </summary>
        public virtual void SetInductionPaymentByStart_Type(int FindKey, int iDataIndex)
        {
            if (dicInductionPaymentByStart_TypeRegistry == null)
                dicInductionPaymentByStart_TypeRegistry = new Dictionary<int, List<int>>();

            List<int> kFindResult;

            if (!this.dicInductionPaymentByStart_TypeRegistry.TryGetValue(FindKey, out kFindResult))
            {
                kFindResult = new List<int>();
                this.dicInductionPaymentByStart_TypeRegistry.Add(FindKey, kFindResult);
            }

            kFindResult.Add(iDataIndex);
        }

        /// <summary>
        /// Dispatches by reflection. strMethodName names a public method on the runtime type, such
        /// as SetInductionPaymentByStart_Type, and strKey and strValue are converted with
        /// ConvToSystemTypeObject to kTypeKey and kTypeValue before the call. An unknown name does
        /// nothing. Any exception from lookup, conversion or the invoked method is logged and
        /// swallowed, so loading goes on.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                // GetMethod(string) throws when the name is overloaded; that lands in the catch
                // below like any other failure.
                MethodInfo kInfo = this.GetType().GetMethod(strMethodName);
                // Example: with "SetInductionPaymentByStart_Type", both types typeof(int) and
                // strings "1" and "14", if the conversions yield 1 and 14, row index 14 is
                // appended under key 1. The converted objects must fit the target's parameter
                // types or Invoke throws.
                if (kInfo != null)
                    kInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Shop::InductionPayment / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }

        /// ============================================ DataSegment ============================================ ///

        [ProtoContract, Serializable]
        public class DataSegment : SheetData.DataUnit
        {
            /// <summary>
            /// Tags 1 to 19 fix each field's position in the protobuf stream. A new column needs a
            /// new unused tag, and existing tags must not be renumbered.
            /// </summary>
            [ProtoMember(1)] // Original Name : Index, FieldName : Index
            public int Index;
            [ProtoMember(2)] // Original Name : 카테고리, FieldName : Category
            public int Category;
            [ProtoMember(3)] // Original Name : 시작조건타입, FieldName : Start_Type
            public int Start_Type;
            [ProtoMember(4)] // Original Name : 시작조건값, FieldName : Start_Type_Value
            public int Start_Type_Value;
            [ProtoMember(5)] // Original Name : 종료조건값, FieldName : End_Type_Value
            public int End_Type_Value;
            [ProtoMember(6)] // Original Name : 반복조건타입, FieldName : Repeat_Type
            public int Repeat_Type;
            [ProtoMember(7)] // Original Name : 종료조건타입, FieldName : End_Type
            public int End_Type;
            /// <summary>
            /// BeginDate and EndDate stay raw strings; nothing in this class parses them.
            /// </summary>
            [ProtoMember(8)] // Original Name : 기간_시작일시, FieldName : BeginDate
            public string BeginDate;
            [ProtoMember(9)] // Original Name : 기간_종료일시, FieldName : EndDate
            public string EndDate;
            [ProtoMember(10)] // Original Name : 보상_상품ID_1, FieldName : GoodsID1
            public Int64 GoodsID1;
            [ProtoMember(11)] // Original Name : 보상_상품ID_2, FieldName : GoodsID2
            public Int64 GoodsID2;
            [ProtoMember(12)] // Original Name : 보상_상품ID_3, FieldName : GoodsID3
            public Int64 GoodsID3;
            [ProtoMember(13)] // Original Name : 우편사용여부, FieldName : IsMail
            public int IsMail;
            [ProtoMember(14)] // Original Name : 테이블_이미지파일, FieldName : ImageFile
            public string ImageFile;
            [ProtoMember(15)] // Original Name : 테이블_이미지파일(S), FieldName : ImageFile_Small
            public string ImageFile_Small;
            [ProtoMember(16)] // Original Name : 바로가기_타입, FieldName : DirectionType
            public int DirectionType;
            [ProtoMember(17)] // Original Name : 바로가기_값, FieldName : DirectionValue
            public string DirectionValue;
            [ProtoMember(18)] // Original Name : 우편템플릿_URL, FieldName : URL
            public string URL;
            [ProtoMember(19)] // Original Name : 닫기조건타입, FieldName : Close_Type
            public int Close_Type;

            public DataSegment()
            {
            }

            /// <summary>
            /// Sets one public field by its exact, case-sensitive name and converts kValue to that
            /// field's type with ConvToSystemTypeObject. An unknown name or a null value leaves the
            /// row unchanged without logging. A conversion or assignment failure is logged and
            /// swallowed, so the field keeps its default of 0 or null.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kInfo = this.GetType().GetField(strName);

                    if (kInfo != null && kValue != null)
                        kInfo.SetValue(this, ConvToSystemTypeObject(kInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Shop::InductionPayment::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Fund rows indexed under an int key, using the same Get, Set and reflective dispatch as
    /// InductionPayment.
    /// </summary>
    [ProtoContract, Serializable]
    public class Fund : SheetData
    {
        /// <summary>
        /// Maps each key to the list of row indices stored under it. Tag 1 must stay stable for
        /// serialized data to read back.
        /// </summary>
        [ProtoMember(1)] // Original Name : dicFundByFundIDRegistry, FieldName : Index
        public Dictionary<int, List<int>> dicFundByFundIDRegistry = new Dictionary<int, List<int>>();

        public Fund()
        {
        }

        /// <summary>
        /// Example: after SetFundByFundID(4, 0) and SetFundByFundID(4, 2), GetFundByFundID(4)
        /// resolves rows 0 then 2, while GetFundByFundID(5) returns null because 5 was never added.
        /// </summary>
        public virtual ResultDataChunk GetFundByFundID(int FindKey)
        {
            if (this.dicFundByFundIDRegistry == null)
                return null;

            List<int> kFindResult;

            if (!this.dicFundByFundIDRegistry.TryGetValue(FindKey, out kFindResult))
                return null;

            ResultDataChunk kDataChunk = new ResultDataChunk();

            int[] iDataArray = kFindResult.ToArray();

            for (int i = 0; i < iDataArray.Length; ++i)
            {
                SheetData.DataUnit kData = base.GetDataUnit(iDataArray[i]);

                if (kData != null)
                    kDataChunk.AddDataUnit(kData);
            }

            return kDataChunk;
        }

        /// <summary>
        /// Call order matters only for result order, because indices come back in the order they
        /// were added.
        /// </summary>
        public virtual void SetFundByFundID(int FindKey, int iDataIndex)
        {
            if (dicFundByFundIDRegistry == null)
                dicFundByFundIDRegistry = new Dictionary<int, List<int>>();

            List<int> kFindResult;

            if (!this.dicFundByFundIDRegistry.TryGetValue(FindKey, out kFindResult))
            {
                kFindResult = new List<int>();
                this.dicFundByFundIDRegistry.Add(FindKey, kFindResult);
            }

            kFindResult.Add(iDataIndex);
        }

        /// <summary>
        /// Passing "SetFundByFundID" routes the converted key and index into the registry. A
        /// misspelled name is ignored without a log, which leaves the registry empty so every Get
        /// returns null.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo kInfo = this.GetType().GetMethod(strMethodName);
                if (kInfo != null)
                    kInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Shop::Fund / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }

        /// ============================================ DataSegment ============================================ ///

        [ProtoContract, Serializable]
        public class DataSegment : SheetData.DataUnit
        {
            /// <summary>
            /// Five tagged columns; tags 1 to 5 must keep their numbers for stored data to
            /// deserialize.
            /// </summary>
            [ProtoMember(1)] // Original Name : Index, FieldName : Index
            public int Index;
            [ProtoMember(2)] // Original Name : 펀드ID, FieldName : Fund_ID
            public int Fund_ID;
            [ProtoMember(3)] // Original Name : 조건타입, FieldName : Condition_Type
            public int Condition_Type;
            [ProtoMember(4)] // Original Name : 조건값, FieldName : Condition_Value
            public int Condition_Value;
            [ProtoMember(5)] // Original Name : 보상, FieldName : Reward
            public int Reward;

            public DataSegment()
            {
            }

            /// <summary>
            /// Field lookup is by exact public field name, for example "Fund_ID"; any other
            /// spelling is skipped without a log.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kInfo = this.GetType().GetField(strName);

                    if (kInfo != null && kValue != null)
                        kInfo.SetValue(this, ConvToSystemTypeObject(kInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Shop::Fund::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// The one table here keyed by string instead of int; otherwise it follows the same registry
    /// pattern.
    /// </summary>
    [ProtoContract, Serializable]
    public class InductionPayment_IMAGE_URL : SheetData
    {
        /// <summary>
        /// Uses the default string comparer, so lookups are ordinal and case-sensitive: "a.png" and
        /// "A.png" are separate keys.
        /// </summary>
        [ProtoMember(1)] // Original Name : dicInductionPayment_IMAGE_URLByImageFileRegistry, FieldName : ImageFile
        public Dictionary<string, List<int>> dicInductionPayment_IMAGE_URLByImageFileRegistry = new Dictionary<string, List<int>>();

        public InductionPayment_IMAGE_URL()
        {
        }

        /// <summary>
        /// A null FindKey makes TryGetValue throw ArgumentNullException instead of returning null.
        /// </summary>
        public virtual ResultDataChunk GetInductionPayment_IMAGE_URLByImageFile(string FindKey)
        {
            if (this.dicInductionPayment_IMAGE_URLByImageFileRegistry == null)
                return null;

            List<int> kFindResult;

            if (!this.dicInductionPayment_IMAGE_URLByImageFileRegistry.TryGetValue(FindKey, out kFindResult))
                return null;

            ResultDataChunk kDataChunk = new ResultDataChunk();

            int[] iDataArray = kFindResult.ToArray();

            for (int i = 0; i < iDataArray.Length; ++i)
            {
                SheetData.DataUnit kData = base.GetDataUnit(iDataArray[i]);

                if (kData != null)
                    kDataChunk.AddDataUnit(kData);
            }

            return kDataChunk;
        }

        /// <summary>
        /// A null key throws ArgumentNullException from the dictionary before anything is stored.
        /// </summary>
        public virtual void SetInductionPayment_IMAGE_URLByImageFile(string FindKey, int iDataIndex)
        {
            if (dicInductionPayment_IMAGE_URLByImageFileRegistry == null)
                dicInductionPayment_IMAGE_URLByImageFileRegistry = new Dictionary<string, List<int>>();

            List<int> kFindResult;

            if (!this.dicInductionPayment_IMAGE_URLByImageFileRegistry.TryGetValue(FindKey, out kFindResult))
            {
                kFindResult = new List<int>();
                this.dicInductionPayment_IMAGE_URLByImageFileRegistry.Add(FindKey, kFindResult);
            }

            kFindResult.Add(iDataIndex);
        }

        /// <summary>
        /// kTypeKey has to turn strKey into a string here, because the target Set method takes a
        /// string key. Any other result makes Invoke throw, and that failure is logged.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo kInfo = this.GetType().GetMethod(strMethodName);
                if (kInfo != null)
                    kInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Shop::InductionPayment_IMAGE_URL / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }

        /// ============================================ DataSegment ============================================ ///

        [ProtoContract, Serializable]
        public class DataSegment : SheetData.DataUnit
        {
            /// <summary>
            /// Because each registry key holds a list, rows that share one key value, for example
            /// rows differing only in Language or Market, all come back together from one Get.
            /// </summary>
            [ProtoMember(1)] // Original Name : Index, FieldName : Index
            public int Index;
            [ProtoMember(2)] // Original Name : 테이블_이미지파일, FieldName : ImageFile
            public string ImageFile;
            [ProtoMember(3)] // Original Name : 언어, FieldName : Language
            public string Language;
            [ProtoMember(4)] // Original Name : 마켓, FieldName : Market
            public int Market;
            [ProtoMember(5)] // Original Name : Image_URL, FieldName : Image_URL
            public string Image_URL;

            public DataSegment()
            {
            }

            /// <summary>
            /// Market is an int, so a text cell for it has to convert to int; if it does not, the
            /// failure is logged and Market stays 0.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kInfo = this.GetType().GetField(strName);

                    if (kInfo != null && kValue != null)
                        kInfo.SetValue(this, ConvToSystemTypeObject(kInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Shop::InductionPayment_IMAGE_URL::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Int-keyed table with the same registry pattern; its rows carry a group, an ID and a
    /// reward-like Type/Value/Count set.
    /// </summary>
    [ProtoContract, Serializable]
    public class WeeklyCharacter : SheetData
    {
        [ProtoMember(1)] // Original Name : dicWeeklyCharacterByEvent_TypeRegistry, FieldName : Index
        public Dictionary<int, List<int>> dicWeeklyCharacterByEvent_TypeRegistry = new Dictionary<int, List<int>>();

        public WeeklyCharacter()
        {
        }

        /// <summary>
        /// Callers must check for both null, meaning the key is unknown, and an empty chunk,
        /// meaning the key is known but no index resolved.
        /// </summary>
        public virtual ResultDataChunk GetWeeklyCharacterByEvent_Type(int FindKey)
        {
            if (this.dicWeeklyCharacterByEvent_TypeRegistry == null)
                return null;

            List<int> kFindResult;

            if (!this.dicWeeklyCharacterByEvent_TypeRegistry.TryGetValue(FindKey, out kFindResult))
                return null;

            ResultDataChunk kDataChunk = new ResultDataChunk();

            int[] iDataArray = kFindResult.ToArray();

            for (int i = 0; i < iDataArray.Length; ++i)
            {
                SheetData.DataUnit kData = base.GetDataUnit(iDataArray[i]);

                if (kData != null)
                    kDataChunk.AddDataUnit(kData);
            }

            return kDataChunk;
        }

        /// <summary>
        /// Same append semantics: no deduplication, creation of the list on first use, and
        /// insertion order kept.
        /// </summary>
        public virtual void SetWeeklyCharacterByEvent_Type(int FindKey, int iDataIndex)
        {
            if (dicWeeklyCharacterByEvent_TypeRegistry == null)
                dicWeeklyCharacterByEvent_TypeRegistry = new Dictionary<int, List<int>>();

            List<int> kFindResult;

            if (!this.dicWeeklyCharacterByEvent_TypeRegistry.TryGetValue(FindKey, out kFindResult))
            {
                kFindResult = new List<int>();
                this.dicWeeklyCharacterByEvent_TypeRegistry.Add(FindKey, kFindResult);
            }

            kFindResult.Add(iDataIndex);
        }

        /// <summary>
        /// Reached by the name "SetWeeklyCharacterByEvent_Type". Both arguments are built from
        /// strings, so a cell that does not convert to int is logged and that index is never
        /// registered.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo kInfo = this.GetType().GetMethod(strMethodName);
                if (kInfo != null)
                    kInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Shop::WeeklyCharacter / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }

        /// ============================================ DataSegment ============================================ ///

        [ProtoContract, Serializable]
        public class DataSegment : SheetData.DataUnit
        {
            [ProtoMember(1)] // Original Name : Index, FieldName : Index
            public int Index;
            [ProtoMember(2)] // Original Name : Event_Type, FieldName : Event_Type
            public int Event_Type;
            [ProtoMember(3)] // Original Name : 그룹ID, FieldName : GroupID
            public int GroupID;
            [ProtoMember(4)] // Original Name : ID, FieldName : ID
            public int ID;
            [ProtoMember(5)] // Original Name : 타입, FieldName : Type
            public int Type;
            /// <summary>
            /// Value is Int64 while the neighbouring columns are int, so its conversion must
            /// produce a long.
            /// </summary>
            [ProtoMember(6)] // Original Name : 값, FieldName : Value
            public Int64 Value;
            [ProtoMember(7)] // Original Name : 개수, FieldName : Count
            public int Count;
            [ProtoMember(8)] // Original Name : 가중확률, FieldName : Rate
            public int Rate;
            [ProtoMember(9)] // Original Name : 마일리지, FieldName : Mileage
            public int Mileage;

            public DataSegment()
            {
            }

            /// <summary>
            /// Sets one column per call, so a row is complete only after every column has been
            /// passed through here.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kInfo = this.GetType().GetField(strName);

                    if (kInfo != null && kValue != null)
                        kInfo.SetValue(this, ConvToSystemTypeObject(kInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Shop::WeeklyCharacter::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Int-keyed table of timed entries holding three Int64 values each, indexed through the same
    /// Get/Set pair.
    /// </summary>
    [ProtoContract, Serializable]
    public class FastSaleShop : SheetData
    {
        [ProtoMember(1)] // Original Name : dicFastSaleShopByCategoryRegistry, FieldName : Index
        public Dictionary<int, List<int>> dicFastSaleShopByCategoryRegistry = new Dictionary<int, List<int>>();

        public FastSaleShop()
        {
        }

        /// <summary>
        /// Example: after SetFastSaleShopByCategory(1, 3), GetFastSaleShopByCategory(1) holds row 3
        /// if GetDataUnit(3) is non-null, or is empty otherwise; key 2 returns null.
        /// </summary>
        public virtual ResultDataChunk GetFastSaleShopByCategory(int FindKey)
        {
            if (this.dicFastSaleShopByCategoryRegistry == null)
                return null;

            List<int> kFindResult;

            if (!this.dicFastSaleShopByCategoryRegistry.TryGetValue(FindKey, out kFindResult))
                return null;

            ResultDataChunk kDataChunk = new ResultDataChunk();

            int[] iDataArray = kFindResult.ToArray();

            for (int i = 0; i < iDataArray.Length; ++i)
            {
                SheetData.DataUnit kData = base.GetDataUnit(iDataArray[i]);

                if (kData != null)
                    kDataChunk.AddDataUnit(kData);
            }

            return kDataChunk;
        }

        /// <summary>
        /// Creates the registry if it is null, so it can be called even after deserialization
        /// leaves that field unset.
        /// </summary>
        public virtual void SetFastSaleShopByCategory(int FindKey, int iDataIndex)
        {
            if (dicFastSaleShopByCategoryRegistry == null)
                dicFastSaleShopByCategoryRegistry = new Dictionary<int, List<int>>();

            List<int> kFindResult;

            if (!this.dicFastSaleShopByCategoryRegistry.TryGetValue(FindKey, out kFindResult))
            {
                kFindResult = new List<int>();
                this.dicFastSaleShopByCategoryRegistry.Add(FindKey, kFindResult);
            }

            kFindResult.Add(iDataIndex);
        }

        /// <summary>
        /// Unknown method names are skipped without a log, unlike exceptions, which are logged with
        /// the key and value text.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo kInfo = this.GetType().GetMethod(strMethodName);
                if (kInfo != null)
                    kInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Shop::FastSaleShop / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }

        /// ============================================ DataSegment ============================================ ///

        [ProtoContract, Serializable]
        public class DataSegment : SheetData.DataUnit
        {
            [ProtoMember(1)] // Original Name : Index, FieldName : Index
            public int Index;
            [ProtoMember(2)] // Original Name : 카테고리, FieldName : Category
            public int Category;
            [ProtoMember(3)] // Original Name : 기간_시작일시, FieldName : BeginDate
            public string BeginDate;
            [ProtoMember(4)] // Original Name : 기간_종료일시, FieldName : EndDate
            public string EndDate;
            /// <summary>
            /// Value1 to Value3 are Int64; an input that does not fit a long fails conversion and
            /// is logged.
            /// </summary>
            [ProtoMember(5)] // Original Name : 값1, FieldName : Value1
            public Int64 Value1;
            [ProtoMember(6)] // Original Name : 값2, FieldName : Value2
            public Int64 Value2;
            [ProtoMember(7)] // Original Name : 값3, FieldName : Value3
            public Int64 Value3;

            public DataSegment()
            {
            }

            /// <summary>
            /// Null input is ignored before conversion, so a null cell keeps the field's previous
            /// value instead of clearing it.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kInfo = this.GetType().GetField(strName);

                    if (kInfo != null && kValue != null)
                        kInfo.SetValue(this, ConvToSystemTypeObject(kInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Shop::FastSaleShop::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other tables, its rows have no Index column, and its registry annotation names
    /// Account_Limit as the key field.
    /// </summary>
    [ProtoContract, Serializable]
    public class Account_Limit : SheetData
    {
        /// <summary>
        /// Int key to row-index list; tag 1 must stay stable like the other registries.
        /// </summary>
        [ProtoMember(1)] // Original Name : dicAccount_LimitByAccount_LimitRegistry, FieldName : Account_Limit
        public Dictionary<int, List<int>> dicAccount_LimitByAccount_LimitRegistry = new Dictionary<int, List<int>>();

        public Account_Limit()
        {
        }

        /// <summary>
        /// Same null-or-chunk result as the other Get methods: null for an unknown key, and a
        /// possibly empty chunk for a known one.
        /// </summary>
        public virtual ResultDataChunk GetAccount_LimitByAccount_Limit(int FindKey)
        {
            if (this.dicAccount_LimitByAccount_LimitRegistry == null)
                return null;

            List<int> kFindResult;

            if (!this.dicAccount_LimitByAccount_LimitRegistry.TryGetValue(FindKey, out kFindResult))
                return null;

            ResultDataChunk kDataChunk = new ResultDataChunk();

            int[] iDataArray = kFindResult.ToArray();

            for (int i = 0; i < iDataArray.Length; ++i)
            {
                SheetData.DataUnit kData = base.GetDataUnit(iDataArray[i]);

                if (kData != null)
                    kDataChunk.AddDataUnit(kData);
            }

            return kDataChunk;
        }

        /// <summary>
        /// A repeated (key, index) pair is stored twice, which doubles that row in later lookups.
        /// </summary>
        public virtual void SetAccount_LimitByAccount_Limit(int FindKey, int iDataIndex)
        {
            if (dicAccount_LimitByAccount_LimitRegistry == null)
                dicAccount_LimitByAccount_LimitRegistry = new Dictionary<int, List<int>>();

            List<int> kFindResult;

            if (!this.dicAccount_LimitByAccount_LimitRegistry.TryGetValue(FindKey, out kFindResult))
            {
                kFindResult = new List<int>();
                this.dicAccount_LimitByAccount_LimitRegistry.Add(FindKey, kFindResult);
            }

            kFindResult.Add(iDataIndex);
        }

        /// <summary>
        /// Dispatch goes through the runtime type, so a subclass method with the given name is
        /// found too.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo kInfo = this.GetType().GetMethod(strMethodName);
                if (kInfo != null)
                    kInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("InvokeException - Table_Shop::Account_Limit / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
            }
        }

        /// ============================================ DataSegment ============================================ ///

        [ProtoContract, Serializable]
        public class DataSegment : SheetData.DataUnit
        {
            /// <summary>
            /// This field shares the enclosing class's name. SetFieldValueByName("Account_Limit",
            /// ...) reaches it because GetField searches the DataSegment type.
            /// </summary>
            [ProtoMember(1)] // Original Name : Account_Limit, FieldName : Account_Limit
            public int Account_Limit;
            [ProtoMember(2)] // Original Name : Account_Limit_Count, FieldName : Account_Limit_Count
            public int Account_Limit_Count;
            [ProtoMember(3)] // Original Name : Account_Limit_Count_Per_Day, FieldName : Account_Limit_Count_Per_Day
            public int Account_Limit_Count_Per_Day;

            public DataSegment()
            {
            }

            /// <summary>
            /// Any field named here has to be one of the three public int fields; any other name is
            /// ignored.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo kInfo = this.GetType().GetField(strName);

                    if (kInfo != null && kValue != null)
                        kInfo.SetValue(this, ConvToSystemTypeObject(kInfo.FieldType, kValue));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("SetValueException - Table_Shop::Account_Limit::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// 데이터 테이블 시트 구조
    /// </summary>
    [ProtoContract, Serializable]
    public class Table_Shop : TableData
    {
        /// <summary>
        /// protobuf-net writes this enum by its numeric values, so renumbering changes how stored
        /// values read back. The member names are also the strings GetSheetDataByType looks up, and
        /// they match the sheet class names, such as Fund.
        /// </summary>
        [ProtoContract]
        public enum SheetType
        {
            Goods = 0,
            Market = 1,
            ShopCategory = 2,
            BasicGoods = 3,
            InductionPayment = 4,
            Fund = 5,
            InductionPayment_IMAGE_URL = 6,
            WeeklyCharacter = 7,
            FastSaleShop = 8,
            Account_Limit = 9,
        }

        /// <summary>
        /// Example: SheetType.Fund (5) becomes "Fund", so the call is GetSheetData("Fund"). An
        /// undefined value such as (SheetType)42 makes Enum.GetName return null, which is passed on
        /// as is. Renaming a member changes the string looked up.
        /// </summary>
        public virtual SheetData GetSheetDataByType(SheetType enSheetType)
        {
            return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));
        }
    }
}

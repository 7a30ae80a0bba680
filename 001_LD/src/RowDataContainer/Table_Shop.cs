/*
 * Defines four shop sheets. Each sheet stores rows and has one or more indexes that map a key
 * column to row positions, and each sheet has its own row type. A loader fills a sheet by calling
 * SetFieldValuesByMethodName with a setter name, key and value strings, and their types. The key
 * and value are converted and passed to a public Set…By… method, so one row can be registered
 * under several indexes. The getters read the same indexes back and resolve each position through
 * the base class's GetDataUnit into a ResultDataChunk. Row fields are filled one at a time through
 * SetFieldValueByName.
 */
namespace RowDataContainer {
    using ICSharpCode.SharpZipLib;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    /// <summary>
    /// Basic goods sheet, indexed only by its int ID column. Each row has five numbered groups of
    /// kind, kind ID, count, rate and view fields.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class BasicGoods : SheetData
    {
        /// <summary>
        /// Maps each ID to the row positions registered under it, in insertion order. Registering
        /// one position twice stores it twice.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public Dictionary<int, List<int>> dicBasicGoodsByIDRegistry = new Dictionary<int, List<int>>();

        /// <summary>
        /// A null map and an unknown ID both give null. A known ID whose positions all resolve to
        /// null gives an empty chunk, not null.
        /// </summary>
        public virtual ResultDataChunk GetBasicGoodsByID(int FindKey)
        {
            if (this.dicBasicGoodsByIDRegistry == null)
            {
                return null;
            }
            List<int> list = null;
            if (!this.dicBasicGoodsByIDRegistry.TryGetValue(FindKey, out list))
            {
                return null;
            }
            ResultDataChunk chunk = new ResultDataChunk();
            // The loop runs over a snapshot array, so appending to the same list while the loop
            // runs cannot break it.
            foreach (int iDataIndex in list.ToArray())
            {
                SheetData.DataUnit dataUnit = base.GetDataUnit(iDataIndex);
                if (dataUnit != null)
                {
                    chunk.AddDataUnit(dataUnit);
                }
            }
            return chunk;
        }

        /// <summary>
        /// For example, "SetBasicGoodsByID" with key type int, key "3" and value "0" converts both
        /// strings and calls SetBasicGoodsByID(3, 0). A name that matches no public method is
        /// ignored without logging.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo method = base.GetType().GetMethod(strMethodName);
                if (method != null)
                {
                    object objKey = SheetData.ConvToSystemTypeObject(kTypeKey, strKey);
                    object objValue = SheetData.ConvToSystemTypeObject(kTypeValue, strValue);
                    method.Invoke(this, new object[] { objKey, objValue });
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("InvokeException - " + "Table_Shop::BasicGoods" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + exception.Message);
            }
        }

        /// <summary>
        /// Lazily recreates the map if deserialization or other code left it null, then appends to
        /// the key's list.
        /// </summary>
        public virtual void SetBasicGoodsByID(int FindKey, int iDataIndex)
        {
            if (this.dicBasicGoodsByIDRegistry == null)
            {
                this.dicBasicGoodsByIDRegistry = new Dictionary<int, List<int>>();
            }
            List<int> list = null;
            if (!this.dicBasicGoodsByIDRegistry.TryGetValue(FindKey, out list))
            {
                list = new List<int>();
                this.dicBasicGoodsByIDRegistry.Add(FindKey, list);
            }
            list.Add(iDataIndex);
        }

        [ProtoBuf.ProtoContract]
        public class DataSegment : SheetData.DataUnit
        {
            /// <summary>
            /// Groups 1 to 3 use consecutive tags in the order kind, kind ID, count, rate and view.
            /// Group 1 starts at tag 3 after ID and Max_Count.
            /// </summary>
            [ProtoBuf.ProtoMember(1)]
            public int ID;
            [ProtoBuf.ProtoMember(2)]
            public int Max_Count;
            [ProtoBuf.ProtoMember(3)]
            public int Basic_Goods_Kind1;
            [ProtoBuf.ProtoMember(4)]
            public long Kind_ID1;
            [ProtoBuf.ProtoMember(5)]
            public int Kind_Count1;
            [ProtoBuf.ProtoMember(6)]
            public int Rate1;
            [ProtoBuf.ProtoMember(7)]
            public int View1;
            [ProtoBuf.ProtoMember(8)]
            public int Basic_Goods_Kind2;
            [ProtoBuf.ProtoMember(9)]
            public long Kind_ID2;
            [ProtoBuf.ProtoMember(10)]
            public int Kind_Count2;
            [ProtoBuf.ProtoMember(11)]
            public int Rate2;
            [ProtoBuf.ProtoMember(12)]
            public int View2;
            [ProtoBuf.ProtoMember(13)]
            public int Basic_Goods_Kind3;
            [ProtoBuf.ProtoMember(14)]
            public long Kind_ID3;
            [ProtoBuf.ProtoMember(15)]
            public int Kind_Count3;
            /// <summary>
            /// 0x10 is tag 16, and the hex tags continue up to 0x1b, which is tag 27.
            /// </summary>
            [ProtoBuf.ProtoMember(0x10)]
            public int Rate3;
            [ProtoBuf.ProtoMember(0x11)]
            public int View3;
            [ProtoBuf.ProtoMember(0x12)]
            public int Basic_Goods_Kind4;
            [ProtoBuf.ProtoMember(0x13)]
            public long Kind_ID4;
            /// <summary>
            /// In group 4, Rate4 and View4 take tags 20 and 21 and Kind_Count4 takes 22. Groups 1
            /// to 3 and 5 give the count the tag right after the kind ID. Changing these tags to
            /// match would misread stored data.
            /// </summary>
            [ProtoBuf.ProtoMember(0x14)]
            public int Rate4;
            [ProtoBuf.ProtoMember(0x15)]
            public int View4;
            [ProtoBuf.ProtoMember(0x16)]
            public int Kind_Count4;
            [ProtoBuf.ProtoMember(0x17)]
            public int Basic_Goods_Kind5;
            [ProtoBuf.ProtoMember(0x18)]
            public long Kind_ID5;
            [ProtoBuf.ProtoMember(0x19)]
            public int Kind_Count5;
            [ProtoBuf.ProtoMember(0x1a)]
            public int Rate5;
            [ProtoBuf.ProtoMember(0x1b)]
            public int View5;

            /// <summary>
            /// Field names must match the declared names exactly, including case and the trailing
            /// group digit, as in "Kind_ID3".
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo field = base.GetType().GetField(strName);
                    // A null value or a name with no public field is skipped quietly. A row that
                    // has never been assigned keeps the default 0 in that field.
                    if ((field != null) && (kValue != null))
                    {
                        field.SetValue(this, SheetData.ConvToSystemTypeObject(field.FieldType, kValue));
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogError("SetValueException - " + "Table_Shop::BasicGoods" + "::" + "DataSegment" + " / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + exception.Message);
                }
            }
        }
    }

    /// <summary>
    /// Goods sheet with four independent indexes over the same rows: by ID with long keys, and by
    /// index, kind and category with int keys. Each index is filled by its own setter, so a row can
    /// be found only under the keys registered for it.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Goods : SheetData
    {
        // IDs of the jewel tree's quick-gain goods, one per well (category JEWELTREE).
        public enum GoodsID
        {
            JEWEL_TREE_SPEED_0 = 2601,
            JEWEL_TREE_SPEED_1 = 2602,
        }

        /// <summary>
        /// The tags 3, 4, 1 and 2 do not follow declaration order. Keep each map's tag when moving
        /// or adding fields.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public Dictionary<long, List<int>> dicGoodsByIDRegistry = new Dictionary<long, List<int>>();
        [ProtoBuf.ProtoMember(4)]
        public Dictionary<int, List<int>> dicGoodsByIndexRegistry = new Dictionary<int, List<int>>();
        [ProtoBuf.ProtoMember(1)]
        public Dictionary<int, List<int>> dicGoodsByKindRegistry = new Dictionary<int, List<int>>();
        [ProtoBuf.ProtoMember(2)]
        public Dictionary<int, List<int>> dicGoodsByCategoryRegistry = new Dictionary<int, List<int>>();

        /// <summary>
        /// A category key can gather any number of rows. The chunk lists them in the order they
        /// were registered through SetGoodsByCategory.
        /// </summary>
        public virtual ResultDataChunk GetGoodsByCategory(int FindKey)
        {
            if (this.dicGoodsByCategoryRegistry == null)
            {
                return null;
            }
            List<int> list = null;
            if (!this.dicGoodsByCategoryRegistry.TryGetValue(FindKey, out list))
            {
                return null;
            }
            ResultDataChunk chunk = new ResultDataChunk();
            foreach (int iDataIndex in list.ToArray())
            {
                SheetData.DataUnit dataUnit = base.GetDataUnit(iDataIndex);
                if (dataUnit != null)
                {
                    chunk.AddDataUnit(dataUnit);
                }
            }
            return chunk;
        }

        /// <summary>
        /// This is the only Goods index with long keys. A loader reaching SetGoodsByID through
        /// reflection must therefore convert its key with a long type.
        /// </summary>
        public virtual ResultDataChunk GetGoodsByID(long FindKey)
        {
            if (this.dicGoodsByIDRegistry == null)
            {
                return null;
            }
            List<int> list = null;
            if (!this.dicGoodsByIDRegistry.TryGetValue(FindKey, out list))
            {
                return null;
            }
            ResultDataChunk chunk = new ResultDataChunk();
            foreach (int iDataIndex in list.ToArray())
            {
                SheetData.DataUnit dataUnit = base.GetDataUnit(iDataIndex);
                if (dataUnit != null)
                {
                    chunk.AddDataUnit(dataUnit);
                }
            }
            return chunk;
        }

        /// <summary>
        /// Returns null for an index value that was never registered and also for a null map, so
        /// the result alone cannot tell these cases apart.
        /// </summary>
        public virtual ResultDataChunk GetGoodsByIndex(int FindKey)
        {
            if (this.dicGoodsByIndexRegistry == null)
            {
                return null;
            }
            List<int> list = null;
            if (!this.dicGoodsByIndexRegistry.TryGetValue(FindKey, out list))
            {
                return null;
            }
            ResultDataChunk chunk = new ResultDataChunk();
            foreach (int iDataIndex in list.ToArray())
            {
                SheetData.DataUnit dataUnit = base.GetDataUnit(iDataIndex);
                if (dataUnit != null)
                {
                    chunk.AddDataUnit(dataUnit);
                }
            }
            return chunk;
        }

        /// <summary>
        /// Same lookup steps as the other three getters, but reads the kind map. Rows come back in
        /// the order SetGoodsByKind recorded them.
        /// </summary>
        public virtual ResultDataChunk GetGoodsByKind(int FindKey)
        {
            if (this.dicGoodsByKindRegistry == null)
            {
                return null;
            }
            List<int> list = null;
            if (!this.dicGoodsByKindRegistry.TryGetValue(FindKey, out list))
            {
                return null;
            }
            ResultDataChunk chunk = new ResultDataChunk();
            foreach (int iDataIndex in list.ToArray())
            {
                SheetData.DataUnit dataUnit = base.GetDataUnit(iDataIndex);
                if (dataUnit != null)
                {
                    chunk.AddDataUnit(dataUnit);
                }
            }
            return chunk;
        }

        /// <summary>
        /// The method is found by name alone, so a second public overload of any setter would make
        /// GetMethod throw AmbiguousMatchException. That exception is caught and logged, and the
        /// call is skipped.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo method = base.GetType().GetMethod(strMethodName);
                if (method != null)
                {
                    object objKey = SheetData.ConvToSystemTypeObject(kTypeKey, strKey);
                    object objValue = SheetData.ConvToSystemTypeObject(kTypeValue, strValue);
                    method.Invoke(this, new object[] { objKey, objValue });
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("InvokeException - " + "Table_Shop::Goods" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + exception.Message);
            }
        }

        /// <summary>
        /// Appends the row position under its category. The other three indexes are not touched, so
        /// each must be set separately.
        /// </summary>
        public virtual void SetGoodsByCategory(int FindKey, int iDataIndex)
        {
            if (this.dicGoodsByCategoryRegistry == null)
            {
                this.dicGoodsByCategoryRegistry = new Dictionary<int, List<int>>();
            }
            List<int> list = null;
            if (!this.dicGoodsByCategoryRegistry.TryGetValue(FindKey, out list))
            {
                list = new List<int>();
                this.dicGoodsByCategoryRegistry.Add(FindKey, list);
            }
            list.Add(iDataIndex);
        }

        /// <summary>
        /// Registering the same ID for two positions keeps both, and GetGoodsByID then returns both
        /// rows.
        /// </summary>
        public virtual void SetGoodsByID(long FindKey, int iDataIndex)
        {
            if (this.dicGoodsByIDRegistry == null)
            {
                this.dicGoodsByIDRegistry = new Dictionary<long, List<int>>();
            }
            List<int> list = null;
            if (!this.dicGoodsByIDRegistry.TryGetValue(FindKey, out list))
            {
                list = new List<int>();
                this.dicGoodsByIDRegistry.Add(FindKey, list);
            }
            list.Add(iDataIndex);
        }

        /// <summary>
        /// Keys here come from the row's Index column, which is separate from the row position
        /// stored as the value.
        /// </summary>
        public virtual void SetGoodsByIndex(int FindKey, int iDataIndex)
        {
            if (this.dicGoodsByIndexRegistry == null)
            {
                this.dicGoodsByIndexRegistry = new Dictionary<int, List<int>>();
            }
            List<int> list = null;
            if (!this.dicGoodsByIndexRegistry.TryGetValue(FindKey, out list))
            {
                list = new List<int>();
                this.dicGoodsByIndexRegistry.Add(FindKey, list);
            }
            list.Add(iDataIndex);
        }

        /// <summary>
        /// Creates the kind map if it is null, then adds the key's list on first use before
        /// appending.
        /// </summary>
        public virtual void SetGoodsByKind(int FindKey, int iDataIndex)
        {
            if (this.dicGoodsByKindRegistry == null)
            {
                this.dicGoodsByKindRegistry = new Dictionary<int, List<int>>();
            }
            List<int> list = null;
            if (!this.dicGoodsByKindRegistry.TryGetValue(FindKey, out list))
            {
                list = new List<int>();
                this.dicGoodsByKindRegistry.Add(FindKey, list);
            }
            list.Add(iDataIndex);
        }

        [ProtoBuf.ProtoContract]
        public class DataSegment : SheetData.DataUnit
        {
            /// <summary>
            /// The tags 1 to 25 are spread across the declarations out of order, and Basic_Goods is
            /// written as 0x13, which is tag 19. Each field's serialized identity comes from its
            /// tag.
            /// </summary>
            [ProtoBuf.ProtoMember(3)]
            public int Category;
            [ProtoBuf.ProtoMember(14)]
            public int Currency;
            [ProtoBuf.ProtoMember(25)]
            public int Showwindow;
            [ProtoBuf.ProtoMember(4)]
            public int Sorting;

            [ProtoBuf.ProtoMember(13)]
            public int Account_Limit;

            [ProtoBuf.ProtoMember(15)]
            public long BuyID;

            /// <summary>
            /// Basic_Goods is an int field. Any link to the BasicGoods sheet's ID column is left to
            /// the calling code.
            /// </summary>
            [ProtoBuf.ProtoMember(0x13)]
            public int Basic_Goods;

            [ProtoBuf.ProtoMember(12)]
            public int Count_Max;

            [ProtoBuf.ProtoMember(11)]
            public int Count_Min;

            [ProtoBuf.ProtoMember(6)]
            public long ID;

            [ProtoBuf.ProtoMember(7)]
            public string Icon;

            [ProtoBuf.ProtoMember(20)]
            public int Mileage;

            [ProtoBuf.ProtoMember(8)]
            public string Name;

            [ProtoBuf.ProtoMember(21)]
            public int VIP_Point;

            [ProtoBuf.ProtoMember(22)]
            public int Benefit_Reward;

            [ProtoBuf.ProtoMember(5)]
            public int Kind;

            [ProtoBuf.ProtoMember(2)]
            public string Label;

            [ProtoBuf.ProtoMember(10)]
            public string Description;

            [ProtoBuf.ProtoMember(18)]
            public int Not_Buy;

            [ProtoBuf.ProtoMember(1)]
            public int Index;

            [ProtoBuf.ProtoMember(17)]
            public int Price_Max;

            [ProtoBuf.ProtoMember(16)]
            public int Price_Min;

            [ProtoBuf.ProtoMember(9)]
            public string PopUpName;

            [ProtoBuf.ProtoMember(23)]
            public string Bonus_Type;

            [ProtoBuf.ProtoMember(24)]
            public string Benefit_Description;

            /// <summary>
            /// String columns such as Name, Icon and Bonus_Type pass through the same conversion as
            /// numeric ones, using the field's declared type.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo field = base.GetType().GetField(strName);
                    // The value is converted only after the field is found, so an unknown column
                    // name never reaches the conversion.
                    if ((field != null) && (kValue != null))
                    {
                        field.SetValue(this, SheetData.ConvToSystemTypeObject(field.FieldType, kValue));
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogError("SetValueException - " + "Table_Shop::Goods" + "::" + "DataSegment" + " / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + exception.Message);
                }
            }
        }
    }

    /// <summary>
    /// Store mapping sheet with two indexes: an int goods ID and a string product ID.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Market : SheetData
    {
        // The store a product ID belongs to; in-app products are bought on the platform's GEM store.
        public enum MarketType
        {
            GEM = 1,
        }

        /// <summary>
        /// Tag 1 is the goods ID map and tag 2 is the product ID map. Both hold row positions in
        /// insertion order.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public Dictionary<int, List<int>> dicMarketByGoodsIDRegistry = new Dictionary<int, List<int>>();
        [ProtoBuf.ProtoMember(2)]
        public Dictionary<string, List<int>> dicMarketByProductIDRegistry = new Dictionary<string, List<int>>();

        /// <summary>
        /// The key is an int here, while Goods.GetGoodsByID takes a long. Callers moving between
        /// the two sheets convert the type themselves.
        /// </summary>
        public virtual ResultDataChunk GetMarketByGoodsID(int FindKey)
        {
            if (this.dicMarketByGoodsIDRegistry == null)
            {
                return null;
            }
            List<int> list = null;
            if (!this.dicMarketByGoodsIDRegistry.TryGetValue(FindKey, out list))
            {
                return null;
            }
            ResultDataChunk chunk = new ResultDataChunk();
            foreach (int iDataIndex in list.ToArray())
            {
                SheetData.DataUnit dataUnit = base.GetDataUnit(iDataIndex);
                if (dataUnit != null)
                {
                    chunk.AddDataUnit(dataUnit);
                }
            }
            return chunk;
        }

        /// <summary>
        /// String keys use the dictionary's default ordinal, case-sensitive comparison, so "abc"
        /// and "ABC" are different keys. A null key makes TryGetValue throw ArgumentNullException,
        /// and this method does not catch it.
        /// </summary>
        public virtual ResultDataChunk GetMarketByProductID(string FindKey)
        {
            if (this.dicMarketByProductIDRegistry == null)
            {
                return null;
            }
            List<int> list = null;
            if (!this.dicMarketByProductIDRegistry.TryGetValue(FindKey, out list))
            {
                return null;
            }
            ResultDataChunk chunk = new ResultDataChunk();
            foreach (int iDataIndex in list.ToArray())
            {
                SheetData.DataUnit dataUnit = base.GetDataUnit(iDataIndex);
                if (dataUnit != null)
                {
                    chunk.AddDataUnit(dataUnit);
                }
            }
            return chunk;
        }

        /// <summary>
        /// Key and value are converted with the types supplied by the caller. A string key type for
        /// SetMarketByProductID keeps the product ID text for the index.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo method = base.GetType().GetMethod(strMethodName);
                if (method != null)
                {
                    object objKey = SheetData.ConvToSystemTypeObject(kTypeKey, strKey);
                    object objValue = SheetData.ConvToSystemTypeObject(kTypeValue, strValue);
                    method.Invoke(this, new object[] { objKey, objValue });
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("InvokeException - " + "Table_Shop::Market" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + exception.Message);
            }
        }

        /// <summary>
        /// Appends under the goods ID, so several product IDs registered for one goods ID all come
        /// back from GetMarketByGoodsID.
        /// </summary>
        public virtual void SetMarketByGoodsID(int FindKey, int iDataIndex)
        {
            if (this.dicMarketByGoodsIDRegistry == null)
            {
                this.dicMarketByGoodsIDRegistry = new Dictionary<int, List<int>>();
            }
            List<int> list = null;
            if (!this.dicMarketByGoodsIDRegistry.TryGetValue(FindKey, out list))
            {
                list = new List<int>();
                this.dicMarketByGoodsIDRegistry.Add(FindKey, list);
            }
            list.Add(iDataIndex);
        }

        /// <summary>
        /// A null product ID throws inside TryGetValue. When the call arrives through
        /// SetFieldValuesByMethodName, that exception is logged and the row is not indexed.
        /// </summary>
        public virtual void SetMarketByProductID(string FindKey, int iDataIndex)
        {
            if (this.dicMarketByProductIDRegistry == null)
            {
                this.dicMarketByProductIDRegistry = new Dictionary<string, List<int>>();
            }
            List<int> list = null;
            if (!this.dicMarketByProductIDRegistry.TryGetValue(FindKey, out list))
            {
                list = new List<int>();
                this.dicMarketByProductIDRegistry.Add(FindKey, list);
            }
            list.Add(iDataIndex);
        }

        [ProtoBuf.ProtoContract]
        public class DataSegment : SheetData.DataUnit
        {
            [ProtoBuf.ProtoMember(3)]
            public int GoodsID;
            /// <summary>
            /// Stored as a plain int rather than the MarketType enum, so any numeric value read
            /// from the sheet is kept, including ones the enum does not name.
            /// </summary>
            [ProtoBuf.ProtoMember(2)]
            public int MarketType;
            [ProtoBuf.ProtoMember(1)]
            public string ProductID;

            /// <summary>
            /// ProductID is the only string column here, and GoodsID and MarketType are converted
            /// to int.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo field = base.GetType().GetField(strName);
                    if ((field != null) && (kValue != null))
                    {
                        field.SetValue(this, SheetData.ConvToSystemTypeObject(field.FieldType, kValue));
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogError("SetValueException - " + "Table_Shop::Market" + "::" + "DataSegment" + " / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + exception.Message);
                }
            }
        }
    }

    /// <summary>
    /// Shop category sheet with two independent maps over the same rows, one by category group and
    /// one by category type.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class ShopCategory : SheetData
    {
        /// <summary>
        /// Tag 1 is the group index and tag 2 is the type index.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public Dictionary<int, List<int>> dicShopCategoryByCategory_GroupRegistry = new Dictionary<int, List<int>>();
        [ProtoBuf.ProtoMember(2)]
        public Dictionary<int, List<int>> dicShopCategoryByCategory_TypeRegistry = new Dictionary<int, List<int>>();

        /// <summary>
        /// Several categories can share a group. The chunk returns them in the order
        /// SetShopCategoryByCategory_Group registered them.
        /// </summary>
        public virtual ResultDataChunk GetShopCategoryByCategory_Group(int FindKey)
        {
            if (this.dicShopCategoryByCategory_GroupRegistry == null)
            {
                return null;
            }
            List<int> list = null;
            if (!this.dicShopCategoryByCategory_GroupRegistry.TryGetValue(FindKey, out list))
            {
                return null;
            }
            ResultDataChunk chunk = new ResultDataChunk();
            foreach (int iDataIndex in list.ToArray())
            {
                SheetData.DataUnit dataUnit = base.GetDataUnit(iDataIndex);
                if (dataUnit != null)
                {
                    chunk.AddDataUnit(dataUnit);
                }
            }
            return chunk;
        }

        /// <summary>
        /// Looks up by category type alone, so rows from different groups that share a type come
        /// back together.
        /// </summary>
        public virtual ResultDataChunk GetShopCategoryByCategory_Type(int FindKey)
        {
            if (this.dicShopCategoryByCategory_TypeRegistry == null)
            {
                return null;
            }
            List<int> list = null;
            if (!this.dicShopCategoryByCategory_TypeRegistry.TryGetValue(FindKey, out list))
            {
                return null;
            }
            ResultDataChunk chunk = new ResultDataChunk();
            foreach (int iDataIndex in list.ToArray())
            {
                SheetData.DataUnit dataUnit = base.GetDataUnit(iDataIndex);
                if (dataUnit != null)
                {
                    chunk.AddDataUnit(dataUnit);
                }
            }
            return chunk;
        }

        /// <summary>
        /// The method name picks which of the two indexes receives the row. The same key and value
        /// strings can be sent twice with different names to register a row in both.
        /// </summary>
        public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
        {
            try
            {
                MethodInfo method = base.GetType().GetMethod(strMethodName);
                if (method != null)
                {
                    object objKey = SheetData.ConvToSystemTypeObject(kTypeKey, strKey);
                    object objValue = SheetData.ConvToSystemTypeObject(kTypeValue, strValue);
                    method.Invoke(this, new object[] { objKey, objValue });
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("InvokeException - " + "Table_Shop::ShopCategory" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + exception.Message);
            }
        }

        /// <summary>
        /// Appends without checking duplicates, so repeated loads of one row list its position more
        /// than once.
        /// </summary>
        public virtual void SetShopCategoryByCategory_Group(int FindKey, int iDataIndex)
        {
            if (this.dicShopCategoryByCategory_GroupRegistry == null)
            {
                this.dicShopCategoryByCategory_GroupRegistry = new Dictionary<int, List<int>>();
            }
            List<int> list = null;
            if (!this.dicShopCategoryByCategory_GroupRegistry.TryGetValue(FindKey, out list))
            {
                list = new List<int>();
                this.dicShopCategoryByCategory_GroupRegistry.Add(FindKey, list);
            }
            list.Add(iDataIndex);
        }

        /// <summary>
        /// Builds the type map lazily, matching the group setter, so either index can be filled
        /// first.
        /// </summary>
        public virtual void SetShopCategoryByCategory_Type(int FindKey, int iDataIndex)
        {
            if (this.dicShopCategoryByCategory_TypeRegistry == null)
            {
                this.dicShopCategoryByCategory_TypeRegistry = new Dictionary<int, List<int>>();
            }
            List<int> list = null;
            if (!this.dicShopCategoryByCategory_TypeRegistry.TryGetValue(FindKey, out list))
            {
                list = new List<int>();
                this.dicShopCategoryByCategory_TypeRegistry.Add(FindKey, list);
            }
            list.Add(iDataIndex);
        }

        [ProtoBuf.ProtoContract]
        public class DataSegment : SheetData.DataUnit
        {
            /// <summary>
            /// Tags 4 to 7 are declared in reverse order, and 0xc is tag 12.
            /// </summary>
            [ProtoBuf.ProtoMember(1)]
            public int Index;
            [ProtoBuf.ProtoMember(2)]
            public int Category_Group;
            [ProtoBuf.ProtoMember(3)]
            public int Category_Type;
            [ProtoBuf.ProtoMember(7)]
            public int Retention_Time;
            [ProtoBuf.ProtoMember(6)]
            public int Renewal_Time;
            [ProtoBuf.ProtoMember(5)]
            public int Renewal_Type;
            [ProtoBuf.ProtoMember(4)]
            public int Items_Level_Check;
            [ProtoBuf.ProtoMember(8)]
            public int Renewal_Currency;
            [ProtoBuf.ProtoMember(9)]
            public int Renewal_Currency_Price;
            [ProtoBuf.ProtoMember(10)]
            public int Sell_Count;
            [ProtoBuf.ProtoMember(11)]
            public int SpecialMileageValue;
            /// <summary>
            /// SpecialMileage is the only long column in this row type.
            /// </summary>
            [ProtoBuf.ProtoMember(0xc)]
            public long SpecialMileage;
            [ProtoBuf.ProtoMember(13)]
            public int Account_Max;

            /// <summary>
            /// The catch logs the field name and value with the exception message and does not
            /// rethrow, so loading continues with the next column.
            /// </summary>
            public override void SetFieldValueByName(string strName, object kValue)
            {
                try
                {
                    FieldInfo field = base.GetType().GetField(strName);
                    // A null value leaves the field at its current value, which is 0 for a newly
                    // created row.
                    if ((field != null) && (kValue != null))
                    {
                        field.SetValue(this, SheetData.ConvToSystemTypeObject(field.FieldType, kValue));
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogError("SetValueException - " + "Table_Shop::ShopCategory" + "::" + "DataSegment" + " / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + exception.Message);
                }
            }
        }
    }
}

/*
 * Holds protobuf-serializable lookup tables for item sheets. Each SheetData subclass reaches its
 * rows through the inherited GetDataUnit, and keeps one or more dictionaries that map a key value
 * to a list of row indices. SetFieldValuesByMethodName lets a caller name a Set...By... method
 * that appends a row index under a key. Each nested DataSegment's SetFieldValueByName fills one
 * row field by name, and both paths convert their inputs through ConvToSystemTypeObject.
 * Get...By... turns a key back into a ResultDataChunk of rows, and Table_Item resolves a sheet
 * from the name of a SheetType member.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf;
using UnityEngine;

namespace RowDataContainer
{
	/// <summary>
	/// Sheet indexed two ways, by a long item ID and by an int type. One row index can be
	/// registered under both registries, and more than once under the same key.
	/// </summary>
	[ProtoContract]
	public class ShopBox : SheetData
	{
		/// <summary>
		/// Maps an item ID to row indices in registration order. As protobuf tag 1, the index
		/// itself is serialized with the sheet, so a deserialized copy can answer lookups.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicShopBoxByItemIDRegistry = new Dictionary<long, List<int>>();

		[ProtoMember(2)]
		public Dictionary<int, List<int>> dicShopBoxByTypeRegistry = new Dictionary<int, List<int>>();

		/// <summary>
		/// Resolves each stored index through GetDataUnit. For example, after
		/// SetShopBoxByItemID(5001, 3) and SetShopBoxByItemID(5001, 7), a call with 5001 yields a
		/// chunk holding rows 3 and 7 in that order. A key that was never registered yields null
		/// rather than an empty chunk, so callers must test for null.
		/// </summary>
		public virtual ResultDataChunk GetShopBoxByItemID(long FindKey)
		{
			// Covers the case where the registry field has been set to null. Lookups then behave
			// as if no key exists instead of throwing.
			if(dicShopBoxByItemIDRegistry == null)
				return null;

			List<int> refList = null;
			if(dicShopBoxByItemIDRegistry.TryGetValue(FindKey, out refList) == false)
				return null;

			ResultDataChunk kDataChunk = new ResultDataChunk();
			// Enumerates an array copy of the index list, so the loop walks a snapshot. Indices
			// for which GetDataUnit returns null are skipped rather than added.
			foreach(int iDataIndex in refList.ToArray())
			{
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null)
					kDataChunk.AddDataUnit(kDataUnit);
			}

			// A key whose indices all resolve to null still returns a non-null, empty chunk. This
			// is unlike the missing-key case, which returns null.
			return kDataChunk;
		}

		/// <summary>
		/// Appends iDataIndex under FindKey and recreates the registry if it is null. Nothing is
		/// validated here, so an index with no matching row is only filtered out later by the
		/// getter.
		/// </summary>
		public virtual void SetShopBoxByItemID(long FindKey, int iDataIndex)
		{
			if(dicShopBoxByItemIDRegistry == null)
				dicShopBoxByItemIDRegistry = new Dictionary<long, List<int>>();

			List<int> refList = null;
			// The first registration of a key creates its list. Later registrations append to the
			// same list instance.
			if(dicShopBoxByItemIDRegistry.TryGetValue(FindKey, out refList) == false)
			{
				refList = new List<int>();
				dicShopBoxByItemIDRegistry.Add(FindKey, refList);
			}
			// Duplicates are not filtered. Registering (5001, 3) twice leaves [3, 3], and the
			// getter then adds row 3 to the chunk twice.
			refList.Add(iDataIndex);
		}

		/// <summary>
		/// Same lookup as GetShopBoxByItemID, but keyed by the int type registry. It returns null
		/// for an unknown key and a possibly empty chunk otherwise.
		/// </summary>
		public virtual ResultDataChunk GetShopBoxByType(int FindKey)
		{
			if(dicShopBoxByTypeRegistry == null)
				return null;

			List<int> refList = null;
			if(dicShopBoxByTypeRegistry.TryGetValue(FindKey, out refList) == false)
				return null;

			ResultDataChunk kDataChunk = new ResultDataChunk();
			foreach(int iDataIndex in refList.ToArray())
			{
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null)
					kDataChunk.AddDataUnit(kDataUnit);
			}

			return kDataChunk;
		}

		public virtual void SetShopBoxByType(int FindKey, int iDataIndex)
		{
			if(dicShopBoxByTypeRegistry == null)
				dicShopBoxByTypeRegistry = new Dictionary<int, List<int>>();

			List<int> refList = null;
			if(dicShopBoxByTypeRegistry.TryGetValue(FindKey, out refList) == false)
			{
				refList = new List<int>();
				dicShopBoxByTypeRegistry.Add(FindKey, refList);
			}
			refList.Add(iDataIndex);
		}

		/// <summary>
		/// Calls a public method of this sheet chosen by name with a converted key and value. For
		/// example, the name "SetShopBoxByItemID" with kTypeKey long and kTypeValue int converts
		/// strKey and strValue and appends that index. The key type must match the target
		/// parameter: an int-typed key passed to a long parameter makes Invoke throw, which ends in
		/// the log below.
		/// </summary>
		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				// GetType() returns the runtime type, so a subclass's overrides and extra public
				// methods are reachable. An overloaded name makes GetMethod throw
				// AmbiguousMatchException, which the catch logs.
				MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				// An unknown method name is a silent no-op: nothing is invoked and nothing is
				// logged.
				if(kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(System.Exception ex)
			{
				// The log names the table and sheet as fixed strings. Exceptions raised inside the
				// invoked method arrive wrapped in TargetInvocationException, so ex.Message is the
				// wrapper's text.
				Debug.LogError("InvokeException - " + "Table_Item" + "::" + "ShopBox" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey +
					" / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + ex.Message);
			}
		}

		/// <summary>
		/// One row of the sheet. The registries above store only the integer indices under which
		/// GetDataUnit finds these rows.
		/// </summary>
		[ProtoContract]
		public class DataSegment : DataUnit
		{
			/// <summary>
			/// The ProtoMember numbers fix each field's tag in the protobuf wire format.
			/// Renumbering or reusing a tag changes how earlier serialized data is read, while
			/// renaming a field alone does not.
			/// </summary>
			[ProtoMember(1)]
			public int Index = 0;

			[ProtoMember(2)]
			public long ItemId = 0;

			[ProtoMember(3)]
			public int Action = 0;

			[ProtoMember(4)]
			public int Type = 0;

			[ProtoMember(5)]
			public long Value = 0;

			[ProtoMember(6)]
			public int Count = 0;

			[ProtoMember(7)]
			public int Rate = 0;

			[ProtoMember(8)]
			public int Items_Level = 0;

			[ProtoMember(9)]
			public int Price_Currency = 0;

			[ProtoMember(10)]
			public int Price_Value = 0;

			/// <summary>
			/// Stored as a byte, so only values 0 through 255 fit. Any converted value must land in
			/// that range.
			/// </summary>
			[ProtoMember(11)]
			public byte MileageCheck = 0;

			/// <summary>
			/// Sets one public field by its exact name, converting kValue to that field's declared
			/// type through ConvToSystemTypeObject. A row can therefore be filled column by column
			/// from generic values.
			/// </summary>
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo FI = this.GetType().GetField(strName);
					// An unknown field name or a null value leaves the row unchanged without
					// logging, so the field keeps its default. Only conversion or assignment
					// failures reach the catch.
					if(FI != null && kValue != null)
						FI.SetValue(this, ConvToSystemTypeObject(FI.FieldType, kValue));
				}
				catch(System.Exception ex)
				{
					Debug.LogError("SetValueException - " + "Table_Item" + "::" + "ShopBox" + "::" + "DataSegment" + " / FieldName: " + strName +
						" / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + ex.Message);
				}
			}
		}
	}

	/// <summary>
	/// Sheet with a single registry keyed by a long ID. It follows the same append and lookup rules
	/// as ShopBox.
	/// </summary>
	[ProtoContract]
	public class EnchantStatus : SheetData
	{
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicEnchantStatusByIDRegistry = new Dictionary<long, List<int>>();

		public virtual ResultDataChunk GetEnchantStatusByID(long FindKey)
		{
			if(dicEnchantStatusByIDRegistry == null)
				return null;

			List<int> refList = null;
			if(dicEnchantStatusByIDRegistry.TryGetValue(FindKey, out refList) == false)
				return null;

			ResultDataChunk kDataChunk = new ResultDataChunk();
			foreach(int iDataIndex in refList.ToArray())
			{
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null)
					kDataChunk.AddDataUnit(kDataUnit);
			}

			return kDataChunk;
		}

		public virtual void SetEnchantStatusByID(long FindKey, int iDataIndex)
		{
			if(dicEnchantStatusByIDRegistry == null)
				dicEnchantStatusByIDRegistry = new Dictionary<long, List<int>>();

			List<int> refList = null;
			if(dicEnchantStatusByIDRegistry.TryGetValue(FindKey, out refList) == false)
			{
				refList = new List<int>();
				dicEnchantStatusByIDRegistry.Add(FindKey, refList);
			}
			refList.Add(iDataIndex);
		}

		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if(kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(System.Exception ex)
			{
				Debug.LogError("InvokeException - " + "Table_Item" + "::" + "EnchantStatus" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey +
					" / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + ex.Message);
			}
		}

		[ProtoContract]
		public class DataSegment : DataUnit
		{
			/// <summary>
			/// Declared long here, while EnchantExchangePrice's Index_Item is an int. Values from
			/// one cannot be assumed to fit the other's type.
			/// </summary>
			[ProtoMember(1)]
			public long Index_Item = 0;

			[ProtoMember(2)]
			public int Shine = 0;

			[ProtoMember(3)]
			public int ShineLink = 0;

			[ProtoMember(4)]
			public int JewelType = 0;

			[ProtoMember(5)]
			public int Grade = 0;

			/// <summary>
			/// String fields start as null, unlike the numeric fields, which start at 0. Readers
			/// get null for any row where this column was never set.
			/// </summary>
			[ProtoMember(6)]
			public string Ability_Status;

			[ProtoMember(7)]
			public float Ability_Value = 0;

			[ProtoMember(8)]
			public int UpgradeIndex = 0;

			[ProtoMember(9)]
			public string SubAbility_Status;

			[ProtoMember(10)]
			public float SubAbility_Value = 0;

			[ProtoMember(11)]
			public int SubUpgradeIndex = 0;

			[ProtoMember(12)]
			public int EnchantAbility = 0;

			[ProtoMember(13)]
			public int RecommendJewelGroup = 0;

			/// <summary>
			/// Array fields start as empty arrays, so an unset column reads as length 0 rather than
			/// null.
			/// </summary>
			[ProtoMember(14)]
			public int[] SuperMainPlus = new int[0];

			[ProtoMember(15)]
			public int[] SuperSubPlus = new int[0];

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo FI = this.GetType().GetField(strName);
					if(FI != null && kValue != null)
						FI.SetValue(this, ConvToSystemTypeObject(FI.FieldType, kValue));
				}
				catch(System.Exception ex)
				{
					Debug.LogError("SetValueException - " + "Table_Item" + "::" + "EnchantStatus" + "::" + "DataSegment" + " / FieldName: " + strName +
						" / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + ex.Message);
				}
			}
		}
	}

	/// <summary>
	/// Sheet keyed by an int index through one registry. Its get and set behave like the other
	/// single-key sheets.
	/// </summary>
	[ProtoContract]
	public class EnchantAbility : SheetData
	{
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicEnchantAbilityByIndexRegistry = new Dictionary<int, List<int>>();

		public virtual ResultDataChunk GetEnchantAbilityByIndex(int FindKey)
		{
			if(dicEnchantAbilityByIndexRegistry == null)
				return null;

			List<int> refList = null;
			if(dicEnchantAbilityByIndexRegistry.TryGetValue(FindKey, out refList) == false)
				return null;

			ResultDataChunk kDataChunk = new ResultDataChunk();
			foreach(int iDataIndex in refList.ToArray())
			{
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null)
					kDataChunk.AddDataUnit(kDataUnit);
			}

			return kDataChunk;
		}

		public virtual void SetEnchantAbilityByIndex(int FindKey, int iDataIndex)
		{
			if(dicEnchantAbilityByIndexRegistry == null)
				dicEnchantAbilityByIndexRegistry = new Dictionary<int, List<int>>();

			List<int> refList = null;
			if(dicEnchantAbilityByIndexRegistry.TryGetValue(FindKey, out refList) == false)
			{
				refList = new List<int>();
				dicEnchantAbilityByIndexRegistry.Add(FindKey, refList);
			}
			refList.Add(iDataIndex);
		}

		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if(kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(System.Exception ex)
			{
				Debug.LogError("InvokeException - " + "Table_Item" + "::" + "EnchantAbility" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey +
					" / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + ex.Message);
			}
		}

		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int Index = 0;

			[ProtoMember(2)]
			public int EnchantAbility_Group = 0;

			[ProtoMember(3)]
			public int StatusRate = 0;

			[ProtoMember(4)]
			public string Status;

			[ProtoMember(5)]
			public float StatusValue = 0;

			[ProtoMember(6)]
			public string Image;

			/// <summary>
			/// The three colour components are kept as separate strings. Any numeric parsing
			/// happens outside this class.
			/// </summary>
			[ProtoMember(7)]
			public string BgcolorR;

			[ProtoMember(8)]
			public string BgcolorG;

			[ProtoMember(9)]
			public string BgcolorB;

			/// <summary>
			/// A float array, in contrast to the int arrays on EnchantStatus rows. It defaults to
			/// empty.
			/// </summary>
			[ProtoMember(10)]
			public float[] SuperOptionPlus = new float[0];

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo FI = this.GetType().GetField(strName);
					if(FI != null && kValue != null)
						FI.SetValue(this, ConvToSystemTypeObject(FI.FieldType, kValue));
				}
				catch(System.Exception ex)
				{
					Debug.LogError("SetValueException - " + "Table_Item" + "::" + "EnchantAbility" + "::" + "DataSegment" + " / FieldName: " + strName +
						" / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + ex.Message);
				}
			}
		}
	}

	/// <summary>
	/// Sheet whose rows are looked up by an int super grade. Several rows may share one grade and
	/// come back together in registration order.
	/// </summary>
	[ProtoContract]
	public class EnchantStatusSuper : SheetData
	{
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicEnchantStatusSuperBySuperGradeRegistry = new Dictionary<int, List<int>>();

		public virtual ResultDataChunk GetEnchantStatusSuperBySuperGrade(int FindKey)
		{
			if(dicEnchantStatusSuperBySuperGradeRegistry == null)
				return null;

			List<int> refList = null;
			if(dicEnchantStatusSuperBySuperGradeRegistry.TryGetValue(FindKey, out refList) == false)
				return null;

			ResultDataChunk kDataChunk = new ResultDataChunk();
			foreach(int iDataIndex in refList.ToArray())
			{
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null)
					kDataChunk.AddDataUnit(kDataUnit);
			}

			return kDataChunk;
		}

		public virtual void SetEnchantStatusSuperBySuperGrade(int FindKey, int iDataIndex)
		{
			if(dicEnchantStatusSuperBySuperGradeRegistry == null)
				dicEnchantStatusSuperBySuperGradeRegistry = new Dictionary<int, List<int>>();

			List<int> refList = null;
			if(dicEnchantStatusSuperBySuperGradeRegistry.TryGetValue(FindKey, out refList) == false)
			{
				refList = new List<int>();
				dicEnchantStatusSuperBySuperGradeRegistry.Add(FindKey, refList);
			}
			refList.Add(iDataIndex);
		}

		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if(kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(System.Exception ex)
			{
				Debug.LogError("InvokeException - " + "Table_Item" + "::" + "EnchantStatusSuper" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey +
					" / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + ex.Message);
			}
		}

		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int Index = 0;

			[ProtoMember(2)]
			public int SuperGrade = 0;

			[ProtoMember(3)]
			public int NeedShine = 0;

			[ProtoMember(4)]
			public int NeedAccountLevel = 0;

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo FI = this.GetType().GetField(strName);
					if(FI != null && kValue != null)
						FI.SetValue(this, ConvToSystemTypeObject(FI.FieldType, kValue));
				}
				catch(System.Exception ex)
				{
					Debug.LogError("SetValueException - " + "Table_Item" + "::" + "EnchantStatusSuper" + "::" + "DataSegment" + " / FieldName: " + strName +
						" / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + ex.Message);
				}
			}
		}
	}

	/// <summary>
	/// Sheet with two independent registries, by grade and by upgrade. One row index can be
	/// registered under both, and each getter sees only its own registry.
	/// </summary>
	[ProtoContract]
	public class EnchantExp : SheetData
	{
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicEnchantExpByGradeRegistry = new Dictionary<int, List<int>>();

		[ProtoMember(2)]
		public Dictionary<int, List<int>> dicEnchantExpByUpgradeRegistry = new Dictionary<int, List<int>>();

		public virtual ResultDataChunk GetEnchantExpByGrade(int FindKey)
		{
			if(dicEnchantExpByGradeRegistry == null)
				return null;

			List<int> refList = null;
			if(dicEnchantExpByGradeRegistry.TryGetValue(FindKey, out refList) == false)
				return null;

			ResultDataChunk kDataChunk = new ResultDataChunk();
			foreach(int iDataIndex in refList.ToArray())
			{
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null)
					kDataChunk.AddDataUnit(kDataUnit);
			}

			return kDataChunk;
		}

		public virtual void SetEnchantExpByGrade(int FindKey, int iDataIndex)
		{
			if(dicEnchantExpByGradeRegistry == null)
				dicEnchantExpByGradeRegistry = new Dictionary<int, List<int>>();

			List<int> refList = null;
			if(dicEnchantExpByGradeRegistry.TryGetValue(FindKey, out refList) == false)
			{
				refList = new List<int>();
				dicEnchantExpByGradeRegistry.Add(FindKey, refList);
			}
			refList.Add(iDataIndex);
		}

		public virtual ResultDataChunk GetEnchantExpByUpgrade(int FindKey)
		{
			if(dicEnchantExpByUpgradeRegistry == null)
				return null;

			List<int> refList = null;
			if(dicEnchantExpByUpgradeRegistry.TryGetValue(FindKey, out refList) == false)
				return null;

			ResultDataChunk kDataChunk = new ResultDataChunk();
			foreach(int iDataIndex in refList.ToArray())
			{
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null)
					kDataChunk.AddDataUnit(kDataUnit);
			}

			return kDataChunk;
		}

		public virtual void SetEnchantExpByUpgrade(int FindKey, int iDataIndex)
		{
			if(dicEnchantExpByUpgradeRegistry == null)
				dicEnchantExpByUpgradeRegistry = new Dictionary<int, List<int>>();

			List<int> refList = null;
			if(dicEnchantExpByUpgradeRegistry.TryGetValue(FindKey, out refList) == false)
			{
				refList = new List<int>();
				dicEnchantExpByUpgradeRegistry.Add(FindKey, refList);
			}
			refList.Add(iDataIndex);
		}

		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if(kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(System.Exception ex)
			{
				Debug.LogError("InvokeException - " + "Table_Item" + "::" + "EnchantExp" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey +
					" / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + ex.Message);
			}
		}

		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int Index = 0;

			[ProtoMember(2)]
			public int Grade = 0;

			[ProtoMember(3)]
			public int Upgrade = 0;

			[ProtoMember(4)]
			public int Need_Exp = 0;

			[ProtoMember(5)]
			public int Accum_Need_Exp = 0;

			[ProtoMember(6)]
			public int Point = 0;

			[ProtoMember(7)]
			public int NeedUpgradeGold = 0;

			[ProtoMember(8)]
			public int NeedGold = 0;

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo FI = this.GetType().GetField(strName);
					if(FI != null && kValue != null)
						FI.SetValue(this, ConvToSystemTypeObject(FI.FieldType, kValue));
				}
				catch(System.Exception ex)
				{
					Debug.LogError("SetValueException - " + "Table_Item" + "::" + "EnchantExp" + "::" + "DataSegment" + " / FieldName: " + strName +
						" / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + ex.Message);
				}
			}
		}
	}

	/// <summary>
	/// Sheet with a single long item-ID registry. It follows the same null-on-missing-key rule as
	/// the other sheets.
	/// </summary>
	[ProtoContract]
	public class BoxInBox : SheetData
	{
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicBoxInBoxByItemIDRegistry = new Dictionary<long, List<int>>();

		public virtual ResultDataChunk GetBoxInBoxByItemID(long FindKey)
		{
			if(dicBoxInBoxByItemIDRegistry == null)
				return null;

			List<int> refList = null;
			if(dicBoxInBoxByItemIDRegistry.TryGetValue(FindKey, out refList) == false)
				return null;

			ResultDataChunk kDataChunk = new ResultDataChunk();
			foreach(int iDataIndex in refList.ToArray())
			{
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null)
					kDataChunk.AddDataUnit(kDataUnit);
			}

			return kDataChunk;
		}

		public virtual void SetBoxInBoxByItemID(long FindKey, int iDataIndex)
		{
			if(dicBoxInBoxByItemIDRegistry == null)
				dicBoxInBoxByItemIDRegistry = new Dictionary<long, List<int>>();

			List<int> refList = null;
			if(dicBoxInBoxByItemIDRegistry.TryGetValue(FindKey, out refList) == false)
			{
				refList = new List<int>();
				dicBoxInBoxByItemIDRegistry.Add(FindKey, refList);
			}
			refList.Add(iDataIndex);
		}

		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if(kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(System.Exception ex)
			{
				Debug.LogError("InvokeException - " + "Table_Item" + "::" + "BoxInBox" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey +
					" / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + ex.Message);
			}
		}

		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int Index = 0;

			[ProtoMember(2)]
			public long ItemID = 0;

			[ProtoMember(3)]
			public int BoxType = 0;

			[ProtoMember(4)]
			public long BoxID = 0;

			[ProtoMember(5)]
			public int BoxRate = 0;

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo FI = this.GetType().GetField(strName);
					if(FI != null && kValue != null)
						FI.SetValue(this, ConvToSystemTypeObject(FI.FieldType, kValue));
				}
				catch(System.Exception ex)
				{
					Debug.LogError("SetValueException - " + "Table_Item" + "::" + "BoxInBox" + "::" + "DataSegment" + " / FieldName: " + strName +
						" / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + ex.Message);
				}
			}
		}
	}

	/// <summary>
	/// Sheet keyed by an int grade. It follows the same registry pattern as the other sheets.
	/// </summary>
	[ProtoContract]
	public class EnchantExchangePrice : SheetData
	{
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicEnchantExchangePriceByGradeRegistry = new Dictionary<int, List<int>>();

		public virtual ResultDataChunk GetEnchantExchangePriceByGrade(int FindKey)
		{
			if(dicEnchantExchangePriceByGradeRegistry == null)
				return null;

			List<int> refList = null;
			if(dicEnchantExchangePriceByGradeRegistry.TryGetValue(FindKey, out refList) == false)
				return null;

			ResultDataChunk kDataChunk = new ResultDataChunk();
			foreach(int iDataIndex in refList.ToArray())
			{
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null)
					kDataChunk.AddDataUnit(kDataUnit);
			}

			return kDataChunk;
		}

		public virtual void SetEnchantExchangePriceByGrade(int FindKey, int iDataIndex)
		{
			if(dicEnchantExchangePriceByGradeRegistry == null)
				dicEnchantExchangePriceByGradeRegistry = new Dictionary<int, List<int>>();

			List<int> refList = null;
			if(dicEnchantExchangePriceByGradeRegistry.TryGetValue(FindKey, out refList) == false)
			{
				refList = new List<int>();
				dicEnchantExchangePriceByGradeRegistry.Add(FindKey, refList);
			}
			refList.Add(iDataIndex);
		}

		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if(kMethodInfo != null)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(System.Exception ex)
			{
				Debug.LogError("InvokeException - " + "Table_Item" + "::" + "EnchantExchangePrice" + " / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey +
					" / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + ex.Message);
			}
		}

		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int Index_Item = 0;

			[ProtoMember(2)]
			public int Shine = 0;

			[ProtoMember(3)]
			public int Grade = 0;

			[ProtoMember(4)]
			public int Exchange_Type = 0;

			[ProtoMember(5)]
			public int Exchange_Value = 0;

			[ProtoMember(6)]
			public int Exchange_Count = 0;

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo FI = this.GetType().GetField(strName);
					if(FI != null && kValue != null)
						FI.SetValue(this, ConvToSystemTypeObject(FI.FieldType, kValue));
				}
				catch(System.Exception ex)
				{
					Debug.LogError("SetValueException - " + "Table_Item" + "::" + "EnchantExchangePrice" + "::" + "DataSegment" + " / FieldName: " + strName +
						" / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + ex.Message);
				}
			}
		}
	}

	/// <summary>
	/// Table container whose sheets are looked up by name through the inherited GetSheetData.
	/// </summary>
	[ProtoContract]
	public class Table_Item : TableData
	{
		/// <summary>
		/// Members are numbered implicitly from 0 in declaration order, so inserting one shifts the
		/// numbers of all later members. GetSheetDataByType resolves by member name, and each name
		/// must match a sheet name exactly.
		/// </summary>
		[ProtoContract]
		public enum SheetType
		{
			Equipment_Parts,
			Equipment_Grade,
			Equipment_Status,
			Materials_Improvement,
			Equipment_Improvement,
			ItemList,
			ItemColor,
			ItemUpgradeValue,
			Upgrade,
			MinDamageValue,
			Box,
			ShopBox,
			EnchantStatus,
			EnchantAbility,
			EnchantStatusSuper,
			EnchantExp,
			BoxInBox,
			EnchantExchangePrice,
		}

		/// <summary>
		/// Converts the enum member to its name and looks the sheet up by that string. For example,
		/// SheetType.EnchantExp becomes the name "EnchantExp".
		/// </summary>
		public virtual SheetData GetSheetDataByType(SheetType enSheetType)
		{
			// Enum.GetName returns null for a value that is not a defined member, and that null is
			// passed on to GetSheetData as is.
			return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));
		}
	}
}

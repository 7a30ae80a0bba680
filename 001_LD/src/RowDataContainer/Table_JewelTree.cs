/*
 * Holds the three jewel tree sheets as protobuf-serializable containers: JewelTree, JewelTreeLevel
 * and JewelTreePrice, plus Table_JewelTree, which looks a sheet up by enum name. Loading runs by
 * reflection. SetFieldValuesByMethodName calls a public Set method by name to file a row index
 * under a key. DataSegment.SetFieldValueByName fills one row field by name. Lookups go the other
 * way: a Get method reads the index list for a key and turns each index into a row through
 * GetDataUnit. A key must be registered before a Get can find it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Schema;
using ProtoBuf;

namespace RowDataContainer
{
	[ProtoContract]
	public class JewelTree : SheetData
	{
		/// <summary>
		/// Maps an Index value to every row index registered under it. The values are row positions
		/// passed to GetDataUnit, not the rows themselves, so the registry and the sheet's rows
		/// must be loaded from the same data.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<long	, List<int>> dicJewelTreeByIndexRegistry = new Dictionary<long	, List<int>>();
		
		public JewelTree()
		{
		}

		/// <summary>
		/// Returns null when the registry is null or the key was never registered. Otherwise it
		/// returns a chunk that can still be empty if no index resolves. Example: after
		/// SetJewelTreeByIndex(5, 0) and SetJewelTreeByIndex(5, 3), asking for key 5 yields rows 0
		/// and 3 in that order, and key 6 yields null.
		/// </summary>
		public virtual ResultDataChunk GetJewelTreeByIndex(long FindKey)
		{
			if (null == dicJewelTreeByIndexRegistry)
				return null;
				
			List<int>		kOutObject = null;
			if (false == dicJewelTreeByIndexRegistry.TryGetValue(FindKey, out kOutObject))
				return null;

			ResultDataChunk kResultDataChunk = new ResultDataChunk();
			// Loops over a copy of the index list, so the list can change during the loop without
			// breaking it.
			foreach (int iDataIndex in kOutObject.ToArray())
			{
				SheetData.DataUnit kData = GetDataUnit(iDataIndex);
				// Indexes for which GetDataUnit returns null are skipped, not added as nulls.
				if (null != kData)
					kResultDataChunk.AddDataUnit(kData);
			}
			return kResultDataChunk;
		}
		
		// PrimaryKey
		public virtual void SetJewelTreeByIndex(long FindKey, int iDataIndex)
		{
			// Rebuilds the registry if it was set to null, so registration still works after that.
			if (null == dicJewelTreeByIndexRegistry)
				dicJewelTreeByIndexRegistry = new Dictionary<long	, List<int>>();
				
			List<int>		kOutObject = null;
			// The first registration of a key creates its list, and later ones reuse it.
			if (false == dicJewelTreeByIndexRegistry.TryGetValue(FindKey, out kOutObject))
			{
				kOutObject = new List<int>();
				dicJewelTreeByIndexRegistry.Add(FindKey, kOutObject);
			}
			
			// Appends without checking for duplicates, so registering the same pair twice returns
			// that row twice from the Get method.
			kOutObject.Add(iDataIndex);
		}
		
		// 데이터 등록
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// Only public methods are found. An unknown name leaves the sheet unchanged and
				// logs nothing. Both strings are converted to their declared types before the
				// call, for example a key and an index for SetJewelTreeByIndex.
				MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
				if (null != kMethodInfo)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey),
											ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch (Exception e)
			{
				// Logs the error and carries on, so one bad entry does not stop the load. When the
				// invoked method throws, the exception arrives wrapped in
				// TargetInvocationException, and the logged message is the wrapper's.
				Debug.LogError("InvokeException - Table_JewelTree::JewelTree / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}

		/// <summary>
		/// One JewelTree row. Each ProtoMember tag is its field's identity in serialized data, so
		/// changing or reusing a tag breaks reading data that was already written.
		/// </summary>
		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public long	 Index = 0;	
			[ProtoMember(2)]
			public int	 OpenNeedLevel = 0;	
			[ProtoMember(3)]
			public int	 OpenNeedGuild = 0;	
			[ProtoMember(4)]
			public int	 OpenNeedVIPGrade = 0;	
			[ProtoMember(5)]
			public int	 JewelTreeType = 0;	
			[ProtoMember(6)]
			public long	 ShineHarvestRate = 0;	
			[ProtoMember(7)]
			public int	 Price_Curency = 0;	
			[ProtoMember(8)]
			public int	 Price_Value = 0;
			public DataSegment()
			{
			}

			// 데이터 등록
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo kFieldInfo = GetType().GetField(strName);
					// Unknown names and null values are ignored, and the field keeps its default
					// of zero.
					if (null != kFieldInfo && null != kValue)
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch (Exception e)
				{
					Debug.LogError("SetValueException - Table_JewelTree::JewelTree::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}

	[ProtoContract]
	public class JewelTreeLevel : SheetData
	{
		/// <summary>
		/// Same registry pattern as JewelTree, but keyed by an int Level, with one list of row
		/// indexes per level.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int	, List<int>> dicJewelTreeLevelByLevelRegistry = new Dictionary<int	, List<int>>();
		
		public JewelTreeLevel()
		{
		}

		/// <summary>
		/// Returns null for a missing key or a null registry, otherwise the resolvable rows for
		/// that level in registration order.
		/// </summary>
		public virtual ResultDataChunk GetJewelTreeLevelByLevel(int FindKey)
		{
			if (null == dicJewelTreeLevelByLevelRegistry)
				return null;
				
			List<int>		kOutObject = null;
			if (false == dicJewelTreeLevelByLevelRegistry.TryGetValue(FindKey, out kOutObject))
				return null;

			ResultDataChunk kResultDataChunk = new ResultDataChunk();
			foreach (int iDataIndex in kOutObject.ToArray())
			{
				SheetData.DataUnit kData = GetDataUnit(iDataIndex);
				if (null != kData)
					kResultDataChunk.AddDataUnit(kData);
			}
			return kResultDataChunk;
		}
		
		// PrimaryKey
		public virtual void SetJewelTreeLevelByLevel(int FindKey, int iDataIndex)
		{
			// Rebuilds a registry set to null, then appends, so repeated levels collect several
			// rows.
			if (null == dicJewelTreeLevelByLevelRegistry)
				dicJewelTreeLevelByLevelRegistry = new Dictionary<int	, List<int>>();
				
			List<int>		kOutObject = null;
			if (false == dicJewelTreeLevelByLevelRegistry.TryGetValue(FindKey, out kOutObject))
			{
				kOutObject = new List<int>();
				dicJewelTreeLevelByLevelRegistry.Add(FindKey, kOutObject);
			}
			
			kOutObject.Add(iDataIndex);
		}
		
		// 데이터 등록
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
				if (null != kMethodInfo)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey),
											ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch (Exception e)
			{
				Debug.LogError("InvokeException - Table_JewelTree::JewelTreeLevel / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}

		/// <summary>
		/// One JewelTreeLevel row. Its ProtoMember tags 1 to 9 must stay fixed for the same reason
		/// as in JewelTree.
		/// </summary>
		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public long	 Index = 0;	
			[ProtoMember(2)]
			public int	 Level = 0;	
			[ProtoMember(3)]
			public int	 TreeType = 0;	
			[ProtoMember(4)]
			public long	 HarvestValue_Min = 0;	
			[ProtoMember(5)]
			public long	 HarvestValue_Max = 0;	
			[ProtoMember(6)]
			public long	 ShineHarvestRate = 0;	
			[ProtoMember(7)]
			public long	 NormalHarvest = 0;	
			[ProtoMember(8)]
			public long	 ShineHarvest = 0;	
			[ProtoMember(9)]
			public long	 NeedHarvestValue = 0;
			public DataSegment()
			{
			}

			// 데이터 등록
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo kFieldInfo = GetType().GetField(strName);
					if (null != kFieldInfo && null != kValue)
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch (Exception e)
				{
					Debug.LogError("SetValueException - Table_JewelTree::JewelTreeLevel::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}

	/// <summary>
	/// Has no key registry and no Get or Set methods of its own, so its rows can only be reached
	/// through the base SheetData members.
	/// </summary>
	[ProtoContract]
	public class JewelTreePrice : SheetData
	{
		
		public JewelTreePrice()
		{
		}

		
		
		// 데이터 등록
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// With no registration methods declared here, only public methods on this type or
				// its bases can be found by name.
				MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
				if (null != kMethodInfo)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey),
											ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch (Exception e)
			{
				Debug.LogError("InvokeException - Table_JewelTree::JewelTreePrice / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}

		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public long	 Index = 0;	
			[ProtoMember(2)]
			public int	 TimeInterval = 0;	
			[ProtoMember(3)]
			public int	 TimePrice_Normal = 0;	
			[ProtoMember(4)]
			public int	 TimePrice_Rare = 0;
			public DataSegment()
			{
			}

			// 데이터 등록
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo kFieldInfo = GetType().GetField(strName);
					if (null != kFieldInfo && null != kValue)
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch (Exception e)
				{
					Debug.LogError("SetValueException - Table_JewelTree::JewelTreePrice::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}

	[ProtoContract]
	public class Table_JewelTree : TableData
	{
		[ProtoContract]
		public enum SheetType
		{
			JewelTree		= 0,	// Sheet 1
			JewelTreeLevel		= 1,	// Sheet 2
			JewelTreePrice		= 2,	// Sheet 3
		}
		
		public Table_JewelTree()
		{
		}

		/// <summary>
		/// Looks a sheet up by the enum member's name. For example, SheetType.JewelTreeLevel
		/// becomes "JewelTreeLevel", so each member's name must match the name the sheet is stored
		/// under. For a value outside the enum, Enum.GetName returns null.
		/// </summary>
		public virtual SheetData GetSheetDataByType(SheetType enSheetType)
		{
			return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));
		}
	}
}

/*
 * Holds the reward sheets: Reward, RankReward, Reward_Character and Reward_Jewel. Each is a
 * protobuf-serializable container of rows plus dictionaries from a key column to row indexes.
 * Loading uses reflection: SetFieldValuesByMethodName converts a key string and a value string and
 * passes them to a public Set method chosen by name, which appends the row index under that key.
 * DataSegment.SetFieldValueByName fills one row field. Each Get method resolves the stored indexes
 * back to rows through GetDataUnit. RankReward keeps three such dictionaries over the same rows,
 * so one row can be found by any of three columns once it is registered in each.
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
	public class Reward : SheetData
	{
		/// <summary>
		/// Maps a RewardID to every row index registered for it, so one ID can stand for several
		/// rows.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int	, List<int>> dicRewardByRewardIDRegistry = new Dictionary<int	, List<int>>();
		
		public Reward()
		{
		}

		/// <summary>
		/// Returns null if the registry is null or the ID is unknown, otherwise a chunk with each
		/// resolvable row in registration order. Example: SetRewardByRewardID(10, 2) followed by
		/// SetRewardByRewardID(10, 7) makes GetRewardByRewardID(10) return rows 2 and 7.
		/// </summary>
		public virtual ResultDataChunk GetRewardByRewardID(int FindKey)
		{
			if (null == dicRewardByRewardIDRegistry)
				return null;
				
			List<int>		kOutObject = null;
			if (false == dicRewardByRewardIDRegistry.TryGetValue(FindKey, out kOutObject))
				return null;

			ResultDataChunk kResultDataChunk = new ResultDataChunk();
			// Loops over a copy of the list, and rows that GetDataUnit returns as null are left
			// out of the chunk.
			foreach (int iDataIndex in kOutObject.ToArray())
			{
				SheetData.DataUnit kData = GetDataUnit(iDataIndex);
				if (null != kData)
					kResultDataChunk.AddDataUnit(kData);
			}
			return kResultDataChunk;
		}
		
		// PrimaryKey
		public virtual void SetRewardByRewardID(int FindKey, int iDataIndex)
		{
			// Rebuilds the registry if it was set to null, so a later registration still has
			// somewhere to go.
			if (null == dicRewardByRewardIDRegistry)
				dicRewardByRewardIDRegistry = new Dictionary<int	, List<int>>();
				
			List<int>		kOutObject = null;
			if (false == dicRewardByRewardIDRegistry.TryGetValue(FindKey, out kOutObject))
			{
				kOutObject = new List<int>();
				dicRewardByRewardIDRegistry.Add(FindKey, kOutObject);
			}
			
			// Appends with no duplicate check, so registering the same index twice makes the Get
			// method return that row twice.
			kOutObject.Add(iDataIndex);
		}
		
		// 데이터 등록
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// Finds only public methods, and an unmatched name does nothing and logs nothing.
				// Conversion or invocation failures are logged here and not thrown, so loading
				// continues with the next entry.
				MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
				if (null != kMethodInfo)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey),
											ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch (Exception e)
			{
				Debug.LogError("InvokeException - Table_Reward::Reward / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}

		/// <summary>
		/// One Reward row. MessageCode defaults to null, not an empty string, when the source gives
		/// no value. ProtoMember tags identify fields in serialized data and must not be
		/// renumbered.
		/// </summary>
		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int	 Index = 0;	
			[ProtoMember(2)]
			public int	 RewardID = 0;	
			[ProtoMember(3)]
			public int	 Type = 0;	
			[ProtoMember(4)]
			public int	 Value = 0;	
			[ProtoMember(5)]
			public long	 Count = 0;	
			[ProtoMember(6)]
			public string	 MessageCode = null;
			public DataSegment()
			{
			}

			// 데이터 등록
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo kFieldInfo = GetType().GetField(strName);
					// Fields missing from this class and null values are skipped, so the field
					// keeps its initializer value.
					if (null != kFieldInfo && null != kValue)
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch (Exception e)
				{
					Debug.LogError("SetValueException - Table_Reward::Reward::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}

	[ProtoContract]
	public class RankReward : SheetData
	{
		/// <summary>
		/// Three separate indexes over the same rows. A row is found by RewardClass, RankType or
		/// RankTypeValue only if it was registered in that dictionary, and each dictionary has its
		/// own ProtoMember tag.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int	, List<int>> dicRankRewardByRewardClassRegistry = new Dictionary<int	, List<int>>();
		[ProtoMember(2)]
		public Dictionary<int	, List<int>> dicRankRewardByRankTypeRegistry = new Dictionary<int	, List<int>>();
		/// <summary>
		/// Indexes rows by RankTypeValue, filled only through SetRankRewardByRankTypeValue.
		/// </summary>
		[ProtoMember(3)]
		public Dictionary<int	, List<int>> dicRankRewardByRankTypeValueRegistry = new Dictionary<int	, List<int>>();
		
		public RankReward()
		{
		}

		/// <summary>
		/// Looks only in the RewardClass dictionary. It returns null for an unknown class or a null
		/// dictionary.
		/// </summary>
		public virtual ResultDataChunk GetRankRewardByRewardClass(int FindKey)
		{
			if (null == dicRankRewardByRewardClassRegistry)
				return null;
				
			List<int>		kOutObject = null;
			if (false == dicRankRewardByRewardClassRegistry.TryGetValue(FindKey, out kOutObject))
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
		public virtual void SetRankRewardByRewardClass(int FindKey, int iDataIndex)
		{
			// Rebuilds a null dictionary, then appends the index to the list for that class.
			if (null == dicRankRewardByRewardClassRegistry)
				dicRankRewardByRewardClassRegistry = new Dictionary<int	, List<int>>();
				
			List<int>		kOutObject = null;
			if (false == dicRankRewardByRewardClassRegistry.TryGetValue(FindKey, out kOutObject))
			{
				kOutObject = new List<int>();
				dicRankRewardByRewardClassRegistry.Add(FindKey, kOutObject);
			}
			
			kOutObject.Add(iDataIndex);
		}
		
		
		/// <summary>
		/// Same lookup against the RankType dictionary. A null result means this RankType was never
		/// registered, even if rows with that value exist.
		/// </summary>
		public virtual ResultDataChunk GetRankRewardByRankType(int FindKey)
		{
			if (null == dicRankRewardByRankTypeRegistry)
				return null;
				
			List<int>		kOutObject = null;
			if (false == dicRankRewardByRankTypeRegistry.TryGetValue(FindKey, out kOutObject))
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
		
		/// <summary>
		/// Appends to the RankType list. It is independent of the other two dictionaries, so
		/// calling it does not register the row there.
		/// </summary>
		public virtual void SetRankRewardByRankType(int FindKey, int iDataIndex)
		{
			if (null == dicRankRewardByRankTypeRegistry)
				dicRankRewardByRankTypeRegistry = new Dictionary<int	, List<int>>();
				
			List<int>		kOutObject = null;
			if (false == dicRankRewardByRankTypeRegistry.TryGetValue(FindKey, out kOutObject))
			{
				kOutObject = new List<int>();
				dicRankRewardByRankTypeRegistry.Add(FindKey, kOutObject);
			}
			
			kOutObject.Add(iDataIndex);
		}
		
		
		/// <summary>
		/// Searches the RankTypeValue dictionary and returns the resolvable rows in registration
		/// order, or null for a missing key.
		/// </summary>
		public virtual ResultDataChunk GetRankRewardByRankTypeValue(int FindKey)
		{
			if (null == dicRankRewardByRankTypeValueRegistry)
				return null;
				
			List<int>		kOutObject = null;
			if (false == dicRankRewardByRankTypeValueRegistry.TryGetValue(FindKey, out kOutObject))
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
		
		/// <summary>
		/// Creates the list on first use of a key, and later calls append to it.
		/// </summary>
		public virtual void SetRankRewardByRankTypeValue(int FindKey, int iDataIndex)
		{
			if (null == dicRankRewardByRankTypeValueRegistry)
				dicRankRewardByRankTypeValueRegistry = new Dictionary<int	, List<int>>();
				
			List<int>		kOutObject = null;
			if (false == dicRankRewardByRankTypeValueRegistry.TryGetValue(FindKey, out kOutObject))
			{
				kOutObject = new List<int>();
				dicRankRewardByRankTypeValueRegistry.Add(FindKey, kOutObject);
			}
			
			kOutObject.Add(iDataIndex);
		}
		
		// 데이터 등록
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// The method name picks which of the three dictionaries receives the converted key
				// and index.
				MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
				if (null != kMethodInfo)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey),
											ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch (Exception e)
			{
				Debug.LogError("InvokeException - Table_Reward::RankReward / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}

		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int	 Index = 0;	
			[ProtoMember(2)]
			public int	 RewardClass = 0;	
			[ProtoMember(3)]
			public int	 RankType = 0;	
			[ProtoMember(4)]
			public int	 RankTypeValue = 0;	
			/// <summary>
			/// Min and Max are plain ints filled from the source. Nothing here checks that Min is
			/// at most Max.
			/// </summary>
			[ProtoMember(5)]
			public int	 Min = 0;	
			[ProtoMember(6)]
			public int	 Max = 0;	
			[ProtoMember(7)]
			public int	 RewardID = 0;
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
					Debug.LogError("SetValueException - Table_Reward::RankReward::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}

	[ProtoContract]
	public class Reward_Character : SheetData
	{
		/// <summary>
		/// Keyed by a long item ID, unlike the int keys of Reward and RankReward. Each key holds
		/// the list of row indexes registered for it.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<long	, List<int>> dicRewardCharacterByItemIDRegistry = new Dictionary<long	, List<int>>();
		
		public Reward_Character()
		{
		}

		/// <summary>
		/// Returns null for a null dictionary or an unknown item ID, otherwise the rows that
		/// GetDataUnit resolves.
		/// </summary>
		public virtual ResultDataChunk GetRewardCharacterByItemID(long FindKey)
		{
			if (null == dicRewardCharacterByItemIDRegistry)
				return null;
				
			List<int>		kOutObject = null;
			if (false == dicRewardCharacterByItemIDRegistry.TryGetValue(FindKey, out kOutObject))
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
		public virtual void SetRewardCharacterByItemID(long FindKey, int iDataIndex)
		{
			// Rebuilds a null dictionary, creates the list on first use of an ID, and appends the
			// index.
			if (null == dicRewardCharacterByItemIDRegistry)
				dicRewardCharacterByItemIDRegistry = new Dictionary<long	, List<int>>();
				
			List<int>		kOutObject = null;
			if (false == dicRewardCharacterByItemIDRegistry.TryGetValue(FindKey, out kOutObject))
			{
				kOutObject = new List<int>();
				dicRewardCharacterByItemIDRegistry.Add(FindKey, kOutObject);
			}
			
			kOutObject.Add(iDataIndex);
		}
		
		// 데이터 등록
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// Reflection lookup of a public method on this sheet. Failures are logged with the
				// sheet name and the raw strings.
				MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
				if (null != kMethodInfo)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey),
											ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch (Exception e)
			{
				Debug.LogError("InvokeException - Table_Reward::Reward_Character / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}

		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int	 Index = 0;	
			/// <summary>
			/// ItemId is a long while Index is an int. ItemName defaults to null when no value is
			/// supplied.
			/// </summary>
			[ProtoMember(2)]
			public long	 ItemId = 0;	
			[ProtoMember(3)]
			public string	 ItemName = null;	
			[ProtoMember(4)]
			public int	 Action = 0;	
			[ProtoMember(5)]
			public int	 Type = 0;	
			[ProtoMember(6)]
			public long	 Value = 0;	
			[ProtoMember(7)]
			public int	 Count = 0;	
			[ProtoMember(8)]
			public int	 Rate = 0;	
			[ProtoMember(9)]
			public int	 Sorting = 0;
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
					Debug.LogError("SetValueException - Table_Reward::Reward_Character::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}

	[ProtoContract]
	public class Reward_Jewel : SheetData
	{
		/// <summary>
		/// Same shape as Reward_Character: a long item ID mapped to the row indexes registered for
		/// it.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<long	, List<int>> dicRewardJewelByItemIDRegistry = new Dictionary<long	, List<int>>();
		
		public Reward_Jewel()
		{
		}

		/// <summary>
		/// Returns null if the item ID is unknown or the dictionary is null. Indexes that do not
		/// resolve are dropped from the chunk.
		/// </summary>
		public virtual ResultDataChunk GetRewardJewelByItemID(long FindKey)
		{
			if (null == dicRewardJewelByItemIDRegistry)
				return null;
				
			List<int>		kOutObject = null;
			if (false == dicRewardJewelByItemIDRegistry.TryGetValue(FindKey, out kOutObject))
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
		public virtual void SetRewardJewelByItemID(long FindKey, int iDataIndex)
		{
			// Rebuilds a null dictionary, then appends, so one item ID can collect several rows.
			if (null == dicRewardJewelByItemIDRegistry)
				dicRewardJewelByItemIDRegistry = new Dictionary<long	, List<int>>();
				
			List<int>		kOutObject = null;
			if (false == dicRewardJewelByItemIDRegistry.TryGetValue(FindKey, out kOutObject))
			{
				kOutObject = new List<int>();
				dicRewardJewelByItemIDRegistry.Add(FindKey, kOutObject);
			}
			
			kOutObject.Add(iDataIndex);
		}
		
		// 데이터 등록
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// Only public methods are found, and a name that matches none leaves the sheet
				// unchanged.
				MethodInfo kMethodInfo = GetType().GetMethod(strMethodName);
				if (null != kMethodInfo)
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey),
											ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch (Exception e)
			{
				Debug.LogError("InvokeException - Table_Reward::Reward_Jewel / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}

		[ProtoContract]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int	 Index = 0;	
			[ProtoMember(2)]
			public long	 ItemId = 0;	
			[ProtoMember(3)]
			public string	 ItemName = null;	
			[ProtoMember(4)]
			public int	 Action = 0;	
			[ProtoMember(5)]
			public int	 Type = 0;	
			[ProtoMember(6)]
			public long	 Value = 0;	
			[ProtoMember(7)]
			public int	 Count = 0;	
			[ProtoMember(8)]
			public int	 Rate = 0;	
			[ProtoMember(9)]
			public int	 Sorting = 0;
			public DataSegment()
			{
			}

			// 데이터 등록
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo kFieldInfo = GetType().GetField(strName);
					// Sets a public field by name after converting the value to that field's type.
					// Unknown names and null values are ignored.
					if (null != kFieldInfo && null != kValue)
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch (Exception e)
				{
					// Logs the error and returns, so a field that fails to convert keeps its
					// previous value.
					Debug.LogError("SetValueException - Table_Reward::Reward_Jewel::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
	}
}

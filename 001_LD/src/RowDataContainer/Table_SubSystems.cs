/*
 * Defines six sheet types of the same shape. Each keeps rows in a nested protobuf DataSegment and
 * a dictionary from an int key to the indices of matching rows. A loader fills the dictionary
 * through SetFieldValuesByMethodName, which finds the class's Set…By… method by name and calls it
 * with two converted strings, and fills rows through DataSegment.SetFieldValueByName. Lookups go
 * through the Get…By… method, which resolves each stored index with GetDataUnit into a new
 * ResultDataChunk. Failures in either reflective path are logged and swallowed, not thrown.
 */
using RowDataContainer;
using System;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RowDataContainer
{
	/// <summary>
	/// Rows indexed by an int key through dicAccountLevelByLevelRegistry.
	/// </summary>
	[global::ProtoBuf.ProtoContract()]
	public class Account_Level : SheetData
	{
		[ProtoBuf.ProtoMember(1)]
		public Dictionary<int, List<int>> dicAccountLevelByLevelRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Example: after SetAccountLevelByLevel(5, 4) and SetAccountLevelByLevel(5, 9), key 5
		/// returns rows 4 and 9 in that order, minus any that GetDataUnit does not find. Key 6
		/// returns null.
		/// </summary>
		public virtual ResultDataChunk GetAccountLevelByLevel(int FindKey)
		{
			if ( dicAccountLevelByLevelRegistry == null )
				return null;
			List<int> listResult = null;
			if ( dicAccountLevelByLevelRegistry.TryGetValue(FindKey, out listResult) == false )
				return null;
			
			ResultDataChunk kResultChunk = new ResultDataChunk();
			// ToArray takes a snapshot, so the loop walks the indices as they were at the start.
			int[] arrayList = listResult.ToArray();
			foreach(int index in arrayList)
			{
				DataUnit kData = GetDataUnit(index);
				if ( kData != null )
					kResultChunk.AddDataUnit(kData);
			}
			
			return kResultChunk;
		}
		
		public virtual void SetAccountLevelByLevel(int FindKey, int iDataIndex)
		{
			// Replaces a null registry instead of rejecting the call.
			if ( dicAccountLevelByLevelRegistry == null )
				dicAccountLevelByLevelRegistry = new Dictionary<int, List<int>>();
			
			List<int> listResult = null;
			if ( dicAccountLevelByLevelRegistry.TryGetValue(FindKey, out listResult) == false )
			{
				listResult = new List<int>();
				dicAccountLevelByLevelRegistry.Add(FindKey, listResult);
			}
			listResult.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// The lookup runs on the runtime type, so a subclass's override of the setter is
				// found and invoked.
				System.Reflection.MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if ( kMethodInfo != null )
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(Exception e)
			{
				Debug.LogError("InvokeException - Table_SubSystems::Account_Level / " + "TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / " + "TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / " + "ExceptionDesc: " + e.Message);
			}
		}
		
		[global::ProtoBuf.ProtoContract]
		public class DataSegment : DataUnit
		{
			[global::ProtoBuf.ProtoMember(1)]
			public int Level;
			
			[global::ProtoBuf.ProtoMember(2)]
			public long EXP;
			
			[global::ProtoBuf.ProtoMember(3)]
			public long AccEXP;
			
			[global::ProtoBuf.ProtoMember(4)]
			public int RewardID;
			
			/// <summary>
			/// Gold_Shop_Rate is the only float here. The conversion receives the field's type, so
			/// that type decides how the value is read.
			/// </summary>
			[global::ProtoBuf.ProtoMember(5)]
			public float Gold_Shop_Rate;
			
			
			override public void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					// Unmatched names and null values are skipped silently. Only exceptions from
					// the conversion or SetValue reach the log.
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);
					if ( kFieldInfo != null && kValue != null )
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					Debug.LogError("SetValueException - Table_SubSystems::Account_Level::DataSegment / " + "FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / " + "ExceptionDesc: " + e.Message);
				}
			}
		}
	}
	
	/// <summary>
	/// Image rows indexed by an int key, with the same get, set and reflection paths as
	/// Account_Level.
	/// </summary>
	[global::ProtoBuf.ProtoContract()]
	public class Account_Image : SheetData
	{
		[ProtoBuf.ProtoMember(1)]
		public Dictionary<int, List<int>> dicAccountImageByIndexRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Null for a null registry or an unknown key. A known key whose indices all fail to
		/// resolve gives an empty chunk instead.
		/// </summary>
		public virtual ResultDataChunk GetAccountImageByIndex(int FindKey)
		{
			if ( dicAccountImageByIndexRegistry == null )
				return null;
			List<int> listResult = null;
			if ( dicAccountImageByIndexRegistry.TryGetValue(FindKey, out listResult) == false )
				return null;
			
			ResultDataChunk kResultChunk = new ResultDataChunk();
			int[] arrayList = listResult.ToArray();
			foreach(int index in arrayList)
			{
				DataUnit kData = GetDataUnit(index);
				if ( kData != null )
					kResultChunk.AddDataUnit(kData);
			}
			
			return kResultChunk;
		}
		
		public virtual void SetAccountImageByIndex(int FindKey, int iDataIndex)
		{
			if ( dicAccountImageByIndexRegistry == null )
				dicAccountImageByIndexRegistry = new Dictionary<int, List<int>>();
			
			List<int> listResult = null;
			// TryGetValue followed by Add inserts each key once; later calls append to the same
			// list.
			if ( dicAccountImageByIndexRegistry.TryGetValue(FindKey, out listResult) == false )
			{
				listResult = new List<int>();
				dicAccountImageByIndexRegistry.Add(FindKey, listResult);
			}
			listResult.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				System.Reflection.MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if ( kMethodInfo != null )
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(Exception e)
			{
				// The log names the sheet and echoes both raw strings. Nothing is rethrown, so
				// this line is the only trace of a failed entry.
				Debug.LogError("InvokeException - Table_SubSystems::Account_Image / " + "TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / " + "TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / " + "ExceptionDesc: " + e.Message);
			}
		}
		
		[global::ProtoBuf.ProtoContract]
		public class DataSegment : DataUnit
		{
			[global::ProtoBuf.ProtoMember(1)]
			public int Index;
			
			[global::ProtoBuf.ProtoMember(2)]
			public string Image;
			
			[global::ProtoBuf.ProtoMember(3)]
			public int Value1;
			
			[global::ProtoBuf.ProtoMember(4)]
			public string Define;
			
			
			override public void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					// A value whose conversion to the field's type throws is logged, and the field
					// keeps its earlier value.
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);
					if ( kFieldInfo != null && kValue != null )
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					Debug.LogError("SetValueException - Table_SubSystems::Account_Image::DataSegment / " + "FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / " + "ExceptionDesc: " + e.Message);
				}
			}
		}
	}
	
	/// <summary>
	/// Color rows whose R, G and B fields are plain ints. Nothing in this class clamps or
	/// range-checks them.
	/// </summary>
	[global::ProtoBuf.ProtoContract()]
	public class Account_BGColor : SheetData
	{
		[ProtoBuf.ProtoMember(1)]
		public Dictionary<int, List<int>> dicAccountBgColorByIndexRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// The method spells BgColor while the class spells BGColor. SetFieldValuesByMethodName
		/// must receive the exact name SetAccountBgColorByIndex.
		/// </summary>
		public virtual ResultDataChunk GetAccountBgColorByIndex(int FindKey)
		{
			if ( dicAccountBgColorByIndexRegistry == null )
				return null;
			List<int> listResult = null;
			if ( dicAccountBgColorByIndexRegistry.TryGetValue(FindKey, out listResult) == false )
				return null;
			
			ResultDataChunk kResultChunk = new ResultDataChunk();
			int[] arrayList = listResult.ToArray();
			foreach(int index in arrayList)
			{
				DataUnit kData = GetDataUnit(index);
				if ( kData != null )
					kResultChunk.AddDataUnit(kData);
			}
			
			return kResultChunk;
		}
		
		public virtual void SetAccountBgColorByIndex(int FindKey, int iDataIndex)
		{
			// Also runs when called by reflection, so a null registry is recreated there too.
			if ( dicAccountBgColorByIndexRegistry == null )
				dicAccountBgColorByIndexRegistry = new Dictionary<int, List<int>>();
			
			List<int> listResult = null;
			if ( dicAccountBgColorByIndexRegistry.TryGetValue(FindKey, out listResult) == false )
			{
				listResult = new List<int>();
				dicAccountBgColorByIndexRegistry.Add(FindKey, listResult);
			}
			listResult.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// Example: name SetAccountBgColorByIndex with key "2" and value "7" files row 7
				// under key 2, if both strings convert to ints.
				System.Reflection.MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if ( kMethodInfo != null )
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(Exception e)
			{
				Debug.LogError("InvokeException - Table_SubSystems::Account_BGColor / " + "TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / " + "TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / " + "ExceptionDesc: " + e.Message);
			}
		}
		
		[global::ProtoBuf.ProtoContract]
		public class DataSegment : DataUnit
		{
			[global::ProtoBuf.ProtoMember(1)]
			public int Index;
			
			[global::ProtoBuf.ProtoMember(2)]
			public int R;
			
			[global::ProtoBuf.ProtoMember(3)]
			public int G;
			
			[global::ProtoBuf.ProtoMember(4)]
			public int B;
			
			
			override public void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);
					if ( kFieldInfo != null && kValue != null )
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					Debug.LogError("SetValueException - Table_SubSystems::Account_BGColor::DataSegment / " + "FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / " + "ExceptionDesc: " + e.Message);
				}
			}
		}
	}
	
	/// <summary>
	/// Quest rows indexed by an int key.
	/// </summary>
	[global::ProtoBuf.ProtoContract()]
	public class Quest : SheetData
	{
		[ProtoBuf.ProtoMember(1)]
		public Dictionary<int, List<int>> dicQuestByIndexRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Each call builds a new ResultDataChunk, so adding to or removing from the returned chunk
		/// leaves the registry untouched.
		/// </summary>
		public virtual ResultDataChunk GetQuestByIndex(int FindKey)
		{
			if ( dicQuestByIndexRegistry == null )
				return null;
			List<int> listResult = null;
			if ( dicQuestByIndexRegistry.TryGetValue(FindKey, out listResult) == false )
				return null;
			
			ResultDataChunk kResultChunk = new ResultDataChunk();
			int[] arrayList = listResult.ToArray();
			foreach(int index in arrayList)
			{
				DataUnit kData = GetDataUnit(index);
				if ( kData != null )
					kResultChunk.AddDataUnit(kData);
			}
			
			return kResultChunk;
		}
		
		public virtual void SetQuestByIndex(int FindKey, int iDataIndex)
		{
			if ( dicQuestByIndexRegistry == null )
				dicQuestByIndexRegistry = new Dictionary<int, List<int>>();
			
			List<int> listResult = null;
			if ( dicQuestByIndexRegistry.TryGetValue(FindKey, out listResult) == false )
			{
				listResult = new List<int>();
				dicQuestByIndexRegistry.Add(FindKey, listResult);
			}
			// Appends without checking for duplicates, so repeated loading of the same entry
			// repeats the row in later lookups.
			listResult.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				System.Reflection.MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if ( kMethodInfo != null )
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(Exception e)
			{
				Debug.LogError("InvokeException - Table_SubSystems::Quest / " + "TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / " + "TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / " + "ExceptionDesc: " + e.Message);
			}
		}
		
		[global::ProtoBuf.ProtoContract]
		public class DataSegment : DataUnit
		{
			/// <summary>
			/// Tags run 1 to 10 in declaration order. A new field needs a new tag rather than
			/// renumbering, or saved data would land in the wrong fields.
			/// </summary>
			[global::ProtoBuf.ProtoMember(1)]
			public int Index;
			
			[global::ProtoBuf.ProtoMember(2)]
			public int EpisodeIndex;
			
			[global::ProtoBuf.ProtoMember(3)]
			public int PrecedeID;
			
			/// <summary>
			/// Type1/Condition1/Count1 and Type2/Condition2/Count2 are separate fields, and each is
			/// set by its own exact name.
			/// </summary>
			[global::ProtoBuf.ProtoMember(4)]
			public int Type1;
			
			[global::ProtoBuf.ProtoMember(5)]
			public int Condition1;
			
			[global::ProtoBuf.ProtoMember(6)]
			public int Count1;
			
			[global::ProtoBuf.ProtoMember(7)]
			public int Type2;
			
			[global::ProtoBuf.ProtoMember(8)]
			public int Condition2;
			
			[global::ProtoBuf.ProtoMember(9)]
			public int Count2;
			
			[global::ProtoBuf.ProtoMember(10)]
			public int Reward;
			
			
			override public void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);
					if ( kFieldInfo != null && kValue != null )
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					Debug.LogError("SetValueException - Table_SubSystems::Quest::DataSegment / " + "FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / " + "ExceptionDesc: " + e.Message);
				}
			}
		}
	}
	
	/// <summary>
	/// Rows indexed by a key the methods call Pack. The registry holds only what SetQuesttexByPack
	/// was given, and this class never derives it from the rows' Pack field.
	/// </summary>
	[global::ProtoBuf.ProtoContract()]
	public class Questtex : SheetData
	{
		[ProtoBuf.ProtoMember(1)]
		public Dictionary<int, List<int>> dicQuesttexByPackRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Null means no registry or no such key. Otherwise the result lists rows in the order
		/// SetQuesttexByPack recorded them.
		/// </summary>
		public virtual ResultDataChunk GetQuesttexByPack(int FindKey)
		{
			if ( dicQuesttexByPackRegistry == null )
				return null;
			List<int> listResult = null;
			if ( dicQuesttexByPackRegistry.TryGetValue(FindKey, out listResult) == false )
				return null;
			
			ResultDataChunk kResultChunk = new ResultDataChunk();
			int[] arrayList = listResult.ToArray();
			foreach(int index in arrayList)
			{
				DataUnit kData = GetDataUnit(index);
				if ( kData != null )
					kResultChunk.AddDataUnit(kData);
			}
			
			return kResultChunk;
		}
		
		public virtual void SetQuesttexByPack(int FindKey, int iDataIndex)
		{
			if ( dicQuesttexByPackRegistry == null )
				dicQuesttexByPackRegistry = new Dictionary<int, List<int>>();
			
			List<int> listResult = null;
			if ( dicQuesttexByPackRegistry.TryGetValue(FindKey, out listResult) == false )
			{
				listResult = new List<int>();
				dicQuesttexByPackRegistry.Add(FindKey, listResult);
			}
			listResult.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// An unknown method name returns null here and the call is skipped without
				// logging.
				System.Reflection.MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if ( kMethodInfo != null )
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(Exception e)
			{
				Debug.LogError("InvokeException - Table_SubSystems::Questtex / " + "TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / " + "TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / " + "ExceptionDesc: " + e.Message);
			}
		}
		
		[global::ProtoBuf.ProtoContract]
		public class DataSegment : DataUnit
		{
			/// <summary>
			/// Thirteen tags, 1 to 13, in declaration order. Existing numbers must stay fixed for
			/// saved data to keep reading correctly.
			/// </summary>
			[global::ProtoBuf.ProtoMember(1)]
			public int Index;
			
			[global::ProtoBuf.ProtoMember(2)]
			public int Pack;
			
			[global::ProtoBuf.ProtoMember(3)]
			public string Image;
			
			[global::ProtoBuf.ProtoMember(4)]
			public string Name;
			
			[global::ProtoBuf.ProtoMember(5)]
			public int ImagePosition;
			
			[global::ProtoBuf.ProtoMember(6)]
			public int DirectionStage;
			
			[global::ProtoBuf.ProtoMember(7)]
			public string DirectionLink;
			
			[global::ProtoBuf.ProtoMember(8)]
			public string Title;
			
			[global::ProtoBuf.ProtoMember(9)]
			public string Story;
			
			[global::ProtoBuf.ProtoMember(10)]
			public string Effect;
			
			/// <summary>
			/// Step and NextStep are plain ints; nothing in this class links one row to another
			/// through them.
			/// </summary>
			[global::ProtoBuf.ProtoMember(11)]
			public int Step;
			
			[global::ProtoBuf.ProtoMember(12)]
			public int NextStep;
			
			[global::ProtoBuf.ProtoMember(13)]
			public int FullSkip;
			
			
			override public void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					// Matching is by exact public field name, so any string the loader passes must
					// match the declarations above.
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);
					if ( kFieldInfo != null && kValue != null )
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					Debug.LogError("SetValueException - Table_SubSystems::Questtex::DataSegment / " + "FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / " + "ExceptionDesc: " + e.Message);
				}
			}
		}
	}
	
	/// <summary>
	/// Daily quest rows indexed by an int key, with the same get, set and reflection paths as the
	/// other sheets here.
	/// </summary>
	[global::ProtoBuf.ProtoContract()]
	public class DailyQuest : SheetData
	{
		[ProtoBuf.ProtoMember(1)]
		public Dictionary<int, List<int>> dicDailyQuestByIndexRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Returns rows for the key in insertion order. It returns null only when the registry is
		/// null or the key was never set.
		/// </summary>
		public virtual ResultDataChunk GetDailyQuestByIndex(int FindKey)
		{
			if ( dicDailyQuestByIndexRegistry == null )
				return null;
			List<int> listResult = null;
			if ( dicDailyQuestByIndexRegistry.TryGetValue(FindKey, out listResult) == false )
				return null;
			
			ResultDataChunk kResultChunk = new ResultDataChunk();
			int[] arrayList = listResult.ToArray();
			foreach(int index in arrayList)
			{
				DataUnit kData = GetDataUnit(index);
				if ( kData != null )
					kResultChunk.AddDataUnit(kData);
			}
			
			return kResultChunk;
		}
		
		/// <summary>
		/// The first call for a key creates its list; each later call appends one index to it.
		/// </summary>
		public virtual void SetDailyQuestByIndex(int FindKey, int iDataIndex)
		{
			if ( dicDailyQuestByIndexRegistry == null )
				dicDailyQuestByIndexRegistry = new Dictionary<int, List<int>>();
			
			List<int> listResult = null;
			if ( dicDailyQuestByIndexRegistry.TryGetValue(FindKey, out listResult) == false )
			{
				listResult = new List<int>();
				dicDailyQuestByIndexRegistry.Add(FindKey, listResult);
			}
			listResult.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// Exceptions are caught, whether from the conversions or the setter, so a bad
				// entry is logged and loading continues.
				System.Reflection.MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if ( kMethodInfo != null )
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(Exception e)
			{
				Debug.LogError("InvokeException - Table_SubSystems::DailyQuest / " + "TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / " + "TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / " + "ExceptionDesc: " + e.Message);
			}
		}
		
		[global::ProtoBuf.ProtoContract]
		public class DataSegment : DataUnit
		{
			/// <summary>
			/// Fifteen tags, 1 to 15, in declaration order.
			/// </summary>
			[global::ProtoBuf.ProtoMember(1)]
			public int Index;
			
			[global::ProtoBuf.ProtoMember(2)]
			public int Type;
			
			[global::ProtoBuf.ProtoMember(3)]
			public int OpenType;
			
			[global::ProtoBuf.ProtoMember(4)]
			public int OpenSubType;
			
			[global::ProtoBuf.ProtoMember(5)]
			public int Condition1;
			
			[global::ProtoBuf.ProtoMember(6)]
			public int Condition2;
			
			[global::ProtoBuf.ProtoMember(7)]
			public int Count;
			
			[global::ProtoBuf.ProtoMember(8)]
			public int DirectionType;
			
			/// <summary>
			/// DirectionValue and DirectionValue2 are strings while DirectionType is an int. Each
			/// is set independently by name.
			/// </summary>
			[global::ProtoBuf.ProtoMember(9)]
			public string DirectionValue;
		
			[global::ProtoBuf.ProtoMember(10)]
			public string DirectionValue2;
		
			[global::ProtoBuf.ProtoMember(11)]
			public int DailyReward;
			
			[global::ProtoBuf.ProtoMember(12)]
			public int Reward;
			
			[global::ProtoBuf.ProtoMember(13)]
			public string Icon;
			
			[global::ProtoBuf.ProtoMember(14)]
			public string Title;
		
			[global::ProtoBuf.ProtoMember(15)]
			public string Description;
		
			
			override public void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					// A null value is not written, so a field with no value keeps its default: 0
					// for ints, null for strings.
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);
					if ( kFieldInfo != null && kValue != null )
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					Debug.LogError("SetValueException - Table_SubSystems::DailyQuest::DataSegment / " + "FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / " + "ExceptionDesc: " + e.Message);
				}
			}
		}
	}
	
}

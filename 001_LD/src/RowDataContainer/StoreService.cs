/*
 * Stores store rows plus an index from a type key to row indices, and protobuf serializes both. A
 * loader adds index entries through SetFieldValuesByMethodName, which reflects to
 * SetStoreServiceByType, and fills row fields through DataSegment.SetFieldValueByName.
 * GetStoreServiceByType turns stored indices back into rows via GetDataUnit.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RowDataContainer
{
	[global::ProtoBuf.ProtoContract]
	public class StoreService : SheetData
	{
		[ProtoBuf.ProtoMember(1)]
		public Dictionary<int, List<int>> dicStoreServiceByTypeRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Returns null when the registry is null or the key is absent. Otherwise it returns a new
		/// chunk in insertion order, leaving out any index GetDataUnit cannot resolve.
		/// </summary>
		public virtual ResultDataChunk GetStoreServiceByType(int FindKey)
		{
			if ( dicStoreServiceByTypeRegistry == null )
				return null;
			List<int> listResult = null;
			if ( dicStoreServiceByTypeRegistry.TryGetValue(FindKey, out listResult) == false )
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
		/// Creates the list for a key the first time that key is seen. Nothing stops the same index
		/// from being appended more than once.
		/// </summary>
		public virtual void SetStoreServiceByType(int FindKey, int iDataIndex)
		{
			if ( dicStoreServiceByTypeRegistry == null )
				dicStoreServiceByTypeRegistry = new Dictionary<int, List<int>>();
			
			List<int> listResult = null;
			if ( dicStoreServiceByTypeRegistry.TryGetValue(FindKey, out listResult) == false )
			{
				listResult = new List<int>();
				dicStoreServiceByTypeRegistry.Add(FindKey, listResult);
			}
			listResult.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// Any exception, including a failed conversion or a wrong argument count, is
				// caught and logged, so a bad entry does not stop the caller.
				System.Reflection.MethodInfo kMethodInfo = this.GetType().GetMethod(strMethodName);
				if ( kMethodInfo != null )
					kMethodInfo.Invoke(this, new object[] { ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue) });
			}
			catch(Exception e)
			{
				Debug.LogError("InvokeException - Table_StoreService::StoreService / " + "TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / " + "TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / " + "ExceptionDesc: " + e.Message);
			}
		}
		
		[global::ProtoBuf.ProtoContract]
		public class DataSegment : DataUnit
		{
			[global::ProtoBuf.ProtoMember(1)]
			public int Index;
			
			[global::ProtoBuf.ProtoMember(2)]
			public int StoreType;
			
			/// <summary>
			/// GID, StartDate and EndDate are kept as strings; nothing here parses or checks them.
			/// </summary>
			[global::ProtoBuf.ProtoMember(3)]
			public string GID;
			
			[global::ProtoBuf.ProtoMember(4)]
			public int Type;
			
			/// <summary>
			/// Condition is a long, unlike the int fields around it, so the conversion below
			/// receives typeof(long) for it.
			/// </summary>
			[global::ProtoBuf.ProtoMember(5)]
			public long Condition;
		
			[global::ProtoBuf.ProtoMember(6)]
			public int GoogleType;
		
			[global::ProtoBuf.ProtoMember(7)]
			public int SubType;
		
			[global::ProtoBuf.ProtoMember(8)]
			public string StartDate;
		
			[global::ProtoBuf.ProtoMember(9)]
			public string EndDate;
		
			[global::ProtoBuf.ProtoMember(10)]
			public int RewardID;
		
			
			override public void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					// The lookup uses the exact field name, so renaming a field makes it stop
					// receiving values without any log.
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);
					if ( kFieldInfo != null && kValue != null )
						kFieldInfo.SetValue(this, ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					Debug.LogError("SetValueException - Table_StoreService::StoreService::DataSegment / " + "FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / " + "ExceptionDesc: " + e.Message);
				}
			}
		}
	}
}

/*
 * Defines item-related tables that protobuf-net can serialize. Each table is a SheetData subclass
 * with a nested DataSegment row type and one or two registries that map a lookup key to a list of
 * row indices. A loader fills each row field by name through SetFieldValueByName, which converts
 * the incoming value to the field's type. It builds the registries through
 * SetFieldValuesByMethodName, which resolves a Set* method by name and appends a row index under a
 * key. Get* methods later resolve those indices through GetDataUnit and gather the rows into a
 * ResultDataChunk. Nothing here ties a key to a row field, so each key means only what the caller
 * passed.
 */
namespace RowDataContainer
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using ProtoBuf;
	using UnityEngine;

	/// <summary>
	/// Table with two independent registries, by parts and by attribute. One row index can sit in
	/// both, and each registry is filled only by its own Set method.
	/// </summary>
	[ProtoContract()]
	public class Equipment_Improvement : SheetData
	{
		/// <summary>
		/// One row of the table. The ProtoMember numbers are the protobuf wire field numbers, so
		/// renumbering or reusing one changes how previously serialized data is read back.
		/// </summary>
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int Index;
			[ProtoMember(2)]
			public int Attribute;
			[ProtoMember(3)]
			public int Position;
			[ProtoMember(4)]
			public int Parts;
			[ProtoMember(5)]
			public int Grade;
			[ProtoMember(6)]
			public int CharLevel;
			[ProtoMember(7)]
			public int NeedUpgradeValue;
			/// <summary>
			/// The only collection-typed column in these rows. It starts as an empty dictionary
			/// rather than null, so a row with no materials still has an instance to read.
			/// </summary>
			[ProtoMember(8)]
			public Dictionary<long, int> Material = new Dictionary<long, int>();

			/// <summary>
			/// Sets a single column from a loaded value. Missing fields and null values are skipped
			/// silently, and conversion or assignment failures are logged rather than thrown, so
			/// loading continues past one bad cell.
			/// </summary>
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					// Type.GetField(string) finds only public fields, matching the name
					// case-sensitively; for example, "grade" finds nothing while "Grade" finds the
					// field.
					FieldInfo pkFieldInfo = this.GetType().GetField(strName);
					// The value passes through ConvToSystemTypeObject with the target field's type
					// before assignment, so the caller may hand in a value of another type, such
					// as text for an int column.
					if(pkFieldInfo != null && kValue != null)
						pkFieldInfo.SetValue(this, SheetData.ConvToSystemTypeObject(pkFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					// This log line is reached only from inside the try, where kValue was already
					// checked for null, so ToString here runs on a non-null value.
					UnityEngine.Debug.LogError("SetValueException - Table_Item::Equipment_Improvement::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Maps a key to every row index registered under it. The list keeps insertion order and is
		/// serialized with the table under tag 1.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicEquipmentImprovementByPartsRegistry = new Dictionary<int, List<int>>();
		[ProtoMember(2)]
		public Dictionary<int, List<int>> dicEquipmentImprovementByAttributeRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Returns null when the registry is null or the key was never registered. A returned chunk
		/// can still be empty if every stored index fails to resolve in GetDataUnit.
		/// </summary>
		public virtual ResultDataChunk GetEquipmentImprovementByParts(int FindKey)
		{
			if(dicEquipmentImprovementByPartsRegistry == null)
			{
				return null;
			}
			
			List<int> pkInstanceList = null;
			
			// An absent key returns null rather than an empty chunk, so callers must test for null
			// before using the result.
			if(!dicEquipmentImprovementByPartsRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				return null;
			}
			
			ResultDataChunk pkResultDataChunk = new ResultDataChunk();
			
			// ToArray copies the index list, so the loop walks a snapshot and is not tied to the
			// live list held in the registry.
			foreach(int iDataIndex in pkInstanceList.ToArray())
			{
				DataUnit pkDataUnit = GetDataUnit(iDataIndex);
				
				// Indices that GetDataUnit cannot resolve are dropped without notice, so the chunk
				// may hold fewer rows than the list has entries.
				if(pkDataUnit != null) 
					pkResultDataChunk.AddDataUnit(pkDataUnit);
			}
			
			return pkResultDataChunk;
		}
		
		/// <summary>
		/// Appends a row index under a key, creating the key's list on first use. The same index
		/// registered twice is stored twice and later comes back twice from the Get method.
		/// </summary>
		public virtual void SetEquipmentImprovementByParts(int FindKey, int iDataIndex)
		{
			// Rebuilds a null registry, so registration works even if the field was cleared or
			// never assigned.
			if(dicEquipmentImprovementByPartsRegistry == null) 
				dicEquipmentImprovementByPartsRegistry = new Dictionary<int, List<int>>();
			
			List<int> pkInstanceList = null;
			
			// First sighting of a key: a new list is added to the registry, then filled by the
			// append below. For example, key 3 then index 7 gives {3: [7]}, and a second call with
			// key 3 and index 9 gives {3: [7, 9]}.
			if(!dicEquipmentImprovementByPartsRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				pkInstanceList = new List<int>();
				dicEquipmentImprovementByPartsRegistry.Add(FindKey, pkInstanceList);
			}
			
			pkInstanceList.Add(iDataIndex);
		}
		
		public virtual ResultDataChunk GetEquipmentImprovementByAttribute(int FindKey)
		{
			if(dicEquipmentImprovementByAttributeRegistry == null)
			{
				return null;
			}
			
			List<int> pkInstanceList = null;
			
			if(!dicEquipmentImprovementByAttributeRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				return null;
			}
			
			ResultDataChunk pkResultDataChunk = new ResultDataChunk();
			
			foreach(int iDataIndex in pkInstanceList.ToArray())
			{
				DataUnit pkDataUnit = GetDataUnit(iDataIndex);
				
				if(pkDataUnit != null) 
					pkResultDataChunk.AddDataUnit(pkDataUnit);
			}
			
			return pkResultDataChunk;
		}
		
		public virtual void SetEquipmentImprovementByAttribute(int FindKey, int iDataIndex)
		{
			if(dicEquipmentImprovementByAttributeRegistry == null) 
				dicEquipmentImprovementByAttributeRegistry = new Dictionary<int, List<int>>();
			
			List<int> pkInstanceList = null;
			
			if(!dicEquipmentImprovementByAttributeRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				pkInstanceList = new List<int>();
				dicEquipmentImprovementByAttributeRegistry.Add(FindKey, pkInstanceList);
			}
			
			pkInstanceList.Add(iDataIndex);
		}
		
		/// <summary>
		/// Runs a two-argument method chosen by name, converting the key and value strings to the
		/// given types first. The intended targets are the Set* registry methods. For example,
		/// "SetEquipmentImprovementByParts" with int "2" and int "5" appends 5 under key 2.
		/// </summary>
		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				// GetMethod(string) looks up public methods by name. A name matching no method
				// gives null, and the call is skipped silently; a name matching several overloads
				// throws and lands in the catch.
				MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);
				// Both arguments are converted before Invoke, and the argument array must fit the
				// target's parameter list. A method that does not take exactly two parameters
				// makes Invoke throw, which is logged below.
				if(pkMethodInfo != null)
					pkMethodInfo.Invoke(this, new object[]{ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)});
			}
			catch(Exception e)
			{
				// The log message carries the types and raw strings, so a failed registry entry
				// can be traced back to the source cell that produced it.
				UnityEngine.Debug.LogError("InvokeException - Table_Item::Equipment_Improvement / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
		
	}
	
	/// <summary>
	/// Table with a single registry keyed by a long, matching the long ID column of its rows.
	/// </summary>
	[ProtoContract()]
	public class ItemList : SheetData
	{
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			/// <summary>
			/// A long-typed ID, so keys for this table's registry are long rather than int, and
			/// SetItemListByID must be invoked with a long key type.
			/// </summary>
			[ProtoMember(1)]
			public long ID;
			[ProtoMember(2)]
			public string Name;
			[ProtoMember(3)]
			public string Image;
			[ProtoMember(4)]
			public int Stack;
			[ProtoMember(5)]
			public int ItemType;
			/// <summary>
			/// The only bool column in the item tables. Its value comes through the same
			/// ConvToSystemTypeObject conversion as the numeric columns.
			/// </summary>
			[ProtoMember(6)]
			public bool Piece;
			[ProtoMember(7)]
			public int ItemSubType;
			[ProtoMember(8)]
			public int Parts;
			[ProtoMember(9)]
			public int ChatAlert;
			[ProtoMember(10)]
			public int SellType;
			[ProtoMember(11)]
			public int SellValue;
			[ProtoMember(12)]
			public int Class;
			[ProtoMember(13)]
			public int DirectionType;
			[ProtoMember(14)]
			public string DirectionValue;
			[ProtoMember(15)]
			public string Description;
			[ProtoMember(16)]
			public int Spirit_Exp_Check;
			[ProtoMember(17)]
			public int Spirit_Exp;

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo pkFieldInfo = this.GetType().GetField(strName);
					if(pkFieldInfo != null && kValue != null)
						pkFieldInfo.SetValue(this, SheetData.ConvToSystemTypeObject(pkFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					UnityEngine.Debug.LogError("SetValueException - Table_Item::ItemList::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Key-to-row-index registry for this table, serialized under tag 1. It is long-keyed, so
		/// int and long keys are distinct dictionary types here.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicItemListByIDRegistry = new Dictionary<long, List<int>>();
		
		/// <summary>
		/// Same lookup pattern as the other tables: null for an unknown key, otherwise a chunk of
		/// the resolvable rows in registration order.
		/// </summary>
		public virtual ResultDataChunk GetItemListByID(long FindKey)
		{
			if(dicItemListByIDRegistry == null)
			{
				return null;
			}
			
			List<int> pkInstanceList = null;
			
			if(!dicItemListByIDRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				return null;
			}
			
			ResultDataChunk pkResultDataChunk = new ResultDataChunk();
			
			foreach(int iDataIndex in pkInstanceList.ToArray())
			{
				DataUnit pkDataUnit = GetDataUnit(iDataIndex);
				
				if(pkDataUnit != null) 
					pkResultDataChunk.AddDataUnit(pkDataUnit);
			}
			
			return pkResultDataChunk;
		}
		
		/// <summary>
		/// Registration order decides the order in which rows come back from GetItemListByID.
		/// </summary>
		public virtual void SetItemListByID(long FindKey, int iDataIndex)
		{
			if(dicItemListByIDRegistry == null) 
				dicItemListByIDRegistry = new Dictionary<long, List<int>>();
			
			List<int> pkInstanceList = null;
			
			if(!dicItemListByIDRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				pkInstanceList = new List<int>();
				dicItemListByIDRegistry.Add(FindKey, pkInstanceList);
			}
			
			pkInstanceList.Add(iDataIndex);
		}
		
		/// <summary>
		/// Each table supplies its own copy of this dispatcher, so GetMethod searches that table's
		/// own public methods, including any it inherits.
		/// </summary>
		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);
				if(pkMethodInfo != null)
					pkMethodInfo.Invoke(this, new object[]{ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)});
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError("InvokeException - Table_Item::ItemList / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
		
	}
	
	/// <summary>
	/// Table with four int columns and a single int-keyed registry.
	/// </summary>
	[ProtoContract()]
	public class ItemColor : SheetData
	{
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int ID;
			[ProtoMember(2)]
			public int Red;
			[ProtoMember(3)]
			public int Green;
			[ProtoMember(4)]
			public int Blue;

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo pkFieldInfo = this.GetType().GetField(strName);
					if(pkFieldInfo != null && kValue != null)
						pkFieldInfo.SetValue(this, SheetData.ConvToSystemTypeObject(pkFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					UnityEngine.Debug.LogError("SetValueException - Table_Item::ItemColor::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Registry serialized under tag 1. Tags are numbered per contract type, so the same tag
		/// number in another table does not clash with this one.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicItemColorByIDRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// A key registered with no surviving rows still returns a non-null, empty chunk, unlike an
		/// unknown key, which returns null.
		/// </summary>
		public virtual ResultDataChunk GetItemColorByID(int FindKey)
		{
			if(dicItemColorByIDRegistry == null)
			{
				return null;
			}
			
			List<int> pkInstanceList = null;
			
			if(!dicItemColorByIDRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				return null;
			}
			
			ResultDataChunk pkResultDataChunk = new ResultDataChunk();
			
			foreach(int iDataIndex in pkInstanceList.ToArray())
			{
				DataUnit pkDataUnit = GetDataUnit(iDataIndex);
				
				if(pkDataUnit != null) 
					pkResultDataChunk.AddDataUnit(pkDataUnit);
			}
			
			return pkResultDataChunk;
		}
		
		/// <summary>
		/// The Add call only runs after TryGetValue fails, so the method never adds a key that
		/// already exists.
		/// </summary>
		public virtual void SetItemColorByID(int FindKey, int iDataIndex)
		{
			if(dicItemColorByIDRegistry == null) 
				dicItemColorByIDRegistry = new Dictionary<int, List<int>>();
			
			List<int> pkInstanceList = null;
			
			if(!dicItemColorByIDRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				pkInstanceList = new List<int>();
				dicItemColorByIDRegistry.Add(FindKey, pkInstanceList);
			}
			
			pkInstanceList.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);
				if(pkMethodInfo != null)
					pkMethodInfo.Invoke(this, new object[]{ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)});
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError("InvokeException - Table_Item::ItemColor / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
		
	}
	
	/// <summary>
	/// Table whose rows pair integer keys with a float value, indexed by one int-keyed registry.
	/// </summary>
	[ProtoContract()]
	public class ItemUpgradeValue : SheetData
	{
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int Index;
			[ProtoMember(2)]
			public int Upgrade_Index;
			[ProtoMember(3)]
			public int Level;
			/// <summary>
			/// The only float column in the item tables. Text arriving for it goes through
			/// ConvToSystemTypeObject with the float type before being stored.
			/// </summary>
			[ProtoMember(4)]
			public float UpgradeValue;

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo pkFieldInfo = this.GetType().GetField(strName);
					if(pkFieldInfo != null && kValue != null)
						pkFieldInfo.SetValue(this, SheetData.ConvToSystemTypeObject(pkFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					UnityEngine.Debug.LogError("SetValueException - Table_Item::ItemUpgradeValue::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Registry serialized under tag 1, mapping each key to the list of row indices registered
		/// for it.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicItemUpgradeValueByUpgradeIndexRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Rows sharing one key come back together in one chunk. For example, registering indices
		/// 0, 1 and 2 under key 10 returns those three rows in that order.
		/// </summary>
		public virtual ResultDataChunk GetItemUpgradeValueByUpgradeIndex(int FindKey)
		{
			if(dicItemUpgradeValueByUpgradeIndexRegistry == null)
			{
				return null;
			}
			
			List<int> pkInstanceList = null;
			
			if(!dicItemUpgradeValueByUpgradeIndexRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				return null;
			}
			
			ResultDataChunk pkResultDataChunk = new ResultDataChunk();
			
			foreach(int iDataIndex in pkInstanceList.ToArray())
			{
				DataUnit pkDataUnit = GetDataUnit(iDataIndex);
				
				if(pkDataUnit != null) 
					pkResultDataChunk.AddDataUnit(pkDataUnit);
			}
			
			return pkResultDataChunk;
		}
		
		/// <summary>
		/// Indices are not checked here; an index with no row is stored anyway and only filtered
		/// out later, when the Get method calls GetDataUnit.
		/// </summary>
		public virtual void SetItemUpgradeValueByUpgradeIndex(int FindKey, int iDataIndex)
		{
			if(dicItemUpgradeValueByUpgradeIndexRegistry == null) 
				dicItemUpgradeValueByUpgradeIndexRegistry = new Dictionary<int, List<int>>();
			
			List<int> pkInstanceList = null;
			
			if(!dicItemUpgradeValueByUpgradeIndexRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				pkInstanceList = new List<int>();
				dicItemUpgradeValueByUpgradeIndexRegistry.Add(FindKey, pkInstanceList);
			}
			
			pkInstanceList.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);
				if(pkMethodInfo != null)
					pkMethodInfo.Invoke(this, new object[]{ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)});
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError("InvokeException - Table_Item::ItemUpgradeValue / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
		
	}
	
	/// <summary>
	/// Table of integer columns with one int-keyed registry.
	/// </summary>
	[ProtoContract()]
	public class Upgrade : SheetData
	{
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int Index;
			[ProtoMember(2)]
			public int UpgradeStep;
			[ProtoMember(3)]
			public int GoldPrice;
			/// <summary>
			/// Stored as int, so any value past int.MaxValue cannot be held in this column.
			/// </summary>
			[ProtoMember(4)]
			public int Accum_GoldPrice;

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo pkFieldInfo = this.GetType().GetField(strName);
					if(pkFieldInfo != null && kValue != null)
						pkFieldInfo.SetValue(this, SheetData.ConvToSystemTypeObject(pkFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					UnityEngine.Debug.LogError("SetValueException - Table_Item::Upgrade::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Registry serialized under tag 1. Rows are looked up by the key the loader passed, which
		/// may differ from the UpgradeStep column.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicUpgradeByUpgradeStepRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Returns null for a key never registered, so a caller asking for an unregistered step
		/// gets null rather than an empty result.
		/// </summary>
		public virtual ResultDataChunk GetUpgradeByUpgradeStep(int FindKey)
		{
			if(dicUpgradeByUpgradeStepRegistry == null)
			{
				return null;
			}
			
			List<int> pkInstanceList = null;
			
			if(!dicUpgradeByUpgradeStepRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				return null;
			}
			
			ResultDataChunk pkResultDataChunk = new ResultDataChunk();
			
			foreach(int iDataIndex in pkInstanceList.ToArray())
			{
				DataUnit pkDataUnit = GetDataUnit(iDataIndex);
				
				if(pkDataUnit != null) 
					pkResultDataChunk.AddDataUnit(pkDataUnit);
			}
			
			return pkResultDataChunk;
		}
		
		/// <summary>
		/// Lists grow by appending without sorting, so indices stay in the order the loader
		/// supplied them.
		/// </summary>
		public virtual void SetUpgradeByUpgradeStep(int FindKey, int iDataIndex)
		{
			if(dicUpgradeByUpgradeStepRegistry == null) 
				dicUpgradeByUpgradeStepRegistry = new Dictionary<int, List<int>>();
			
			List<int> pkInstanceList = null;
			
			if(!dicUpgradeByUpgradeStepRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				pkInstanceList = new List<int>();
				dicUpgradeByUpgradeStepRegistry.Add(FindKey, pkInstanceList);
			}
			
			pkInstanceList.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);
				if(pkMethodInfo != null)
					pkMethodInfo.Invoke(this, new object[]{ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)});
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError("InvokeException - Table_Item::Upgrade / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
		
	}
	
	/// <summary>
	/// Table of integer columns with one int-keyed registry whose name differs from the table's own
	/// name.
	/// </summary>
	[ProtoContract()]
	public class MinDamageValue : SheetData
	{
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int Index;
			[ProtoMember(2)]
			public int Parts;
			[ProtoMember(3)]
			public int ATK_C;
			[ProtoMember(4)]
			public int Level;
			[ProtoMember(5)]
			public int MinDamage;

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo pkFieldInfo = this.GetType().GetField(strName);
					if(pkFieldInfo != null && kValue != null)
						pkFieldInfo.SetValue(this, SheetData.ConvToSystemTypeObject(pkFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					UnityEngine.Debug.LogError("SetValueException - Table_Item::MinDamageValue::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Registry serialized under tag 1. Its key is whatever the loader passes to
		/// SetDamageValueByEquipmentsIndex, since none of the row's columns is read here.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicDamageValueByEquipmentsIndexRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Several rows can share a key, so the chunk may hold more than one row per lookup.
		/// </summary>
		public virtual ResultDataChunk GetDamageValueByEquipmentsIndex(int FindKey)
		{
			if(dicDamageValueByEquipmentsIndexRegistry == null)
			{
				return null;
			}
			
			List<int> pkInstanceList = null;
			
			if(!dicDamageValueByEquipmentsIndexRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				return null;
			}
			
			ResultDataChunk pkResultDataChunk = new ResultDataChunk();
			
			foreach(int iDataIndex in pkInstanceList.ToArray())
			{
				DataUnit pkDataUnit = GetDataUnit(iDataIndex);
				
				if(pkDataUnit != null) 
					pkResultDataChunk.AddDataUnit(pkDataUnit);
			}
			
			return pkResultDataChunk;
		}
		
		/// <summary>
		/// Keyed registration for this table. Passing a key or index of the wrong type through
		/// SetFieldValuesByMethodName fails at Invoke and is logged.
		/// </summary>
		public virtual void SetDamageValueByEquipmentsIndex(int FindKey, int iDataIndex)
		{
			if(dicDamageValueByEquipmentsIndexRegistry == null) 
				dicDamageValueByEquipmentsIndexRegistry = new Dictionary<int, List<int>>();
			
			List<int> pkInstanceList = null;
			
			if(!dicDamageValueByEquipmentsIndexRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				pkInstanceList = new List<int>();
				dicDamageValueByEquipmentsIndexRegistry.Add(FindKey, pkInstanceList);
			}
			
			pkInstanceList.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);
				if(pkMethodInfo != null)
					pkMethodInfo.Invoke(this, new object[]{ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)});
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError("InvokeException - Table_Item::MinDamageValue / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
		
	}
	
	/// <summary>
	/// Table with two registries, one keyed by long and one by int. They are filled separately, so
	/// a row is findable by a key only if it was registered in that registry.
	/// </summary>
	[ProtoContract()]
	public class Box : SheetData
	{
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)]
			public int Index;
			[ProtoMember(2)]
			public long ItemId;
			[ProtoMember(3)]
			public int Action;
			[ProtoMember(4)]
			public int Type;
			[ProtoMember(5)]
			public long Value;
			[ProtoMember(6)]
			public int Count;
			[ProtoMember(7)]
			public int Rate;
			/// <summary>
			/// Byte column, so values from 0 to 255 fit; a larger value fails conversion or
			/// assignment and is logged, leaving the field unchanged.
			/// </summary>
			[ProtoMember(8)]
			public byte MileageCheck;

			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo pkFieldInfo = this.GetType().GetField(strName);
					if(pkFieldInfo != null && kValue != null)
						pkFieldInfo.SetValue(this, SheetData.ConvToSystemTypeObject(pkFieldInfo.FieldType, kValue));
				}
				catch(Exception e)
				{
					UnityEngine.Debug.LogError("SetValueException - Table_Item::Box::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Long-keyed registry, serialized under tag 1.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicBoxByItemIDRegistry = new Dictionary<long, List<int>>();
		/// <summary>
		/// Int-keyed registry, serialized under tag 2. Its lists are separate from those of the
		/// long-keyed registry.
		/// </summary>
		[ProtoMember(2)]
		public Dictionary<int, List<int>> dicBoxByTypeRegistry = new Dictionary<int, List<int>>();
		
		/// <summary>
		/// Looks up rows through the long-keyed registry only; an index registered just under a
		/// type key is not found here.
		/// </summary>
		public virtual ResultDataChunk GetBoxByItemID(long FindKey)
		{
			if(dicBoxByItemIDRegistry == null)
			{
				return null;
			}
			
			List<int> pkInstanceList = null;
			
			if(!dicBoxByItemIDRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				return null;
			}
			
			ResultDataChunk pkResultDataChunk = new ResultDataChunk();
			
			foreach(int iDataIndex in pkInstanceList.ToArray())
			{
				DataUnit pkDataUnit = GetDataUnit(iDataIndex);
				
				if(pkDataUnit != null) 
					pkResultDataChunk.AddDataUnit(pkDataUnit);
			}
			
			return pkResultDataChunk;
		}
		
		public virtual void SetBoxByItemID(long FindKey, int iDataIndex)
		{
			if(dicBoxByItemIDRegistry == null) 
				dicBoxByItemIDRegistry = new Dictionary<long, List<int>>();
			
			List<int> pkInstanceList = null;
			
			if(!dicBoxByItemIDRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				pkInstanceList = new List<int>();
				dicBoxByItemIDRegistry.Add(FindKey, pkInstanceList);
			}
			
			pkInstanceList.Add(iDataIndex);
		}
		
		/// <summary>
		/// Looks up rows through the int-keyed registry only; it returns null if nothing was
		/// registered under the given key.
		/// </summary>
		public virtual ResultDataChunk GetBoxByType(int FindKey)
		{
			if(dicBoxByTypeRegistry == null)
			{
				return null;
			}
			
			List<int> pkInstanceList = null;
			
			if(!dicBoxByTypeRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				return null;
			}
			
			ResultDataChunk pkResultDataChunk = new ResultDataChunk();
			
			foreach(int iDataIndex in pkInstanceList.ToArray())
			{
				DataUnit pkDataUnit = GetDataUnit(iDataIndex);
				
				if(pkDataUnit != null) 
					pkResultDataChunk.AddDataUnit(pkDataUnit);
			}
			
			return pkResultDataChunk;
		}
		
		/// <summary>
		/// Appends under the int-keyed registry. Repeating a key and index pair duplicates the row
		/// in later results.
		/// </summary>
		public virtual void SetBoxByType(int FindKey, int iDataIndex)
		{
			if(dicBoxByTypeRegistry == null) 
				dicBoxByTypeRegistry = new Dictionary<int, List<int>>();
			
			List<int> pkInstanceList = null;
			
			if(!dicBoxByTypeRegistry.TryGetValue(FindKey, out pkInstanceList))
			{
				pkInstanceList = new List<int>();
				dicBoxByTypeRegistry.Add(FindKey, pkInstanceList);
			}
			
			pkInstanceList.Add(iDataIndex);
		}
		
		/// <summary>
		/// Resolves either SetBoxByItemID or SetBoxByType by name, so the key type passed in must
		/// match the chosen method's first parameter: long for the first, int for the second.
		/// </summary>
		public override void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);
				if(pkMethodInfo != null)
					pkMethodInfo.Invoke(this, new object[]{ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)});
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError("InvokeException - Table_Item::Box / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
		
	}
	
}

/*
 * Holds skill-related sheet tables, each a SheetData subclass that pairs a nested DataSegment row
 * type with one registry mapping a key value to a list of row indexes. Loading runs through
 * SetFieldValuesByMethodName, which uses reflection to find the registry setter by name and calls
 * it with a converted key and index. DataSegment.SetFieldValueByName fills one row field by name.
 * Lookups go through each table's Get method, which turns the stored indexes back into rows via
 * GetDataUnit and gathers them in a ResultDataChunk. The key-to-index dictionary carries a
 * ProtoMember tag, so it is part of the serialized data.
 */
namespace RowDataContainer
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using ProtoBuf;
	using UnityEngine;

	/// <summary>
	/// Table keyed by a long ApplyID. Several rows may share one key, so each key maps to a list of
	/// row indexes rather than to a single row.
	/// </summary>
	[ProtoContract()]
	public class Skills_Apply : SheetData
	{
		/// <summary>
		/// Left empty because the registry is created by its field initializer. protobuf-net by
		/// default builds the object through a parameterless constructor before it fills the
		/// members.
		/// </summary>
		public Skills_Apply()
		{
		}

		#region dicData
		/// <summary>
		/// Each list holds the indexes later passed to GetDataUnit, in the order they were
		/// registered, and duplicates are kept.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicSkills_ApplyByApplyIDRegistry = new Dictionary<long, List<int>>();
		/// <summary>
		/// Returns null in two cases: the registry is null, or the key was never registered. A
		/// registered key whose indexes all fail to resolve yields an empty, non-null chunk
		/// instead, so callers must handle both results. Example: key 7 mapped to [0, 4] with
		/// GetDataUnit(4) returning null gives a chunk that receives only row 0.
		/// </summary>
		public virtual ResultDataChunk GetSkills_ApplyByApplyID( long FindKey )
		{
			if( null == dicSkills_ApplyByApplyIDRegistry ) return null;
			List<int> listIndex = null;
			if( dicSkills_ApplyByApplyIDRegistry.TryGetValue( FindKey, out listIndex ) == false ) return null;

			ResultDataChunk resultDataChunk = new ResultDataChunk();
			// The loop runs over a copy of the list, so a change to the stored list during
			// iteration cannot make the enumerator throw.
			foreach( int index in listIndex.ToArray() )
			{
				DataUnit dataUnit = this.GetDataUnit( index );
				// An index with no row behind it is skipped silently rather than adding a null to
				// the result.
				if( null == dataUnit ) continue;
			
				resultDataChunk.AddDataUnit( dataUnit );
			}
			return resultDataChunk;
		}
		/// <summary>
		/// Appends one row index under a key and creates the list on first use. Neither duplicates
		/// nor range are checked. Calling twice with (7, 0) stores [0, 0], and Get then hands row 0
		/// to AddDataUnit twice.
		/// </summary>
		public virtual void SetSkills_ApplyByApplyID( long FindKey, int iDataIndex )
		{
			// Recreates the dictionary if the field was set to null, so registration still works
			// in that state, whereas Get simply returns null.
			if( null == dicSkills_ApplyByApplyIDRegistry ) dicSkills_ApplyByApplyIDRegistry = new Dictionary<long, List<int>>();
			List<int> listIndex = null;
			if( dicSkills_ApplyByApplyIDRegistry.TryGetValue( FindKey, out listIndex ) == false ) {
				listIndex = new List<int>();
				dicSkills_ApplyByApplyIDRegistry.Add( FindKey, listIndex );
			}
			listIndex.Add( iDataIndex );
		}
		#endregion

		/// <summary>
		/// Calls a public method of the runtime type by name, passing the key and then the value,
		/// each first converted with ConvToSystemTypeObject to the given type. Example:
		/// ("SetSkills_ApplyByApplyID", typeof(long), "12", typeof(int), "3") calls
		/// SetSkills_ApplyByApplyID with the converted pair, which registers row index 3 under that
		/// key. An unknown method name does nothing and logs nothing.
		/// </summary>
		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try 
			{
				// GetMethod searches public methods only and throws if the name is overloaded.
				// That failure, a failed conversion and a failed call all end up in the catch
				// below.
				var mInfo = this.GetType().GetMethod( strMethodName );
				if( mInfo != null ) mInfo.Invoke( this, new object[] { ConvToSystemTypeObject( kTypeKey, strKey ), ConvToSystemTypeObject( kTypeValue, strValue ) } );
			} 
			catch( Exception e ) 
			{
				// Invoke wraps an exception thrown by the target method in a
				// TargetInvocationException, so e.Message here is the wrapper's text, not the
				// inner cause.
				Debug.LogError( "InvokeException - Table_Skill::Skills_Apply / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message );
			}
		}

		/// <summary>
		/// One row of this table. Field names must match the names SetFieldValueByName receives. In
		/// serialized data each field is identified by its ProtoMember number, not by declaration
		/// order, so a tag must stay fixed once data exists.
		/// </summary>
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			/// <summary>
			/// Same name and long type as this table's registry key and as the registry keys of
			/// Skills_TypeLevel and Skills_Aura_Apply.
			/// </summary>
			[ProtoMember(1)] public long ApplyID;
			[ProtoMember(2)] public int Type;
			[ProtoMember(3)] public int Attribute;
			[ProtoMember(4)] public string Description;
			[ProtoMember(5)] public string Combo_Description;
			[ProtoMember(6)] public int Resistable;
			[ProtoMember(7)] public int Auto_Skill_Priority;
			/// <summary>
			/// Starts as a zero-length array, so a row that never receives this field still holds a
			/// non-null array. Its element type, long, matches the Buffs registry key.
			/// </summary>
			[ProtoMember(8)] public long[] BuffID = new long[ 0 ];
			[ProtoMember(9)] public long Skills_InstanceEffect;
			[ProtoMember(10)] public int Skills_InstanceEffect_Value;
			/// <summary>
			/// Same name and int type as the key of the Skills_Target registry and the first field
			/// of its rows.
			/// </summary>
			[ProtoMember(11)] public int Skills_Target_Index;
			[ProtoMember(12)] public float Skill_Use_Ratio;
			[ProtoMember(13)] public int Skill_Damage_Count;
			public DataSegment() {}
			/// <summary>
			/// Sets one public field found by its exact, case-sensitive name, converting the value
			/// to the field's declared type first. An unknown name or a null value leaves the field
			/// at its initial value, such as 0 or the empty array.
			/// </summary>
			public override void SetFieldValueByName(string strName, object kValue )
			{
				try
				{
					var mInfo = this.GetType().GetField( strName );
					if( mInfo != null && kValue != null ) mInfo.SetValue( this	, ConvToSystemTypeObject( mInfo.FieldType, kValue ) );
				}
				catch( Exception e )
				{
					Debug.LogError( "SetValueException - Table_Skill::Skills_Apply::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message );
				}
			}
		}
	}
}
namespace RowDataContainer
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using ProtoBuf;
	using UnityEngine;

	/// <summary>
	/// Table whose rows are looked up by an int use index. It follows the same registry pattern as
	/// Skills_Apply, but with an int key.
	/// </summary>
	[ProtoContract()]
	public class Skills_Use : SheetData
	{
		public Skills_Use()
		{
		}

		#region dicData
		/// <summary>
		/// Keys are int here, so the key passed through SetFieldValuesByMethodName must convert to
		/// an int. Otherwise Invoke rejects the argument and the error is logged.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicSkillUseByUseIndexRegistry = new Dictionary<int, List<int>>();
		/// <summary>
		/// Returns null when the registry is null or the key is unknown. Otherwise it returns a
		/// chunk, possibly empty, of the rows that resolve.
		/// </summary>
		public virtual ResultDataChunk GetSkillUseByUseIndex( int FindKey )
		{
			if( null == dicSkillUseByUseIndexRegistry ) return null;
			List<int> listIndex = null;
			if( dicSkillUseByUseIndexRegistry.TryGetValue( FindKey, out listIndex ) == false ) return null;

			ResultDataChunk resultDataChunk = new ResultDataChunk();
			foreach( int index in listIndex.ToArray() )
			{
				DataUnit dataUnit = this.GetDataUnit( index );
				if( null == dataUnit ) continue;
			
				resultDataChunk.AddDataUnit( dataUnit );
			}
			return resultDataChunk;
		}
		/// <summary>
		/// Appends without checking for duplicates. The order of the calls sets the order in which
		/// Get returns the rows.
		/// </summary>
		public virtual void SetSkillUseByUseIndex( int FindKey, int iDataIndex )
		{
			if( null == dicSkillUseByUseIndexRegistry ) dicSkillUseByUseIndexRegistry = new Dictionary<int, List<int>>();
			List<int> listIndex = null;
			if( dicSkillUseByUseIndexRegistry.TryGetValue( FindKey, out listIndex ) == false ) {
				listIndex = new List<int>();
				dicSkillUseByUseIndexRegistry.Add( FindKey, listIndex );
			}
			listIndex.Add( iDataIndex );
		}
		#endregion

		/// <summary>
		/// Only methods whose parameters accept the two converted objects can be reached this way;
		/// SetSkillUseByUseIndex takes (int, int).
		/// </summary>
		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try 
			{
				var mInfo = this.GetType().GetMethod( strMethodName );
				if( mInfo != null ) mInfo.Invoke( this, new object[] { ConvToSystemTypeObject( kTypeKey, strKey ), ConvToSystemTypeObject( kTypeValue, strValue ) } );
			} 
			catch( Exception e ) 
			{
				Debug.LogError( "InvokeException - Table_Skill::Skills_Use / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message );
			}
		}

		/// <summary>
		/// The float fields are filled through the same name-based conversion as the int fields,
		/// using each field's declared type.
		/// </summary>
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			/// <summary>
			/// Same name and int type as this table's registry key.
			/// </summary>
			[ProtoMember(1)] public int Skills_Use_Index;
			[ProtoMember(2)] public int Cost_Type;
			[ProtoMember(3)] public float Mana_Cost;
			[ProtoMember(4)] public float PreCooltime;
			[ProtoMember(5)] public float Cooltime;
			[ProtoMember(6)] public float Cooltime_Global;
			[ProtoMember(7)] public int Skill_Use_Main;
			public DataSegment() {}
			public override void SetFieldValueByName(string strName, object kValue )
			{
				try
				{
					var mInfo = this.GetType().GetField( strName );
					if( mInfo != null && kValue != null ) mInfo.SetValue( this	, ConvToSystemTypeObject( mInfo.FieldType, kValue ) );
				}
				catch( Exception e )
				{
					Debug.LogError( "SetValueException - Table_Skill::Skills_Use::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message );
				}
			}
		}
	}
}
namespace RowDataContainer
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using ProtoBuf;
	using UnityEngine;

	/// <summary>
	/// Table keyed by an int target index, with one registry that maps each index to its rows.
	/// </summary>
	[ProtoContract()]
	public class Skills_Target : SheetData
	{
		public Skills_Target()
		{
		}

		#region dicData
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicSkillTargetByTargetIndexRegistry = new Dictionary<int, List<int>>();
		/// <summary>
		/// A miss returns null rather than an empty chunk, so a null result means the index was
		/// never registered.
		/// </summary>
		public virtual ResultDataChunk GetSkillTargetByTargetIndex( int FindKey )
		{
			if( null == dicSkillTargetByTargetIndexRegistry ) return null;
			List<int> listIndex = null;
			if( dicSkillTargetByTargetIndexRegistry.TryGetValue( FindKey, out listIndex ) == false ) return null;

			ResultDataChunk resultDataChunk = new ResultDataChunk();
			foreach( int index in listIndex.ToArray() )
			{
				DataUnit dataUnit = this.GetDataUnit( index );
				if( null == dataUnit ) continue;
			
				resultDataChunk.AddDataUnit( dataUnit );
			}
			return resultDataChunk;
		}
		/// <summary>
		/// Each call adds one row index. Registering several rows under one target index makes Get
		/// return all of them.
		/// </summary>
		public virtual void SetSkillTargetByTargetIndex( int FindKey, int iDataIndex )
		{
			if( null == dicSkillTargetByTargetIndexRegistry ) dicSkillTargetByTargetIndexRegistry = new Dictionary<int, List<int>>();
			List<int> listIndex = null;
			if( dicSkillTargetByTargetIndexRegistry.TryGetValue( FindKey, out listIndex ) == false ) {
				listIndex = new List<int>();
				dicSkillTargetByTargetIndexRegistry.Add( FindKey, listIndex );
			}
			listIndex.Add( iDataIndex );
		}
		#endregion

		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try 
			{
				var mInfo = this.GetType().GetMethod( strMethodName );
				if( mInfo != null ) mInfo.Invoke( this, new object[] { ConvToSystemTypeObject( kTypeKey, strKey ), ConvToSystemTypeObject( kTypeValue, strValue ) } );
			} 
			catch( Exception e ) 
			{
				Debug.LogError( "InvokeException - Table_Skill::Skills_Target / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message );
			}
		}

		/// <summary>
		/// Both Target_Type and Target_Value hold strings. Any numeric reading of them happens
		/// outside this class.
		/// </summary>
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)] public int Skills_Target_Index;
			[ProtoMember(2)] public string Target_Type;
			[ProtoMember(3)] public int Target_Count;
			/// <summary>
			/// The zero-length default keeps this field non-null when a row supplies no value for
			/// it.
			/// </summary>
			[ProtoMember(4)] public string[] Target_Value = new string[ 0 ];
			[ProtoMember(5)] public string Target_Desc;
			public DataSegment() {}
			public override void SetFieldValueByName(string strName, object kValue )
			{
				try
				{
					var mInfo = this.GetType().GetField( strName );
					if( mInfo != null && kValue != null ) mInfo.SetValue( this	, ConvToSystemTypeObject( mInfo.FieldType, kValue ) );
				}
				catch( Exception e )
				{
					Debug.LogError( "SetValueException - Table_Skill::Skills_Target::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message );
				}
			}
		}
	}
}
namespace RowDataContainer
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using ProtoBuf;
	using UnityEngine;

	/// <summary>
	/// Table keyed by a long ApplyID, the same key name and type used by Skills_Apply, but with its
	/// own separate registry.
	/// </summary>
	[ProtoContract()]
	public class Skills_TypeLevel : SheetData
	{
		public Skills_TypeLevel()
		{
		}

		#region dicData
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicSkillTypeLevelByApplyIDRegistry = new Dictionary<long, List<int>>();
		/// <summary>
		/// Looks up only this table's registry. A key registered in Skills_Apply is not visible
		/// here.
		/// </summary>
		public virtual ResultDataChunk GetSkillTypeLevelByApplyID( long FindKey )
		{
			if( null == dicSkillTypeLevelByApplyIDRegistry ) return null;
			List<int> listIndex = null;
			if( dicSkillTypeLevelByApplyIDRegistry.TryGetValue( FindKey, out listIndex ) == false ) return null;

			ResultDataChunk resultDataChunk = new ResultDataChunk();
			foreach( int index in listIndex.ToArray() )
			{
				DataUnit dataUnit = this.GetDataUnit( index );
				if( null == dataUnit ) continue;
			
				resultDataChunk.AddDataUnit( dataUnit );
			}
			return resultDataChunk;
		}
		/// <summary>
		/// Each call appends, so several rows can share one ApplyID, and Get returns them in
		/// registration order.
		/// </summary>
		public virtual void SetSkillTypeLevelByApplyID( long FindKey, int iDataIndex )
		{
			if( null == dicSkillTypeLevelByApplyIDRegistry ) dicSkillTypeLevelByApplyIDRegistry = new Dictionary<long, List<int>>();
			List<int> listIndex = null;
			if( dicSkillTypeLevelByApplyIDRegistry.TryGetValue( FindKey, out listIndex ) == false ) {
				listIndex = new List<int>();
				dicSkillTypeLevelByApplyIDRegistry.Add( FindKey, listIndex );
			}
			listIndex.Add( iDataIndex );
		}
		#endregion

		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try 
			{
				var mInfo = this.GetType().GetMethod( strMethodName );
				if( mInfo != null ) mInfo.Invoke( this, new object[] { ConvToSystemTypeObject( kTypeKey, strKey ), ConvToSystemTypeObject( kTypeValue, strValue ) } );
			} 
			catch( Exception e ) 
			{
				Debug.LogError( "InvokeException - Table_Skill::Skills_TypeLevel / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message );
			}
		}

		/// <summary>
		/// Row with an int Index and a long ApplyID. Of the two, the registry is keyed by ApplyID.
		/// </summary>
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)] public int Index;
			[ProtoMember(2)] public long ApplyID;
			[ProtoMember(3)] public int Skills_Level;
			[ProtoMember(4)] public int Skills_Use_Value;
			[ProtoMember(5)] public string Skill_Type;
			/// <summary>
			/// Declared before Skill_MainValue but tagged 7 while that field is tagged 6.
			/// Serialization follows the tags, so this declaration order has no effect on the data
			/// layout.
			/// </summary>
			[ProtoMember(7)] public string[] Type_Value = new string[ 0 ];
			[ProtoMember(6)] public string Skill_MainValue;
			public DataSegment() {}
			public override void SetFieldValueByName(string strName, object kValue )
			{
				try
				{
					var mInfo = this.GetType().GetField( strName );
					if( mInfo != null && kValue != null ) mInfo.SetValue( this	, ConvToSystemTypeObject( mInfo.FieldType, kValue ) );
				}
				catch( Exception e )
				{
					Debug.LogError( "SetValueException - Table_Skill::Skills_TypeLevel::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message );
				}
			}
		}
	}
}
namespace RowDataContainer
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using ProtoBuf;
	using UnityEngine;

	/// <summary>
	/// Table keyed by a long buff ID. The key type matches the elements of the BuffID array on
	/// Skills_Apply rows.
	/// </summary>
	[ProtoContract()]
	public class Buffs : SheetData
	{
		public Buffs()
		{
		}

		#region dicData
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicBuffsByBuffIDRegistry = new Dictionary<long, List<int>>();
		/// <summary>
		/// Returns null for a null registry or an unregistered ID. If every stored index fails to
		/// resolve, it returns an empty chunk.
		/// </summary>
		public virtual ResultDataChunk GetBuffsByBuffID( long FindKey )
		{
			if( null == dicBuffsByBuffIDRegistry ) return null;
			List<int> listIndex = null;
			if( dicBuffsByBuffIDRegistry.TryGetValue( FindKey, out listIndex ) == false ) return null;

			ResultDataChunk resultDataChunk = new ResultDataChunk();
			foreach( int index in listIndex.ToArray() )
			{
				DataUnit dataUnit = this.GetDataUnit( index );
				if( null == dataUnit ) continue;
			
				resultDataChunk.AddDataUnit( dataUnit );
			}
			return resultDataChunk;
		}
		/// <summary>
		/// Duplicate registrations are not filtered, so registering the same (ID, index) pair twice
		/// makes that row appear twice in Get results.
		/// </summary>
		public virtual void SetBuffsByBuffID( long FindKey, int iDataIndex )
		{
			if( null == dicBuffsByBuffIDRegistry ) dicBuffsByBuffIDRegistry = new Dictionary<long, List<int>>();
			List<int> listIndex = null;
			if( dicBuffsByBuffIDRegistry.TryGetValue( FindKey, out listIndex ) == false ) {
				listIndex = new List<int>();
				dicBuffsByBuffIDRegistry.Add( FindKey, listIndex );
			}
			listIndex.Add( iDataIndex );
		}
		#endregion

		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try 
			{
				var mInfo = this.GetType().GetMethod( strMethodName );
				if( mInfo != null ) mInfo.Invoke( this, new object[] { ConvToSystemTypeObject( kTypeKey, strKey ), ConvToSystemTypeObject( kTypeValue, strValue ) } );
			} 
			catch( Exception e ) 
			{
				Debug.LogError( "InvokeException - Table_Skill::Buffs / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message );
			}
		}

		/// <summary>
		/// Row with fifteen tagged fields, tags 1 through 15. A new field needs an unused tag
		/// number.
		/// </summary>
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)] public int Index;
			/// <summary>
			/// Same long type as the registry key and as the elements of the BuffID array on
			/// Skills_Apply rows.
			/// </summary>
			[ProtoMember(2)] public long Buff_ID;
			[ProtoMember(3)] public int Buff_Level;
			[ProtoMember(4)] public int Buff_IFF;
			[ProtoMember(5)] public float Buff_Code;
			[ProtoMember(6)] public string Buff_Name;
			[ProtoMember(7)] public string Icon;
			[ProtoMember(8)] public string Parameter;
			/// <summary>
			/// Declared float[], so the converted object must be assignable to float[]. Otherwise
			/// SetValue throws and the error is logged, leaving the empty array in place.
			/// </summary>
			[ProtoMember(9)] public float[] Value = new float[ 0 ];
			[ProtoMember(10)] public float Duration;
			[ProtoMember(11)] public string BuffEffect;
			[ProtoMember(12)] public int Cancelable;
			[ProtoMember(13)] public int Resistable;
			[ProtoMember(14)] public float UseProbability;
			[ProtoMember(15)] public int IE_Identity;
			public DataSegment() {}
			public override void SetFieldValueByName(string strName, object kValue )
			{
				try
				{
					var mInfo = this.GetType().GetField( strName );
					if( mInfo != null && kValue != null ) mInfo.SetValue( this	, ConvToSystemTypeObject( mInfo.FieldType, kValue ) );
				}
				catch( Exception e )
				{
					Debug.LogError( "SetValueException - Table_Skill::Buffs::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message );
				}
			}
		}
	}
}
namespace RowDataContainer
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using ProtoBuf;
	using UnityEngine;

	/// <summary>
	/// Table keyed by a long ID. Its rows also carry an ApplyID.
	/// </summary>
	[ProtoContract()]
	public class Skills_Aura : SheetData
	{
		public Skills_Aura()
		{
		}

		#region dicData
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicSkillsAuraByIDRegistry = new Dictionary<long, List<int>>();
		/// <summary>
		/// Uses the same null-versus-empty results as the other tables: null for a missing registry
		/// or key, and a possibly empty chunk otherwise.
		/// </summary>
		public virtual ResultDataChunk GetSkillsAuraByID( long FindKey )
		{
			if( null == dicSkillsAuraByIDRegistry ) return null;
			List<int> listIndex = null;
			if( dicSkillsAuraByIDRegistry.TryGetValue( FindKey, out listIndex ) == false ) return null;

			ResultDataChunk resultDataChunk = new ResultDataChunk();
			foreach( int index in listIndex.ToArray() )
			{
				DataUnit dataUnit = this.GetDataUnit( index );
				if( null == dataUnit ) continue;
			
				resultDataChunk.AddDataUnit( dataUnit );
			}
			return resultDataChunk;
		}
		/// <summary>
		/// Lazily recreates a null registry and then appends the index under the ID.
		/// </summary>
		public virtual void SetSkillsAuraByID( long FindKey, int iDataIndex )
		{
			if( null == dicSkillsAuraByIDRegistry ) dicSkillsAuraByIDRegistry = new Dictionary<long, List<int>>();
			List<int> listIndex = null;
			if( dicSkillsAuraByIDRegistry.TryGetValue( FindKey, out listIndex ) == false ) {
				listIndex = new List<int>();
				dicSkillsAuraByIDRegistry.Add( FindKey, listIndex );
			}
			listIndex.Add( iDataIndex );
		}
		#endregion

		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try 
			{
				var mInfo = this.GetType().GetMethod( strMethodName );
				if( mInfo != null ) mInfo.Invoke( this, new object[] { ConvToSystemTypeObject( kTypeKey, strKey ), ConvToSystemTypeObject( kTypeValue, strValue ) } );
			} 
			catch( Exception e ) 
			{
				Debug.LogError( "InvokeException - Table_Skill::Skills_Aura / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message );
			}
		}

		/// <summary>
		/// Small row type with four tagged fields.
		/// </summary>
		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			[ProtoMember(1)] public long ID;
			[ProtoMember(2)] public string Name;
			[ProtoMember(3)] public string Icon;
			/// <summary>
			/// Long, matching the registry key type of Skills_Aura_Apply and Skills_TypeLevel.
			/// </summary>
			[ProtoMember(4)] public long ApplyID;
			public DataSegment() {}
			public override void SetFieldValueByName(string strName, object kValue )
			{
				try
				{
					var mInfo = this.GetType().GetField( strName );
					if( mInfo != null && kValue != null ) mInfo.SetValue( this	, ConvToSystemTypeObject( mInfo.FieldType, kValue ) );
				}
				catch( Exception e )
				{
					Debug.LogError( "SetValueException - Table_Skill::Skills_Aura::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message );
				}
			}
		}
	}
}
namespace RowDataContainer
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using ProtoBuf;
	using UnityEngine;

	/// <summary>
	/// Table keyed by a long ApplyID. Its rows hold condition and effect fields, several of them
	/// string arrays.
	/// </summary>
	[ProtoContract()]
	public class Skills_Aura_Apply : SheetData
	{
		public Skills_Aura_Apply()
		{
		}

		#region dicData
		[ProtoMember(1)]
		public Dictionary<long, List<int>> dicSkills_Aura_ApplyByApplyIDRegistry = new Dictionary<long, List<int>>();
		/// <summary>
		/// The rows come back in the order their indexes were registered, skipping any index that
		/// GetDataUnit cannot resolve.
		/// </summary>
		public virtual ResultDataChunk GetSkills_Aura_ApplyByApplyID( long FindKey )
		{
			if( null == dicSkills_Aura_ApplyByApplyIDRegistry ) return null;
			List<int> listIndex = null;
			if( dicSkills_Aura_ApplyByApplyIDRegistry.TryGetValue( FindKey, out listIndex ) == false ) return null;

			ResultDataChunk resultDataChunk = new ResultDataChunk();
			foreach( int index in listIndex.ToArray() )
			{
				DataUnit dataUnit = this.GetDataUnit( index );
				if( null == dataUnit ) continue;
			
				resultDataChunk.AddDataUnit( dataUnit );
			}
			return resultDataChunk;
		}
		public virtual void SetSkills_Aura_ApplyByApplyID( long FindKey, int iDataIndex )
		{
			if( null == dicSkills_Aura_ApplyByApplyIDRegistry ) dicSkills_Aura_ApplyByApplyIDRegistry = new Dictionary<long, List<int>>();
			List<int> listIndex = null;
			if( dicSkills_Aura_ApplyByApplyIDRegistry.TryGetValue( FindKey, out listIndex ) == false ) {
				listIndex = new List<int>();
				dicSkills_Aura_ApplyByApplyIDRegistry.Add( FindKey, listIndex );
			}
			listIndex.Add( iDataIndex );
		}
		#endregion

		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try 
			{
				var mInfo = this.GetType().GetMethod( strMethodName );
				if( mInfo != null ) mInfo.Invoke( this, new object[] { ConvToSystemTypeObject( kTypeKey, strKey ), ConvToSystemTypeObject( kTypeValue, strValue ) } );
			} 
			catch( Exception e ) 
			{
				Debug.LogError( "InvokeException - Table_Skill::Skills_Aura_Apply / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message );
			}
		}

		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			/// <summary>
			/// Index is long in this table, unlike the int Index of Skills_TypeLevel and Buffs.
			/// </summary>
			[ProtoMember(1)] public long Index;
			[ProtoMember(2)] public int Level;
			[ProtoMember(3)] public long ApplyID;
			[ProtoMember(4)] public string Description;
			[ProtoMember(5)] public string Simple_Description;
			[ProtoMember(6)] public string Condition_Target;
			[ProtoMember(7)] public string Condition_Type;
			[ProtoMember(8)] public float Condition_Cooltime;
			/// <summary>
			/// Starts empty like Value below, so both arrays are non-null even when a row leaves
			/// them unset.
			/// </summary>
			[ProtoMember(9)] public string[] Condition_Value = new string[ 0 ];
			[ProtoMember(10)] public string Target;
			[ProtoMember(11)] public string Type;
			[ProtoMember(12)] public string[] Value = new string[ 0 ];
			public DataSegment() {}
			public override void SetFieldValueByName(string strName, object kValue )
			{
				try
				{
					var mInfo = this.GetType().GetField( strName );
					if( mInfo != null && kValue != null ) mInfo.SetValue( this	, ConvToSystemTypeObject( mInfo.FieldType, kValue ) );
				}
				catch( Exception e )
				{
					Debug.LogError( "SetValueException - Table_Skill::Skills_Aura_Apply::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message );
				}
			}
		}
	}
}
namespace RowDataContainer
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using ProtoBuf;
	using UnityEngine;

	/// <summary>
	/// The smallest table here: int-keyed rows, each made of two int fields.
	/// </summary>
	[ProtoContract()]
	public class Skills_Upgrade : SheetData
	{
		public Skills_Upgrade()
		{
		}

		#region dicData
		[ProtoMember(1)]
		public Dictionary<int, List<int>> dicSkillsUpgradeBySkillsLevelRegistry = new Dictionary<int, List<int>>();
		/// <summary>
		/// The key is a skill level. A level with no registration gives null, not an empty chunk.
		/// </summary>
		public virtual ResultDataChunk GetSkillsUpgradeBySkillsLevel( int FindKey )
		{
			if( null == dicSkillsUpgradeBySkillsLevelRegistry ) return null;
			List<int> listIndex = null;
			if( dicSkillsUpgradeBySkillsLevelRegistry.TryGetValue( FindKey, out listIndex ) == false ) return null;

			ResultDataChunk resultDataChunk = new ResultDataChunk();
			foreach( int index in listIndex.ToArray() )
			{
				DataUnit dataUnit = this.GetDataUnit( index );
				if( null == dataUnit ) continue;
			
				resultDataChunk.AddDataUnit( dataUnit );
			}
			return resultDataChunk;
		}
		/// <summary>
		/// Several rows may be registered under one level, and each call adds to that level's list.
		/// </summary>
		public virtual void SetSkillsUpgradeBySkillsLevel( int FindKey, int iDataIndex )
		{
			if( null == dicSkillsUpgradeBySkillsLevelRegistry ) dicSkillsUpgradeBySkillsLevelRegistry = new Dictionary<int, List<int>>();
			List<int> listIndex = null;
			if( dicSkillsUpgradeBySkillsLevelRegistry.TryGetValue( FindKey, out listIndex ) == false ) {
				listIndex = new List<int>();
				dicSkillsUpgradeBySkillsLevelRegistry.Add( FindKey, listIndex );
			}
			listIndex.Add( iDataIndex );
		}
		#endregion

		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try 
			{
				var mInfo = this.GetType().GetMethod( strMethodName );
				if( mInfo != null ) mInfo.Invoke( this, new object[] { ConvToSystemTypeObject( kTypeKey, strKey ), ConvToSystemTypeObject( kTypeValue, strValue ) } );
			} 
			catch( Exception e ) 
			{
				Debug.LogError( "InvokeException - Table_Skill::Skills_Upgrade / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message );
			}
		}

		[ProtoContract()]
		public class DataSegment : DataUnit
		{
			/// <summary>
			/// Same name and int type as this table's registry key.
			/// </summary>
			[ProtoMember(1)] public int Skills_Level;
			[ProtoMember(2)] public int Upgrade_Point;
			public DataSegment() {}
			public override void SetFieldValueByName(string strName, object kValue )
			{
				try
				{
					var mInfo = this.GetType().GetField( strName );
					if( mInfo != null && kValue != null ) mInfo.SetValue( this	, ConvToSystemTypeObject( mInfo.FieldType, kValue ) );
				}
				catch( Exception e )
				{
					Debug.LogError( "SetValueException - Table_Skill::Skills_Upgrade::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message );
				}
			}
		}
	}
}

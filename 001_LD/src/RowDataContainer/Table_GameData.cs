/*
 * Defines five table classes (StageInfo, DungeonInfo, StageItem, StartLink, DailyStage), each
 * serializable with protobuf and derived from SheetData, with a nested DataSegment type describing
 * one row. Each table keeps one or more registries that map a column value to a list of row
 * indices. A Set method appends an index under a key. The matching Get method resolves the indices
 * through the inherited GetDataUnit into a new ResultDataChunk. A loader can drive both levels by
 * name through reflection: SetFieldValueByName fills one row column, and
 * SetFieldValuesByMethodName calls a Set method with a key and value converted from strings by
 * ConvToSystemTypeObject.
 */
using System;
using System.Collections.Generic;
namespace RowDataContainer
{
	using ProtoBuf;
	
	/// <summary>
	/// Stage rows indexed two ways, by DungeonID and by StageID. The ProtoMember tags 1 and 2 are
	/// the keys of the two registries in serialized data, so renumbering them stops data written
	/// earlier from being read back into the right field.
	/// </summary>
	[ProtoContract]
	public class StageInfo : SheetData
	{
		/// <summary>
		/// Maps each dungeon ID to the row indices registered for it in call order. One key can
		/// hold many indices, and duplicates are kept.
		/// </summary>
		[ProtoMember(1)]
		public  Dictionary<long, List<int>>	dicStageInfoByDungeonIDRegistry = new Dictionary<long, List<int>>();
		[ProtoMember(2)]
		public  Dictionary<long, List<int>>	dicStageInfoByStageIDRegistry = new Dictionary<long, List<int>>();
		
		/// <summary>
		/// The new modifier hides the DataSegment member inherited from SheetData, so
		/// StageInfo.DataSegment names this row type. Each field's ProtoMember tag, from 1 to 39,
		/// is its key in serialized rows.
		/// </summary>
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public  long    	StageID;
			[ProtoMember(2)]
			public  long    	DungeonID;
			[ProtoMember(3)]
			public  int    	StageOrder;
			[ProtoMember(4)]
			public  int    	StageDifficulty;
			[ProtoMember(5)]
			public  string    	Stage_Resource;
			[ProtoMember(6)]
			public  int    	Recommlv;
			[ProtoMember(7)]
			public  string    	StageName;
			[ProtoMember(8)]
			public  string    	Explanation;
			[ProtoMember(9)]
			public  int    	EnergySpend;
			[ProtoMember(10)]
			public  int    	ContinueGoldSpend;
			[ProtoMember(11)]
			public  int    	Skip_Price_Type;
			[ProtoMember(12)]
			public  long    	Skip_Price_Value;
			[ProtoMember(13)]
			public  int    	Skip_Price_Count;
			[ProtoMember(14)]
			public  int    	Type;
			[ProtoMember(15)]
			public  int    	CostType;
			[ProtoMember(16)]
			public  int    	Entercost;
			[ProtoMember(17)]
			public  int    	Count;
			[ProtoMember(18)]
			public  int    	Allcount;
			[ProtoMember(19)]
			public  string    	Icon;
			[ProtoMember(20)]
			public  string    	BossIcon;
			[ProtoMember(21)]
			public  int    	Level_Theme;
			[ProtoMember(22)]
			public  int    	FirstClearReward;
			[ProtoMember(23)]
			public  int    	ClearReward;
			[ProtoMember(24)]
			public  int    	MileageType;
			[ProtoMember(25)]
			public  int    	FbossGroup;
			[ProtoMember(26)]
			public  int    	Bgm_Sound;
			[ProtoMember(27)]
			public  int    	Eli_Sound;
			[ProtoMember(28)]
			public  int    	LodingID;
			[ProtoMember(29)]
			public  long    	RaidExp;
			[ProtoMember(30)]
			public  long    	Guild_D_Toll;
			[ProtoMember(31)]
			public  string    	Reward_Info_Icon;
			[ProtoMember(32)]
			public  string    	Reward_Info_Name;
			[ProtoMember(33)]
			public  int    	RecommAttribute;
			[ProtoMember(34)]
			public  int    	RecommLevel;
			[ProtoMember(35)]
			public  int    	RecommCharacter;
			[ProtoMember(36)]
			public  int    	RecommSkill;
			/// <summary>
			/// The three array columns start as empty arrays rather than null, so a row that never
			/// receives them reads as zero-length.
			/// </summary>
			[ProtoMember(37)]
			public  int[]    	AdviceType = new int[0];
			[ProtoMember(38)]
			public  int[]    	AdviceValue1 = new int[0];
			[ProtoMember(39)]
			public  int[]    	AdviceValue2 = new int[0];
			
			/// <summary>
			/// Sets one column by its exact public field name, converting the raw value to the
			/// field's declared type through SheetData.ConvToSystemTypeObject. An unknown name or a
			/// null value is skipped without a log. A conversion or assignment failure is logged,
			/// and the field keeps its previous value.
			/// </summary>
			public override void SetFieldValueByName( string strName, object kValue ) 
			{
				try {
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);

					if( kFieldInfo != null && kValue != null ) {
						kFieldInfo.SetValue( this, SheetData.ConvToSystemTypeObject( kFieldInfo.FieldType, kValue ) );
					}
				}
				catch( Exception e ) {
					UnityEngine.Debug.LogError("SetValueException - Table_GameData::StageInfo::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Returns null both when the registry is null and when the key was never registered. If
		/// the key exists but none of its indices resolve, an empty chunk comes back instead, so
		/// callers must handle both outcomes.
		/// </summary>
		public virtual ResultDataChunk	 GetStageInfoByDungeonID( long FindKey )
		{
			if( dicStageInfoByDungeonIDRegistry == null ) { return null; }

			List<int> lstDataIndex = null;
			if( !dicStageInfoByDungeonIDRegistry.TryGetValue(FindKey, out lstDataIndex)) { return null; }

			ResultDataChunk kResultDataChunk = new ResultDataChunk();

			// Iterates a snapshot array. Appending to this list during the loop therefore raises
			// no enumeration error, and the appended index is not visited.
			foreach( int iDataIndex in lstDataIndex.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				// An index that GetDataUnit cannot resolve is dropped without any report.
				if(kDataUnit != null) { kResultDataChunk.AddDataUnit(kDataUnit); }
			}

			return kResultDataChunk;
		}

		/// <summary>
		/// Appends a row index under a dungeon ID and creates the list the first time a key is
		/// seen. Example: calls (1001, 7) and then (1001, 9) leave key 1001 mapped to [7, 9].
		/// GetStageInfoByDungeonID(1001) then asks GetDataUnit for 7 first and 9 second.
		/// </summary>
		public virtual void SetStageInfoByDungeonID( long FindKey , int iDataIndex)
		{
			// A registry that is null is recreated here, so registration still works after it was
			// cleared to null.
			if(dicStageInfoByDungeonIDRegistry == null) { dicStageInfoByDungeonIDRegistry = new Dictionary<long, List<int>>(); }
			
			List<int> lstDataIndex = null;
			if( !dicStageInfoByDungeonIDRegistry.TryGetValue(FindKey, out lstDataIndex)) {
				lstDataIndex = new List<int>();
				dicStageInfoByDungeonIDRegistry.Add(FindKey, lstDataIndex);
			}

			// There is no duplicate check. Registering index 7 twice under one key makes the
			// getter call AddDataUnit for that row twice.
			lstDataIndex.Add(iDataIndex);
		}

		/// <summary>
		/// Works like the dungeon lookup but reads the StageID registry. Several indices may sit
		/// under one stage ID, and all of them are returned in registration order.
		/// </summary>
		public virtual ResultDataChunk	 GetStageInfoByStageID( long FindKey )
		{
			if( dicStageInfoByStageIDRegistry == null ) { return null; }

			List<int> lstDataIndex = null;
			if( !dicStageInfoByStageIDRegistry.TryGetValue(FindKey, out lstDataIndex)) { return null; }

			ResultDataChunk kResultDataChunk = new ResultDataChunk();

			foreach( int iDataIndex in lstDataIndex.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null) { kResultDataChunk.AddDataUnit(kDataUnit); }
			}

			return kResultDataChunk;
		}

		/// <summary>
		/// Fills the StageID registry independently of the DungeonID registry. A row registered in
		/// one registry is absent from the other until it is registered there too.
		/// </summary>
		public virtual void SetStageInfoByStageID( long FindKey , int iDataIndex)
		{
			if(dicStageInfoByStageIDRegistry == null) { dicStageInfoByStageIDRegistry = new Dictionary<long, List<int>>(); }
			
			List<int> lstDataIndex = null;
			if( !dicStageInfoByStageIDRegistry.TryGetValue(FindKey, out lstDataIndex)) {
				lstDataIndex = new List<int>();
				dicStageInfoByStageIDRegistry.Add(FindKey, lstDataIndex);
			}

			lstDataIndex.Add(iDataIndex);
		}

		/// <summary>
		/// Calls a public method of this table by name, passing a key and a value converted from
		/// strings. Example: ("SetStageInfoByDungeonID", typeof(long), "1001", typeof(int), "7")
		/// calls SetStageInfoByDungeonID with the values that ConvToSystemTypeObject produces for
		/// long and int. A name that matches no public method does nothing.
		/// </summary>
		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try {
				System.Reflection.MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);

				if( pkMethodInfo != null ) {
					// The target must take exactly two parameters that accept the converted
					// objects, or Invoke throws and the catch logs it. An exception raised inside
					// the target arrives wrapped in TargetInvocationException, so the logged
					// message is the wrapper's message, not the inner one.
					pkMethodInfo.Invoke(this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey),ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				UnityEngine.Debug.LogError("InvokeException - Table_GameData::StageInfo / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Dungeon rows indexed three ways: by Type and Difficulty with int keys, and by DungeonID with
	/// a long key. Lookup and registration follow the same pattern as in StageInfo.
	/// </summary>
	[ProtoContract]
	public class DungeonInfo : SheetData
	{
		/// <summary>
		/// A Type or Difficulty key can gather many rows. Each list holds every index registered
		/// for that key, in call order.
		/// </summary>
		[ProtoMember(1)]
		public  Dictionary<int, List<int>>	dicDungeonInfoByTypeRegistry = new Dictionary<int, List<int>>();
		[ProtoMember(2)]
		public  Dictionary<int, List<int>>	dicDungeonInfoByDifficultyRegistry = new Dictionary<int, List<int>>();
		[ProtoMember(3)]
		public  Dictionary<long, List<int>>	dicDungeonInfoByDungeonIDRegistry = new Dictionary<long, List<int>>();
		
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public  long    	DungeonID;
			[ProtoMember(2)]
			public  int    	Type;
			[ProtoMember(3)]
			public  string    	Name;
			[ProtoMember(4)]
			public  string    	Explanation;
			[ProtoMember(5)]
			public  int    	Need_Stage;
			[ProtoMember(6)]
			public  int    	Continuous_Play;
			[ProtoMember(7)]
			public  int    	Add_Mission;
			[ProtoMember(8)]
			public  string    	Icon;
			[ProtoMember(9)]
			public  string    	FolderName;
			[ProtoMember(10)]
			public  string    	Background;
			[ProtoMember(11)]
			public  string    	Thumbnail;
			[ProtoMember(12)]
			public  int    	TimeLimit;
			[ProtoMember(13)]
			public  int    	Difficulty;
			
			/// <summary>
			/// Reflective column setter for dungeon rows. GetField is called without flags, so the
			/// name must match a public field exactly, including case.
			/// </summary>
			public override void SetFieldValueByName( string strName, object kValue ) 
			{
				try {
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);

					if( kFieldInfo != null && kValue != null ) {
						kFieldInfo.SetValue( this, SheetData.ConvToSystemTypeObject( kFieldInfo.FieldType, kValue ) );
					}
				}
				catch( Exception e ) {
					UnityEngine.Debug.LogError("SetValueException - Table_GameData::DungeonInfo::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Each call builds a new chunk from the list as it stands at that moment. Registrations
		/// made later are not added to a chunk already returned.
		/// </summary>
		public virtual ResultDataChunk	 GetDungeonInfoByType( int FindKey )
		{
			if( dicDungeonInfoByTypeRegistry == null ) { return null; }

			List<int> lstDataIndex = null;
			if( !dicDungeonInfoByTypeRegistry.TryGetValue(FindKey, out lstDataIndex)) { return null; }

			ResultDataChunk kResultDataChunk = new ResultDataChunk();

			foreach( int iDataIndex in lstDataIndex.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null) { kResultDataChunk.AddDataUnit(kDataUnit); }
			}

			return kResultDataChunk;
		}

		/// <summary>
		/// Example: registering rows 0, 3 and 5 under type 2 gives [0, 3, 5].
		/// GetDungeonInfoByType(2) then returns those rows in that order, minus any that
		/// GetDataUnit does not find.
		/// </summary>
		public virtual void SetDungeonInfoByType( int FindKey , int iDataIndex)
		{
			if(dicDungeonInfoByTypeRegistry == null) { dicDungeonInfoByTypeRegistry = new Dictionary<int, List<int>>(); }
			
			List<int> lstDataIndex = null;
			if( !dicDungeonInfoByTypeRegistry.TryGetValue(FindKey, out lstDataIndex)) {
				lstDataIndex = new List<int>();
				dicDungeonInfoByTypeRegistry.Add(FindKey, lstDataIndex);
			}

			lstDataIndex.Add(iDataIndex);
		}

		/// <summary>
		/// Returns null for a difficulty that was never registered. Otherwise it returns a chunk
		/// with every resolvable row for it.
		/// </summary>
		public virtual ResultDataChunk	 GetDungeonInfoByDifficulty( int FindKey )
		{
			if( dicDungeonInfoByDifficultyRegistry == null ) { return null; }

			List<int> lstDataIndex = null;
			if( !dicDungeonInfoByDifficultyRegistry.TryGetValue(FindKey, out lstDataIndex)) { return null; }

			ResultDataChunk kResultDataChunk = new ResultDataChunk();

			foreach( int iDataIndex in lstDataIndex.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null) { kResultDataChunk.AddDataUnit(kDataUnit); }
			}

			return kResultDataChunk;
		}

		/// <summary>
		/// Appends under a difficulty key and creates the list on first use. Repeated indices are
		/// kept.
		/// </summary>
		public virtual void SetDungeonInfoByDifficulty( int FindKey , int iDataIndex)
		{
			if(dicDungeonInfoByDifficultyRegistry == null) { dicDungeonInfoByDifficultyRegistry = new Dictionary<int, List<int>>(); }
			
			List<int> lstDataIndex = null;
			if( !dicDungeonInfoByDifficultyRegistry.TryGetValue(FindKey, out lstDataIndex)) {
				lstDataIndex = new List<int>();
				dicDungeonInfoByDifficultyRegistry.Add(FindKey, lstDataIndex);
			}

			lstDataIndex.Add(iDataIndex);
		}

		/// <summary>
		/// The DungeonID key is a long, the same type as the DungeonID column of
		/// StageInfo.DataSegment. A value read from a stage row can therefore be passed here
		/// directly.
		/// </summary>
		public virtual ResultDataChunk	 GetDungeonInfoByDungeonID( long FindKey )
		{
			if( dicDungeonInfoByDungeonIDRegistry == null ) { return null; }

			List<int> lstDataIndex = null;
			if( !dicDungeonInfoByDungeonIDRegistry.TryGetValue(FindKey, out lstDataIndex)) { return null; }

			ResultDataChunk kResultDataChunk = new ResultDataChunk();

			foreach( int iDataIndex in lstDataIndex.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null) { kResultDataChunk.AddDataUnit(kDataUnit); }
			}

			return kResultDataChunk;
		}

		/// <summary>
		/// Appends under a dungeon ID. Nothing enforces a single row per ID, so a repeated ID
		/// produces a multi-row chunk.
		/// </summary>
		public virtual void SetDungeonInfoByDungeonID( long FindKey , int iDataIndex)
		{
			if(dicDungeonInfoByDungeonIDRegistry == null) { dicDungeonInfoByDungeonIDRegistry = new Dictionary<long, List<int>>(); }
			
			List<int> lstDataIndex = null;
			if( !dicDungeonInfoByDungeonIDRegistry.TryGetValue(FindKey, out lstDataIndex)) {
				lstDataIndex = new List<int>();
				dicDungeonInfoByDungeonIDRegistry.Add(FindKey, lstDataIndex);
			}

			lstDataIndex.Add(iDataIndex);
		}

		/// <summary>
		/// Of this table's methods, only the three Set methods take the two arguments passed here.
		/// Naming a Get method makes Invoke throw a parameter-count error, which is logged.
		/// </summary>
		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try {
				System.Reflection.MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);

				if( pkMethodInfo != null ) {
					pkMethodInfo.Invoke(this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey),ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				UnityEngine.Debug.LogError("InvokeException - Table_GameData::DungeonInfo / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Stage item rows, indexed only by StageID. Several rows may be registered under one stage.
	/// </summary>
	[ProtoContract]
	public class StageItem : SheetData
	{
		[ProtoMember(1)]
		public  Dictionary<long, List<int>>	dicStageItemByStageIDRegistry = new Dictionary<long, List<int>>();
		
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public  long    	StageID;
			[ProtoMember(2)]
			public  long    	Exp;
			[ProtoMember(3)]
			public  long    	Gold;
			[ProtoMember(4)]
			public  string    	BonusIcon;
			[ProtoMember(5)]
			public  long    	TrainingTicket;
			/// <summary>
			/// Spirit and SoulStone are int arrays, and Item and BoxItem are long arrays. All of
			/// them start empty rather than null.
			/// </summary>
			[ProtoMember(6)]
			public  int[]    	Spirit = new int[0];
			[ProtoMember(7)]
			public  int[]    	SoulStone = new int[0];
			[ProtoMember(8)]
			public  int    	FirstReward;
			[ProtoMember(9)]
			public  long[]    	Item = new long[0];
			[ProtoMember(10)]
			public  long[]    	BoxItem = new long[0];
			
			/// <summary>
			/// For the array columns, the field receives whatever ConvToSystemTypeObject returns
			/// for the array type. A failed conversion is logged, and the field keeps its empty
			/// default.
			/// </summary>
			public override void SetFieldValueByName( string strName, object kValue ) 
			{
				try {
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);

					if( kFieldInfo != null && kValue != null ) {
						kFieldInfo.SetValue( this, SheetData.ConvToSystemTypeObject( kFieldInfo.FieldType, kValue ) );
					}
				}
				catch( Exception e ) {
					UnityEngine.Debug.LogError("SetValueException - Table_GameData::StageItem::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Returns null when no row was registered for the stage ID. Otherwise it returns a new
		/// chunk in registration order.
		/// </summary>
		public virtual ResultDataChunk	 GetStageItemByStageID( long FindKey )
		{
			if( dicStageItemByStageIDRegistry == null ) { return null; }

			List<int> lstDataIndex = null;
			if( !dicStageItemByStageIDRegistry.TryGetValue(FindKey, out lstDataIndex)) { return null; }

			ResultDataChunk kResultDataChunk = new ResultDataChunk();

			foreach( int iDataIndex in lstDataIndex.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null) { kResultDataChunk.AddDataUnit(kDataUnit); }
			}

			return kResultDataChunk;
		}

		/// <summary>
		/// Appends a row index under a stage ID and creates the list on first use. Example: (5, 2)
		/// and then (5, 2) again leaves [2, 2].
		/// </summary>
		public virtual void SetStageItemByStageID( long FindKey , int iDataIndex)
		{
			if(dicStageItemByStageIDRegistry == null) { dicStageItemByStageIDRegistry = new Dictionary<long, List<int>>(); }
			
			List<int> lstDataIndex = null;
			if( !dicStageItemByStageIDRegistry.TryGetValue(FindKey, out lstDataIndex)) {
				lstDataIndex = new List<int>();
				dicStageItemByStageIDRegistry.Add(FindKey, lstDataIndex);
			}

			lstDataIndex.Add(iDataIndex);
		}

		/// <summary>
		/// Reflective dispatch for StageItem. The intended target is SetStageItemByStageID, with a
		/// long key and an int value.
		/// </summary>
		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try {
				System.Reflection.MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);

				if( pkMethodInfo != null ) {
					pkMethodInfo.Invoke(this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey),ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				UnityEngine.Debug.LogError("InvokeException - Table_GameData::StageItem / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Rows indexed by the string Stage_Resource column.
	/// </summary>
	[ProtoContract]
	public class StartLink : SheetData
	{
		/// <summary>
		/// Uses the default string comparer, which is ordinal and case-sensitive. "Stage01" and
		/// "stage01" are therefore separate keys.
		/// </summary>
		[ProtoMember(1)]
		public  Dictionary<string, List<int>>	dicStartLinkByStageResourceRegistry = new Dictionary<string, List<int>>();
		
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			[ProtoMember(1)]
			public  int    	Index;
			[ProtoMember(2)]
			public  string    	Stage_Resource;
			[ProtoMember(3)]
			public  string    	LinkID;
			[ProtoMember(4)]
			public  string    	StartLink;
			
			/// <summary>
			/// Reflective column setter for link rows. A null value leaves the field unchanged.
			/// </summary>
			public override void SetFieldValueByName( string strName, object kValue ) 
			{
				try {
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);

					if( kFieldInfo != null && kValue != null ) {
						kFieldInfo.SetValue( this, SheetData.ConvToSystemTypeObject( kFieldInfo.FieldType, kValue ) );
					}
				}
				catch( Exception e ) {
					UnityEngine.Debug.LogError("SetValueException - Table_GameData::StartLink::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// A null FindKey makes TryGetValue throw ArgumentNullException, because Dictionary rejects
		/// null keys. Nothing here catches it. An unknown key returns null instead.
		/// </summary>
		public virtual ResultDataChunk	 GetStartLinkByStageResource( string FindKey )
		{
			if( dicStartLinkByStageResourceRegistry == null ) { return null; }

			List<int> lstDataIndex = null;
			if( !dicStartLinkByStageResourceRegistry.TryGetValue(FindKey, out lstDataIndex)) { return null; }

			ResultDataChunk kResultDataChunk = new ResultDataChunk();

			foreach( int iDataIndex in lstDataIndex.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null) { kResultDataChunk.AddDataUnit(kDataUnit); }
			}

			return kResultDataChunk;
		}

		/// <summary>
		/// A null FindKey makes TryGetValue throw before anything is added. An empty string is an
		/// ordinary key.
		/// </summary>
		public virtual void SetStartLinkByStageResource( string FindKey , int iDataIndex)
		{
			if(dicStartLinkByStageResourceRegistry == null) { dicStartLinkByStageResourceRegistry = new Dictionary<string, List<int>>(); }
			
			List<int> lstDataIndex = null;
			if( !dicStartLinkByStageResourceRegistry.TryGetValue(FindKey, out lstDataIndex)) {
				lstDataIndex = new List<int>();
				dicStartLinkByStageResourceRegistry.Add(FindKey, lstDataIndex);
			}

			lstDataIndex.Add(iDataIndex);
		}

		/// <summary>
		/// When reached through this dispatch, a null key converted for the string registry hits
		/// the same ArgumentNullException inside Invoke. The catch then logs it.
		/// </summary>
		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try {
				System.Reflection.MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);

				if( pkMethodInfo != null ) {
					pkMethodInfo.Invoke(this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey),ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				UnityEngine.Debug.LogError("InvokeException - Table_GameData::StartLink / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Daily stage rows indexed three ways: by Available_Day and Type with int keys, and by Value
	/// with a long key.
	/// </summary>
	[ProtoContract]
	public class DailyStage : SheetData
	{
		[ProtoMember(1)]
		public  Dictionary<int, List<int>>	dicDailyStageByAvailable_DayRegistry = new Dictionary<int, List<int>>();
		[ProtoMember(2)]
		public  Dictionary<long, List<int>>	dicDailyStageByValueRegistry = new Dictionary<long, List<int>>();
		[ProtoMember(3)]
		public  Dictionary<int, List<int>>	dicDailyStageByTypeRegistry = new Dictionary<int, List<int>>();
		
		[ProtoContract]
		public new class DataSegment : SheetData.DataUnit
		{
			/// <summary>
			/// The field name is lowercase, so SetFieldValueByName must receive "index" exactly.
			/// "Index" matches nothing and is ignored.
			/// </summary>
			[ProtoMember(1)]
			public  int    	index;
			[ProtoMember(2)]
			public  int    	Type;
			[ProtoMember(3)]
			public  long    	Value;
			[ProtoMember(4)]
			public  int    	Available_Day;
			[ProtoMember(5)]
			public  int    	Attribute;
			[ProtoMember(6)]
			public  int    	Difficulty;
			
			/// <summary>
			/// Reflective column setter for daily stage rows.
			/// </summary>
			public override void SetFieldValueByName( string strName, object kValue ) 
			{
				try {
					System.Reflection.FieldInfo kFieldInfo = this.GetType().GetField(strName);

					if( kFieldInfo != null && kValue != null ) {
						kFieldInfo.SetValue( this, SheetData.ConvToSystemTypeObject( kFieldInfo.FieldType, kValue ) );
					}
				}
				catch( Exception e ) {
					UnityEngine.Debug.LogError("SetValueException - Table_GameData::DailyStage::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Returns null for a day key that was never registered.
		/// </summary>
		public virtual ResultDataChunk	 GetDailyStageByAvailable_Day( int FindKey )
		{
			if( dicDailyStageByAvailable_DayRegistry == null ) { return null; }

			List<int> lstDataIndex = null;
			if( !dicDailyStageByAvailable_DayRegistry.TryGetValue(FindKey, out lstDataIndex)) { return null; }

			ResultDataChunk kResultDataChunk = new ResultDataChunk();

			foreach( int iDataIndex in lstDataIndex.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null) { kResultDataChunk.AddDataUnit(kDataUnit); }
			}

			return kResultDataChunk;
		}

		/// <summary>
		/// One row can appear under several days only through one call per day with the same index.
		/// Example: (1, 4) and (3, 4) put row 4 under keys 1 and 3.
		/// </summary>
		public virtual void SetDailyStageByAvailable_Day( int FindKey , int iDataIndex)
		{
			if(dicDailyStageByAvailable_DayRegistry == null) { dicDailyStageByAvailable_DayRegistry = new Dictionary<int, List<int>>(); }
			
			List<int> lstDataIndex = null;
			if( !dicDailyStageByAvailable_DayRegistry.TryGetValue(FindKey, out lstDataIndex)) {
				lstDataIndex = new List<int>();
				dicDailyStageByAvailable_DayRegistry.Add(FindKey, lstDataIndex);
			}

			lstDataIndex.Add(iDataIndex);
		}

		/// <summary>
		/// Looks up rows by the long Value column. The lookup behaves like the other getters.
		/// </summary>
		public virtual ResultDataChunk	 GetDailyStageByValue( long FindKey )
		{
			if( dicDailyStageByValueRegistry == null ) { return null; }

			List<int> lstDataIndex = null;
			if( !dicDailyStageByValueRegistry.TryGetValue(FindKey, out lstDataIndex)) { return null; }

			ResultDataChunk kResultDataChunk = new ResultDataChunk();

			foreach( int iDataIndex in lstDataIndex.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null) { kResultDataChunk.AddDataUnit(kDataUnit); }
			}

			return kResultDataChunk;
		}

		/// <summary>
		/// Appends under a Value key and creates the list on first use.
		/// </summary>
		public virtual void SetDailyStageByValue( long FindKey , int iDataIndex)
		{
			if(dicDailyStageByValueRegistry == null) { dicDailyStageByValueRegistry = new Dictionary<long, List<int>>(); }
			
			List<int> lstDataIndex = null;
			if( !dicDailyStageByValueRegistry.TryGetValue(FindKey, out lstDataIndex)) {
				lstDataIndex = new List<int>();
				dicDailyStageByValueRegistry.Add(FindKey, lstDataIndex);
			}

			lstDataIndex.Add(iDataIndex);
		}

		/// <summary>
		/// Looks up rows by the int Type column and returns null for a type that was never
		/// registered.
		/// </summary>
		public virtual ResultDataChunk	 GetDailyStageByType( int FindKey )
		{
			if( dicDailyStageByTypeRegistry == null ) { return null; }

			List<int> lstDataIndex = null;
			if( !dicDailyStageByTypeRegistry.TryGetValue(FindKey, out lstDataIndex)) { return null; }

			ResultDataChunk kResultDataChunk = new ResultDataChunk();

			foreach( int iDataIndex in lstDataIndex.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if(kDataUnit != null) { kResultDataChunk.AddDataUnit(kDataUnit); }
			}

			return kResultDataChunk;
		}

		/// <summary>
		/// Appends under a Type key. Type and Value registrations are independent of each other.
		/// </summary>
		public virtual void SetDailyStageByType( int FindKey , int iDataIndex)
		{
			if(dicDailyStageByTypeRegistry == null) { dicDailyStageByTypeRegistry = new Dictionary<int, List<int>>(); }
			
			List<int> lstDataIndex = null;
			if( !dicDailyStageByTypeRegistry.TryGetValue(FindKey, out lstDataIndex)) {
				lstDataIndex = new List<int>();
				dicDailyStageByTypeRegistry.Add(FindKey, lstDataIndex);
			}

			lstDataIndex.Add(iDataIndex);
		}

		/// <summary>
		/// Reflective dispatch for DailyStage. It can reach any of the three Set methods, provided
		/// the key type matches that registry: int for day and type, long for value.
		/// </summary>
		public override void SetFieldValuesByMethodName( string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue )
		{
			try {
				System.Reflection.MethodInfo pkMethodInfo = this.GetType().GetMethod(strMethodName);

				if( pkMethodInfo != null ) {
					pkMethodInfo.Invoke(this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey),ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				UnityEngine.Debug.LogError("InvokeException - Table_GameData::DailyStage / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
	}
}

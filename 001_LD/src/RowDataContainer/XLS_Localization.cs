///////////////////////////////////////////////////////////////////////////////
//해당 코드는 Excel2JsonCS 컨버터툴에서 자동생성 되었습니다.
//해당 코드를 수정해도 컨버팅시 덮어쓰여지므로 엑셀파일이나 양식파일(본 코드 생성기 컨버터 폴더)을 수정해 주십시요
//
//%OPTION% Agree=@Localization_Agreements@;BattleTexts=@Localization_BattleTexts;Battle_ETC=@Localization_Battle_ETC_Texts;BossStories=@Localization_BossStories;Chapters=@Localization_Chapters;CharacterStats=@Localization_CharacterStories;CommonTexts=@Localization_CommonTexts;ComparisonText=@Localization_ComparisonText;CreditCard_UI_message=@Localization_CreditCard_UI_message@;Cryptogram_All_Text=@Localization_Cryptogram_All_Text@;Daily_Mission_UI_TITLE=@Localization_Daily_Mission_UI_TITLE@;DayAndHelp_UI=@Localization_DayAndHelp_UI;Dungeons=@Localization_Dungeons;Error_Text=@Localization_Error_Text;FrameTitles=@Localization_FrameTitles@;Guild_Level_Title=@Localization_Guild_Level_Title@;Guild_War_Disposition=@Localization_Guild_War_Disposition@;Guild_War_Resource_Box_Info=@Localization_Guild_War_Resource_Box_Info@;Guild_War_Resource_Box_Title=@Localization_Guild_War_Resource_Box_Title@;Guild_War_Resources=@Localization_Guild_War_Resources@;Guild_War_Target_Info=@Localization_Guild_War_Target_Info@;Guild_War_Target_Title=@Localization_Guild_War_Target_Title@;Items=@Localization_Items;Loading_Texts=@Localization_Loading_Texts;Mail_Mail_UI=@Localization_Mail_Mail_UI@;Manual=@Localization_Manual;MODAL_BTN_TEXT=@Localization_MODAL_BTN_TEXT@;Monsters=@Localization_Monsters;MPC_MESSAGE_BOX=@Localization_MPC_MESSAGE_BOX@;MyRuneHole=@Localization_MyRuneHole;MyRunes=@Localization_MyRunes;Notice=@Localization_Notice;PlayPriorities=@Localization_PlayPriorities;PointsFormula=@Localization_PointsFormula;Rank_UI=@Localization_Rank_UI@;Real_Client=@Localization_Real_Client@;Results=@Localization_Results@;Riddle_Of_Time=@Localization_Riddle_Of_Time@;RoomOptions=@Localization_RoomOptions;RuneHole=@Localization_RuneHole;RunePage=@Localization_RunePage;Runes=@Localization_Runes;Shop_UI=@Localization_Shop_UI@;Skills=@Localization_Skills@;SkipDungeon=@Localization_SkipDungeon;Spirits=@Localization_Spirits;Status_Abnormal=@Localization_Status_Abnormal@;Status_Result=@Localization_Status_Result@;Summon=@Localization_Summon;Tamers=@Localization_Tamers;Tournament_UI_message=@Localization_Tournament_UI_message@;Tutorials=@Localization_Tutorials;UIToolTip=@Localization_UIToolTip;ui_messages=@Localization_ui_messages;Weekday=@Localization_Weekday;World_Boss=@Localization_World_Boss;Worlds=@Localization_Worlds;xmas_2016=@Localization_xmas_2016
//
///////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf;

namespace RowDataContainer
{
	/// <summary>
	/// Holds the KOR sheet of the Localization table as a flat key-to-text table. ENG, JPN, CHN and
	/// TW below repeat the same members and differ only in the label written to error logs, so a
	/// change made to one of these classes normally has to be made in all five.
	/// </summary>
	[ProtoContract]
	public class KOR : SheetData
	{
		/// <summary>
		/// Maps each localization key to its display text and is the only data this sheet
		/// serializes, under protobuf tag 1. Changing the tag or the field type breaks reading data
		/// written with the old layout. The initializer gives a ready dictionary, but the public
		/// field can still be set to null, which is why the methods below test it first.
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<string, string> dicLocalizeReigstry = new Dictionary<string, string>();

		
		
		public KOR()
		{
		}
		
		/// <summary>
		/// Fills the sheet from one key/value row by calling a public method of this object chosen
		/// by name. Both strings are first converted to the given types with
		/// ConvToSystemTypeObject. For example, strMethodName "SetLocalizeString" with both types
		/// set to string ends in SetLocalizeString(strKey, strValue), which adds the pair to the
		/// dictionary.
		/// </summary>
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				// GetMethod with only a name searches public methods, including inherited ones. If
				// several public overloads share the name it throws, and that exception lands in
				// the catch below.
				MethodInfo method = this.GetType().GetMethod(strMethodName);

				// An unknown method name is skipped silently, so a row naming a method that does
				// not exist stays unloaded and leaves no log entry.
				if(null != method)
					method.Invoke(this, new object[]{ SheetData.ConvToSystemTypeObject(kTypeKey, strKey), SheetData.ConvToSystemTypeObject(kTypeValue, strValue) } );
			}
			catch(Exception kEx)
			{
				// Conversion failures, lookup errors and exceptions raised inside the invoked
				// method all end here. The row is dropped after logging, and the caller can go on
				// with the next row.
				UnityEngine.Debug.LogError("InvokeException - " + "Localization::KOR" + " / TypeKey: " + kTypeKey + " / Key: " + strKey + " / TypeValue: " + kTypeValue + " / Value: " + strValue + " / ExceptionDesc: " + kEx.Message);
			}
		}
		
		/// <summary>
		/// Returns the text for a key. It returns null both when the dictionary is missing and when
		/// the key is absent, so callers cannot tell those cases apart and must handle null. A null
		/// key is not checked and makes TryGetValue throw ArgumentNullException.
		/// </summary>
		public override string GetLocalizeString(string strLocalizeKey)
		{
			if (null == this.dicLocalizeReigstry)
				return null;

			string strLocalize;

			if( this.dicLocalizeReigstry.TryGetValue(strLocalizeKey, out strLocalize) == false )
				return null;
			else
				return strLocalize;
		}

		/// <summary>
		/// Adds a pair only if the key is new, so the first value loaded for a key wins: adding
		/// "A"→"x" and then "A"→"y" leaves "x". A null key makes ContainsKey throw
		/// ArgumentNullException, and nothing here catches it unless the call came through
		/// SetFieldValuesByMethodName.
		/// </summary>
		public virtual void SetLocalizeString(string strLocalizeKey, string strLocalizeValue)
		{
			// Recreates the dictionary if the field was nulled, so adding still works after the
			// field has been cleared.
			if (null == this.dicLocalizeReigstry)
				this.dicLocalizeReigstry = new Dictionary<string, string>();

			if(false == this.dicLocalizeReigstry.ContainsKey(strLocalizeKey))
				this.dicLocalizeReigstry.Add(strLocalizeKey, strLocalizeValue);
		}
		
		/// <summary>
		/// One sheet row as a key/text pair with protobuf tags 1 and 2. The tag numbers fix the
		/// wire layout of stored rows, so they must not be renumbered or reused.
		/// </summary>
		[ProtoContract]
		public class DataSegment : SheetData.DataUnit
		{
			

			[ProtoMember(1)]
			public string LocalizeKey;

			[ProtoMember(2)]
			public string LocalizeValue;
			
			
			
			public DataSegment()
			{
			}
			
			/// <summary>
			/// Sets a public field of this row by name, converting kValue to that field's type
			/// first. A name that matches no field, or a null value, does nothing, so the field
			/// keeps its earlier value. Conversion or assignment errors are logged and swallowed.
			/// </summary>
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
				    FieldInfo field = this.GetType().GetField(strName);
				
				    if(null != field && null != kValue)
				    	field.SetValue(this, SheetData.ConvToSystemTypeObject(field.FieldType, kValue));
				}
				catch(Exception kEx)
				{
				    UnityEngine.Debug.LogError("SetValueException - " + "Localization::KOR::DataSegment" + " / FieldName: " + strName + " / FieldValue: " + kValue + " / ExceptionDesc: " + kEx.Message);
				}
			}
		}
		
	}
	
	/// <summary>
	/// ENG sheet with the same storage, lookup and first-value-wins loading rules as KOR, logging
	/// under "Localization::ENG".
	/// </summary>
	[ProtoContract]
	public class ENG : SheetData
	{
		[ProtoMember(1)]
		public Dictionary<string, string> dicLocalizeReigstry = new Dictionary<string, string>();


		public ENG()
		{
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo method = this.GetType().GetMethod(strMethodName);

				// As in KOR, a method name that is not found is skipped without a log entry.
				if(null != method)
					method.Invoke(this, new object[]{ SheetData.ConvToSystemTypeObject(kTypeKey, strKey), SheetData.ConvToSystemTypeObject(kTypeValue, strValue) } );
			}
			catch(Exception kEx)
			{
				UnityEngine.Debug.LogError("InvokeException - " + "Localization::ENG" + " / TypeKey: " + kTypeKey + " / Key: " + strKey + " / TypeValue: " + kTypeValue + " / Value: " + strValue + " / ExceptionDesc: " + kEx.Message);
			}
		}
		
		/// <summary>
		/// Same null-on-miss contract as in KOR. Each sheet keeps its own dictionary, so a key
		/// missing here is not looked up in another sheet by this method.
		/// </summary>
		public override string GetLocalizeString(string strLocalizeKey)
		{
			if (null == this.dicLocalizeReigstry)
				return null;

			string strLocalize;

			if( this.dicLocalizeReigstry.TryGetValue(strLocalizeKey, out strLocalize) == false )
				return null;
			else
				return strLocalize;
		}

		/// <summary>
		/// Duplicate keys are ignored without any log entry, so the first row for a key stays in
		/// place.
		/// </summary>
		public virtual void SetLocalizeString(string strLocalizeKey, string strLocalizeValue)
		{
			if (null == this.dicLocalizeReigstry)
				this.dicLocalizeReigstry = new Dictionary<string, string>();

			if(false == this.dicLocalizeReigstry.ContainsKey(strLocalizeKey))
				this.dicLocalizeReigstry.Add(strLocalizeKey, strLocalizeValue);
		}
		
		[ProtoContract]
		public class DataSegment : SheetData.DataUnit
		{
			

			[ProtoMember(1)]
			public string LocalizeKey;

			[ProtoMember(2)]
			public string LocalizeValue;
			
			
			
			public DataSegment()
			{
			}
			
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
				    FieldInfo field = this.GetType().GetField(strName);
				
				    if(null != field && null != kValue)
				    	field.SetValue(this, SheetData.ConvToSystemTypeObject(field.FieldType, kValue));
				}
				catch(Exception kEx)
				{
				    UnityEngine.Debug.LogError("SetValueException - " + "Localization::ENG::DataSegment" + " / FieldName: " + strName + " / FieldValue: " + kValue + " / ExceptionDesc: " + kEx.Message);
				}
			}
		}
		
	}	
	
	/// <summary>
	/// JPN sheet, identical in behavior to KOR apart from the "Localization::JPN" log label.
	/// </summary>
	[ProtoContract]
	public class JPN : SheetData
	{
		[ProtoMember(1)]
		public Dictionary<string, string> dicLocalizeReigstry = new Dictionary<string, string>();

		
		
		public JPN()
		{
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo method = this.GetType().GetMethod(strMethodName);

				if(null != method)
					method.Invoke(this, new object[]{ SheetData.ConvToSystemTypeObject(kTypeKey, strKey), SheetData.ConvToSystemTypeObject(kTypeValue, strValue) } );
			}
			catch(Exception kEx)
			{
				UnityEngine.Debug.LogError("InvokeException - " + "Localization::JPN" + " / TypeKey: " + kTypeKey + " / Key: " + strKey + " / TypeValue: " + kTypeValue + " / Value: " + strValue + " / ExceptionDesc: " + kEx.Message);
			}
		}
		
		public override string GetLocalizeString(string strLocalizeKey)
		{
			if (null == this.dicLocalizeReigstry)
				return null;

			string strLocalize;

			if( this.dicLocalizeReigstry.TryGetValue(strLocalizeKey, out strLocalize) == false )
				return null;
			else
				return strLocalize;
		}

		/// <summary>
		/// The first value for a key wins here too.
		/// </summary>
		public virtual void SetLocalizeString(string strLocalizeKey, string strLocalizeValue)
		{
			if (null == this.dicLocalizeReigstry)
				this.dicLocalizeReigstry = new Dictionary<string, string>();

			if(false == this.dicLocalizeReigstry.ContainsKey(strLocalizeKey))
				this.dicLocalizeReigstry.Add(strLocalizeKey, strLocalizeValue);
		}
		
		[ProtoContract]
		public class DataSegment : SheetData.DataUnit
		{
			

			[ProtoMember(1)]
			public string LocalizeKey;

			[ProtoMember(2)]
			public string LocalizeValue;
			
			
			
			public DataSegment()
			{
			}
			
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
				    FieldInfo field = this.GetType().GetField(strName);
				
				    if(null != field && null != kValue)
				    	field.SetValue(this, SheetData.ConvToSystemTypeObject(field.FieldType, kValue));
				}
				catch(Exception kEx)
				{
				    UnityEngine.Debug.LogError("SetValueException - " + "Localization::JPN::DataSegment" + " / FieldName: " + strName + " / FieldValue: " + kValue + " / ExceptionDesc: " + kEx.Message);
				}
			}
		}
		
	}

	/// <summary>
	/// CHN sheet, identical in behavior to KOR apart from the "Localization::CHN" log label.
	/// </summary>
	[ProtoContract]
	public class CHN : SheetData
	{
		[ProtoMember(1)]
		public Dictionary<string, string> dicLocalizeReigstry = new Dictionary<string, string>();
		
		
		
		public CHN()
		{
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo method = this.GetType().GetMethod(strMethodName);
				
				if(null != method)
					method.Invoke(this, new object[]{ SheetData.ConvToSystemTypeObject(kTypeKey, strKey), SheetData.ConvToSystemTypeObject(kTypeValue, strValue) } );
			}
			catch(Exception kEx)
			{
				UnityEngine.Debug.LogError("InvokeException - " + "Localization::CHN" + " / TypeKey: " + kTypeKey + " / Key: " + strKey + " / TypeValue: " + kTypeValue + " / Value: " + strValue + " / ExceptionDesc: " + kEx.Message);
			}
		}
		
		public override string GetLocalizeString(string strLocalizeKey)
		{
			if (null == this.dicLocalizeReigstry)
				return null;
			
			string strLocalize;
			
			if( this.dicLocalizeReigstry.TryGetValue(strLocalizeKey, out strLocalize) == false )
				return null;
			else
				return strLocalize;
		}
		
		public virtual void SetLocalizeString(string strLocalizeKey, string strLocalizeValue)
		{
			if (null == this.dicLocalizeReigstry)
				this.dicLocalizeReigstry = new Dictionary<string, string>();
			
			if(false == this.dicLocalizeReigstry.ContainsKey(strLocalizeKey))
				this.dicLocalizeReigstry.Add(strLocalizeKey, strLocalizeValue);
		}
		
		[ProtoContract]
		public class DataSegment : SheetData.DataUnit
		{
			
			
			[ProtoMember(1)]
			public string LocalizeKey;
			
			[ProtoMember(2)]
			public string LocalizeValue;
			
			
			
			public DataSegment()
			{
			}
			
			/// <summary>
			/// A null value or an unknown field name leaves the row unchanged without logging.
			/// </summary>
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo field = this.GetType().GetField(strName);
					
					if(null != field && null != kValue)
						field.SetValue(this, SheetData.ConvToSystemTypeObject(field.FieldType, kValue));
				}
				catch(Exception kEx)
				{
					UnityEngine.Debug.LogError("SetValueException - " + "Localization::CHN::DataSegment" + " / FieldName: " + strName + " / FieldValue: " + kValue + " / ExceptionDesc: " + kEx.Message);
				}
			}
		}
	}

	/// <summary>
	/// TW sheet, identical in behavior to KOR apart from the "Localization::TW" log label.
	/// </summary>
	[ProtoContract]
	public class TW : SheetData
	{
		[ProtoMember(1)]
		public Dictionary<string, string> dicLocalizeReigstry = new Dictionary<string, string>();
		
		
		
		public TW()
		{
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue)
		{
			try
			{
				MethodInfo method = this.GetType().GetMethod(strMethodName);
				
				if(null != method)
					method.Invoke(this, new object[]{ SheetData.ConvToSystemTypeObject(kTypeKey, strKey), SheetData.ConvToSystemTypeObject(kTypeValue, strValue) } );
			}
			catch(Exception kEx)
			{
				UnityEngine.Debug.LogError("InvokeException - " + "Localization::TW" + " / TypeKey: " + kTypeKey + " / Key: " + strKey + " / TypeValue: " + kTypeValue + " / Value: " + strValue + " / ExceptionDesc: " + kEx.Message);
			}
		}
		
		public override string GetLocalizeString(string strLocalizeKey)
		{
			if (null == this.dicLocalizeReigstry)
				return null;
			
			string strLocalize;
			
			if( this.dicLocalizeReigstry.TryGetValue(strLocalizeKey, out strLocalize) == false )
				return null;
			else
				return strLocalize;
		}
		
		/// <summary>
		/// The first value for a key wins here too.
		/// </summary>
		public virtual void SetLocalizeString(string strLocalizeKey, string strLocalizeValue)
		{
			if (null == this.dicLocalizeReigstry)
				this.dicLocalizeReigstry = new Dictionary<string, string>();
			
			if(false == this.dicLocalizeReigstry.ContainsKey(strLocalizeKey))
				this.dicLocalizeReigstry.Add(strLocalizeKey, strLocalizeValue);
		}
		
		[ProtoContract]
		public class DataSegment : SheetData.DataUnit
		{
			
			
			[ProtoMember(1)]
			public string LocalizeKey;
			
			[ProtoMember(2)]
			public string LocalizeValue;
			
			
			
			public DataSegment()
			{
			}
			
			public override void SetFieldValueByName(string strName, object kValue)
			{
				try
				{
					FieldInfo field = this.GetType().GetField(strName);
					
					if(null != field && null != kValue)
						field.SetValue(this, SheetData.ConvToSystemTypeObject(field.FieldType, kValue));
				}
				catch(Exception kEx)
				{
					UnityEngine.Debug.LogError("SetValueException - " + "Localization::TW::DataSegment" + " / FieldName: " + strName + " / FieldValue: " + kValue + " / ExceptionDesc: " + kEx.Message);
				}
			}
		}
	}
	
	/// <summary>
	/// The table that owns the five sheets. This class adds only the SheetType enum and a typed
	/// lookup; sheet storage and GetSheetData come from TableData.
	/// </summary>
	[ProtoContract]
	public class Localization : TableData
	{
		

		
		/// <summary>
		/// Each member name doubles as the sheet name used for lookup in GetSheetDataByType, so
		/// each must match a sheet class name such as KOR, and renaming a member changes which
		/// sheet it finds. The numbers 0 to 4 are what protobuf writes when the enum is serialized.
		/// </summary>
		[ProtoContract]
		public enum SheetType 
		{
			
			KOR = 0,			
			ENG = 1,			
			JPN = 2,
			CHN = 3,
			TW = 4,
		}
		
		
		public Localization()
		{
			
		}
		
		public virtual SheetData GetSheetDataByType(SheetType enSheetType)
		{
			// Turns the enum value into its member name and looks the sheet up by that string; for
			// example, SheetType.JPN (2) becomes "JPN". A value outside 0 to 4 has no name, so
			// Enum.GetName returns null and null is passed on. GetLocalizeString overrides a
			// SheetData member, so callers can query the returned sheet for text without casting.
			return this.GetSheetData( Enum.GetName(typeof(SheetType), enSheetType) );
		}
	}
}

/*
 * Keeps one sheet's rows plus a lookup from a string key to the positions of matching rows.
 * SetChar_Change_ImageByImageFile records a position under a key, and
 * GetChar_Change_ImageByImageFile turns a key's positions back into rows via GetDataUnit.
 * SetFieldValuesByMethodName lets loading code reach a setter by name from text values.
 * DataSegment is the row type.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using RowDataContainer;

using UnityEngine;

/// <summary>
/// Data class. Define DataSegment and SheetData.
/// </summary>
namespace RowDataContainer
{
	///  FileName : Char_Change_Image
	///  SheetName : Char_Change_Image
	[ProtoContract]
	public class Char_Change_Image : SheetData
	{

        [ProtoMember(1)]
		public Dictionary<string, List<int>> dicChar_Change_ImageByImageFileRegistry= new Dictionary<string,List<int>>();
		public Char_Change_Image() {
		}
		public virtual ResultDataChunk GetChar_Change_ImageByImageFile( string FindKey ) {
			if( dicChar_Change_ImageByImageFileRegistry == null ){
				return null;
			}
			List<int> kSearchResult = null;
			// A null key makes Dictionary.TryGetValue throw ArgumentNullException here instead of
			// returning null, while an unknown key returns null.
			if( dicChar_Change_ImageByImageFileRegistry.TryGetValue(FindKey, out kSearchResult) == false ) {
				return null;
			}
			ResultDataChunk resultDataChunk = new ResultDataChunk();
			// The loop walks an array copy of the stored list and drops positions for which
			// GetDataUnit returns null, so the chunk may be empty.
			foreach( int iDataIndex in kSearchResult.ToArray() ) {
				DataUnit kDataUnit = GetDataUnit(iDataIndex);
				if( kDataUnit != null ){
					resultDataChunk.AddDataUnit(kDataUnit);
				}
			}
			return resultDataChunk;
		}
		public virtual void SetChar_Change_ImageByImageFile( string FindKey, int iDataIndex ) {
			
			// Creating the lookup lazily means this setter works even when the field is null,
			// whereas the getter returns null in that state.
			if( dicChar_Change_ImageByImageFileRegistry == null ){
				dicChar_Change_ImageByImageFileRegistry = new Dictionary<string, List<int>>();
			}

			List<int> kSearchTarget = null;
			if( dicChar_Change_ImageByImageFileRegistry.TryGetValue(FindKey, out kSearchTarget) == false ) {
				kSearchTarget = new List<int>();
				dicChar_Change_ImageByImageFileRegistry.Add(FindKey, kSearchTarget);
			}
			// Positions are appended in call order without checking for repeats.
			kSearchTarget.Add(iDataIndex);
		}
		
		public override void SetFieldValuesByMethodName(string strMethodName, Type kTypeKey, string strKey, Type kTypeValue, string strValue) {
			try {
				System.Reflection.MethodInfo mi = GetType().GetMethod( strMethodName );
				if( mi != null ){
					mi.Invoke( this, new object[] {ConvToSystemTypeObject(kTypeKey, strKey), ConvToSystemTypeObject(kTypeValue, strValue)} );
				}
			}
			catch( Exception e ) {
				Debug.LogError("InvokeException - Table_Character::Char_Change_Image / TypeKey: " + kTypeKey.ToString() + " / Key: " + strKey + " / TypeValue: " + kTypeValue.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message);
			}
		}
		/// <summary>
		/// Member Item define class.
		/// </summary>
		[ProtoContract]
		public class DataSegment : DataUnit
		{
			///  DataName : Index
			[ProtoMember(1)]
			public int Index;
			///  DataName : ImageFile
			[ProtoMember(2)]
			public string ImageFile;
			///  DataName : Language
			[ProtoMember(3)]
			public string Language;
			///  DataName : Market
			[ProtoMember(4)]
			public int Market;
			///  DataName : Image_URL
			[ProtoMember(5)]
			public string Image_URL;

			public DataSegment() {
			}
			/// <summary>
			/// Sets a public field by name after converting the value to that field's type. A null
			/// value or unknown name leaves the row unchanged, and conversion or assignment errors
			/// are logged.
			/// </summary>
			public override void SetFieldValueByName(string strName, object kValue) {
				try {
					System.Reflection.FieldInfo fi = GetType().GetField( strName );
					if( fi != null && kValue != null ){
						fi.SetValue( this, ConvToSystemTypeObject(fi.FieldType, kValue) );
					}
				}
				catch( Exception e ) {
					Debug.LogError("SetValueException - Table_Character::Char_Change_Image::DataSegment / FieldName: " + strName + " / FieldValue: " + kValue.ToString() + " / ExceptionDesc: " + e.Message);
				}
			}

		}
	}
}

/*
 * Keeps the loaded game tables in memory by name and loads them from a cache folder or from a
 * server. LoadTableFromURL starts Coroutine_ContentVerification, which walks every TableType,
 * optionally compares cached files with server hashes, and downloads what is missing or differs.
 * It then calls LoadTableFromPath to parse each file into a TableData stored through SetTableData.
 * Server hashes gathered along the way go into a hash registry, and CheckValidateHash later
 * compares them with a fresh hash of each loaded table on the valid-check list. Lookups go from
 * TableType to table name, then to sheet, then to row index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RowDataContainer
{
	public class Repository
	{
		//////////////////////////////////////////////////////////////////////////////////////////////
		//
		// public : 

		public string strLoadedDataPath;

		// 리포지토리 테이블 타입 리스트
		public enum TableType
		{
			Table_Attribute_Control = 0,
			Table_Character = 1,
			Table_GameData = 2,
			Table_General = 3,
			Table_Guide = 4,
			Table_Guild = 5,
			Table_Intro = 6,
			Table_Item = 7,
			Table_JewelTree = 8,
			Table_Reward = 9,
			Table_Shop = 10,
			Table_Skill = 11,
			Table_SoulStone = 12,
			Table_Spirit = 13,
			Table_StoreService = 14,
			Table_SubSystems = 15,
			Table_Training = 16,
			Table_VIP = 17,
		}

		// 로딩 진행상태
		public delegate void OnLoading_Progress(string strLoadingTableName, float fLoadingProgress, float fTotalLoadingProgress);

		// 데이터 검증 완료
		public delegate void OnFinish_Verification();

		// 에러 호출 : 에러 메시지 : strErrorMessage
		public delegate void OnNotification_Error(string strErrorMessage);

		//////////////////////////////////////////////////////////////////////////////////////////////
		//
		// private : 

		private Dictionary<string, TableData> dicTableRegistry = new Dictionary<string, TableData>();
		/// <summary>
		/// Maps a table file name, without extension, to the hash text fetched from the server with
		/// its last two characters removed. It is filled only by AddTableHashKey during the
		/// coroutine.
		/// </summary>
		private Dictionary<string, string> dicTableHashRegistry = new Dictionary<string, string>();
		/// <summary>
		/// Holds the enum names of the tables that CheckRegisteredValidTables verifies;
		/// AddValidCheckTable keeps it free of duplicates.
		/// </summary>
		private List<string> ltValidCheckTableRegistry = new List<string>();

		//////////////////////////////////////////////////////////////////////////////////////////////
		//
		// Repository 클래스 레퍼런스

		// 리포지토리 생성자
		public Repository() { }

		// 로딩 진행 상황
		public virtual void OnProgressStatus(string strLoadingTableName, float fLoadingProgress, int iLoadedCount, OnLoading_Progress kCallback_Progress)
		{
			// Each table gets an equal share of the total. With the 18 TableType members a share
			// is about 0.0556, so the fourth table (iLoadedCount 3) at half progress reports
			// 0.0556 * 3 + 0.0556 * 0.5 ≈ 0.194, clamped to the range 0 to 1.
			var fTableUnitLoadingProgress = 1.0f / EnumUtility.GetEnumCount<TableType>();
			if (kCallback_Progress != null)
				kCallback_Progress(
					strLoadingTableName, fLoadingProgress,
					(EnumUtility.GetEnumCount<TableType>() > 1) ? Mathf.Clamp01(fTableUnitLoadingProgress * iLoadedCount + fTableUnitLoadingProgress * fLoadingProgress) : fLoadingProgress
				);
		}

		// 데이터의 모든 테이블 로드
		public virtual bool LoadAllTablesFromPath(string strLoadPath)
		{
			// Loads the tables in enum order by their enum names and stops at the first one that
			// fails, leaving the earlier ones registered.
			for (var i = 0; i < EnumUtility.GetEnumCount<TableType>(); i++)
			{
				if (!LoadTableFromPath(strLoadPath, EnumUtility.GetEnumNameByType<TableType>((TableType)i)))
					return false;
			}

			return true;
		}

		// 데이터의 테이블 로드
		public virtual bool LoadTableFromPath(string strLoadPath, string strTableName)
		{
			var kReadStream = RowStreamManager.GetStream(RowConfiguration.enUseStreamType);
			if (kReadStream == null)
			{
				Debug.LogError("Repository::strLoadedDataPath - kReadStream Creation Failed.. Stream: Type_RowStreamPB");
				return false;
			}

			// 테이블 이름 세팅
			if (strTableName.Contains("."))
			{
				// Names passed in by the coroutine carry the storage extension, so everything from
				// the first dot on is dropped before the name is used.
				strTableName = strTableName.Split('.')[0];
				if (string.IsNullOrEmpty(strTableName))
					return false;
			}
			// 선언 타입 검사
			var strDeclareClassesName = CodeConfiguration.strContainerNamespace + "." + strTableName;
			// Replace removes every occurrence of the prefix in the whole qualified name,
			// namespace included.
			if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))
				strDeclareClassesName = strDeclareClassesName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);

			if (string.IsNullOrEmpty(strDeclareClassesName))
			{
				Debug.Log("Repository::strLoadedDataPath - Invalid TableName" + strDeclareClassesName);
				return false;
			}

			// The lookup only confirms that a container class exists for this table; the type is
			// not used after this check.
			var kDeclareType = TypeDefinition.GetAssemblyType(strDeclareClassesName);
			if (kDeclareType == null)
			{
				Debug.Log("Repository::strLoadedDataPath - TableClasses TypeInfomation Failed.. TableClassesName: " + strDeclareClassesName);
				return false;
			}

			// 데이터 위치
			var strConfigPath = strTableName + RowConfiguration.strDataStorageExtension;
			if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))
				strConfigPath = strConfigPath.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);

			// The file read is strLoadPath joined with the table name plus the storage extension,
			// with the prefix removed.
			if (!kReadStream.Load(RowDataParser.AppendPath(new string[] { strLoadPath, strConfigPath })))
			{
				Debug.LogWarning("Repository::strLoadedDataPath - TableData(DSF) Load Failed.. : " + strTableName);
				return false;
			}
			// 읽기
			var kTableData = kReadStream.ConvReadStreamTo<TableData>();
			if (kTableData == null)
				return false;

			// After a successful read the stream is closed, and the table is registered under the
			// name stored inside the loaded data rather than under strTableName.
			kReadStream.Close();
			kReadStream = null;

			// 레지스트리
			SetTableData(kTableData.strTableName, kTableData);

			return true;
		}

		// 테이블 데이터 얻기
		public virtual TableData GetTableData(string strTableName)
		{
			// Returns null when RemoveContentsFromCache has set the registry to null or when the
			// name is unknown.
			if (dicTableRegistry == null)
				return null;

			TableData kTableData = null;
			if (!dicTableRegistry.TryGetValue(strTableName, out kTableData))
				return null;

			return kTableData;
		}

		// 테이블 데이터 얻기
		public virtual TableData GetTableDataByType(TableType enTableType)
		{
			// The name is built the same way as in LoadTableFromPath, with the configured prefix
			// removed, so enum-based lookups use the same form of the name.
			var strTableName = EnumUtility.GetEnumNameByType<TableType>(enTableType);
			if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))
				strTableName = strTableName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);

			return GetTableData(strTableName);
		}

		// 서브 테이블 데이터 얻기
		public virtual SheetData GetSheetData(TableType enTableType, string strSheetName)
		{
			var kTableData = GetTableDataByType(enTableType);
			if (kTableData == null)
				return null;

			return kTableData.GetSheetData(strSheetName);
		}

		// 테이블 속 데이터 셋 얻기
		public virtual SheetData.DataUnit GetDataUnit(TableType enTableType, string strSheetName, int iDataIndex)
		{
			// Each step returns null when a table or sheet is missing, so a null result does not
			// tell which level failed.
			var kSubTable = GetSheetData(enTableType, strSheetName);
			if (kSubTable == null)
				return null;

			return kSubTable.GetDataUnit(iDataIndex);
		}

		// 테이블 데이터 저장
		public virtual bool SetTableData(string strTableName, TableData kTableData)
		{
			// Recreates the registry after RemoveContentsFromCache has set it to null.
			if (dicTableRegistry == null)
				dicTableRegistry = new Dictionary<string, TableData>();
			// If the name is already taken, the prefix is removed and the table is stored under that
			// name, replacing one already stored there.
			if (dicTableRegistry.ContainsKey(strTableName))
				strTableName = strTableName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);

			dicTableRegistry[strTableName] = kTableData;

			return true;
		}

		// 테이블 데이터 카운트 얻기
		public virtual int GetTableDataCount()
		{
			if (dicTableRegistry == null)
				return 0;

			// Counting the copied keys gives the number of registered tables; the result is zero
			// when the registry is null.
			var ltSortedAll = new List<string>();
			foreach (var kPair in dicTableRegistry)
				ltSortedAll.Add(kPair.Key);

			return ltSortedAll.Count;
		}

		//////////////////////////////////////////////////////////////////////////////////////////////
		//
		// 컨텐츠 생성 및 검증 : 컨텐츠 생성시 필수 정보 - [컨텐츠 저장 절대 경로]

		// 데이터 경로
		public virtual string GetDataPath()
		{
			// Returns the URL last passed to LoadTableFromURL, or null before the first call.
			return strLoadedDataPath;
		}

		// 데이터 로드 : 캐시에 존재하지 않으면 URL 검색
		public virtual void LoadTableFromURL(string strDataPath, bool bVerification, OnFinish_Verification kCallback_Verification, OnLoading_Progress kCallback_Progress, OnNotification_Error kCallback_Error)
		{
			// 시리얼라이즈 옵션
			RowStreamManager.InitializeSerializeOption();

			// The path must form an absolute URI, because the Uri constructor throws on a relative
			// string before the coroutine starts.
			strLoadedDataPath = strDataPath; 
			SequentialCoroutine.DoCoroutine(Coroutine_ContentVerification(new Uri(strDataPath), bVerification, kCallback_Verification, kCallback_Progress, kCallback_Error));
		}

		// 해시스트링 검증
		public virtual bool CheckValidateHash(TableType enTableType)
		{
			// Hashes are stored by file name with the prefix removed, so this lookup removes the
			// prefix from the enum name too.
			var strTableTypeName = EnumUtility.GetEnumNameByType<TableType>(enTableType);
			if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))
				strTableTypeName = strTableTypeName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);
			var kTableData = GetTableDataByType(enTableType);
			if ((kTableData == null) || (!dicTableHashRegistry.ContainsKey(strTableTypeName)))
					return false;

			// Hashes the whole loaded TableData with MD5 and compares the result with the stored
			// server text. A table that was never loaded, or has no fetched hash, fails the check.
			return EncryptionUtility.CheckCompareHash(dicTableHashRegistry[strTableTypeName], EncryptionUtility.CreateEncryptionHashByObject(EncryptionUtility.EncryptType.Type_MD5, kTableData));
		}

		// 검증 대상 - Valid Table 추가
		public virtual void AddValidCheckTable(TableType enTableType)
		{
			var strTableTypeName = EnumUtility.GetEnumNameByType<TableType>(enTableType);
			if (!ltValidCheckTableRegistry.Contains(strTableTypeName))
				ltValidCheckTableRegistry.Add(strTableTypeName);
		}

		// 검증 대상 - Valid Table 제거
		public virtual void RemoveValidCheckTable(TableType enTableType)
		{
			var strTableTypeName = EnumUtility.GetEnumNameByType<TableType>(enTableType);
			if (ltValidCheckTableRegistry.Contains(strTableTypeName))
				ltValidCheckTableRegistry.Remove(strTableTypeName);
		}

		// 검증 대상 Table - Clear
		public virtual void ClearValidCheckTables()
		{
			ltValidCheckTableRegistry.Clear();
		}

		// 검증 대상 Table - 해시 검증
		public virtual bool CheckRegisteredValidTables()
		{
			// Iterates over a copy of the list and stops at the first table that fails; an empty
			// list passes.
			foreach (var strValidationKey in ltValidCheckTableRegistry.ToArray())
			{
				if (!CheckValidateHash(EnumUtility.GetEnumTypeByName<TableType>(strValidationKey)))
					return false;
			}

			return true;
		}

		// 해시 키 추가
		private void AddTableHashKey(string strTableName, string strHashKey)
		{
			// Replaces any earlier hash stored under the name, so the latest fetch wins.
			if (dicTableHashRegistry.ContainsKey(strTableName))
				dicTableHashRegistry.Remove(strTableName);

			dicTableHashRegistry.Add(strTableName, strHashKey);
		}

		//////////////////////////////////////////////////////////////////////////////////////////////
		//
		// 컨텐츠 캐싱 관련 함수

		// 테이블 리스트
		public virtual string[] GetTableNamesToArray()
		{
			var ltTableNames = new List<string>();
			for (var j = 0; j < EnumUtility.GetEnumCount<TableType>(); j++)
			{
				// Each entry is the enum name plus the storage extension, with the prefix removed,
				// in enum order. This list drives both the download loop and the deletion of
				// cached files.
				var strTableName = EnumUtility.GetEnumNameByType<TableType>((TableType)j) + RowConfiguration.strDataStorageExtension;
				if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))
					strTableName = strTableName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);

				ltTableNames.Add(strTableName);
			}

			return ltTableNames.ToArray();
		}

		// 캐시된 디렉터리 경로
		public virtual string GetContentCachePath()
		{
			// Tables are cached in a Tables folder under Unity's persistent data path.
			return Application.persistentDataPath + "/" + "Tables";
		}

		// 캐시에서 해당 테이블/Hash 삭제
		public virtual void RemoveContentsFromCache()
		{
			// Each table's sheet dictionary is emptied, then the registry is cleared and set to
			// null. GetTableData then returns null until SetTableData rebuilds the registry.
			var kEnumerator = (IDictionaryEnumerator)dicTableRegistry.GetEnumerator();
			while (kEnumerator.MoveNext())
			{
				var kValue = kEnumerator.Value as TableData;
				if (kValue == null)
					continue;

				kValue.dicSheetDatas.Clear();
			}

			dicTableRegistry.Clear();
			dicTableRegistry = null;

			// Remove Cached Files
			var kCachedPath = new Uri(GetContentCachePath());
			// Deletes each cached file named by GetTableNamesToArray that exists in the cache
			// folder.
			var arrTableNames = GetTableNamesToArray();
			foreach (var strTableName in arrTableNames)
			{
				var strPath = System.IO.Path.Combine(kCachedPath.LocalPath, strTableName);
				if (System.IO.File.Exists(strPath))
					System.IO.File.Delete(strPath);
			}
		}

		// 컨텐츠 검증
		public virtual IEnumerator Coroutine_ContentVerification(Uri kContentURI, bool bVerification, OnFinish_Verification kCallback_Verification, OnLoading_Progress kCallback_Progress, OnNotification_Error kCallback_Error)
		{
			// 캐저 초기화 대기
			while (!Caching.ready)
				yield return null;

			// bCatchedException records any failure so that the completion callback is skipped;
			// iLoadedTableCount counts finished tables for the progress total.
			var iLoadedTableCount = 0; var bCatchedException = false;
			var kCachedPath = new Uri(GetContentCachePath());

			// 테이블 루프
			var arrTableNames = GetTableNamesToArray();

			foreach (var strTableName in arrTableNames)
			{
				OnProgressStatus(strTableName, 0.0f, iLoadedTableCount, kCallback_Progress);

				// 로컬 메타, 데이터 존재 검증
				var strFilePath = System.IO.Path.Combine(kCachedPath.LocalPath, strTableName);
				// The hash file sits beside the table file and is named after the table, without
				// its extension, plus the hash extension.
				var strFileHashPath = System.IO.Path.Combine(kCachedPath.LocalPath, System.IO.Path.GetFileNameWithoutExtension(strTableName) + CodeConfiguration.strGenerateHashExtension);

				// With bVerification set, a cached file is used only when its local hash matches
				// the server's; a mismatch or an empty server reply falls through to a fresh
				// download below. Without bVerification, the cached file is loaded as it is.
				if (System.IO.File.Exists(strFilePath))
				{
					// 캐시 데이터 존재 : 유효성 검증
					if (bVerification)
					{
						// 파일 메타 존재
						if (!System.IO.File.Exists(strFileHashPath))
							EncryptionUtility.WriteHashToFile(EncryptionUtility.CreateEncryptionHashByFile(EncryptionUtility.EncryptType.Type_MD5, strFilePath), strFileHashPath);

						// 스트링 읽기
						var strFileHash = EncryptionUtility.LoadHashKeyFromHashFile(strFileHashPath);
						// The last two characters are dropped, the same trim that is applied to
						// the server text, so the two strings are compared in the same form.
						if (!string.IsNullOrEmpty(strFileHash))
							strFileHash = strFileHash.Substring(0, strFileHash.Length - 2);

						// 서버 해시 읽기
						using (var www = new WWW(kContentURI.ToString() + "/" + System.IO.Path.GetFileNameWithoutExtension(strTableName) + CodeConfiguration.strGenerateHashExtension))
						{
							while (!www.isDone)
								yield return www;

							// A failed hash request ends the whole loop, so the remaining tables
							// are not loaded and the completion callback is not called.
							if ((www == null) || ((www != null) && (www.error != null)))	// null is  Critical
							{
								if (kCallback_Error != null)
									kCallback_Error("file:///" + strFilePath + " error : + " + ((www != null) ? www.error : "www is null"));

								bCatchedException = true;
								break;
							}

							// 비교값 읽기
							if ((www != null) && (www.bytes.Length > 0))
							{
								// The server hash is recorded even when it does not match, so
								// CheckValidateHash later compares against the server value.
								AddTableHashKey(System.IO.Path.GetFileNameWithoutExtension(strTableName), www.text.Substring(0, www.text.Length - 2));
								if (EncryptionUtility.CheckCompareHash(strFileHash, www.text.Substring(0, www.text.Length - 2)))
								{
									// 컨텐츠 로드
									if (!LoadTableFromPath(GetContentCachePath(), strTableName))
									{
										bCatchedException = true;
										if (kCallback_Error != null)
											kCallback_Error("LoadTableFromPath Failed, FileName: " + strTableName);

										www.Dispose();
										break;
									}

									// The post-increment passes the count before this table, so
									// with progress 1.0 the total lands at the end of this table's
									// share.
									OnProgressStatus(strTableName, 1.0f, iLoadedTableCount++, kCallback_Progress);
									www.Dispose();
									continue;
								}
							}

							www.Dispose();
						}
					}
					else
					{
						// 컨텐츠 로드
						if (!LoadTableFromPath(GetContentCachePath(), strTableName))
						{
							bCatchedException = true;
							if (kCallback_Error != null)
								kCallback_Error("LoadTableFromPath Failed, FileName: " + strTableName);

							break;
						}

						OnProgressStatus(strTableName, 1.0f, iLoadedTableCount++, kCallback_Progress);
						continue;
					}
				}

				// 서버에서 테이블 데이터 다운로드
				using (var www = new WWW(kContentURI.ToString() + "/" + strTableName))
				{
					float fPrevProgress = -1.0f;
					while (!www.isDone)
					{
						// Progress is reported only when it grows, so frames with no change
						// trigger no callback.
						if (fPrevProgress < www.progress)
						{
							fPrevProgress = www.progress;
							OnProgressStatus(strTableName, fPrevProgress, iLoadedTableCount, kCallback_Progress);
						}

						yield return null;
					}

					// [CAUTION] null
					if ((www == null) || ((www != null) && (www.error != null)))
					{
						if (kCallback_Error != null)
							kCallback_Error(kContentURI.ToString() + " error : + " + ((www != null) ? www.error : "www is null"));

						bCatchedException = true;
						break;
					}

					// Local File Data Save
					if ((www != null) && (www.bytes.Length > 0))
					{
						if (fPrevProgress < 1.0f)
							OnProgressStatus(strTableName, 1.0f, iLoadedTableCount++, kCallback_Progress);

						if (!System.IO.Directory.Exists(kCachedPath.LocalPath))
							System.IO.Directory.CreateDirectory(kCachedPath.LocalPath);
						// The download is written to the cache before it is parsed, because
						// LoadTableFromPath reads from the cache folder rather than from the
						// response.
						EncryptionUtility.WriteBytesToFile(www.bytes, strFilePath);

						// 컨텐츠 로드
						if (!LoadTableFromPath(GetContentCachePath(), strTableName))
						{
							bCatchedException = true;
							if (kCallback_Error != null)
								kCallback_Error("LoadTableFromPath Failed, FileName: " + strTableName);

							// Dispose
							www.Dispose();
							break;
						}
					}
					www.Dispose();
				}

				// Reached after each download. The server hash is recorded in the hash registry
				// and saved locally, so the next run with verification can compare against it.
				using (var www = new WWW(kContentURI.ToString() + "/" + System.IO.Path.GetFileName(strFileHashPath)))
				{
					while (!www.isDone)
						yield return www;

					if ((www == null) || ((www != null) && (www.error != null)))	// null is  Critical
					{
						if (kCallback_Error != null)
							kCallback_Error(kContentURI.ToString() + " error : + " + ((www != null) ? www.error : "www is null"));

						bCatchedException = true;
						break;
					}

					// Local File Data Save
					if ((www != null) && (www.bytes.Length > 0))
					{
						AddTableHashKey(System.IO.Path.GetFileNameWithoutExtension(strTableName), www.text.Substring(0, www.text.Length - 2));
						if (!System.IO.Directory.Exists(kCachedPath.LocalPath))
							System.IO.Directory.CreateDirectory(kCachedPath.LocalPath);

						EncryptionUtility.WriteBytesToFile(www.bytes, strFileHashPath);
					}

					www.Dispose();
				}
			}

			// 종료 핸들러
			if ((!bCatchedException) && (kCallback_Verification != null))
				kCallback_Verification();

			yield break;
		}

		/// <summary>
		/// Loads every table from the cache folder with no hash check and returns false at the
		/// first missing or unreadable table.
		/// </summary>
		public virtual bool LoadDataFromContentCache()
		{
			return LoadAllTablesFromPath(GetContentCachePath());
		}

	}
}

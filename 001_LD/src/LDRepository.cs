/*
 * Wraps the table repository that loads game tables from the CDN and reports progress, completion
 * and errors. LoadData stores a completion action and a progress callback, starts the load, and
 * registers tables for validation. The repository then calls back into OnLoadingProgress,
 * OnFinished_Verification or OnNotification_Error. CheckValidation later asks whether the
 * registered tables passed, except in cases it skips.
 */
using UnityEngine;
using System;


public class LDRepository
{
	private Action EndAction = null;

	public RowDataContainer.Repository kRepository = new RowDataContainer.Repository();

	public delegate void _OnLoadProgress( string strLoadingTableName, float fLoadingProgress, float fTotalLoadingProgress );
	public _OnLoadProgress OnLoadProgress = null;

	/// <summary>
	/// Set as soon as LoadData has issued its request, not when loading finishes.
	/// </summary>
	public bool isLoadDone = false;

	public void Init()
	{
		if( kRepository == null )
		{
			Debug.Log("DemoDataTable::Start - kRepository is null..");
			return;
		}
	}

	/// <summary>
	/// Runs the stored completion action and then clears both callbacks, so progress reported
	/// afterwards is only logged.
	/// </summary>
	public void OnFinished_Verification()
	{
		Debug.Log("OnFinished_Verification !!");
		
		if (EndAction != null)
		{
			EndAction();
		}

		EndAction = null;
		OnLoadProgress = null;
	}

	public void OnLoadingProgress(string strLoadingTableName, float fLoadingProgress, float fTotalLoadingProgress)
	{
		Debug.Log("OnLoadingProgress - strLoadingTableName: " + strLoadingTableName + " / fLoadingProgress: " + fLoadingProgress + " / fTotalLoadingProgress: " + fTotalLoadingProgress);

		if( OnLoadProgress != null )
		{
			OnLoadProgress( strLoadingTableName, fLoadingProgress, fTotalLoadingProgress );
		}
	}
	
	public void OnNotification_Error(string strError)
	{
		Util.AddCrashLog ("OnRepositoryError : " + strError);

		// An error text containing "Not enough empty space" shows the storage message code. Any
		// other error shows the bundle-load code.
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(strError.Contains("Not enough empty space") ? "Error_Storage" : "Error_Bundle_Load");
	}

	public void LoadData ( Action NewEndAction, _OnLoadProgress NewOnLoadProgress = null )
	{
		EndAction = NewEndAction;
		OnLoadProgress = NewOnLoadProgress;

		// The URL is built from the CDN host, port, root and service type, the current market type
		// and the language string, and the three handlers above are passed along with it.
		kRepository.LoadTableFromURL("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/" + NetworkMessenger.CDNServType + "/GameTable/" + Singleton<GameManager>.instance.CurMarketType + "/" + Util.GetLanguageString (), true, OnFinished_Verification, OnLoadingProgress, OnNotification_Error);

		// 테이블 검증 디폴트 값 추가
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			// Tables are registered for validation only when not on iPhone, which matches
			// CheckValidation returning true on iPhone without checking.
			kRepository.AddValidCheckTable(RowDataContainer.Repository.TableType.Table_Item);
			kRepository.AddValidCheckTable(RowDataContainer.Repository.TableType.Table_GameData);
			kRepository.AddValidCheckTable(RowDataContainer.Repository.TableType.Table_Skill);
			
			kRepository.AddValidCheckTable(RowDataContainer.Repository.TableType.Table_Character);
			kRepository.AddValidCheckTable(RowDataContainer.Repository.TableType.Table_Attribute_Control);
			kRepository.AddValidCheckTable(RowDataContainer.Repository.TableType.Table_General);
		}
		
		isLoadDone = true;
	}
	
	public bool CheckValidation()
	{
		// 던전 플레이 모드 테스트 플레이시 셋 검증 무시. iOS 셋 체크 무시.
		if( GAME_MODE.TEST_PLAY == Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() ||
			RuntimePlatform.IPhonePlayer == Application.platform )
		{
			// Test-play dungeon mode and iPhone both bypass validation entirely.
			return true;
		}
		else
		{
			return kRepository.CheckRegisteredValidTables();
		}
	}

	public void RemoveContentsFromCache()
	{
		if( null != kRepository )
		{
			kRepository.RemoveContentsFromCache();
		}
	}
	
	public void Clear()
	{
		// After Clear, RemoveContentsFromCache does nothing because of its null check.
		kRepository = null;
	}
}

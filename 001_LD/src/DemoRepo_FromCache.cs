/*
 * Shows how to fill a RowDataContainer.Repository from tables served over HTTP by the CDN host and
 * port in NetworkMessenger. Awake hides the finish object. Start then begins the load once and
 * reports each progress step and the final completion to the log.
 */
using UnityEngine;

public class DemoRepo_FromCache : MonoBehaviour
{
	////[프로퍼티]////

	public		GameObject					kWasLoadFinishObject		= null;			// (임시) 데이터테이블 로드 완료 이후 활성화시키려는 Object.
	/// <summary>
	/// Created by its initializer, so the repository exists before Start runs unless the serialized
	/// value replaces it.
	/// </summary>
	public		RowDataContainer.Repository	kRepository					= new RowDataContainer.Repository();


	////[유니티 함수]////
	private void Awake()
	{
		if (kWasLoadFinishObject != null)
			kWasLoadFinishObject.SetActive(false);
	}

	private void Start()
	{
		// Guard against a missing repository: the load is skipped entirely and only a log line is
		// left.
		if (kRepository == null)
		{
			Debug.Log("DemoDataTable::Start - kRepository is null or Initialize Failed..");
			return;
		}

		kRepository.LoadTableFromURL("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + "/cdn/DevDirectory/DataTables", true, OnFinished_Verification, OnLoadingProgress, null);
	}

	public void OnLoadingProgress(string strLoadingTableName, float fLoadingProgress, float fTotalLoadingProgress)
	{
		Debug.Log("OnLoadingProgress - strLoadingTableName: " + strLoadingTableName + " / fLoadingProgress: " + fLoadingProgress + " / fTotalLoadingProgress: " + fTotalLoadingProgress);	
	}

	/// <summary>
	/// Only logs, so kWasLoadFinishObject, hidden in Awake, stays inactive in this variant.
	/// </summary>
	public void OnFinished_Verification()
	{
		Debug.Log("OnFinished_Verification !!");
	}
}

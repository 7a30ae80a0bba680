/*
 * Loads a RowDataContainer.Repository from the CDN table directory when an on-screen button is
 * pressed, instead of at startup. Awake hides the finish object, progress is logged, and the
 * completion callback reveals that object again.
 */
using UnityEngine;

public class DemoRepo_FromCache_Fixed : MonoBehaviour
{
	////[프로퍼티]////

	public		GameObject					kWasLoadFinishObject		= null;			// (임시) 데이터테이블 로드 완료 이후 활성화시키려는 Object.
	public		RowDataContainer.Repository	kRepository					= new RowDataContainer.Repository();


	////[유니티 함수]////
	private void Awake()
	{
		if (kWasLoadFinishObject != null)
			kWasLoadFinishObject.SetActive(false);

	}

	public void OnGUI()
	{
		// GUI.Button returns true only for the click event, so each press starts one new
		// LoadTableFromURL call. Repeated presses start repeated loads.
		if ( GUI.Button(new Rect(20.0f, 60.0f, 220.0f, 140.0f), "Excute")) 
		{
			kRepository.LoadTableFromURL("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + "/cdn/DevDirectory/DataTables", true, OnFinished_Verification, OnLoadingProgress, null);
		}
	}


	public void OnLoadingProgress(string strLoadingTableName, float fLoadingProgress, float fTotalLoadingProgress)
	{
		Debug.Log("OnLoadingProgress - strLoadingTableName: " + strLoadingTableName + " / fLoadingProgress: " + fLoadingProgress + " / fTotalLoadingProgress: " + fTotalLoadingProgress);	
	}

	public void OnFinished_Verification()
	{
		Debug.Log("OnFinished_Verification !!");

		// The object hidden in Awake becomes visible only here, after the repository reports
		// completion.
		if (kWasLoadFinishObject != null)
			kWasLoadFinishObject.SetActive(true);
	}



}

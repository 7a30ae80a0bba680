using UnityEngine;
using System.IO;
using System;


/// <summary>
/// 원래는 특정 코드에서(클라이언트 등) 호출되고 있어야 하지만, 일단 이편이 보기 쉬우니 이런식으로 처리한다..
/// </summary>
public class DemoRepo_FromPath : MonoBehaviour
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

	private void Start()
	{
		if (kRepository == null)
		{
			Debug.Log("DemoDataTable::Start - kRepository is null or Initialize Failed..");
			return;
		}

		// Only looks under the project Assets folder, which exists in the editor but not in a
		// built player.
		string strDataPath = Application.dataPath + "/Resources/Propertys";
		if (Directory.Exists(strDataPath))
		{
			// The finish callback runs right after this call returns, so loading here is treated
			// as synchronous.
			kRepository.LoadAllTablesFromPath(strDataPath);
			OnFinished_Verification();
		}
		else
		{
			Debug.Log("DemoRepo_FromPath::strDataPath Directory is not exist!!");
		}
	}

	public void OnFinished_Verification()
	{
		Debug.Log("OnFinished_Verification !!");

		if (kWasLoadFinishObject != null)
			kWasLoadFinishObject.SetActive(true);
	}
}

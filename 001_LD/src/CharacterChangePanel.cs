using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Notice of a hero's change event (a Char_Change row): its image. Heroes whose notice was seen
/// are kept per account in PlayerPrefs, so their NEW mark goes.
/// </summary>
public class CharacterChangePanel : BasePanel
{
	public UITexture ChangeImage;

	private RowDataContainer.Char_Change.DataSegment kChangeData;

	private static string strSaveKey
	{
		get { return Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "CharChangeList"; }
	}

	/// <summary>
	/// The heroes (evolution groups) whose change notice was shown.
	/// </summary>
	public static List<int> GetCharChangeList()
	{
		InductionPaymentManager.IntList kList = NJson.Decode<InductionPaymentManager.IntList>(PlayerPrefs.GetString(strSaveKey));
		return kList != null ? kList.list : new List<int>();
	}

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		kChangeData = data as RowDataContainer.Char_Change.DataSegment;
		if (kChangeData == null)
			return;

		if (ChangeImage != null)
			ChangeImage.mainTexture = Resources.Load("UI/CharChange/" + kChangeData.ImageGroup, typeof(Texture)) as Texture;

		InductionPaymentManager.IntList kList = new InductionPaymentManager.IntList();
		kList.list = GetCharChangeList();
		if (kList.list.Contains(kChangeData.Evolution_Group_Index) == false)
		{
			kList.list.Add(kChangeData.Evolution_Group_Index);
			PlayerPrefs.SetString(strSaveKey, NJson.Encode(kList));
		}
	}

	public override void OnEscape()
	{
		base.OnEscape();

		CloseClick();
	}
}

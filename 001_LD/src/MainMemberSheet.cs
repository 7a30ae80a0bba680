/*
 * Fills the member tab for a selected ruins entry with one MainMemberListItem per participant,
 * ordered by best score, and sets the same selected dungeon and stage as the info tab.
 */
using UnityEngine;
using System.Linq;

public class MainMemberSheet : MonoBehaviour {
	public UILabel				kStatusMessageLabel;
	public UIScrollView			kMemberScrollView;
	public UIGrid				kMemberGrid;

	public GameObject			kpfRuinsMemberListItem;

	/// <summary>
	/// 참가자 탭을 초기화한다.
	/// </summary>
	public void InitPropertys(FriendBossMainRuinsListItem kRuinsListItem)
	{
		LD.EFFriendBossList.Boss kBossData = kRuinsListItem.GetSectionData();

		// The grid is cleared before the null check, so missing data leaves an empty list.
		NGUITools.RemoveAllChild(kMemberGrid.gameObject);

		if ((kBossData == null) || (kBossData.joins == null))
		{
			return;
		}

		var kInsertParam = kBossData.joins.Values.ToList();
		// Sorted descending by max, so the highest score comes first.
		kInsertParam.Sort((kCompareA, kCompareB) => kCompareB.max.CompareTo(kCompareA.max));

		foreach (LD.EFFriendBossList.Join kMemberItem in kInsertParam.ToArray())
		{
			AddMemberListItem(kMemberItem);
		}

		// Scroll and grid are reset only after all rows have been added.
		kMemberScrollView.ResetPosition();
		kMemberGrid.Reposition();

		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1401L));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(kBossData.idx));
	}

	public void AddMemberListItem(LD.EFFriendBossList.Join kMember)
	{
		GameObject kItemObject = NGUITools.AddChild(kMemberGrid.gameObject, kpfRuinsMemberListItem);

		if (kItemObject != null)
		{
			MainMemberListItem kItemScriptCompo = kItemObject.GetComponent<MainMemberListItem>();

			if (kItemScriptCompo != null)
			{
				// The rank comes from the grid's child count just after adding, so ranks follow
				// the sorted insertion order.
				kItemScriptCompo.InitializeWidgets(kMember, kMemberGrid.GetChildList().Count);
			}
		}
	}
}

/*
 * Fills the information tab for a selected ruins entry with the finder name, accumulated count,
 * challenger and retry counts against the FRIENDS_DUNGEON_LIMIT value, the stage description and a
 * boss portrait. It also stores dungeon 1401 and the boss stage as the selected dungeon and stage
 * in GamedataManager, the same pair that MainMemberSheet sets.
 */
using UnityEngine;

public class MainInfomationSheet : MonoBehaviour {
	public UILabel				kRuinsInfoLabel;					// 기원 횟수 정보 라벨
	public UILabel				kRuinsDescLabel;					// 유적 설명 라벨

	public UILabel				kFoundInfoLabel;					// 발견자 라벨
	public UILabel				kFoundDescLabel;					// 발견자 내용 라벨
	public UILabel				kAccumCountLabel;					// 누적 횟수 라벨
	public UILabel				kChallengerCountLabel;				// 도전자 수 라벨

	public UILabel				kRetryChallengerCountLabel;			// 재도전자 수 라벨

	public GameObject			kMonsterPortraitGroup;
	public GameObject			kpfCommonCharacter;


	/// <summary>
	/// 정보 관리 탭을 초기화한다.
	/// </summary>
	public void InitPropertys(FriendBossMainRuinsListItem kRuinsListItem)
	{
		// The old portrait is cleared before the null check, so a ruins item without data leaves
		// the group empty.
		NGUITools.RemoveAllChild(kMonsterPortraitGroup.gameObject);

		LD.EFFriendBossList.Boss kBossData = kRuinsListItem.GetSectionData();

		if (kBossData == null)
		{
			return;
		}

		// The labels' authored text is the UI code passed to ParseUICode.
		kRuinsInfoLabel.text = TableManager.ParseUICode(kRuinsInfoLabel.text, true);
		kFoundInfoLabel.text = TableManager.ParseUICode(kFoundInfoLabel.text, true);

		kFoundDescLabel.text = kBossData.owner.nick;
		kAccumCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_UI_5", false), new object[] { kRuinsListItem.GetRuinsCount().ToString() });
		// GetChallengerCount(false) counts first entries and the next line's true counts retries;
		// each is shown over the same limit.
		kChallengerCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_UI_6", false), new object[] { kRuinsListItem.GetChallengerCount(false).ToString(), System.Convert.ToInt32(TableManager.GetFixCByParameter("FRIENDS_DUNGEON_LIMIT").Value).ToString() });
		kRetryChallengerCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_UI_7", false), new object[] { kRuinsListItem.GetChallengerCount(true).ToString(), System.Convert.ToInt32(TableManager.GetFixCByParameter("FRIENDS_DUNGEON_LIMIT").Value).ToString() });

		RowDataContainer.StageInfo.DataSegment kStageInfo = TableManager.GetStageInfoByStageID(kBossData.idx);

		if (kStageInfo != null)
		{
			kRuinsDescLabel.text = TextInterpretor.LDStringParser.Format(kStageInfo.Explanation);
		}

		// 보스 몬스터 초상화를 띄워준다.
		GameObject kPortraitObject = NGUITools.AddChild(kMonsterPortraitGroup, kpfCommonCharacter);

		if (kPortraitObject != null)
		{
			Common_Character kCharScriptCompo = kPortraitObject.GetComponent<Common_Character>();

			if (kCharScriptCompo != null)
			{
				// The portrait uses the first link info of the stage; with none, the portrait
				// object stays without appearance data.
				if (TableManager.GetLinkInfosByStageID(kBossData.idx).Length > 0)
				{
					kCharScriptCompo.SetAppearInfo(TableManager.GetLinkInfosByStageID(kBossData.idx)[0]);
				}
			}
		}

		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1401L));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(kBossData.idx));
	}

	public void Callback_ShowTipDialog()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(18);
	}
}

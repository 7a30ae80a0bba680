/*
 * Shows one jewel tree's level, its harvest progress toward the next level, and descriptions of
 * the current and next level. Guild buff bonuses appear in yellow NGUI color markup. Init does all
 * the work: it reads the tree's table row, the account's tree state and the guild buff row for the
 * clan's level. It builds the next-level text when a row for level+1 exists and a max-level text
 * otherwise. Guild notes are then appended to the next-level description.
 */
using UnityEngine;

public class JewelTreeInfoPanel : BasePanel
{
	public GameObject JewelRoot;

	public UILabel JewelTreeLevelLabel;
	public UILabel ObstainCountLabel;
	public UISlider CountSlider;
	public UILabel CurLevelLabel;
	public UILabel CurDescLabel;
	public UILabel NextLevelLabel;
	public UILabel NextDescLabel;
	public UILabel GuildSkillStateLabel;

	private RowDataContainer.JewelTree.DataSegment JewelTreeData;
	private LD.JewelTree JewelTreeInfo;

	public override void Init (UI_PANEL panel , object data)
	{
		base.Init (panel, data);

		// data must be a boxed int tree index; any other type makes this cast throw.
		int JewelTreeIndex = (int)data;
		JewelTreeData = TableManager.GetJewelTreeByIndex(JewelTreeIndex);
		JewelTreeInfo = Singleton<GameManager>.instance.NetdataManager.GetJewelTreeInfo(JewelTreeIndex);

		Common_JewelTreeItem.SetJewelResource(JewelRoot, JewelTreeData, JewelTreeInfo);
		JewelTreeLevelLabel.text = "LV."+JewelTreeInfo.level.ToString();


		// 길드
		int addHarvestMaxValue = 0;
		float addStoneDropValue = 0;

		// The bonuses stay zero unless the clan gid and grade are both nonzero and a buff row
		// exists for the clan level.
		RowDataContainer.Guild_Buff.DataSegment guildSkillData = TableManager.GetGuildBuffByGuildLevel(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level);
		if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0 && guildSkillData != null) {
			// 최대값 추가 수치
			addHarvestMaxValue = Mathf.RoundToInt(guildSkillData.Guild_Skill_4);
			// 스톤드랍 추가 수치
			addStoneDropValue = guildSkillData.Guild_Skill_5;
		}

		// A null row for level+1 means the tree is at max level, which selects the else branch.
		RowDataContainer.JewelTreeLevel.DataSegment NextData = TableManager.GetJewelTreeLevelByTypeLevel (JewelTreeData.JewelTreeType, JewelTreeInfo.level+1);
		if (NextData != null) {
			ObstainCountLabel.text = JewelTreeInfo.count.ToString() + " / " + NextData.NeedHarvestValue.ToString();
			// The slider shows progress as a fraction. Example: count 30 with need 120 gives 0.25.
			CountSlider.value = (float)JewelTreeInfo.count / (float)NextData.NeedHarvestValue;
			NextLevelLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_09" ,false), new object[]{(JewelTreeInfo.level+1).ToString()});

			string desc = string.Empty;
			int Harvest_Min = (int)NextData.HarvestValue_Min;
			int Harvest_Max = (int)NextData.HarvestValue_Max;
			// Both rates are in units of 1/10000. The tree's base rate is scaled by one plus the
			// level bonus. Example: 500 and 2000 give 0.05 × 1.2 = 0.06, shown as "6.0".
			float ShineHarvestRate = JewelTreeData.ShineHarvestRate/10000f * (1f + NextData.ShineHarvestRate/10000f);
			// Harvest still needed before the level-up.
			int NeedHarvestValue = (int)NextData.NeedHarvestValue - JewelTreeInfo.count;
			
			//+최대 획득량 (x~x)
			if (addHarvestMaxValue > 0) {
				// The guild max bonus is shown as a separate yellow "+N" after the range; it is
				// not added into the min/max values.
				desc += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_10" ,false), new object[]{Harvest_Min.ToString(), Harvest_Max.ToString()}) + "  [FFFF3C]+" + addHarvestMaxValue.ToString() + "[-]\n";
			} else {
				desc += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_10" ,false), new object[]{Harvest_Min.ToString(), Harvest_Max.ToString()}) + "\n";
			}
			//스톤드랍률 x.x%
			if (addStoneDropValue > 0) {
				// The yellow bonus is the base percentage times the guild value. Example: 6.0%
				// with 0.1 shows "+0.60%".
				desc += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_11" ,false), new object[]{(ShineHarvestRate*100).ToString("0.0")}) + "[FFFF3C]+" + (ShineHarvestRate*100*addStoneDropValue).ToString("0.00") + "%[-]\n\n";
			} else {
				desc += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_11" ,false), new object[]{(ShineHarvestRate*100).ToString("0.0")}) + "\n\n";
			}

			//x/x해야 레벨업 가능
			desc += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_12" ,false), new object[]{NeedHarvestValue.ToString()}) + "\n";
			
			NextDescLabel.text = desc;
		} else {
			// At max level the count is shown over itself and the slider is full.
			ObstainCountLabel.text = JewelTreeInfo.count.ToString() + " / " + JewelTreeInfo.count.ToString();
			CountSlider.value = 1.0f;
			NextLevelLabel.text = TableManager.ParseUICode("Training_UI_34", true);
			NextDescLabel.text = string.Empty;
		}

		CurLevelLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_08" ,false), new object[]{JewelTreeInfo.level.ToString()});

		// The current level's text uses the same formulas as the next-level block, applied to the
		// row for the current level.
		RowDataContainer.JewelTreeLevel.DataSegment CurData = TableManager.GetJewelTreeLevelByTypeLevel (JewelTreeData.JewelTreeType, JewelTreeInfo.level);
		string desc2 = string.Empty;
		int Harvest_Min2 = (int)CurData.HarvestValue_Min;
		int Harvest_Max2 = (int)CurData.HarvestValue_Max;
		float ShineHarvestRate2 = JewelTreeData.ShineHarvestRate/10000f * (1f + CurData.ShineHarvestRate/10000f);

		if (addHarvestMaxValue > 0) {
			desc2 += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_10" ,false), new object[]{Harvest_Min2.ToString(), Harvest_Max2.ToString()}) + "  [FFFF3C]+" + addHarvestMaxValue.ToString() + "[-]\n";
		} else {
			desc2 += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_10" ,false), new object[]{Harvest_Min2.ToString(), Harvest_Max2.ToString()}) + "\n";
		}
		if (addStoneDropValue > 0) {
			desc2 += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_11" ,false), new object[]{(ShineHarvestRate2*100).ToString("0.0")}) + "[FFFF3C]+" + (ShineHarvestRate2*100*addStoneDropValue).ToString("0.00") + "%[-]\n";
		} else {
			desc2 += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_11" ,false), new object[]{(ShineHarvestRate2*100).ToString("0.0")}) + "\n";
		}
		CurDescLabel.text = desc2;


		// The guild notes are appended to NextDescLabel after either branch has set it. At max
		// level the label therefore holds only these notes.
		if (addHarvestMaxValue > 0 || addStoneDropValue > 0) {
			GuildSkillStateLabel.gameObject.SetActive(true);
			GuildSkillStateLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_21", false), new object[]{Singleton<GameManager>.instance.NetdataManager.GetJoinClan().level.ToString()});

			if (addHarvestMaxValue > 0) {
				NextDescLabel.text += "[FFFF3C]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_17", false), new object[]{addHarvestMaxValue.ToString()}) + "[-]\n";
			} else {
				NextDescLabel.text += "[FFFF3C]" + TableManager.ParseUICode("Jewel_Forest_UI_16", true) + "[-]\n";
			}

			if (addStoneDropValue > 0) {
				// addStoneDropValue is shown as a percentage with one decimal. Example: 0.1 shows
				// "10.0".
				NextDescLabel.text += "[FFFF3C]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_20", false), new object[]{(addStoneDropValue*100).ToString("0.0")}) + "[-]\n";
			}
		} else {
			GuildSkillStateLabel.gameObject.SetActive(false);
		}
	}

	public override void OnEscape() {
		CloseClick();
	}

	/// <summary>
	/// Hiding also deactivates the jewel resource root filled in Init.
	/// </summary>
	public override void Hide () {
		base.Hide();
		JewelRoot.SetActive(false);
	}
}

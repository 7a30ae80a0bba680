/*
 * Shows the boss name and aura buffs of the last selected dungeon stage. Init reads that stage
 * from GamedataManager, and ShowPanel names the boss from the stage's first link-info row.
 * SetBossBuff then fills the grid with one icon per distinct buff taken from every link row of the
 * stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TextInterpretor;

public class GuildBossInfoPopupPanel : BasePanel
{
 	public UILabel nameLabel;
  public UIScrollView buffScroll;
	public UIGrid buffIconGrid;
	public GameObject buffItemObj;
	
	RowDataContainer.StageInfo.DataSegment SelectStage;
	
	public override void Init( UI_PANEL panel, object data )
	{
		base.Init( panel, data );

		SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
		ShowPanel();
	}

	public override void OnEscape()
	{
		CloseClick();
	}

	void ShowPanel()
	{
		// Only the first link row gives the boss name; all rows are used for the buffs.
		RowDataContainer.LinkInfo.DataSegment LinkinfoTable = TableManager.GetLinkInfosByStageID(SelectStage.StageID)[0];
		LDCharacterProperty targetCharacter = new LDCharacterProperty(LinkinfoTable.MonsterID);
		nameLabel.text = targetCharacter.ClassName;

		SetBossBuff();
	} 
	

	void SetBossBuff()
	{ 
		// Keyed by BuffID so a buff given by several monsters or auras is listed once, with the
		// first occurrence kept.
		Dictionary<long, LDBuffProperty> NewBuffs = new Dictionary<long, LDBuffProperty>();
		
		RowDataContainer.LinkInfo.DataSegment[] linkData = TableManager.GetLinkInfosByStageID(SelectStage.StageID);
		RowDataContainer.LinkInfo.DataSegment data;
		for (int i = 0; i < linkData.Length; i++)
		{
			data = linkData[i];
			foreach (long skillID in data.Monster_Aura.Keys)
			{
				LDAuraSkillProperty TargetSkill = new LDAuraSkillProperty(skillID, data.Monster_Aura[skillID]);
				// Only auras of type "AURA_BUFF" that carry values count; each value is a buff ID
				// as text.
				if (TargetSkill != null && TargetSkill.Type == "AURA_BUFF" && TargetSkill.Value.Count > 0)
				{
					for (int j = 0; j < TargetSkill.Value.Count; j++)
					{
						// The buff is built from the parsed ID and the same aura entry value as
						// its skill.
						LDBuffProperty TargetBuff = new LDBuffProperty(long.Parse(TargetSkill.Value[j]), data.Monster_Aura[skillID]);
	
						if (NewBuffs.ContainsKey(TargetBuff.BuffID) == false)
						{
							NewBuffs.Add(TargetBuff.BuffID, TargetBuff);

						}
					}
				}
			}
		}

		foreach (var Buff in NewBuffs.Values)
		{
			// Buffs whose icon is "0" or empty are collected but get no grid entry.
			if (Buff.BuffIcon == "0" || string.IsNullOrEmpty(Buff.BuffIcon)) continue;
			GameObject buffbtn = NGUITools.AddChild(buffIconGrid.gameObject, buffItemObj);

			UISprite buffIcon = buffbtn.transform.FindChild("Icon").GetComponent<UISprite>();
			UILabel buffName = buffbtn.transform.FindChild("Label").GetComponent<UILabel>();

			Singleton<GameManager>.instance.UIManager.SetIcon(buffIcon, Buff.BuffIcon);
			buffName.text = Buff.BuffName;
		}

		// Runs after all children are added so the scroll view and grid lay out the final list.
		buffScroll.ResetPosition();
		buffIconGrid.Reposition();
	}
}

/*
 * Game state that, on entry, reloads atlas bundles, swaps the UI to a single game panel and caches
 * the scene's GameBase, plus a static helper that works out which asset bundles a stage needs. The
 * helper reads the last selected dungeon stage from the game data manager. It gathers character
 * bundles first for the opposing side, by dungeon type, and then for the player's own team. Along
 * the way it records the monsters named by summon skills and summon auras. Summon bundles are
 * queued only after all regular characters, shared bundles are appended last, and the UI atlas
 * list is reset even when bundle loading is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class APP_STATE_GAME : StateBase
{
	/// <summary>
	/// Cached GameBase from the scene; it is filled on the first OnEnter that finds one and reused
	/// afterwards.
	/// </summary>
	public GameBase GB;
	
	public APP_STATE_GAME()
	{
		
	}

	/// <summary>
	/// Expects ReserveParameters to be non-null, since its Length is read; an optional first
	/// element selects the panel to show, otherwise the base game panel is shown.
	/// </summary>
	public override void OnEnter(object[] ReserveParameters)
	{
		base.OnEnter (ReserveParameters);
		Singleton<BundleManager>.instance.LoadFromAllLoadedAtlasBundles();

		// Panels are hidden before one is shown so that only the chosen panel is visible after
		// entry.
		Singleton<GameManager>.instance.UIManager.HideAllPanel(true);

		if (ReserveParameters.Length > 0)
		{
			// The first parameter is unboxed as Int32, so it must hold a boxed int or unboxing
			// throws InvalidCastException; the int is then cast to UI_PANEL, e.g. a boxed
			// (int)UI_PANEL.BASE_GAME_PANEL shows the same panel as the default branch.
			Singleton<GameManager>.instance.UIManager.ShowPanel((UI_PANEL)(System.Int32)ReserveParameters[0]);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BASE_GAME_PANEL);
		}


		// FindObjectOfType returns null when no active GameBase exists, so the search repeats on
		// each entry until one is found.
		if(GB == null)
		{
			GB = GameObject.FindObjectOfType<GameBase>();
		}

	}

	/// <summary>
	/// Reapplies the level quality options, passing false, each time this level-loaded handler
	/// runs.
	/// </summary>
	void OnLevelWasLoaded(int iLevelIndex)
	{ 
		OptionManager.ApplyLevelQualityOptions(false);
	}

	/// <summary>
	/// Returns the names of the bundles the selected stage needs, in this order: stage resource,
	/// opposing characters, the player's characters, summoned monsters, then shared bundles. When
	/// bBundleLoad is false the list comes back empty, but the UI atlas list is still reset.
	/// </summary>
	public static List<string> SetStateUsableBundles()
	{
		List<string> retValue = new List<string>();
		// Class resources of summoned monsters, kept apart and de-duplicated so each is queued
		// once, after every regular character bundle.
		List<string> characterBundleList = new List<string>();

		
		if (Singleton<GameManager>.instance.bBundleLoad)
		{
			// The stage's own resource bundle goes in first and is also registered as a scene
			// bundle.
			if (!retValue.Contains(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource))
				retValue.Add(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource);
			Singleton<GameManager>.instance.GamedataManager.AddSceneBundle(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource);
			
			// Chooses where the opposing characters come from: an opponent team for the versus
			// modes, the temple mob table for IMMORTAL, intro data plus stage links for TUTORIAL,
			// and stage links for every other type.
			switch (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type)
			{
			case GAME_MODE.PVP:
			case GAME_MODE.MULTI_PVP:
			case GAME_MODE.SPIRIT_SANCTUM:
				// PVP and MULTI_PVP take the versus opponent; SPIRIT_SANCTUM takes the teams of
				// its opponent ack. Each slot's class bundle is queued, then its skills are
				// scanned for summons.
				LD.Opponent lickOpponent = null;
				if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.PVP || Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.MULTI_PVP)
				{
					lickOpponent = Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData();
				} 
				else if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.SPIRIT_SANCTUM)
				{
					lickOpponent = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teams;
				}
				foreach (LD.Opponent.Character c in lickOpponent.slots)
				{
					LDCharacterProperty ldproperty = new LDCharacterProperty(c.charIdx);
					GameLoadingPanel.LoadCharacterBundle(ldproperty.ClassResource, true, retValue);
					// Active skill keys are strings holding the skill index, parsed with
					// long.Parse and paired with the stored level. A SKILL_SUMMON skill names a
					// Skill_Summon row in MainValue, and that row's Monster_Index gives the
					// summoned character.
					foreach (string key in c.active.Keys)
					{
						LDSkillProperty skillProp = new LDSkillProperty(long.Parse(key), c.active[key].level);
						if (skillProp.TypeClassName == "SKILL_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.MainValue));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}
					// Passive keys parse to aura indices; index 0 is skipped as an empty slot, and
					// AURA_SUMMON auras carry their Skill_Summon row index in Value[0].
					foreach (string key in c.passive.Keys)
					{
						long skillIndex = long.Parse(key);
						if (skillIndex != 0)
						{
							int skillLevel = c.passive[key].level;
							LDAuraSkillProperty skillProp = new LDAuraSkillProperty(skillIndex, skillLevel);
							if (skillProp.Type == "AURA_SUMMON")
							{
								RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.Value[0]));
								if (summonSkillData != null)
								{
									LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
									if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
										characterBundleList.Add(summonProp.ClassResource);
								}
							}
						}
					}
				}
				break;
			case GAME_MODE.IMMORTAL:
				// Mobs are looked up by the stage's StageOrder; a null result adds no character
				// bundles.
				RowDataContainer.ImmotalTempleMob.DataSegment[] mobs = TableManager.GetImmotalTempleMobByAttribute(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder);
				if (mobs != null)
				{
					for (int i = 0; i < mobs.Length; ++i)
					{
						LDCharacterProperty ldproperty = new LDCharacterProperty(mobs[i].MobID);

						// IMMORTAL mobs are the only characters in this method loaded with false
						// as the second argument.
						GameLoadingPanel.LoadCharacterBundle(ldproperty.ClassResource, false, retValue);

						foreach (long skill in mobs[i].MobSkill)
						{
							if (skill == 0)
							{
								continue;
							}
							// Mob skills carry no level, so each is built at level 1; zero entries
							// are skipped.
							LDSkillProperty skillProp = new LDSkillProperty(skill, 1);
							if (skillProp.TypeClassName == "SKILL_SUMMON")
							{
								RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.MainValue));
								if (summonSkillData != null)
								{
									LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
									if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
										characterBundleList.Add(summonProp.ClassResource);
								}
							}
						}
					}
				}
				break;
			case GAME_MODE.TUTORIAL:
				// Each tutorial intro character contributes Skill2 and Skill3, each skipped when
				// 0, and every Aura entry. The stage's enemy links are handled after this loop.
				RowDataContainer.Tutorial_Intro_ChaData.DataSegment[] datas = TableManager.GetTutorialIntroChaDatasArray();
				foreach (RowDataContainer.Tutorial_Intro_ChaData.DataSegment tutorialData in datas)
				{
					LDCharacterProperty ldproperty = new LDCharacterProperty(tutorialData.classid);
					GameLoadingPanel.LoadCharacterBundle(ldproperty.ClassResource, true, retValue);

					if (tutorialData.Skill2 != 0)
					{
						LDSkillProperty skillProp = new LDSkillProperty(tutorialData.Skill2, tutorialData.SkillLevel2);
						if (skillProp.TypeClassName == "SKILL_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.MainValue));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}
					if (tutorialData.Skill3 != 0)
					{
						LDSkillProperty skillProp = new LDSkillProperty(tutorialData.Skill3, tutorialData.SkillLevel3);
						if (skillProp.TypeClassName == "SKILL_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.MainValue));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}
					// The aura dictionary is walked with an explicit enumerator advanced exactly
					// Count times, so Current is read only after a MoveNext; with Count 3 the loop
					// makes three MoveNext calls and visits each pair once. Key is the aura index
					// and Value its level.
					IEnumerator<KeyValuePair<long, int>> enumAura = tutorialData.Aura.GetEnumerator();
					for (int i = 0; i < tutorialData.Aura.Count; i++)
					{
						enumAura.MoveNext();
						if (enumAura.Current.Key != 0)
						{
							LDAuraSkillProperty skillProp = new LDAuraSkillProperty(enumAura.Current.Key, enumAura.Current.Value);
							if (skillProp.Type == "AURA_SUMMON")
							{
								RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.Value[0]));
								if (summonSkillData != null)
								{
									LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
									if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
										characterBundleList.Add(summonProp.ClassResource);
								}
							}
						}
					}
				}
					
				// Tutorial enemies come from the stage's link table, handled the same way as the
				// default case.
				RowDataContainer.LinkInfo.DataSegment[] tutorialLinkInfos = TableManager.GetLinkInfosByStageID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);
				foreach (RowDataContainer.LinkInfo.DataSegment enemyTutorialData in tutorialLinkInfos)
				{
					LDCharacterProperty ldproperty = new LDCharacterProperty(enemyTutorialData.MonsterID);
					GameLoadingPanel.LoadCharacterBundle(ldproperty.ClassResource, true, retValue);
					
					// Monster_Skill and Monster_Aura map skill index to level; index 0 entries are
					// skipped.
					foreach (long skillIndex in enemyTutorialData.Monster_Skill.Keys)
					{
						if (skillIndex == 0)
						{
							continue;
						}
						LDSkillProperty skillProp = new LDSkillProperty(skillIndex, enemyTutorialData.Monster_Skill[skillIndex]);
						if (skillProp.TypeClassName == "SKILL_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.MainValue));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}
					
					foreach (long skillIndex in enemyTutorialData.Monster_Aura.Keys)
					{
						if (skillIndex == 0)
						{
							continue;
						}
						LDAuraSkillProperty skillProp = new LDAuraSkillProperty(skillIndex, enemyTutorialData.Monster_Aura[skillIndex]);
						if (skillProp.Type == "AURA_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.Value[0]));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}
				}
				break;
			default:
				// Ordinary stages list their monsters through link rows keyed by StageID; each
				// monster's skills and auras are scanned for summons.
				RowDataContainer.LinkInfo.DataSegment[] linkInfos = TableManager.GetLinkInfosByStageID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);
				foreach (RowDataContainer.LinkInfo.DataSegment linkInfo in linkInfos)
				{
					LDCharacterProperty ldproperty = new LDCharacterProperty(linkInfo.MonsterID);
					GameLoadingPanel.LoadCharacterBundle(ldproperty.ClassResource, true, retValue);

					foreach (long skillIndex in linkInfo.Monster_Skill.Keys)
					{
						if (skillIndex == 0)
						{
							continue;
						}
						LDSkillProperty skillProp = new LDSkillProperty(skillIndex, linkInfo.Monster_Skill[skillIndex]);
						if (skillProp.TypeClassName == "SKILL_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.MainValue));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}

					foreach (long skillIndex in linkInfo.Monster_Aura.Keys)
					{
						if (skillIndex == 0)
						{
							continue;
						}
						LDAuraSkillProperty skillProp = new LDAuraSkillProperty(skillIndex, linkInfo.Monster_Aura[skillIndex]);
						if (skillProp.Type == "AURA_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.Value[0]));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}
				}
				break;
			}

			// On the player's side, MULTI_PVP reads a saved team, while other modes use the
			// current character selection.
			if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.MULTI_PVP)
			{
				GameDataManager gameData = Singleton<GameManager>.instance.GamedataManager;
				// The saved-team argument is the dungeon ID text followed by the team index text,
				// e.g. dungeon 301 with team index 2 gives "3012".
				string key = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID.ToString();
				int index = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex();

				foreach (string characterIDString in gameData.GetSaveCharacterListPlayerPrefData(key + index.ToString()))
				{
					// Saved IDs are strings parsed with Int32.Parse, which throws FormatException
					// on non-numeric text; the owned character's grade is passed to the property
					// lookup.
					int characterID = System.Int32.Parse(characterIDString);
					LD.Character myCharacter = Singleton<GameManager>.instance.NetdataManager.GetCharacter(characterID);
					LDCharacterProperty myCharacterProperty = new LDCharacterProperty(characterID, myCharacter.grade);
					GameLoadingPanel.LoadCharacterBundle(myCharacterProperty.ClassResource, true, retValue);

					// Skill and aura levels for the player's own characters come from the network
					// data, looked up by evolution group and skill index.
					foreach (long skillIndex in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(myCharacterProperty.Evolution_Group_Index))
					{
						if (skillIndex == 0)
						{
							continue;
						}
						int skillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(myCharacterProperty.Evolution_Group_Index, skillIndex);
						LDSkillProperty skillProp = new LDSkillProperty(skillIndex, skillLevel);
						if (skillProp.TypeClassName == "SKILL_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.MainValue));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}

					foreach (long skillIndex in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkill(myCharacterProperty.Evolution_Group_Index))
					{
						if (skillIndex == 0)
						{
							continue;
						}
						int skillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(myCharacterProperty.Evolution_Group_Index, skillIndex);
						LDAuraSkillProperty skillProp = new LDAuraSkillProperty(skillIndex, skillLevel);
						if (skillProp.Type == "AURA_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.Value[0]));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}
				}
			}
			else
			{
				// Same scan as the MULTI_PVP branch, but the IDs come straight from the current
				// selection as ints.
				foreach (int characterID in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList())
				{	
					LD.Character myCharacter = Singleton<GameManager>.instance.NetdataManager.GetCharacter(characterID);
					LDCharacterProperty myCharacterProperty = new LDCharacterProperty(characterID, myCharacter.grade);
					GameLoadingPanel.LoadCharacterBundle(myCharacterProperty.ClassResource, true, retValue);
					
					foreach (long skillIndex in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(myCharacterProperty.Evolution_Group_Index))
					{
						if (skillIndex == 0)
						{
							continue;
						}
						int skillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(myCharacterProperty.Evolution_Group_Index, skillIndex);
						LDSkillProperty skillProp = new LDSkillProperty(skillIndex, skillLevel);
						if (skillProp.TypeClassName == "SKILL_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.MainValue));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}
					
					foreach (long skillIndex in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkill(myCharacterProperty.Evolution_Group_Index))
					{
						if (skillIndex == 0)
						{
							continue;
						}
						int skillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(myCharacterProperty.Evolution_Group_Index, skillIndex);
						LDAuraSkillProperty skillProp = new LDAuraSkillProperty(skillIndex, skillLevel);
						if (skillProp.Type == "AURA_SUMMON")
						{
							RowDataContainer.Skill_Summon.DataSegment summonSkillData = TableManager.GetSkillSummonByIndex(long.Parse(skillProp.Value[0]));
							if (summonSkillData != null)
							{
								LDCharacterProperty summonProp = new LDCharacterProperty(summonSkillData.Monster_Index);
								if (summonProp != null && !characterBundleList.Contains(summonProp.ClassResource))
									characterBundleList.Add(summonProp.ClassResource);
							}
						}
					}
				}
			}

			// Summon bundles are queued only after all regular characters, in first-seen order,
			// each class resource once.
			for (int i = 0; i < characterBundleList.Count; ++i)
			{
				GameLoadingPanel.LoadSummonCharacterBundle(characterBundleList[i], true, retValue);
			}

			// Shared effect and atlas bundles are appended last, each only if not already present.
			if (!retValue.Contains("Effects_Sharing"))
				retValue.Add("Effects_Sharing");
			if (!retValue.Contains("Atlas_Common"))
				retValue.Add("Atlas_Common");
			if (!retValue.Contains("Atlas_InGame"))
				retValue.Add("Atlas_InGame");
		}
		
		// Runs whether or not bundle loading is on, resetting the UI atlas list to the common and
		// in-game atlas paths.
		Singleton<GameManager>.instance.UIManager.ClearAtlasList();
		Singleton<GameManager>.instance.UIManager.AddAtlasFromPath("Atlas/Common");
		Singleton<GameManager>.instance.UIManager.AddAtlasFromPath("Atlas/InGame");
		return retValue;
	}
}

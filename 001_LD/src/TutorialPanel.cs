using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;
using LD;

public class TutorialPanel : BasePanel 
{
	private static Dictionary<string, List<GuideItem>> tutorialStepList = new Dictionary<string, List<GuideItem>>()
	{
		{"Page_Dungeon1_1", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			}},
		{"Page_Dungeon1_1_Ready", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
			}},
		{"Page_Dungeon1_1_Start", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/EnterButtonGroup/2.EnterButton"),
			}},
		{"Page_LuckyStore", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotLeft/A_Bottom/LBBtnGroup/LuckyShopButton"),
			}},
		{"Page_Lucky_Store_FreeBox2", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotLeft/A_Bottom/LBBtnGroup/LuckyShopButton"),
				new GuideItem(UI_PANEL.LUCKY_BOX_PANEL, "Anchor_BotRight/A_Bottom/ButtonGroup/FreeButton"),
			}},
		{"Page_Dungeon1_1_Team", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
			}},
		{"Page_Dungeon1_1_Team_Join1", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
				new GuideItem(UI_PANEL.ENTER_TEAM_SELECT_PANEL, "Anchor_MidCenter/A_Right/TeamList/CharacterScroll View/Grid/2000071"),
			}},
		{"Page_Dungeon1_1_Team_Join2", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
				new GuideItem(UI_PANEL.ENTER_TEAM_SELECT_PANEL,"Anchor_MidCenter/A_Right/TeamList/CharacterScroll View/Grid/2310027"),
			}},
		{"Page_Dungeon1_1_Team_Join_OK", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
				new GuideItem(UI_PANEL.ENTER_TEAM_SELECT_PANEL, "Anchor_MidCenter/A_Right/ChangeButton"),
			}},
		{"Page_Dungeon1_3_Team", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
			}},
		{"Page_Dungeon1_2_Team_Summon", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10102"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
				new GuideItem(UI_PANEL.ENTER_TEAM_SELECT_PANEL, "Anchor_MidCenter/A_Right/TeamList/CharacterScroll View/Grid/2"),
			}},
		{"Page_Dungeon1_3_Team_Join", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
				new GuideItem(UI_PANEL.ENTER_TEAM_SELECT_PANEL,"Anchor_MidCenter/A_Right/TeamList/CharacterScroll View/Grid/2310027"),
			}},
		{"Page_Dungeon1_3_Team_Join2", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
				new GuideItem(UI_PANEL.ENTER_TEAM_SELECT_PANEL, "Anchor_MidCenter/A_Right/TeamList/CharacterScroll View/Grid/2210031"),
			}},
		{"Page_Dungeon1_3_Team_Join_OK", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
				new GuideItem(UI_PANEL.ENTER_TEAM_SELECT_PANEL, "Anchor_MidCenter/A_Right/ChangeButton"),
			}},
		{"Page_Dungeon1_3_Char_Kain_Weapon_Upgrade", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/EquipmentList/EquipmentGrid/1"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Info/LevelUp/LevelUp Button"),
			}},
		{"Page_Dungeon1_3_Char_Kain_Weapon_Upgrade_Max", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/EquipmentList/EquipmentGrid/1"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Info/LevelUp/LevelUp Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/LevelUp/Max/Max Button"),
			}},
		{"Page_Dungeon1_3_Char_Kain_Weapon_Upgrade_Go", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/EquipmentList/EquipmentGrid/1"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Info/LevelUp/LevelUp Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/LevelUp/Max/Max Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/LevelUp/LevelUp Button"),
			}},
		{"Page_Dungeon1_3_Char_Kain_Weapon_Upgrade_Close", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/EquipmentList/EquipmentGrid/1"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Info/LevelUp/LevelUp Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/LevelUp/LevelUp Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/LevelUp/Common/Close Button"),
			}},
		{"Page_Dungeon1_3_Char_Kain_Weapon_Imporve", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/EquipmentList/EquipmentGrid/1"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Info/Evolution/Evolution Button"),
			}},
		{"Page_Dungeon1_3_Char_Kain_Weapon_Imporve_Go", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/EquipmentList/EquipmentGrid/1"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Info/Evolution/Evolution Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Evolution/LeftButton"),
			}},
		{"Page_Dungeon1_3_Char_Kain_Promotion", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/EquipmentList/EquipmentGrid/1"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Info/Evolution/Evolution Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Evolution/CenterButton"),
			}},
		{"Page_Dungeon1_5_Char_Kain_Weapon_Imporve", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10105"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/EquipmentList/EquipmentGrid/1"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Info/Evolution/Evolution Button"),
			}},
		{"Page_Dungeon1_5_Char_Kain_Weapon_Imporve_Go", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10105"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/EquipmentList/EquipmentGrid/1"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Info/Evolution/Evolution Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/EquipmentInfo/Evolution/LeftButton"),
			}},
		{"Page_Dungeon1_6_Char_Kain_Skill_Upgrade", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10106"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Left/ChangeInfo Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/SkillList/SkillIconGroup/SkillIconScrollView/UIGrid/13100010101"),
			}},
		{"Page_Dungeon1_6_Char_Kain_Skill_Upgrade_Max", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10106"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Left/ChangeInfo Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/SkillList/SkillIconGroup/SkillIconScrollView/UIGrid/13100010101"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/SkillInfo/SkillReforgeInfoGroup/Max/Max Button"),
			}},
		{"Page_Dungeon1_6_Char_Kain_Skill_Upgrade_Go", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10106"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Left/ChangeInfo Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Center/SkillList/SkillIconGroup/SkillIconScrollView/UIGrid/13100010101"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/SkillInfo/SkillReforgeInfoGroup/Max/Max Button"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/SkillInfo/skillReforgeButton"),
			}},
		{"Page_HeroTower", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/HeroesTowerButton"),
			}},
		{"Page_HeroTower_Water1", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Center/TowerButton"),
				new GuideItem(UI_PANEL.HEROES_TOWER_MAP_PANEL, "Anchor_MidCenter/Center/2"),
			}},
		{"Page_HeroTower_Water1_Team", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Center/TowerButton"),
				new GuideItem(UI_PANEL.HEROES_TOWER_MAP_PANEL, "Anchor_MidCenter/Center/2"),
				new GuideItem(UI_PANEL.HEROES_TOWER_PANEL, "Anchor_MidCenter/Center/Scroll View/WrapContent/2/1"),
			}},
		{"Page_HeroTower_Water1_Start", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Center/TowerButton"),
				new GuideItem(UI_PANEL.HEROES_TOWER_MAP_PANEL, "Anchor_MidCenter/Center/2"),
				new GuideItem(UI_PANEL.HEROES_TOWER_PANEL, "Anchor_MidCenter/Center/Scroll View/WrapContent/2"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/EnterButtonGroup/2.EnterButton"),
			}},
		{"Page_HeroTower_Earth1", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/HeroesTowerButton"),
				new GuideItem(UI_PANEL.HEROES_TOWER_MAP_PANEL, "Anchor_MidCenter/Center/1"),
			}},
		{"Page_HeroTower_Earth1_Team", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/HeroesTowerButton"),
				new GuideItem(UI_PANEL.HEROES_TOWER_MAP_PANEL, "Anchor_MidCenter/Center/1"),
				new GuideItem(UI_PANEL.HEROES_TOWER_PANEL, "Anchor_MidCenter/Center/Scroll View/WrapContent/2/1"),
			}},
		{"Page_HeroTower_Earth1_Start", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/HeroesTowerButton"),
				new GuideItem(UI_PANEL.HEROES_TOWER_MAP_PANEL, "Anchor_MidCenter/Center/1"),
				new GuideItem(UI_PANEL.HEROES_TOWER_PANEL, "Anchor_MidCenter/Center/Scroll View/WrapContent/2"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/EnterButtonGroup/2.EnterButton"),
			}},
		{"Page_Training", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_MidLeft/A_Left/MidLeftButtonGroup/LMBtnGroup/TrainButton"),
			}},
		{"Page_Training_AddCharacter", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_MidLeft/A_Left/MidLeftButtonGroup/LMBtnGroup/TrainButton"),
				new GuideItem(UI_PANEL.TRAINING_PANEL, "Anchor_MidCenter/MidGroup/ScrollView/Grid/0/OpenGroup/CharacterGroup/EmptyGroup/JoinButton"),
			}},
		{"Page_Training_AddCharacter_Alligator", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_MidLeft/A_Left/MidLeftButtonGroup/LMBtnGroup/TrainButton"),
				new GuideItem(UI_PANEL.TRAINING_PANEL, "Anchor_MidCenter/MidGroup/ScrollView/Grid/0/OpenGroup/CharacterGroup/EmptyGroup/JoinButton"),
				new GuideItem(UI_PANEL.TRAINING_PANEL, "Anchor_MidCenter/CharacterListGroup/ScrollView/Grid/1240004"),
			}},
		{"Page_Training_AddCharacter_Alligator_OK", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_MidLeft/A_Left/MidLeftButtonGroup/LMBtnGroup/TrainButton"),
				new GuideItem(UI_PANEL.TRAINING_PANEL, "Anchor_MidCenter/MidGroup/ScrollView/Grid/0/OpenGroup/CharacterGroup/EmptyGroup/JoinButton"),
				new GuideItem(UI_PANEL.TRAINING_PANEL, "Anchor_MidCenter/CharacterListGroup/ScrollView/Grid/1240004"),
				new GuideItem(UI_PANEL.TRAINING_PANEL, "Anchor_MidCenter/CharacterListGroup/OKButton"),
			}},
		{"Page_Training_Alligator_SpecialTraining", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_MidLeft/A_Left/MidLeftButtonGroup/LMBtnGroup/TrainButton"),
				new GuideItem(UI_PANEL.TRAINING_PANEL, "Anchor_MidCenter/MidGroup/ScrollView/Grid/0/OpenGroup/TrainingButton"),
			}},
		{"Page_Dungeon2_1_Team", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/2/StageButtonRoot/10201"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, ""),
			}},
		{"Page_Dungeon2_2_Team", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/2/StageButtonRoot/10202"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, ""),
			}},
		{"Page_Dungeon2_3_Team", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/2/StageButtonRoot/10203"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, ""),
			}},
		{"Page_NormalPvP", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/PvPButton"),
			}},
		{"Page_ImmortalTemple", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/ImmortalButton"),
			}},
		{"Page_Achievement", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_MidLeft/A_Left/MidLeftButtonGroup/LMBtnGroup/AchievementButton"),
			}},
		{"Page_Achievement_Reward", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_MidLeft/A_Left/MidLeftButtonGroup/LMBtnGroup/AchievementButton"),
				new GuideItem(UI_PANEL.ACHIEVEMENT_PANEL, "Anchor_MidCenter/AchievementGroup/BotGroup/AllRecieveButton"),
			}},
		{"Page_Dungeon1_4_Char_Kain", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10104"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
			}},
		{"Page_Dungeon1_4_Char_Kain_Evolution", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10104"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/LevelInfo/EvolutionButton"),
			}},
		{"Page_Dungeon1_4_Char_Kain_Evolution_Go", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10104"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_TopRight/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/1310001"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/LevelInfo/EvolutionButton"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/CharacterDetailEvolution/Evolution/SkillInfoGroup/EvolutionButton"),
			}},
		{"Page_Dungeon1_2_Team", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10102"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
			}},
		{"Page_Dungeon1_2_Team_Join2", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10102"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
				new GuideItem(UI_PANEL.ENTER_TEAM_SELECT_PANEL, "Anchor_MidCenter/A_Right/TeamList/CharacterScroll View/Grid/2210031"),
			}},
		{"Page_Dungeon1_2_Team_Join_OK", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10102"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/CharacterGroup/CharacterTeamButton"),
				new GuideItem(UI_PANEL.ENTER_TEAM_SELECT_PANEL, "Anchor_MidCenter/A_Right/ChangeButton"),
			}},
		{"Page_Dungeon1_2_Start", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10102"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/EnterButtonGroup/2.EnterButton"),
			}},
		{"Page_Dungeon1_3_Team_Name", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopLeft/A_Top1/AccountGroup"),
			}},
		{"Page_Dungeon1_3_Start", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10103"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/EnterButtonGroup/2.EnterButton"),
			}},
		{"Page_Dungeon1_4_Team", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10104"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, ""),
			}},
		{"Page_Dungeon1_4_Start", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10104"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/EnterButtonGroup/2.EnterButton"),
			}},
		{"Page_Dungeon1_5_Start", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10105"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/EnterButtonGroup/2.EnterButton"),
			}},
		{"Page_Dungeon1_5_1_Auto", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.BASE_GAME_PANEL, "Anchor_TopRight/A_Top1/TopRightGrid/2.AutoButton"),
			}},
		{"Page_Dungeon2_1_1_Auto", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.BASE_GAME_PANEL, "Anchor_TopRight/A_Top1/TopRightGrid/2.AutoButton"),
			}},
		{"Page_Dungeon1_6_Team", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10106"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, ""),
			}},
		{"Page_Dungeon1_6_Start", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10106"),
				new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/EnterButton"),
				new GuideItem(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, "Anchor_BotCenter/Bottom/EnterButtonGroup/2.EnterButton"),
			}},
		{"InGameGuide_1", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.BASE_GAME_PANEL, "Anchor_BotRight/A_Bottom1/SkillUIRoot/2/Skill2Root/Common_SkillInGame(Clone)"),
			}},
		{"InGameGuide_2", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.BASE_GAME_PANEL, "Anchor_BotRight/A_Bottom1/SkillUIRoot/3/Skill1Root/Common_SkillInGame(Clone)"),
			}},
		{"InGameGuide_3", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.BASE_GAME_PANEL, "Anchor_BotRight/A_Bottom1/SkillUIRoot/3/Skill2Root/Common_SkillInGame(Clone)"),
			}},
		{"InGameGuide_4", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.BASE_GAME_PANEL, "Anchor_BotRight/A_Bottom1/SkillUIRoot/2/Skill1Root/Common_SkillInGame(Clone)"),
			}},
		{"Page_Character", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotLeft/A_Bottom/LBBtnGroup/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/2310002"),
			}},
		{"Page_Character_Alligator_Summon", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotLeft/A_Bottom/LBBtnGroup/CharacterButton"),
				new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/2310002"),
				new GuideItem(UI_PANEL.CHARACTER_DETAIL_PANEL, "Anchor_MidCenter/Center/Basic(Level And Equipment)/Right/LevelInfo/EvolutionButton"),
			}},
		{"Page_HeroSparring", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/TrainningTicketButton"),
			}},
		{"Page_AncientDungeon", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/WeeklyButton"),
			}},
		{"Page_JewelTree", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/JewelButton"),
			}},
		{"Page_VictoryHall", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/MultiPVPButton"),
			}},
		{"Page_SpritPlace", new List<GuideItem>()
			{
				new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
				new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
				new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/SpiritSanctum"),
			}},
	};
	
	public GameObject FocusEffRoot;
	public GameObject FocusEff;
	public TweenPosition FocusTween;
	public Transform TargetRoot;
	public GameObject FocusImage;
	public GameObject GuideGroup;
	public GameObject GuideBack;
	public GameObject OriginObject;
	private bool bEscapeReturnLeftNPCSpineActive = false;

	// Story
	public GameObject NPCSpineRoot;
	public UILabel NPCNameLabel;
	
	public UILabel DescLabel;
	public GameObject DescGroup;
	public GameObject DescBack;
	public UILabel ArrowLabel;
	public GameObject SkipButton;
	public GameObject FullSkipButton;
	private bool bDirection = false;
	private List<TutorialItem> CurTutorialSteps = new List<TutorialItem>();
	
	public Action EndAction;

	EventDelegate ClickObjEventDelegate;
	EventDelegate CloseObjEventDelegate;
	bool bClickCheck = false;
	
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		ClickObjEventDelegate = new EventDelegate(ClickObj);
		CloseObjEventDelegate = new EventDelegate(ClickPopupClose);

		if(data != null)
			ProcessTutorial(data as RowDataContainer.GuideStep.DataSegment[], null);
	}
	
	public void ProcessTutorial(TutorialItem[] tutorialSteps, Action NewEndAction = null)
	{
		EndAction = NewEndAction;

		CurTutorialSteps.AddRange(tutorialSteps);
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;

		CheckStep();
	}
	
	public void ProcessTutorial(RowDataContainer.GuideStep.DataSegment[] guideStepDatas, Action NewEndAction = null)
	{
		EndAction = NewEndAction;
		bClickCheck = false;
		
		for(int i=0; i<guideStepDatas.Length; i++)
		{
			bool bExist = false;
			for(int j=0; j<CurTutorialSteps.Count; j++)
			{
				if(CurTutorialSteps[j].guideData.Index == guideStepDatas[i].Index)
				{
					bExist = true;
					break;
				}
			}
			
			if(bExist)
				continue;
			
			TutorialItem newItem = new TutorialItem();
			
			newItem.guideData = guideStepDatas[i];
			if(tutorialStepList.ContainsKey(guideStepDatas[i].PageKey))
			{
				newItem.guideList.AddRange(tutorialStepList[guideStepDatas[i].PageKey].ToArray());
			}
			
			bool bInsert = false;
			for(int j=0; j<CurTutorialSteps.Count; j++)
			{
				if(CurTutorialSteps[j].guideData.GuideIndex > newItem.guideData.GuideIndex)
				{
					bInsert = true;
					CurTutorialSteps.Insert(j, newItem);
					break;
				}
			}
			
			if(!bInsert)
				CurTutorialSteps.Add(newItem);
		}
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;

		CheckStep();
	}
	
	void CheckStep()
	{
		DescGroup.SetActive(false);
		GuideGroup.SetActive(false);
		GuideBack.SetActive(true);
		DescBack.SetActive(false);
		SkipButton.SetActive(false);
		FullSkipButton.SetActive(false);
		FocusEffRoot.GetComponent<UIPanel>().alpha = 0.0f;
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(true);
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetGroup();
		}

		OriginObject = null;
		
		for(int i=0; i<CurTutorialSteps.Count; i++)
		{
			bool bFindPanel = false;
			
			for(int j=CurTutorialSteps[i].guideList.Count-1; j>=0; j--)
			{
				// 던전 해금 조건 체크
				if(CurTutorialSteps[i].guideData.PageKey == "Page_Dungeon2_1_Team" && Singleton<GameManager>.instance.GamedataManager.GetLastEnterNormalStageID() != "10201")
				{
					Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID("10201");
				}
				if(CurTutorialSteps[i].guideData.PageKey == "Page_Dungeon2_2_Team")
				{
					if(Singleton<GameManager>.instance.GamedataManager.GetLastEnterNormalStageID() != "10202")
					{
						Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID("10202");
					}
				}
				else if(CurTutorialSteps[i].guideData.PageKey == "Page_Dungeon2_3_Team")
				{
					if(Singleton<GameManager>.instance.GamedataManager.GetLastEnterNormalStageID() != "10203")
					{
						Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID("10203");
					}
				}
				// 던전 해금조건 체크 끝
				
				GameObject ActivePopup = Singleton<GameManager>.instance.UIManager.GetSubPagePanel(UI_PANEL.ASSET_PANEL);

				if(ActivePopup != null)
				{
					GuideGroup.SetActive(true);
					Transform TargetTrans = null;
					
					UIButton[] objList = ActivePopup.transform.GetComponentsInChildren<UIButton>(true);
					foreach(UIButton obj in objList)
					{
						if(obj.gameObject.name == "CloseButton")
						{
							TargetTrans = obj.transform;
						}
					}
					
					if(TargetTrans != null)
					{
						ActivePopup.GetComponent<BasePanel>().SetOnShowAnimationEnd(
						() => {
						FocusEffRoot.transform.position = TargetTrans.position;
						GameObject newObj = Instantiate(TargetTrans.gameObject, TargetTrans.position, TargetTrans.rotation) as GameObject;
						newObj.transform.parent = TargetTrans.parent;
						newObj.transform.localScale = TargetTrans.localScale;
						newObj.transform.parent = TargetRoot;
						newObj.transform.localPosition = Variable.GetVector3(newObj.transform.localPosition.x, newObj.transform.localPosition.y, 0.0f);
						UIManager.SetPanelDepth(gameObject, GetComponent<UIPanel>().depth);
						
						bClickCheck = false;

						if(newObj.GetComponent<UIButton>() != null)
							newObj.GetComponent<UIButton>().onClick.Clear();
						if(newObj.GetComponent<UIEventTrigger>() != null)
						{
							newObj.GetComponent<UIEventTrigger>().onClick.Clear();
							newObj.GetComponent<UIEventTrigger>().onClick.Add(CloseObjEventDelegate);
						}
						else
						{
							newObj.AddComponent<UIEventTrigger>().onClick.Add(CloseObjEventDelegate);
						}
						
						OriginObject = TargetTrans.gameObject;
						NGUITools.MarkParentAsChanged(newObj);
						
						if(newObj.transform.localPosition.y >= 0.0f)
						{
							FocusEff.transform.localEulerAngles = Variable.GetVector3(0, 0, 0);                            
							FocusTween.to = Variable.GetVector3(0.0f, -55.0f, 0.0f);
							FocusTween.from = Variable.GetVector3(0.0f, -85.0f, 0.0f);
							float fangle= 0.0f;
							if(TargetTrans.collider != null && TargetTrans.collider is BoxCollider)
							{
								fangle -= (TargetTrans.collider as BoxCollider).center.y + (TargetTrans.collider as BoxCollider).size.y/2.0f;
							}
							fangle += FocusEffRoot.transform.localPosition.y;
							FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, fangle, 0.0f);
						}
						else
						{
							FocusEff.transform.localEulerAngles = Variable.GetVector3(0, 0, -180);                            
							FocusTween.to = Variable.GetVector3(0.0f, 55.0f, 0.0f);
							FocusTween.from = Variable.GetVector3(0.0f, 85.0f, 0.0f);
							float fangle= 0.0f;
							if(TargetTrans.collider != null && TargetTrans.collider is BoxCollider)
							{
								fangle += (TargetTrans.collider as BoxCollider).center.y + (TargetTrans.collider as BoxCollider).size.y/2.0f;
							}
							fangle += FocusEffRoot.transform.localPosition.y;
							FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, fangle, 0.0f);
						}
						FocusImage.transform.position = newObj.transform.position;
						TweenAlpha.Begin(FocusEffRoot, 0.7f, 1.0f).from = 0.0f;
						});
						return;
					}
				}
				
				if(Singleton<GameManager>.instance.UIManager.GetPanel(CurTutorialSteps[i].guideList[j].panel) != null)
				{
					GameObject ContainerObj = Singleton<GameManager>.instance.UIManager.GetPanel(CurTutorialSteps[i].guideList[j].panel);
					if(string.IsNullOrEmpty(CurTutorialSteps[i].guideList[j].ObjName))
					{
						bFindPanel = true;
						if(j > 0)
						{
							CurTutorialSteps[i].guideList.RemoveRange(0, j);
						}
						j = -1;
					}
					else
					{
						if(ContainerObj.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_HeroTower")
						{
							ContainerObj.GetComponent<BattleMapPanel>().SetFocus(4);
						}
						if(ContainerObj.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_HeroSparring")
						{
							ContainerObj.GetComponent<BattleMapPanel>().SetFocus(6);
						}
						if(ContainerObj.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_AncientDungeon")
						{
							ContainerObj.GetComponent<BattleMapPanel>().SetFocus(7);
						}
						if(ContainerObj.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_JewelTree")
						{
							ContainerObj.GetComponent<BattleMapPanel>().SetFocus(8);
						}
						if(ContainerObj.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_VictoryHall")
						{
							ContainerObj.GetComponent<BattleMapPanel>().SetFocus(10);
						}
						if(ContainerObj.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_SpritPlace")
						{
							ContainerObj.GetComponent<BattleMapPanel>().SetFocus(9);
						}
						if(ContainerObj.GetComponent<MainPanel>() != null)
						{
							ContainerObj.GetComponent<MainPanel>().CheckActiveBtn();
						}
						if(ContainerObj.GetComponent<MainPanel>() != null && CurTutorialSteps[i].guideList[j].ObjName.Contains("Anchor_MidLeft/A_Left/MidLeftButtonGroup/LMBtnGroup"))
						{
							ContainerObj.GetComponent<MainPanel>().SetLMBtnGroup(false);
						}
						
						Transform TargetTrans = ContainerObj.transform.Find(CurTutorialSteps[i].guideList[j].ObjName);
						
						if(ContainerObj.GetComponent<TrainingPanel_N>() == null)
						{
							if(TargetTrans == null || !TargetTrans.gameObject.activeInHierarchy)
							{
								continue;
							}
						}
						
						if(CurTutorialSteps[i].guideData.PageKey == "InGameGuide_1" ||
							CurTutorialSteps[i].guideData.PageKey == "InGameGuide_2" ||
							CurTutorialSteps[i].guideData.PageKey == "InGameGuide_3" ||
							CurTutorialSteps[i].guideData.PageKey == "InGameGuide_4"
						)
						{
							TargetTrans.GetComponent<Common_SkillInGame>().ldSlotAgent.fRemainCoolTime = 0.0f;
							TargetTrans.GetComponent<Common_SkillInGame>().ldPlayerController.ReserveSkillSlotIndex = -1;
							
							if(!TargetTrans.GetComponent<Common_SkillInGame>().CheckUseSkill())
							{
								APP_STATE_GAME app = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME;
								if(app != null)
								{
									for(int k=0; k<app.GB.teamController.PlayerList.Count; k++)
										app.GB.teamController.PlayerList[k].Pause(false, false);
									for(int k=0; k<app.GB.teamController.SpawnedList.Count; k++)
										app.GB.teamController.SpawnedList[k].Pause(false, false);
									for(int k=0; k<app.GB.teamController.OtherTeam.PlayerList.Count; k++)
										app.GB.teamController.OtherTeam.PlayerList[k].Pause(false, false);
									for(int k=0; k<app.GB.teamController.OtherTeam.SpawnedList.Count; k++)
										app.GB.teamController.OtherTeam.SpawnedList[k].Pause(false, false);
									
									Singleton<GameManager>.instance.GamedataManager.SetPause(false);
								}
								GuideBack.SetActive(false);
								TargetTrans.collider.enabled = false;
								return;
							}
							
							if(CurTutorialSteps[i].guideData.PageKey == "InGameGuide_3" ||
								CurTutorialSteps[i].guideData.PageKey == "InGameGuide_4")
							{
								if(!TargetTrans.GetComponent<Common_SkillInGame>().CheckComboSkill())
								{
									APP_STATE_GAME app = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME;
									if(app != null)
									{
										for(int k=0; k<app.GB.teamController.PlayerList.Count; k++)
											app.GB.teamController.PlayerList[k].Pause(false, false);
										for(int k=0; k<app.GB.teamController.SpawnedList.Count; k++)
											app.GB.teamController.SpawnedList[k].Pause(false, false);
										for(int k=0; k<app.GB.teamController.OtherTeam.PlayerList.Count; k++)
											app.GB.teamController.OtherTeam.PlayerList[k].Pause(false, false);
										for(int k=0; k<app.GB.teamController.OtherTeam.SpawnedList.Count; k++)
											app.GB.teamController.OtherTeam.SpawnedList[k].Pause(false, false);
										
										Singleton<GameManager>.instance.GamedataManager.SetPause(false);
									}
									GuideBack.SetActive(false);
									TargetTrans.collider.enabled = false;
									return;
								}
							}
							
							APP_STATE_GAME gameState = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME;
							if(gameState != null)
							{
								for(int k=0; k<gameState.GB.teamController.PlayerList.Count; k++)
									gameState.GB.teamController.PlayerList[k].Pause(true, false);
								for(int k=0; k<gameState.GB.teamController.SpawnedList.Count; k++)
									gameState.GB.teamController.SpawnedList[k].Pause(true, false);
								for(int k=0; k<gameState.GB.teamController.OtherTeam.PlayerList.Count; k++)
									gameState.GB.teamController.OtherTeam.PlayerList[k].Pause(true, false);
								for(int k=0; k<gameState.GB.teamController.OtherTeam.SpawnedList.Count; k++)
									gameState.GB.teamController.OtherTeam.SpawnedList[k].Pause(true, false);
								
								Singleton<GameManager>.instance.GamedataManager.SetPause(true);
							}
							GuideBack.SetActive(true);
							TargetTrans.collider.enabled = true;
						}
						
						string FindObjectName = CurTutorialSteps[i].guideList[j].ObjName;
						
						ContainerObj.GetComponent<BasePanel>().SetOnShowAnimationEnd(
						() => {
							// 찾는 이름의 오브젝트가 없어서 애니메이션이 발동될때까지 못찾는다면...그냥 통과...-_-;
							if(ContainerObj.GetComponent<TrainingPanel_N>() != null)
							{
								TargetTrans = ContainerObj.transform.Find(FindObjectName);
								
								if(TargetTrans == null || !TargetTrans.gameObject.activeInHierarchy)
								{
									CheckStep();
									return;
								}
							}
						GuideGroup.SetActive(true);
						
						FocusEffRoot.transform.position = TargetTrans.position;
						GameObject newObj = Instantiate(TargetTrans.gameObject, TargetTrans.position, TargetTrans.rotation) as GameObject;
						TargetTrans.gameObject.SetActive(false);
						
						// Dungeon SkillPopup Drag 관련 처리
						if(newObj.GetComponent<UIDragScrollView>() != null)
						{
							Destroy(newObj.GetComponent<UIDragScrollView>());
						}
						if(ContainerObj.GetComponent<BaseGamePanel>() != null)
						{
							EFXUIRenderQueue[] effects = newObj.GetComponentsInChildren<EFXUIRenderQueue>(true);
							foreach(EFXUIRenderQueue effect in effects)
							{
								effect.PanelOverRenderQueue = 0;
							}
						}
						// Dungeon SkillPopup Drag 관련 처리 끝
						
						newObj.transform.parent = TargetTrans.parent;
						newObj.transform.localScale = TargetTrans.localScale;
						newObj.transform.parent = TargetRoot;
						newObj.transform.localPosition = Variable.GetVector3(newObj.transform.localPosition.x, newObj.transform.localPosition.y, 0.0f);
						UIManager.SetPanelDepth(gameObject, GetComponent<UIPanel>().depth);

						MonoBehaviour[] target = newObj.GetComponentsInChildren<MonoBehaviour>(true);
						
						bClickCheck = false;
						if(newObj.GetComponent<UIButton>() != null)
							newObj.GetComponent<UIButton>().onClick.Clear();
						if(newObj.GetComponent<UIEventTrigger>() != null)
						{
							newObj.GetComponent<UIEventTrigger>().onClick.Clear();
							newObj.GetComponent<UIEventTrigger>().onClick.Add(ClickObjEventDelegate);
						}
						else
						{
							newObj.AddComponent<UIEventTrigger>().onClick.Add(ClickObjEventDelegate);
						}						
						
						OriginObject = TargetTrans.gameObject;
						NGUITools.MarkParentAsChanged(newObj);
						
						if(newObj.transform.localPosition.y >= 0.0f)
						{
							FocusEff.transform.localEulerAngles = Variable.GetVector3(0, 0, 0);                            
							FocusTween.to = Variable.GetVector3(0.0f, -55.0f, 0.0f);
							FocusTween.from = Variable.GetVector3(0.0f, -85.0f, 0.0f);
							float fangle = 0.0f;
							if(TargetTrans.collider != null && TargetTrans.collider is BoxCollider)
							{
								fangle -= (TargetTrans.collider as BoxCollider).center.y + (TargetTrans.collider as BoxCollider).size.y/2.0f;
							}
							fangle += FocusEffRoot.transform.localPosition.y;
							FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, fangle, 0.0f);
						}
						else
						{
							FocusEff.transform.localEulerAngles = Variable.GetVector3(0, 0, -180);                            
							FocusTween.to = Variable.GetVector3(0.0f, 55.0f, 0.0f);
							FocusTween.from = Variable.GetVector3(0.0f, 85.0f, 0.0f);
							float fangle = 0.0f;
							if(TargetTrans.collider != null && TargetTrans.collider is BoxCollider)
							{
								fangle += (TargetTrans.collider as BoxCollider).center.y + (TargetTrans.collider as BoxCollider).size.y/2.0f;
							}
							fangle += FocusEffRoot.transform.localPosition.y;
							FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, fangle, 0.0f);
						}
						FocusImage.transform.position = newObj.transform.position;
						TweenAlpha.Begin(FocusEffRoot, 0.7f, 1.0f).from = 0.0f;
						bFindPanel = true;
						
						// SetOnShowAnimationEnd는 애니메이션이 종료되기 전 체크이므로 지워도 되는 시점임
						for(int k=0; k<CurTutorialSteps[i].guideList.Count; k++)
						{
							if(CurTutorialSteps[i].guideList[k].ObjName == FindObjectName)
							{
								CurTutorialSteps[i].guideList.RemoveRange(0, k+1);
								break;
							}
						}
						
						});
						return;
					}
				}
			}
			
			if(bFindPanel == false && CurTutorialSteps[i].guideList.Count > 0)
			{
				GameObject ContainerObj = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL);

				if(ContainerObj != null)
				{
					ContainerObj.GetComponent<BasePanel>().SetOnShowAnimationEnd(
					() => {
					GuideGroup.SetActive(true);

					Transform TargetTrans = ContainerObj.transform.Find("Anchor_TopLeft/A_Top1/BackButton");
					FocusEffRoot.transform.position = TargetTrans.position;
					GameObject newObj = Instantiate(TargetTrans.gameObject, TargetTrans.position, TargetTrans.rotation) as GameObject;
					newObj.transform.parent = TargetTrans.parent;
					newObj.transform.localScale = TargetTrans.localScale;
					newObj.transform.parent = TargetRoot;
					newObj.transform.localPosition = Variable.GetVector3(newObj.transform.localPosition.x, newObj.transform.localPosition.y, 0.0f);
					
					bClickCheck = false;
					if(newObj.GetComponent<UIButton>() != null)
						newObj.GetComponent<UIButton>().onClick.Clear();
					if(newObj.GetComponent<UIEventTrigger>() != null)
					{
						newObj.GetComponent<UIEventTrigger>().onClick.Clear();
						newObj.GetComponent<UIEventTrigger>().onClick.Add(ClickObjEventDelegate);
					}
					else
					{
						newObj.AddComponent<UIEventTrigger>().onClick.Add(ClickObjEventDelegate);
					}

					OriginObject = TargetTrans.gameObject;
					NGUITools.MarkParentAsChanged(newObj);
					
					if(newObj.transform.localPosition.y >= 0.0f)
					{
						FocusEff.transform.localEulerAngles = Variable.GetVector3(0, 0, 0);                            
						FocusTween.to = Variable.GetVector3(0.0f, -55.0f, 0.0f);
						FocusTween.from = Variable.GetVector3(0.0f, -85.0f, 0.0f);
						float fangle = 0.0f;
						if(TargetTrans.collider != null && TargetTrans.collider is BoxCollider)
						{
							fangle -= (TargetTrans.collider as BoxCollider).center.y + (TargetTrans.collider as BoxCollider).size.y/2.0f;
						}
						fangle += FocusEffRoot.transform.localPosition.y;
						FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, fangle, 0.0f);
					}
					else
					{
						FocusEff.transform.localEulerAngles = Variable.GetVector3(0, 0, -180);                            
						FocusTween.to = Variable.GetVector3(0.0f, 55.0f, 0.0f);
						FocusTween.from = Variable.GetVector3(0.0f, 85.0f, 0.0f);
						float fangle = 0.0f;
						if(TargetTrans.collider != null && TargetTrans.collider is BoxCollider)
						{
							fangle += (TargetTrans.collider as BoxCollider).center.y + (TargetTrans.collider as BoxCollider).size.y/2.0f;
						}
						fangle += FocusEffRoot.transform.localPosition.y;
						FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, fangle, 0.0f);
					}
					FocusImage.transform.position = newObj.transform.position;
					TweenAlpha.Begin(FocusEffRoot, 0.7f, 1.0f).from = 0.0f;
					
					});
					return;
				}
			}
			
			if(!string.IsNullOrEmpty(CurTutorialSteps[i].guideData.PageKey) && CurTutorialSteps[i].guideData.PageKey != "0")
			{
				if(CurTutorialSteps[i].guideData.Clear == 1)
					Singleton<GameManager>.instance.TutorialManager.NextTutorial();
				
				CurTutorialSteps.RemoveAt(i);
				i--;
			}
			else
			{
				SkipButton.SetActive(true);

				RowDataContainer.Guide.DataSegment guideData = TableManager.GetGuideByIndex(CurTutorialSteps[i].guideData.GuideIndex);

				if (guideData != null && guideData.FullSkip != 0) {
					FullSkipButton.SetActive (true);
				}

				if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null) {
					Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(false);
				}				
				
				DescGroup.SetActive(true);
				GuideBack.SetActive(false);
				DescBack.SetActive(true);
				bDirection = true;

				UIManager.CreateSpineStoryIcon(CurTutorialSteps[i].guideData.NPCImage, NPCSpineRoot);
				NPCNameLabel.text = CurTutorialSteps[i].guideData.Name; 
				
				DescLabel.text = TextInterpretor.LDStringParser.Format(CurTutorialSteps[i].guideData.Story);
				
				if(CurTutorialSteps[i].guideData.Clear == 1)
					Singleton<GameManager>.instance.TutorialManager.NextTutorial();
				
				CurTutorialSteps.RemoveAt(i);
				
				if(CurTutorialSteps.Count > 0)
				{
					ArrowLabel.text = TableManager.ParseUICode("Common_UI_12", true);
				}
				else
				{
					ArrowLabel.text = TableManager.ParseUICode("Common_UI_12", true);
				}				
				
				TypewriterEffect typeEffect = NPCNameLabel.gameObject.GetComponent<TypewriterEffect>();

				if (typeEffect != null) {
					typeEffect.ResetToBeginning ();
				}
				
				typeEffect = DescLabel.gameObject.GetComponent<TypewriterEffect>();
				
				if (typeEffect == null) {
					typeEffect = DescLabel.gameObject.AddComponent<TypewriterEffect>();
				}

				typeEffect.onFinished.RemoveAll(item => item != null);
				typeEffect.ResetToBeginning ();
				typeEffect.onFinished.Add (new EventDelegate (DirectionEnd));
				return;
			}
		}

		if(EndAction != null)
			EndAction();

		EndAction = null;

		CloseClick();
		Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0, 0, 0);
	}
	
	public void SelectSkip()
	{
		for(int i=0; i<CurTutorialSteps.Count; i++)
		{
			if(string.IsNullOrEmpty(CurTutorialSteps[i].guideData.PageKey) || CurTutorialSteps[i].guideData.PageKey == "0")
			{
				if(CurTutorialSteps[i].guideData.Clear == 1)
				{
					CurTutorialSteps.RemoveAt(i);
					Singleton<GameManager>.instance.TutorialManager.NextTutorial(CheckStep);
					return;
				}

				CurTutorialSteps.RemoveAt(i);
				i--;
			}
			else
			{
				CheckStep();
				return;
			}
		}
		
		CheckStep();
	}

	public void SelectFullSkip() {
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode ("Guide_FullSkip_Warning", null, delegate() {

			LD.EFGuideFullSkip.Req req = new LD.EFGuideFullSkip.Req();
			req.guide = Singleton<GameManager>.instance.NetdataManager.GetGuide();
			req.SetCallBack (FullSkipAck);
			Singleton<GameManager>.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req, false);
		});
	}

	void FullSkipAck(string data) {
		LD.EFGuideFullSkip.Ack json = NJson.Decode<LD.EFGuideFullSkip.Ack>(data);

		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null) {
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(true);
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetGroup();
		}

		Singleton<GameManager>.instance.NetdataManager.SetGuide(json.guide);
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo (json.rewards, 3, 0, 0, 0);

		int limitCount = json.limits.Count;
		foreach (var key in json.limits.Keys) {
			limitCount--;

			int ID = int.Parse(key);
			int amount = json.limits[key].count;
			Singleton<GameManager>.instance.NetdataManager.BuyGoodsAccLimit (ID, amount, limitCount <= 0);
		}

		CloseClick ();
	}
	
	void OnShowPanel(BasePanel.PANEL_TYPE panelType)
	{
		if(panelType == BasePanel.PANEL_TYPE.PAGE || panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE)
		{
			if(bClickCheck == true)
				return;
			
			bClickCheck = true;
			
			if(CurTutorialSteps[0].guideList.Count <= 0)
			{
				if(CurTutorialSteps[0].guideData.Clear == 1)
					Singleton<GameManager>.instance.TutorialManager.NextTutorial();
				
				CurTutorialSteps.RemoveAt(0);
			}

			if(TargetRoot.childCount <= 0 || TargetRoot.GetChild(0) == null)
				return;
				
			if(TargetRoot.GetChild(0).GetComponent<UIButton>() != null)
			{
				TargetRoot.GetChild(0).GetComponent<UIButton>().onClick.Remove(ClickObjEventDelegate);
			}
			else if(TargetRoot.GetChild(0).GetComponent<UIEventTrigger>() != null)
			{
				TargetRoot.GetChild(0).GetComponent<UIEventTrigger>().onClick.Remove(ClickObjEventDelegate);
			}
				
			NGUITools.RemoveAllChild (TargetRoot.gameObject);
			OriginObject = null;
			
			if(CurTutorialSteps.Count <= 0)
			{
				if(EndAction != null)
					EndAction();

				EndAction = null;
				
				CloseClick();
				Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0, 0, 0);
			}
			else
			{
				CheckStep();
			}
		}
	}

	void ClickPopupClose()
	{
		NGUITools.RemoveAllChild (TargetRoot.gameObject);

		if(OriginObject != null)
		{
			OriginObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		OriginObject = null;
		
		CheckStep();
	}
	
	void ClickObj()
	{
		if(bClickCheck == true)
			return;
		
		bClickCheck = true;

		NGUITools.RemoveAllChild (TargetRoot.gameObject);
		
		if(CurTutorialSteps[0].guideList.Count <= 0)
		{
			if(CurTutorialSteps[0].guideData.Clear == 1)
				Singleton<GameManager>.instance.TutorialManager.NextTutorial();

			CurTutorialSteps.RemoveAt(0);
		}
		UIEventTrigger.current = null;
		
		if(OriginObject != null)
		{
			OriginObject.SetActive(true);
			OriginObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		OriginObject = null;

		if(CurTutorialSteps.Count <= 0)
		{
			if(EndAction != null)
				EndAction();
			
			EndAction = null;

			CloseClick();
			Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0, 0, 0);
		}
		else
		{
			CheckStep();
		}
	}
	
	public void SelectNext()
	{
		if(bDirection == true)
		{
			DirectionEnd();
			return;
		}
		
		if(CurTutorialSteps.Count <= 0)
		{
			if(EndAction != null)
				EndAction();
			
			EndAction = null;
			
			CloseClick();
			Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0, 0, 0);
		}
		else
		{
			CheckStep();
		}
	}
	
	void LateUpdate()
	{
		// 인게임에서 튜토리얼 체크라 별도로 조건을 체크해줌
		if(CurTutorialSteps != null && CurTutorialSteps.Count > 0 && DescGroup.activeSelf == false && GuideBack.activeSelf == false)
		{
			if(CurTutorialSteps[0].guideData.PageKey == "InGameGuide_1" ||
				CurTutorialSteps[0].guideData.PageKey == "InGameGuide_2")
			{
				CheckStep();
			}
		}

		// 인게임에서 튜토리얼 체크라 별도로 조건을 체크해줌2
		if (CurTutorialSteps != null && CurTutorialSteps.Count > 0 && DescGroup.activeSelf == false && GuideBack.activeSelf == false) {
			if(CurTutorialSteps[0].guideData.PageKey == "InGameGuide_3" ||
				CurTutorialSteps[0].guideData.PageKey == "InGameGuide_4")
			{
				if(Singleton<GameManager>.instance.UIManager.GetPanel(CurTutorialSteps[0].guideList[0].panel) != null)
				{
					GameObject ContainerObj = Singleton<GameManager>.instance.UIManager.GetPanel(CurTutorialSteps[0].guideList[0].panel);
					Transform TargetTrans = ContainerObj.transform.Find(CurTutorialSteps[0].guideList[0].ObjName);
					
					if(TargetTrans != null)
					{
						string iError = TargetTrans.GetComponent<Common_SkillInGame>().ldSlotAgent.ValidateInstaceEffectCondition(false);
						if(!string.IsNullOrEmpty(iError) && iError != string.Empty && iError != "0")
						{
							CheckStep();
						}
					}
				}
			}
		}
	}
	
	void DirectionEnd()
	{
		if(bDirection == false)
			return;
		
		bDirection = false;
		
		if (NPCNameLabel.gameObject.GetComponent<TypewriterEffect> () != null) {
			NPCNameLabel.gameObject.GetComponent<TypewriterEffect> ().Finish ();
		}
		
		if (DescLabel.gameObject.GetComponent<TypewriterEffect> () != null) {
			DescLabel.gameObject.GetComponent<TypewriterEffect> ().Finish ();
		}
	}
	
	public override void Hide()
	{
		base.Hide();
		
		Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;

		NPCSpineRoot.SetActive (false);

		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) == null
			&& Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) == null
			&& Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL) == false
			&& Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL) == false
			&& Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(true);
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetGroup();
		}
	}


	public override void OnEscape ()
	{
		if(bDirection == true)
		{
			DirectionEnd();
		}
		bEscapeReturnLeftNPCSpineActive = NPCSpineRoot.activeSelf;
		NPCSpineRoot.SetActive( false);
		
		if(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME != null &&
		   (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.IsGameClear() == false) 
		{
			float time = 1.0f;
			Time.timeScale = 0.0f;

			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PAUSE_PANEL, new object[] {time,this});
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL, this);
		}
   }
	
	public override void OnEscapeReturn ()
	{
		base.OnEscapeReturn ();
		
		NPCSpineRoot.SetActive( bEscapeReturnLeftNPCSpineActive);
	}
}

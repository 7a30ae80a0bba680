/*
 * Fills one character's detail view from its table data and its saved record. It shows level,
 * experience, grade and soul-stone progress, sets up the evolution and absorb buttons, and writes
 * a coloured stats text. SetData must run before any click handler, because the handlers read the
 * CharData, CharInfo and isSummoned values it stores. The stats text comes from two stat builds,
 * one from the full record and one from a copy whose equipment keeps only level and grade. Their
 * difference is shown in brackets after each core stat, and the remaining jewel stats are summed
 * into a separate block. The click handlers either send a first-evolution request, whose reply
 * refreshes several managers and the detail panel, or switch the detail panel's view or show a
 * message popup.
 */
using System.Collections.Generic;
using UnityEngine;
using LD;

public class CharacterDetailLevelInfo : MonoBehaviour {    

    public UILabel Level;
    public UILabel MaxLevel;
    public UILabel Exp;
    public UIProgressBar ExpProgressBar;

    public LDGrade Grade;
    
    public UILabel SoulStoneValue;
    public UIProgressBar SoulStoneProgressBar;

    public GameObject SuctionButton;
    
    public UILabel StatInfo;
    
    public UIButton EvolutionButton;
    public UILabel EvolutionButtonLabel;
    public GameObject EvolutionHighlight;

    /// <summary>
    /// Stored by SetData and read again by EvolutionClicked and SoulStoneSuctionClicked, so those
    /// handlers act on the last character shown.
    /// </summary>
    public LDCharacterProperty CharData;
    public Character CharInfo;

    /// <summary>
    /// Full stats of the shown character, including passive and jewel bonuses, rebuilt on every
    /// SetData call.
    /// </summary>
    public LDPawnStatInfo CharStatInfo;

    /// <summary>
    /// True only when the record's grade is above zero, and set by SetData; SoulStoneSuctionClicked
    /// uses it to refuse absorbing for characters not yet summoned.
    /// </summary>
    private bool isSummoned = false;

    /// <summary>
    /// Grade 0 in the record means the character is not summoned yet, so several steps below swap
    /// in the start grade or a level-1, grade-1 record.
    /// </summary>
    public void SetData(LDCharacterProperty charData, Character charInfo) {
        CharData = charData;
        CharInfo = charInfo;
        
        // 미소환 
        if(CharInfo.grade == 0) {
            // A temporary record at level 1, grade 1, item advance 1 gives an unsummoned character
            // believable base stats; the soul-stone count is carried over.
            Character tempCharInfo = new Character();
            tempCharInfo.charGrp = charInfo.charGrp;
            tempCharInfo.level = 1;
            tempCharInfo.grade = 1;
            tempCharInfo.itemAdvance = 1;
            tempCharInfo.soulStone = charInfo.soulStone;

            CharStatInfo = CharacterGenerator.GenerateStatInfo(charData, tempCharInfo);
        }
        else {
            CharStatInfo = CharacterGenerator.GenerateStatInfo(charData, CharInfo);
        }

        // Passives are scored at the table's start grade when the record's grade is 0, so
        // unsummoned characters still show their passive bonuses.
        Util.AddStatInfoByPassive(CharStatInfo, CharInfo.passive, charData.Evolution_Group_Index, CharInfo.grade == 0 ? CharData.Start_Grade : CharInfo.grade);

        // The current row gives the accumulated experience at this level and the next row gives
        // the amount needed for the next level; a missing next row marks the level cap.
        RowDataContainer.Char_EXP.DataSegment currDataSegment = TableManager.GetCharExpData(charData.EXPGroup, CharInfo.level);
        RowDataContainer.Char_EXP.DataSegment nextDataSegment = TableManager.GetCharExpData(charData.EXPGroup, CharInfo.level + 1);
        float fPercent;
        if (nextDataSegment == null) {
            fPercent = 1f;
        }
        else {
            // Progress within the level, for example exp 1250 with AccEXP 1000 and next EXP 500
            // gives 250 / 500 = 0.5.
            fPercent = (float)(CharInfo.exp - currDataSegment.AccEXP) / ((float)nextDataSegment.EXP);
        }

        // 캐릭터 레벨
        Level.text = "Lv." + CharInfo.level;

        isSummoned = CharInfo.grade > 0;

        // 캐릭터의 현재 등급과 다음 등급
        int gradeOfChar = CharInfo.grade;
        int nextGrade = CharInfo.grade + 1;

        // 꺼내지 않았다면, 시작등급으로 보여줌
        if(gradeOfChar == 0) {
            // For an unsummoned character nextGrade equals the start grade, so the soul-stone
            // target below is the count needed to reach the start grade rather than the next one.
            gradeOfChar = TableManager.GetChar_ListByCharGroupIndex(CharInfo.charGrp).Start_Grade;
            nextGrade = gradeOfChar;
        }
        
        // 최대 레벨
        MaxLevel.text = string.Empty;

        // 경험치
        ExpProgressBar.value = fPercent;
        // The "0%" format multiplies by 100, so 0.5 is shown as "50%" and a capped level shows
        // "100%".
        Exp.text = fPercent.ToString("0%");

        // 등급
        Grade.SetGrade(gradeOfChar);


        // 소울스톤
        int maxSoulStoneForThisGrade = TableManager.GetSoulStoneCount(charData.Evolution_Group_Index, nextGrade);
        // Ratio of owned stones to the target, for example 30 of 60 fills half the bar.
        SoulStoneProgressBar.value = (float)CharInfo.soulStone / (float)maxSoulStoneForThisGrade;

        if (gradeOfChar == TableManager.GetCharMaxGrade(charData.Evolution_Group_Index)) {
            // At the top grade no target number exists, so the count is followed by the text for
            // UI code Hero_UI_82.
            SoulStoneValue.text = CharInfo.soulStone.ToString() + " / " + TableManager.ParseUICode("Hero_UI_82");
        }
        else {
            // " / 0" is a custom numeric format whose spaces and slash are literal, so 30 stones
            // with a target of 60 gives "30 / 60".
            SoulStoneValue.text = CharInfo.soulStone + maxSoulStoneForThisGrade.ToString(" / 0");
        }

        // 소울스톤 모자르면 반짝반짝 버튼 끄기
        if (charInfo.soulStone >= maxSoulStoneForThisGrade && CharInfo.grade != TableManager.GetCharMaxGrade(CharData.Evolution_Group_Index)) {
            EvolutionHighlight.SetActive(true);
        }
        else {
            EvolutionHighlight.SetActive(false);
        }

        // Plain assignment replaces any earlier handler, so calling SetData again does not stack
        // clicks.
        UIEventListener.Get(SuctionButton).onClick = SoulStoneSuctionClicked;
        // The colour is first reset to white because the same view can be refilled for another
        // character; grey then marks the cases SoulStoneSuctionClicked refuses, while the button
        // itself stays clickable and explains why.
        SuctionButton.GetComponent<UISprite>().color = Variable.GetColor(255, 255, 255);
        if (TableManager.GetChar_ListByCharGroupIndex(CharData.Evolution_Group_Index).Transable == 0 || !isSummoned) {
            SuctionButton.GetComponent<UISprite>().color = Variable.GetColor(96, 96, 96);
        }


        // 진화 버튼
        if (!Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().IsSummon) {
            EvolutionButtonLabel.text = TableManager.ParseUICode("Hero_UI_67");
            // Before the first summon the button is disabled when stones fall short and enabled
            // otherwise.
            if (CharInfo.soulStone < TableManager.GetSoulStoneCount(CharData.Evolution_Group_Index, nextGrade)) {
                EvolutionButton.collider.enabled = false;
                EvolutionButton.EnableColor(false);
            }
            else {
                EvolutionButton.collider.enabled = true;
                EvolutionButton.EnableColor(true);
            }
        }
        else {
            EvolutionButtonLabel.text = TableManager.ParseUICode("Hero_UI_7");
            // 만렙일경우
            if (TableManager.GetCharMaxGrade(CharData.Evolution_Group_Index) == CharInfo.grade) {
                EvolutionButton.collider.enabled = false;
                EvolutionButton.EnableColor(false);
            }
            else {
                EvolutionButton.collider.enabled = true;
                EvolutionButton.EnableColor(true);
            }
        }

        // Stats rebuilt without jewels, so the subtractions below isolate the jewel share of each
        // core stat.
        LDPawnStatInfo nonJewelCharStatInfo = GetNoneJewelCharStatInfo(charData, CharInfo);

        // The difference is cut to an int, for example 152.7 minus 140.2 gives 12, shown as
        // "(+12)" in green between NGUI colour tags.
        int basicAtkValue = (int)(CharStatInfo.GetBasicAttackDamage() - nonJewelCharStatInfo.GetBasicAttackDamage());
        string strBasicAtkValue = string.Empty;
        if(basicAtkValue != 0) {
            strBasicAtkValue += "([6BEC62]" + GetMark(basicAtkValue) + basicAtkValue.ToString() + "[EAEAEA])";
        }

        int basicDefValue = (int)(CharStatInfo.GetBasicDefence() - nonJewelCharStatInfo.GetBasicDefence());
        string strBasicDefValue = string.Empty;
        if (basicDefValue != 0) {
            strBasicDefValue += "([6BEC62]" + GetMark(basicDefValue) + basicDefValue.ToString() + "[EAEAEA])";
        }

        int basicMaxHpValue = (int)(CharStatInfo.GetBasicMaxHP() - nonJewelCharStatInfo.GetBasicMaxHP());
        string strBasicMaxHpValue = string.Empty;
        if (basicMaxHpValue != 0) {
            strBasicMaxHpValue += "([6BEC62]" + GetMark(basicMaxHpValue) + basicMaxHpValue.ToString() + "[EAEAEA])";
        }

        int basicMaxMpValue = (int)(CharStatInfo.GetBasicMaxMP() - nonJewelCharStatInfo.GetBasicMaxMP());
        string strBasicMaxMpValue = string.Empty;
        if (basicMaxMpValue != 0) {
            strBasicMaxMpValue += "([6BEC62]" + GetMark(basicMaxMpValue) + basicMaxMpValue.ToString() + "[EAEAEA])";
        }

        int basicSPCValue = (int)(CharStatInfo.GetBasicStatSPC() - nonJewelCharStatInfo.GetBasicStatSPC());
        string strbasicSPCValue = string.Empty;
        if (basicSPCValue != 0) {
            strbasicSPCValue += "([6BEC62]" + GetMark(basicSPCValue) + basicSPCValue.ToString() + "[EAEAEA])";
        }

        int basicSPRValue = (int)(CharStatInfo.GetBasicStatSPR() - nonJewelCharStatInfo.GetBasicStatSPR());
        string strbasicSPRValue = string.Empty;
        if (basicSPRValue != 0) {
            strbasicSPRValue += "([6BEC62]" + GetMark(basicSPRValue) + basicSPRValue.ToString() + "[EAEAEA])";
        }

        // Attack speed has no jewel bracket, and the six other lines print the truncated full
        // value followed by the bracket, if any.
        string info = "[EEC891]" + Util.GetStatValueString("ATKSPD") + ": [EAEAEA] " + Util.GetAttackSpeedParse(CharStatInfo.GetAttackCoolDown()) +
            "\n[EEC891]" + Util.GetStatValueString("ATK") + ": [EAEAEA] " + (int)CharStatInfo.GetBasicAttackDamage() + strBasicAtkValue +
            "\n[EEC891]" + Util.GetStatValueString("DEF") + ": [EAEAEA] " + (int)CharStatInfo.GetBasicDefence() + strBasicDefValue +
            "\n[EEC891]" + Util.GetStatValueString("HP") + ": [EAEAEA] " + (int)CharStatInfo.GetBasicMaxHP() + strBasicMaxHpValue +
            "\n[EEC891]" + Util.GetStatValueString("MP") + ": [EAEAEA] " + (int)CharStatInfo.GetBasicMaxMP() + strBasicMaxMpValue +
            "\n[EEC891]" + Util.GetStatValueString("SPC") + ": [EAEAEA] " + (int)CharStatInfo.GetBasicStatSPC() + strbasicSPCValue +
            "\n[EEC891]" + Util.GetStatValueString("SPR") + ": [EAEAEA] " + (int)CharStatInfo.GetBasicStatSPR() + strbasicSPRValue;


        // "NONE" stands for no extra jewel stats, and in that case the heading and block are left
        // out.
        string jewelStatInfo = GetItemsJewelStatInfo(charInfo);
        if(jewelStatInfo != "NONE") {
            info += "\n\n [6BEC62]" + TableManager.ParseUICode("Ability_UI_40") + "[-]";
            info += "\n" + jewelStatInfo;
        }

        StatInfo.text = info;
	}

    /// <summary>
    /// Sums every socketed jewel's main, sub and extra stats per stat key, skipping the six core
    /// stats already shown as brackets, then writes one coloured line per key; it returns "NONE"
    /// when nothing was summed.
    /// </summary>
    private string GetItemsJewelStatInfo(Character charInfo) {
        string value = string.Empty;

        Dictionary<string, float> dicOptions = new Dictionary<string, float>();

        foreach (string keyType in charInfo.items.Keys) {
            Character.Equip equip = charInfo.items[keyType];
            // Jewel index 0 marks an empty socket, so no table lookup is made for it.
            if (equip.jewel.idx == 0) {
                continue;
            }

            RowDataContainer.EnchantStatus.DataSegment enchantStatusInfo = TableManager.GetEnchantStatusByID(equip.jewel.idx);

            // Main and sub values scale with the jewel's grade, level and super grade, and the
            // same key from several items or slots adds into one total.
            if (IsAddJewelStat(enchantStatusInfo.Ability_Status)) {
                if (dicOptions.ContainsKey(enchantStatusInfo.Ability_Status)) {
                    dicOptions[enchantStatusInfo.Ability_Status] += Util.GetJewelDataMainResultValue(enchantStatusInfo, equip.jewel.grade, equip.jewel.level, equip.jewel.superGrade);
                }
                else {
                    dicOptions.Add(enchantStatusInfo.Ability_Status, Util.GetJewelDataMainResultValue(enchantStatusInfo, equip.jewel.grade, equip.jewel.level, equip.jewel.superGrade));
                }
            }

            if (IsAddJewelStat(enchantStatusInfo.SubAbility_Status)) {
                if (dicOptions.ContainsKey(enchantStatusInfo.SubAbility_Status)) {
                    dicOptions[enchantStatusInfo.SubAbility_Status] += Util.GetJewelDataSubResultValue(enchantStatusInfo, equip.jewel.grade, equip.jewel.level, equip.jewel.superGrade);
                }
                else {
                    dicOptions.Add(enchantStatusInfo.SubAbility_Status, Util.GetJewelDataSubResultValue(enchantStatusInfo, equip.jewel.grade, equip.jewel.level, equip.jewel.superGrade));
                }
            }

            // Extra rolled stats are table indexes; rows that are not found are skipped and the
            // rest are scaled by super grade only.
            for(int enchantStat = 0; enchantStat < equip.jewel.stats.Count; enchantStat++) {
                RowDataContainer.EnchantAbility.DataSegment ability = TableManager.GetEnchantAbilityByIndex(equip.jewel.stats[enchantStat]);
                if (ability == null) {
                    continue;
                }
                if(!IsAddJewelStat(ability.Status)) {
                    continue;
                }
                if (dicOptions.ContainsKey(ability.Status)) {
                    dicOptions[ability.Status] += Util.GetJewelDataAddStatResultValue(ability, equip.jewel.superGrade);
                }
                else {
                    dicOptions.Add(ability.Status, Util.GetJewelDataAddStatResultValue(ability, equip.jewel.superGrade));
                }
            }
        }

        if(dicOptions.Count == 0) {
            return "NONE";
        }

        foreach(string vStatType in dicOptions.Keys) {
            // The number is formatted according to its stat type before the label is added.
            string tempstr = TypeConverter.GetValToTypeString(vStatType, dicOptions[vStatType]);
            value += "[EEC891]" + Util.GetStatValueString(vStatType) + ": [EAEAEA]" + tempstr + "\n";

        }
        return value;
    }

    /// <summary>
    /// True for any key other than the six core stats, whose jewel share already appears as the
    /// bracketed difference; the match is exact and case-sensitive.
    /// </summary>
    private bool IsAddJewelStat(string strType) {
        if (strType == "ATK") {
            return false;
        }
        if (strType == "DEF") {
            return false;
        }
        if (strType == "HP") {
            return false;
        }
        if (strType == "MP") {
            return false;
        }
        if (strType == "SPC") {
            return false;
        }
        if (strType == "SPR") {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the sign prefix for a difference, with an empty string for zero; the callers only
    /// call it for non-zero values.
    /// </summary>
    private string GetMark(float value) {
        if(value > 0) {
            return "+";
        }
        if(value < 0) {
            return "-";
        }

        return string.Empty;
    }

    /// <summary>
    /// Builds the comparison stats from a copy of the record whose equipment entries carry only
    /// level and grade, so jewels are left out and everything else matches SetData's build.
    /// </summary>
    private LDPawnStatInfo GetNoneJewelCharStatInfo(LDCharacterProperty charData, Character jewelCharInfo) {
        Character charInfo = new Character();
        charInfo.charGrp = jewelCharInfo.charGrp;
        charInfo.grade = jewelCharInfo.grade;
        charInfo.level = jewelCharInfo.level;
        charInfo.exp = jewelCharInfo.exp;
        charInfo.soulStone = jewelCharInfo.soulStone;
        charInfo.itemAdvance = jewelCharInfo.itemAdvance;
        charInfo.items = new Dictionary<string, Character.Equip>();
        
        if(jewelCharInfo.items.Count > 0) {
            foreach(string equipname in jewelCharInfo.items.Keys) {
                Character.Equip equip = jewelCharInfo.items[equipname];
                Character.Equip eq = new Character.Equip();
                eq.level = equip.level;
                eq.grade = equip.grade;

                charInfo.items.Add(equipname, eq);
            }
        }
        // Active and passive data are copied so passive bonuses apply equally to both builds and
        // cancel out in the differences.
        charInfo.active = jewelCharInfo.active;
        charInfo.passive = jewelCharInfo.passive;

        LDPawnStatInfo charStatInfo = null;
        // 미소환 캐릭터는
        if (charInfo.grade == 0) {
            Character tempCharInfo = new Character();
            tempCharInfo.charGrp = charInfo.charGrp;
            tempCharInfo.grade = 1;
            tempCharInfo.level = 1;
            tempCharInfo.itemAdvance = 1;

            charStatInfo = CharacterGenerator.GenerateStatInfo(charData, tempCharInfo);
        }
        else {
            charStatInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);
        }

        // Passives are applied here the same way as in SetData, with the start grade for grade 0,
        // so the subtraction leaves only the jewel share.
        Util.AddStatInfoByPassive(charStatInfo, CharInfo.passive, charData.Evolution_Group_Index, charInfo.grade == 0 ? charData.Start_Grade : charInfo.grade);

        return charStatInfo;
    }


    public void RebirthClicked() {
    }


    /// <summary>
    /// In first-summon mode a request is sent only when the tutorial allows the spawn button, and
    /// the reply goes to FirstEvolutionCallback; in upgrade mode the top grade shows a message and
    /// any other grade opens the EvolutionInfo view.
    /// </summary>
    public void EvolutionClicked() {
        // 진화
        if (!Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().IsSummon) {
            if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.CHARACTER_SPAWN_BUTTON)) {
                EFCharacterEvol.Req req = new EFCharacterEvol.Req();
                req.charGrp = CharInfo.charGrp;
                req.SetCallBack(FirstEvolutionCallback);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
            }
        }
        // 승급
        else {
            // 만렙일경우
            if (TableManager.GetCharMaxGrade(CharData.Evolution_Group_Index) == CharInfo.grade) {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Max_Chr_Evolution");
                return;
            }
            else {
                Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().ChangeType(CharacterDetailPanel.CharacterDetailPanelType.EvolutionInfo);
            }
        }
    }

    public void SelectHelp() {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(12);
    }

    /// <summary>
    /// The reply's character is stored first, then the evolution list, chat notice, summon
    /// animation panel and detail panel are each given the new record.
    /// </summary>
    void FirstEvolutionCallback(string data) {
        EFCharacterEvol.Ack ack = NJson.Decode<EFCharacterEvol.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetCharacter(ack.character);
        Singleton<GameManager>.instance.UIManager.AddEvolutionCharacter(ack.character);
        Singleton<GameManager>.instance.ChatManager.GainCharacterNotice(ack.character.charGrp, ack.character.grade);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, new object[] { ack.character.charGrp, 0, CharacterGetDirectionPanel.TYPE.SUMMON });
        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().SetData(ack);
    }

    public void SearchSoulStoneClicked() {
        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().ChangeType(CharacterDetailPanel.CharacterDetailPanelType.SoulStoneSearch);

    }

    /// <summary>
    /// Checks run in the same order as the grey tint in SetData: a non-transable character gets
    /// Absorb_Cant, an unsummoned one gets Absorb_AfterSummon, and otherwise the suction panel
    /// opens for the evolution group.
    /// </summary>
    public void SoulStoneSuctionClicked(GameObject go) {
        if (TableManager.GetChar_ListByCharGroupIndex(CharData.Evolution_Group_Index).Transable == 0) {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Absorb_Cant");
        }
        else if(!isSummoned) {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Absorb_AfterSummon");
        }
        else {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SOULSTONE_SUCTION_PANEL, CharData.Evolution_Group_Index);
        }
    }
}

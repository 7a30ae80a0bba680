/*
 * Shows one team's battle report. It builds a grid of portraits with HP bars and, for each
 * character, three animated bars for attack, damage and heal totals, all drawn against a shared
 * axis. Init picks the data source from its argument: null means the battle just played, a single
 * or multi PvP history result triggers a game server request whose reply fills the view, a
 * multi-PvP end or draw reply is shown at once, and a two-element object array carries a sanctum
 * history reply plus the opponent's nickname. Init fills only the fields of the path it takes, and
 * SelectTeamSelectButton tests them to find where the other side's numbers come from. Each press
 * of that button flips curTeamValue between the player's team and the opponent's. For multi-PvP,
 * the arrow handlers step SelectTeamNo through teams 1 to 3 and always redraw the player's side.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleStatsPanel : BasePanel {

	/// <summary>
	/// Toggles between the two sides. Its child "Label" names the side a press will switch to,
	/// while titleLabel names the side on screen. It is hidden for null-data battles outside PvP
	/// and sanctum.
	/// </summary>
	public GameObject teamSelectButton;

	public UILabel titleLabel;

	public UIGrid characterGrid;
	public GameObject characterPref;

	/// <summary>
	/// One row per character slot, each with children named AttackSlider, DamageSlider and
	/// HealSlider. Rows are filled by position, so there must be at least as many rows as
	/// characters shown.
	/// </summary>
	public GameObject[] statsGroup;
	/// <summary>
	/// Axis tick labels from 0 up to the axis maximum. The right-hand array is indexed with the
	/// left array's index, so it needs at least as many entries.
	/// </summary>
	public UILabel[] leftLineLabelGroup;
	public UILabel[] rightLineLabelGroup;

	/// <summary>
	/// Source records. Init sets the one for its path, and the network callbacks set the history
	/// stats. SelectTeamSelectButton and UpdateMultiPVP test these fields against null to tell
	/// which kind of battle is on screen.
	/// </summary>
	private LD.EFPvPHistory.Result result;
    private LD.EFMultiPvPHistory.Result multiresult;
	private LD.EFPvPHistoryStats.Ack historyStats;
    private LD.EFMultiPvPHistoryStats.Ack multihistoryStats;
    private LD.EFMultiPvPGameLinkEnd.Ack multipvpEndAck;
    private LD.EFMultiPvPGameDraw.Ack multipvpDrawAck;
	private LD.EFSanctumHistory.Ack sanctumHistoryAck;
	/// <summary>
	/// Side currently shown. Each press of the team button flips it through
	/// ActionSelectButtonClickPVP.
	/// </summary>
	public enum TEAM{
		MY = 1,
		ENEMY = 2,
	}

	/// <summary>
	/// Starts at MY because every Init path first draws the player's own team. SelectLeftTeam and
	/// SelectRightTeam reset it for the same reason.
	/// </summary>
	private TEAM curTeamValue = TEAM.MY;

    /// <summary>
    /// The arrows and MultiPVPGroup are only turned on by the multi-PvP branches of Init, where the
    /// player has three teams to step through.
    /// </summary>
    public GameObject LeftArrowGroup;
    public GameObject RightArrowGroup;

    public GameObject MultiPVPGroup;
    public UILabel CurrentTitleLabel;
    public UILabel LeftTitleLabel;
    public UILabel RightTitleLabel;
    public UILabel CurrentAttributeLabel;
    public UILabel LeftAttributeLabel;
    public UILabel RightAttributeLabel;
    /// <summary>
    /// Opponent nickname passed in with a sanctum history reply. It is used for the labels when
    /// toggling sides.
    /// </summary>
    private string sanctumopponentNick = string.Empty;

    /// <summary>
    /// Multi-PvP team on screen. The arrow handlers keep it in 1..3 by wrapping around.
    /// </summary>
    private int SelectTeamNo = 1;

	public override void Init( UI_PANEL panel ,object data)
	{
		base.Init( panel ,data);

        // Hides the multi-PvP controls first. Only the multi-PvP branches below turn them back on.
        LeftArrowGroup.SetActive(false);
        RightArrowGroup.SetActive(false);
        MultiPVPGroup.SetActive(false);

		// Null data means the battle just played. Teams and totals come from the game data
		// manager's current state, not from a server record.
		if(data == null)
		{
			// Only PvP and sanctum have an opponent team to toggle to, so every other mode hides
			// the team button.
			if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.PVP ||
				Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.SPIRIT_SANCTUM)
			{
				if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.SPIRIT_SANCTUM)
				{
					titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName()," ",TableManager.ParseUICode("Battle_Stats_7"));
					teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.nick," ",TableManager.ParseUICode("Battle_Stats_7"));
					teamSelectButton.SetActive(true);
				}else{
					titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName()," ",TableManager.ParseUICode("Battle_Stats_7"));
                    teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(PVPReadyPanel.selectPVPMember.nick, " ", TableManager.ParseUICode("Battle_Stats_7"));
					teamSelectButton.SetActive(true);
				}
			}else{
				teamSelectButton.SetActive(false);
			}
			
			// Collects each selected character's group index. The live totals are looked up by
			// that index with team number 1 for the player's side.
			List<int> charGidList = new List<int>();

			foreach(var character in Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList())
			{
				charGidList.Add(character.charGrp);
			}

			SetCharacterGroup(Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList());
			// The axis is rounded from the largest single total on the player's team. Example: a
			// top value of 1234 gives a 1500 axis.
			SetStats(charGidList.ToArray(), 1, GetMaxValue(charGidList.ToArray(), 1));
		}
		else if(data is LD.EFPvPHistory.Result)
		{
			// History path. Sliders and axis labels are zeroed now, and the real stats are drawn
			// later by PvPHistoryStatsAck.
			this.result = (LD.EFPvPHistory.Result)data;
			titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName()," ",TableManager.ParseUICode("Battle_Stats_7"));
			teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(result.opNick," ",TableManager.ParseUICode("Battle_Stats_7"));
			teamSelectButton.SetActive(true);
			
			InitStats();
			SetStatsAxisLabel(0);

			PvPHistoryStatsReq();
		}
        else if (data is LD.EFMultiPvPHistory.Result)
        {
            // Multi-PvP history. The stats for all three teams come back from the server, and
            // MultiPvPHistoryStatsAck then draws team 1.
            LeftArrowGroup.SetActive(true);
            RightArrowGroup.SetActive(true);
            MultiPVPGroup.SetActive(true);
            this.multiresult = (LD.EFMultiPvPHistory.Result)data;
            titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(multiresult.opNick, " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.SetActive(true);

            InitStats();
            SetStatsAxisLabel(0);

            MultiPvPHistoryStatsReq();
        }
        else if (data is LD.EFMultiPvPGameLinkEnd.Ack)
        {
            LeftArrowGroup.SetActive(true);
            RightArrowGroup.SetActive(true);
            MultiPVPGroup.SetActive(true);
            // End and draw replies already carry each team's stats, so team 1 is drawn at once
            // without a request.
            multipvpEndAck = (LD.EFMultiPvPGameLinkEnd.Ack)data;
            titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(MultiPVPReadyPanel.selectPVPMember.nick, " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.SetActive(true);

            InitStats();
            SetStatsAxisLabel(0);
            SelectTeamNo = 1;
            UpdateMultiPVP();
        }
        else if (data is LD.EFMultiPvPGameDraw.Ack)
        {
            LeftArrowGroup.SetActive(true);
            RightArrowGroup.SetActive(true);
            MultiPVPGroup.SetActive(true);
            multipvpDrawAck = (LD.EFMultiPvPGameDraw.Ack)data;
            titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName(), " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(MultiPVPReadyPanel.selectPVPMember.nick, " ", TableManager.ParseUICode("Battle_Stats_7"));
            teamSelectButton.SetActive(true);

            InitStats();
            SetStatsAxisLabel(0);
            SelectTeamNo = 1;
            UpdateMultiPVP();
        }
		else if(data is object[])
		{
			// The array form is a sanctum history reply followed by the opponent nickname. Arrays
			// of any other length leave the panel in its hidden-controls state with no data.
			object[] result = data as object[];

			if(result.Length == 2)
			{
				sanctumHistoryAck = (LD.EFSanctumHistory.Ack)result[0];
				sanctumopponentNick = (string)result[1];
				titleLabel.text = Variable.GetString(Singleton<GameManager>.instance.NetdataManager.GetNickName()," ",TableManager.ParseUICode("Battle_Stats_7"));
				teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Variable.GetString(sanctumopponentNick," ",TableManager.ParseUICode("Battle_Stats_7"));
				teamSelectButton.SetActive(true);

				InitStats();
				SetStatsAxisLabel(0);

				// A non-zero flag means the record can't be shown, so the panel closes and a
				// missing-record message pops up instead of an empty view.
				if(sanctumHistoryAck.flag == 0)
				{
					SetCharacterGroup(sanctumHistoryAck.teamStats);
					SetStats(sanctumHistoryAck.teamStats, GetMaxValue(sanctumHistoryAck.teamStats));
				}else{
					CloseClick();
					
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("PVP_Record_Missing");
				}
			}
		}
	}

    /// <summary>
    /// Asks the game server for the stats of the multi-PvP match held in multiresult, identified by
    /// its type and history key. The reply goes to MultiPvPHistoryStatsAck.
    /// </summary>
    private void MultiPvPHistoryStatsReq()
    {
        LD.EFMultiPvPHistoryStats.Req req = new LD.EFMultiPvPHistoryStats.Req();
        req.type = multiresult.type;
        req.historyKey = multiresult.historyKey;

        req.SetCallBack(MultiPvPHistoryStatsAck);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    /// <summary>
    /// Decodes the JSON reply into multihistoryStats. On flag 0 it shows the player's team 1. On
    /// any other flag it closes the panel and shows the missing-record popup.
    /// </summary>
    private void MultiPvPHistoryStatsAck(string data)
    {
        multihistoryStats = NJson.Decode<LD.EFMultiPvPHistoryStats.Ack>(data);

        if (multihistoryStats.flag == 0)
        {
            // Starts from team 1 so the arrow labels and the drawn team agree.
            SelectTeamNo = 1;
            UpdateMultiPVP();
        }
        else
        {
            CloseClick();
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("PVP_Record_Missing");
        }
    }

	/// <summary>
	/// Asks the game server for the single PvP record in result, using its type and history key.
	/// The reply goes to PvPHistoryStatsAck.
	/// </summary>
	private void PvPHistoryStatsReq()
	{
		LD.EFPvPHistoryStats.Req req = new LD.EFPvPHistoryStats.Req();
		req.type = result.type;
		req.historyKey = result.historyKey;
		
		req.SetCallBack(PvPHistoryStatsAck);
		
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	/// <summary>
	/// Decodes the reply into historyStats, which SelectTeamSelectButton later reads for the
	/// opponent side. On flag 0 it draws the player's team. Otherwise it closes the panel with the
	/// missing-record popup.
	/// </summary>
	private void PvPHistoryStatsAck(string data)
	{
		historyStats = NJson.Decode<LD.EFPvPHistoryStats.Ack>(data);

		if(historyStats.flag == 0)
		{
			
			SetCharacterGroup(historyStats.teamStats);
			SetStats(historyStats.teamStats, GetMaxValue(historyStats.teamStats));
		}else{
			CloseClick();
			
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("PVP_Record_Missing");
		}
	}

	/// <summary>
	/// Rebuilds the portrait grid from the player's live character list. When the game state's
	/// GameBase exists, each character is matched by group index to a living player (HP bar) or
	/// else to a dead one (HP bar plus the Battle_Stats_8 label). A character found in neither
	/// shows only its portrait.
	/// </summary>
	public void SetCharacterGroup(List<LD.Character> characterList)
	{
		// Old portraits are removed first so that repeated calls, such as each toggle, replace the
		// rows instead of stacking them.
		NGUITools.RemoveAllChild(characterGrid.gameObject);
		GameBase gbase = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase<APP_STATE_GAME>().GB;
		foreach(var character in characterList)
		{
			var chargo = NGUITools.AddChild(characterGrid.gameObject,characterPref);
			chargo.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(character);
			if(gbase != null && gbase.teamController.GetPlayer(character.charGrp) != null)
			{
				LDPlayerController player = gbase.teamController.GetPlayer(character.charGrp);
				
				chargo.GetComponent<Common_Character>().expGroup.SetActive(true);
				chargo.GetComponent<Common_Character>().expSlider.value = (float)(player.GetLDPawnStat().HP/player.GetLDPawnStat().GetMaxHP());
				// The percent text is the slider value times 100 with no decimals, so the label
				// always matches the bar.
				chargo.GetComponent<Common_Character>().expLabel.text = (chargo.GetComponent<Common_Character>().expSlider.value * 100f).ToString("N0")+"%";
			}else if(gbase != null && gbase.teamController.GetDiePlayer(character.charGrp) != null)
			{
				LDPlayerController player = gbase.teamController.GetDiePlayer(character.charGrp);
				
				chargo.GetComponent<Common_Character>().LabelGroup.SetActive(true);
				chargo.GetComponent<Common_Character>().LabelGroupLabel.text = TableManager.ParseUICode("Battle_Stats_8");
				chargo.GetComponent<Common_Character>().expGroup.SetActive(true);
				chargo.GetComponent<Common_Character>().expSlider.value = (float)(player.GetLDPawnStat().HP/player.GetLDPawnStat().GetMaxHP());
				chargo.GetComponent<Common_Character>().expLabel.text = (chargo.GetComponent<Common_Character>().expSlider.value * 100f).ToString("N0")+"%";
			}
		}

		// Lays out the newly added children in the grid.
		characterGrid.Reposition();
	}

    /// <summary>
    /// Same as the player version but for opponent slots. These carry a class id, which the
    /// evolution table turns into the group index that OtherTeam's lookups take.
    /// </summary>
    public void SetCharacterGroup(List<LD.Opponent.Character> characterList)
    {
        NGUITools.RemoveAllChild(characterGrid.gameObject);
        GameBase gbase = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase<APP_STATE_GAME>().GB;

        foreach (var character in characterList)
        {
            var chargo = NGUITools.AddChild(characterGrid.gameObject, characterPref);
            chargo.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(character);
            // The OtherTeam null check skips the lookup when there is no second team. The portrait
            // is then shown without an HP bar.
            if (gbase != null && gbase.teamController.OtherTeam != null
                && gbase.teamController.OtherTeam.GetPlayer(TableManager.GetChar_Evol_ListByClassID(character.charIdx).Evolution_Group_Index) != null)
            {
                LDPlayerController player = gbase.teamController.OtherTeam.GetPlayer(TableManager.GetChar_Evol_ListByClassID(character.charIdx).Evolution_Group_Index);

                chargo.GetComponent<Common_Character>().expGroup.SetActive(true);
                chargo.GetComponent<Common_Character>().expSlider.value = (float)(player.GetLDPawnStat().HP / player.GetLDPawnStat().GetMaxHP());
                chargo.GetComponent<Common_Character>().expLabel.text = (chargo.GetComponent<Common_Character>().expSlider.value * 100f).ToString("N0") + "%";
            }
            else if (gbase != null && gbase.teamController.OtherTeam != null
                && gbase.teamController.OtherTeam.GetDiePlayer(TableManager.GetChar_Evol_ListByClassID(character.charIdx).Evolution_Group_Index) != null)
            {
                LDPlayerController player = gbase.teamController.OtherTeam.GetDiePlayer(TableManager.GetChar_Evol_ListByClassID(character.charIdx).Evolution_Group_Index);

                chargo.GetComponent<Common_Character>().LabelGroup.SetActive(true);
                chargo.GetComponent<Common_Character>().LabelGroupLabel.text = TableManager.ParseUICode("Battle_Stats_8");
                chargo.GetComponent<Common_Character>().expGroup.SetActive(true);
                chargo.GetComponent<Common_Character>().expSlider.value = (float)(player.GetLDPawnStat().HP / player.GetLDPawnStat().GetMaxHP());
                chargo.GetComponent<Common_Character>().expLabel.text = (chargo.GetComponent<Common_Character>().expSlider.value * 100f).ToString("N0") + "%";
            }
        }

        characterGrid.Reposition();
    }
	
	/// <summary>
	/// Builds portraits from recorded stats rather than live players. Each entry becomes an
	/// LD.Character whose grade and group index come from the evolution table by class id. HP comes
	/// from the record itself.
	/// </summary>
	public void SetCharacterGroup(Dictionary<string, LD.CharacterStats> stats)
	{
		NGUITools.RemoveAllChild(characterGrid.gameObject);
		
		foreach(var one in stats.Values)
		{
			RowDataContainer.Char_Evol_List.DataSegment evolution = TableManager.GetChar_Evol_ListByClassID(one.charIdx);
			
			LD.Character character = new LD.Character();
			character.level = one.level;
			character.grade = evolution.Evolution_Grade;
			character.charGrp = evolution.Evolution_Group_Index;
			character.itemAdvance = one.itemAdvance;
			
			var chargo = NGUITools.AddChild(characterGrid.gameObject,characterPref);
			chargo.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(character);
			
			// The dead label shows only when the recorded hp is zero or below. Its text is set in
			// either case.
			chargo.GetComponent<Common_Character>().LabelGroup.SetActive((one.hp <= 0));

            chargo.GetComponent<Common_Character>().LabelGroupLabel.text = TableManager.ParseUICode("Battle_Stats_8");
			
			chargo.GetComponent<Common_Character>().expGroup.SetActive(true);
			// Casting hp to float before dividing keeps the fraction. Example: hp 450 of maxHp
			// 1000 gives 0.45, shown as "45%".
			chargo.GetComponent<Common_Character>().expSlider.value = (float)((float)one.hp / one.maxHp);
			chargo.GetComponent<Common_Character>().expLabel.text = (chargo.GetComponent<Common_Character>().expSlider.value * 100f).ToString("N0")+"%";
        }
		
		characterGrid.Reposition();
	}
	
	/// <summary>
	/// Zeroes every row's three bars and removes any UISliderSmoothValue left on them. Both
	/// SetStats overloads call it first, so a bar from a previous view never keeps moving under new
	/// values.
	/// </summary>
	public void InitStats()
	{
		foreach(var one in statsGroup)
		{
			UISlider attackSlider = one.transform.FindChild("AttackSlider").GetComponent<UISlider>();
			UISlider damageSlider = one.transform.FindChild("DamageSlider").GetComponent<UISlider>();
			UISlider healSlider = one.transform.FindChild("HealSlider").GetComponent<UISlider>();
			
			if(attackSlider.GetComponent<UISliderSmoothValue>() != null)
			{
				// Uses DestroyImmediate, not Destroy, because Destroy only takes effect at the end
				// of the frame and the old component would still be found in this one.
				DestroyImmediate(attackSlider.GetComponent<UISliderSmoothValue>());
				
			}
			if(damageSlider.GetComponent<UISliderSmoothValue>() != null)
			{
				DestroyImmediate(damageSlider.GetComponent<UISliderSmoothValue>());
				
			}
			if(healSlider.GetComponent<UISliderSmoothValue>() != null)
			{
				DestroyImmediate(healSlider.GetComponent<UISliderSmoothValue>());
				
			}
			
			attackSlider.value = 0;
			damageSlider.value = 0;
			healSlider.value = 0;
		}
	}
	
	/// <summary>
	/// Draws live-battle totals from the game data manager for the given team number. maxValue
	/// should be the largest total across the views being compared, and the axis is rounded up from
	/// it.
	/// </summary>
	public void SetStats(int[] charGidList, int teamNumber, long maxValue)//1:使用者 2:對方
	{
		InitStats();
		
		// Integer division makes this the next multiple of 500 strictly above maxValue, so a bar
		// at maxValue stays short of full and the axis is never zero. Examples: 1234 gives 1500,
		// exactly 1000 also gives 1500, and 0 gives 500.
		long axisMaxValue = (maxValue/500+1)*500;
		
		SetStatsAxisLabel(axisMaxValue);
		
		// statsGroup is indexed by the character's position, matching the order of the portraits
		// built from the same list.
		for(int i = 0; i < charGidList.Length; i++)
		{
			UISlider attackSlider = statsGroup[i].transform.FindChild("AttackSlider").GetComponent<UISlider>();
			UISlider damageSlider = statsGroup[i].transform.FindChild("DamageSlider").GetComponent<UISlider>();
			UISlider healSlider = statsGroup[i].transform.FindChild("HealSlider").GetComponent<UISlider>();

            // Each bar is animated from 0 toward total divided by axis. Example: an attack total
            // of 1200 on a 1500 axis fills 0.8.
            UIDirectionManager.StartSliderSmoothValue(attackSlider, 0, (float)Singleton<GameManager>.instance.GamedataManager.GetTotalAttackDamegeDic(charGidList[i], teamNumber) / axisMaxValue, 1f);
            UIDirectionManager.StartSliderSmoothValue(damageSlider, 0, (float)Singleton<GameManager>.instance.GamedataManager.GetTotalTakeDamageDic(charGidList[i], teamNumber) / axisMaxValue, 1f);
            UIDirectionManager.StartSliderSmoothValue(healSlider, 0, (float)Singleton<GameManager>.instance.GamedataManager.GetTotalHealDic(charGidList[i], teamNumber) / axisMaxValue, 1f);
		}
	}
	
	/// <summary>
	/// Same drawing as the live overload, but the totals come from a recorded stats dictionary.
	/// </summary>
	public void SetStats(Dictionary<string, LD.CharacterStats> stats, long maxValue)
	{
		InitStats();
		
		long axisMaxValue = (maxValue/500+1)*500;
		
		SetStatsAxisLabel(axisMaxValue);

		// i counts rows. This method walks stats.Values the same way SetCharacterGroup does, so
		// row i lines up with the i-th portrait.
		int i = 0;
		foreach(var one in stats.Values)
		{
			UISlider attackSlider = statsGroup[i].transform.FindChild("AttackSlider").GetComponent<UISlider>();
			UISlider damageSlider = statsGroup[i].transform.FindChild("DamageSlider").GetComponent<UISlider>();
			UISlider healSlider = statsGroup[i].transform.FindChild("HealSlider").GetComponent<UISlider>();

            UIDirectionManager.StartSliderSmoothValue(attackSlider, 0, (float)one.attack / axisMaxValue, 1f);
            UIDirectionManager.StartSliderSmoothValue(damageSlider, 0, (float)one.damage / axisMaxValue, 1f);
            UIDirectionManager.StartSliderSmoothValue(healSlider, 0, (float)one.heal / axisMaxValue, 1f);

			i++;
		}
	}
	
	/// <summary>
	/// Spreads the tick labels evenly from 0 to maxAxisValue. Example: five labels on a 1500 axis
	/// read 0, 375, 750, 1,125 and 1,500. There must be at least two labels so the step divisor
	/// isn't zero.
	/// </summary>
	public void SetStatsAxisLabel(long maxAxisValue)
	{
		for(int i = 0; i < leftLineLabelGroup.Length; i++)
		{
			UILabel leftLabel = leftLineLabelGroup[i];
			
			// The step uses integer division before multiplying, so an axis that doesn't split
			// evenly ends the top label slightly short. Example: four labels on 500 read 0, 166,
			// 332 and 498.
			leftLabel.text = ((maxAxisValue/(leftLineLabelGroup.Length-1))*i).ToString("###,##0");
			
			UILabel rightLabel = rightLineLabelGroup[i];
			
			rightLabel.text = ((maxAxisValue/(rightLineLabelGroup.Length-1))*i).ToString("###,##0");
		}
	}

	/// <summary>
	/// Handler for the team button. It works out which source is on screen and passes that source's
	/// own and opponent stats to ActionSelectButtonClickPVP, which flips the side shown.
	/// </summary>
	public void SelectTeamSelectButton()
	{
		// Multi-PvP sources are checked first. A non-null multiresult means the history case,
		// whose data is in multihistoryStats. Otherwise it is the end reply, then the draw reply.
		// SelectTeamNo picks that team's pair of stat tables.
		if(multihistoryStats != null || multipvpEndAck != null || multipvpDrawAck != null)
        {
            if (multiresult != null)
            {
                if (SelectTeamNo == 1)
                {
                    ActionSelectButtonClickPVP(multihistoryStats.teamStats1, multihistoryStats.opponentStats1, multiresult.opNick);
                }
                else if (SelectTeamNo == 2)
                {
                    ActionSelectButtonClickPVP(multihistoryStats.teamStats2, multihistoryStats.opponentStats2, multiresult.opNick);
                }
                else if (SelectTeamNo == 3)
                {
                    ActionSelectButtonClickPVP(multihistoryStats.teamStats3, multihistoryStats.opponentStats3, multiresult.opNick);
                }
            }
            else if(multipvpEndAck != null)
            {
                if (SelectTeamNo == 1)
                {
                    ActionSelectButtonClickPVP(multipvpEndAck.teamStats1, multipvpEndAck.opponentStats1, MultiPVPReadyPanel.selectPVPMember.nick);
                }
                else if (SelectTeamNo == 2)
                {
                    ActionSelectButtonClickPVP(multipvpEndAck.teamStats2, multipvpEndAck.opponentStats2, MultiPVPReadyPanel.selectPVPMember.nick);
                }
                else if (SelectTeamNo == 3)
                {
                    ActionSelectButtonClickPVP(multipvpEndAck.teamStats3, multipvpEndAck.opponentStats3, MultiPVPReadyPanel.selectPVPMember.nick);
                }
            }
            else if (multipvpDrawAck != null)
            {
                if (SelectTeamNo == 1)
                {
                    ActionSelectButtonClickPVP(multipvpDrawAck.teamStats1, multipvpDrawAck.opponentStats1, MultiPVPReadyPanel.selectPVPMember.nick);
                }
                else if (SelectTeamNo == 2)
                {
                    ActionSelectButtonClickPVP(multipvpDrawAck.teamStats2, multipvpDrawAck.opponentStats2, MultiPVPReadyPanel.selectPVPMember.nick);
                }
                else if (SelectTeamNo == 3)
                {
                    ActionSelectButtonClickPVP(multipvpDrawAck.teamStats3, multipvpDrawAck.opponentStats3, MultiPVPReadyPanel.selectPVPMember.nick);
                }
            }
		}
		else if(result == null && sanctumHistoryAck == null)
		{
			if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.PVP)
			{
                ActionSelectButtonClickPVP(Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData(), PVPReadyPanel.selectPVPMember.nick);
			}
			else if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.SPIRIT_SANCTUM)
			{
				string opNick = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.nick;
				LD.Opponent opponentInfo = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teams;

                ActionSelectButtonClickPVP(opponentInfo, opNick);
			}

		}
		else if(result != null)
		{
			ActionSelectButtonClickPVP(historyStats.teamStats, historyStats.opponentStats, result.opNick);
		}
		else if(sanctumHistoryAck != null)
		{
			ActionSelectButtonClickPVP(sanctumHistoryAck.teamStats, sanctumHistoryAck.opponentStats, sanctumopponentNick);
		}
	}

    // 單人pvp
	private void ActionSelectButtonClickPVP(LD.Opponent OpponentInfo, string nick)
	{
		// Live-battle toggle. The opponent's slots give class ids, which become group indices to
		// query team 2's totals.
		long axisMaxValue = 0;
		
		List<int> charGidList = new List<int>();
		
		foreach(var one in OpponentInfo.slots)
		{
			charGidList.Add(TableManager.GetChar_Evol_ListByClassID(one.charIdx).Evolution_Group_Index);
		}
		
		
		long opponentMax = GetMaxValue(charGidList.ToArray(), 2);
		long myMax = GetMaxValue(Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList(), 1);
		
		// The axis uses the larger of the two teams' maxima, so both sides share one scale and
		// bars stay comparable across toggles. Example: opponent 900, player 1300 gives a 1300
		// maximum for both views, shown on a 1500 axis.
		axisMaxValue = (opponentMax>myMax)?opponentMax:myMax;
		
		// Each press flips curTeamValue and draws the other side. The title then names the side on
		// screen, and the button label, sprite and tint switch to point back at the side just
		// left.
		switch(curTeamValue)
		{
		case TEAM.MY:
			curTeamValue = TEAM.ENEMY;
			titleLabel.text = nick+" "+TableManager.ParseUICode("Battle_Stats_7");
			teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_green";
			teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_green";
			teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Singleton<GameManager>.instance.NetdataManager.GetNickName()+" "+TableManager.ParseUICode("Battle_Stats_7");
			teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(213f/255f,1,42f/255f);
			teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(213f/255f,1,42f/255f);
			
			// Team number 2 selects the opponent's live totals.
			SetStats(charGidList.ToArray(), 2, axisMaxValue);
			SetCharacterGroup(OpponentInfo.slots);
			break;
		case TEAM.ENEMY:
			curTeamValue = TEAM.MY;
			titleLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName()+" "+TableManager.ParseUICode("Battle_Stats_7");
			teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_red";
			teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_red";
			teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = nick+" "+TableManager.ParseUICode("Battle_Stats_7");
			teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(255f/255f,157f/255f,42f/255f);
			teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(255f/255f,157f/255f,42f/255f);
			
			SetStats(Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList(), 1, axisMaxValue);
			SetCharacterGroup(Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList());
			break;
		}
	}

	private void ActionSelectButtonClickPVP(Dictionary<string, LD.CharacterStats> teamStats, Dictionary<string, LD.CharacterStats> opponentStats, string nick)
	{
		// Recorded-stats toggle. It works the same way as the live one, but both maxima come from
		// the two dictionaries, so each side is drawn on a common axis.
		long opponentMax = GetMaxValue(opponentStats);
		long myMax = GetMaxValue(teamStats);
		
		long axisMaxValue = (opponentMax>myMax)?opponentMax:myMax;
		
		
		switch(curTeamValue)
		{
		case TEAM.MY:
			curTeamValue = TEAM.ENEMY;
			titleLabel.text = nick+" "+TableManager.ParseUICode("Battle_Stats_7");
			teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_green";
			teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_green";
			teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Singleton<GameManager>.instance.NetdataManager.GetNickName()+" "+TableManager.ParseUICode("Battle_Stats_7");
			teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(213f/255f,1,42f/255f);
			teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(213f/255f,1,42f/255f);
			
			SetStats(opponentStats, axisMaxValue);
			SetCharacterGroup(opponentStats);
			break;
		case TEAM.ENEMY:
			curTeamValue = TEAM.MY;
			titleLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName()+" "+TableManager.ParseUICode("Battle_Stats_7");
			teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_red";
			teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_red";
			teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = nick+" "+TableManager.ParseUICode("Battle_Stats_7");
			teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(255f/255f,157f/255f,42f/255f);
			teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(255f/255f,157f/255f,42f/255f);
			
			SetStats(teamStats, axisMaxValue);
			SetCharacterGroup(teamStats);
			break;
		}
	}

	/// <summary>
	/// The back key closes the panel the same way a failed record reply does.
	/// </summary>
	public override void OnEscape()
	{
		CloseClick();
	}
	
	/// <summary>
	/// Largest of the attack, damage and heal totals across the listed characters for one team.
	/// Starting from 0 means an empty list gives 0, which SetStats turns into a 500 axis. Example:
	/// attack 800, damage 1200, heal 300 returns 1200.
	/// </summary>
	private long GetMaxValue(int[] charGidList, int teamNumber)
	{
		long maxValue = 0;
		
		for(int i = 0; i < charGidList.Length; i++)
		{
			if(maxValue < Singleton<GameManager>.instance.GamedataManager.GetTotalAttackDamegeDic(charGidList[i], teamNumber))
			{
				maxValue = Singleton<GameManager>.instance.GamedataManager.GetTotalAttackDamegeDic(charGidList[i], teamNumber);
			}
			if(maxValue < Singleton<GameManager>.instance.GamedataManager.GetTotalTakeDamageDic(charGidList[i], teamNumber))
			{
				maxValue = Singleton<GameManager>.instance.GamedataManager.GetTotalTakeDamageDic(charGidList[i], teamNumber);
			}
			if(maxValue < Singleton<GameManager>.instance.GamedataManager.GetTotalHealDic(charGidList[i], teamNumber))
			{
				maxValue = Singleton<GameManager>.instance.GamedataManager.GetTotalHealDic(charGidList[i], teamNumber);
			}
		}
		
		return maxValue;
	}
	
	/// <summary>
	/// Largest attack, damage or heal value over all entries in a recorded stats dictionary. An
	/// empty dictionary returns 0.
	/// </summary>
	private long GetMaxValue(Dictionary<string, LD.CharacterStats> stats)
	{
		long maxValue = 0;
		
		foreach(var one in stats.Values)
		{
			if(maxValue < one.attack)
			{
				maxValue = one.attack;
			}
			if(maxValue < one.damage)
			{
				maxValue = one.damage;
			}
			if(maxValue < one.heal)
			{
				maxValue = one.heal;
			}
		}
		
		return maxValue;
	}

    /// <summary>
    /// Steps to the previous multi-PvP team, wrapping from 1 to 3.
    /// </summary>
    public void SelectLeftTeam()
    {
        SelectTeamNo--;
        if (SelectTeamNo < 1) SelectTeamNo = 3;

        // Resets to the player's side and restyles the button as in the ENEMY-to-MY toggle.
        // UpdateMultiPVP always redraws the player's team, so the next button press must go to the
        // enemy.
        curTeamValue = TEAM.MY;
        titleLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName() + " " + TableManager.ParseUICode("Battle_Stats_7");
        teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_red";
        teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_red";
        // History views take the opponent name from the record. End and draw views take it from
        // the ready panel's selected member.
        if (multiresult != null)
        {
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = multiresult.opNick + " " + TableManager.ParseUICode("Battle_Stats_7");
        }
        else
        {
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = MultiPVPReadyPanel.selectPVPMember.nick + " " + TableManager.ParseUICode("Battle_Stats_7");
        }
        teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(255f / 255f, 157f / 255f, 42f / 255f);
        teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(255f / 255f, 157f / 255f, 42f / 255f);

        UpdateMultiPVP();
    }

    /// <summary>
    /// Steps to the next multi-PvP team, wrapping from 3 to 1, with the same reset to the player's
    /// side as SelectLeftTeam.
    /// </summary>
    public void SelectRightTeam()
    {
        SelectTeamNo++;
        if (SelectTeamNo > 3) SelectTeamNo = 1;

        curTeamValue = TEAM.MY;
        titleLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName() + " " + TableManager.ParseUICode("Battle_Stats_7");
        teamSelectButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_dg_red";
        teamSelectButton.GetComponent<UIButton>().normalSprite = "button_dg_red";
        if (multiresult != null)
        {
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = multiresult.opNick + " " + TableManager.ParseUICode("Battle_Stats_7");
        }
        else
        {
            teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = MultiPVPReadyPanel.selectPVPMember.nick + " " + TableManager.ParseUICode("Battle_Stats_7");
        }
        teamSelectButton.transform.FindChild("Label").GetComponent<UILabel>().color = Variable.GetColor(255f / 255f, 157f / 255f, 42f / 255f);
        teamSelectButton.transform.FindChild("PointIcon").GetComponent<UISprite>().color = Variable.GetColor(255f / 255f, 157f / 255f, 42f / 255f);

        UpdateMultiPVP();
    }

    /// <summary>
    /// Draws the player's team SelectTeamNo from whichever multi-PvP source is set, checking
    /// history stats first, then the end reply, then the draw reply. It then refreshes the three
    /// team titles and attribute labels.
    /// </summary>
    private void UpdateMultiPVP()
    {
        if (SelectTeamNo == 1)
        {
            if (multihistoryStats != null)
            {
                SetCharacterGroup(multihistoryStats.teamStats1);
                SetStats(multihistoryStats.teamStats1, GetMaxValue(multihistoryStats.teamStats1));
            }
            else if(multipvpEndAck != null)
            {
                SetCharacterGroup(multipvpEndAck.teamStats1);
                SetStats(multipvpEndAck.teamStats1, GetMaxValue(multipvpEndAck.teamStats1));
            }
            else if (multipvpDrawAck != null)
            {
                SetCharacterGroup(multipvpDrawAck.teamStats1);
                SetStats(multipvpDrawAck.teamStats1, GetMaxValue(multipvpDrawAck.teamStats1));
            }  
        }
        else if (SelectTeamNo == 2)
        {
            if (multihistoryStats != null)
            {
                SetCharacterGroup(multihistoryStats.teamStats2);
                SetStats(multihistoryStats.teamStats2, GetMaxValue(multihistoryStats.teamStats2));
            }
            else if (multipvpEndAck != null)
            {
                SetCharacterGroup(multipvpEndAck.teamStats2);
                SetStats(multipvpEndAck.teamStats2, GetMaxValue(multipvpEndAck.teamStats2));
            }
            else if (multipvpDrawAck != null)
            {
                SetCharacterGroup(multipvpDrawAck.teamStats2);
                SetStats(multipvpDrawAck.teamStats2, GetMaxValue(multipvpDrawAck.teamStats2));
            }  
        }
        else if (SelectTeamNo == 3)
        {
            if (multihistoryStats != null)
            {
                SetCharacterGroup(multihistoryStats.teamStats3);
                SetStats(multihistoryStats.teamStats3, GetMaxValue(multihistoryStats.teamStats3));
            }
            else if (multipvpEndAck != null)
            {
                SetCharacterGroup(multipvpEndAck.teamStats3);
                SetStats(multipvpEndAck.teamStats3, GetMaxValue(multipvpEndAck.teamStats3));
            }
            else if (multipvpDrawAck != null)
            {
                SetCharacterGroup(multipvpDrawAck.teamStats3);
                SetStats(multipvpDrawAck.teamStats3, GetMaxValue(multipvpDrawAck.teamStats3));
            }  
        }

        UpdateMultiPVPLabel();
    }

    /// <summary>
    /// Fills the centre label with the current team and the side labels with its neighbours. Each
    /// team's attribute bitmask is read from the fixed-constant entry built as TEAMPVP_TEAM plus
    /// the team number plus _ATTRIBUTE.
    /// </summary>
    private void UpdateMultiPVPLabel()
    {
        int titleNo = SelectTeamNo;

        CurrentTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), titleNo.ToString());
        int currentAttribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + titleNo.ToString() + "_ATTRIBUTE").Value;
        string currentAttributeString = string.Empty;

        string[] currentAttributes = Util.GetAttributeStrings(currentAttribute);
        for (int i = 0; i < currentAttributes.Length; i++)
        {
            // Names are joined with "/" and no separator after the last. Example: A, B, C gives
            // "A/B/C".
            if (i == currentAttributes.Length - 1)
                currentAttributeString = currentAttributeString + currentAttributes[i];
            else
                currentAttributeString = currentAttributeString + currentAttributes[i] + "/";
        }

        // A mask equal to the all-attributes bit shows the Hall_of_Victory_UI_14 text instead of
        // listing every name.
        CurrentAttributeLabel.text = (currentAttribute == Util.GetAllAttributeBit()) ? TableManager.ParseUICode("Hall_of_Victory_UI_14") : currentAttributeString;

        // The left label shows the previous team, wrapping 1 to 3. Example: on team 1 the left
        // side shows team 3.
        titleNo = SelectTeamNo - 1;
        if (titleNo < 1) titleNo = 3;

        LeftTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), titleNo.ToString());
        currentAttribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + titleNo.ToString() + "_ATTRIBUTE").Value;
        currentAttributeString = string.Empty;

        currentAttributes = Util.GetAttributeStrings(currentAttribute);
        for (int i = 0; i < currentAttributes.Length; i++)
        {
            // Side labels break the line after the first name to fit a narrower label. Example: A,
            // B, C gives "A/" then "B/C" on the next line.
            if (i == 0)
                currentAttributeString = currentAttributeString + currentAttributes[i] + "/\n";
            else if (i == currentAttributes.Length - 1)
                currentAttributeString = currentAttributeString + currentAttributes[i];
            else
                currentAttributeString = currentAttributeString + currentAttributes[i] + "/";
        }

        LeftAttributeLabel.text = (currentAttribute == Util.GetAllAttributeBit()) ? TableManager.ParseUICode("Hall_of_Victory_UI_14") : currentAttributeString;

        // The right label shows the next team, wrapping 3 to 1. Example: on team 3 the right side
        // shows team 1.
        titleNo = SelectTeamNo + 1;
        if (titleNo > 3) titleNo = 1;

        RightTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), titleNo.ToString());
        currentAttribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + titleNo.ToString() + "_ATTRIBUTE").Value;
        currentAttributeString = string.Empty;

        currentAttributes = Util.GetAttributeStrings(currentAttribute);
        for (int i = 0; i < currentAttributes.Length; i++)
        {
            if (i == 0)
                currentAttributeString = currentAttributeString + currentAttributes[i] + "/\n";
            else if (i == currentAttributes.Length - 1)
                currentAttributeString = currentAttributeString + currentAttributes[i];
            else
                currentAttributeString = currentAttributeString + currentAttributes[i] + "/";
        }

        RightAttributeLabel.text = (currentAttribute == Util.GetAllAttributeBit()) ? TableManager.ParseUICode("Hall_of_Victory_UI_14") : currentAttributeString;
    }

}

/*
 * Drives the in-game HUD held by a BaseGamePanel. InitInGameUI stores the panel, clears leftover
 * popups and player widgets, runs the region setup methods in a fixed order, then hides the
 * transient message groups and resets the counters. The Show methods spawn floating damage, heal
 * and text popups under DamageInfoRoot, picking an enemy, boss or default prefab for each pawn.
 * Player info widgets are kept in a list sorted by screen distance so each gets its own panel
 * depth. Button handlers change game speed, skill direction, auto skill, camera mode, pause, skip
 * and logout through GameManager singletons and Time.timeScale. Every member reads panel, so
 * InitInGameUI has to run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseInGameUI {

    /// <summary>
    /// Assigned only in InitInGameUI; every other member dereferences it, so calling them before
    /// initialisation throws a NullReferenceException.
    /// </summary>
    protected BaseGamePanel panel;

    /// <summary>
    /// Keyed by the pawn stat ClassID. Dictionary.Add throws ArgumentException if two controllers
    /// with the same ClassID are attached without InitSkillGroupUI clearing the dictionary in
    /// between. Its Count also sets the horizontal offset of each new group.
    /// </summary>
    protected Dictionary<long, SkillGroupUI> skillGroupList = new Dictionary<long, SkillGroupUI>();

    /// <summary>
    /// Player info widgets, kept sorted nearest-first by SortDepthPlayerInfo, which also purges
    /// destroyed entries.
    /// </summary>
    List<PlayerInfoUI> PlayerInfoDistanceList = new List<PlayerInfoUI>();

    /// <summary>
    /// Reset to zero in InitSkillGroupUI.
    /// </summary>
    protected int sumSkillUseDirUICount;
    /// <summary>
    /// Counts popups shown since initialisation. Modulo 3 gives a slot from 0 to 2, so successive
    /// damage popups rotate through three placements: counts 4, 5 and 6 give slots 1, 2 and 0.
    /// </summary>
    protected int DamageShowCount;
    /// <summary>
    /// Horizontal step of the minimap marker for each link. SetMiniMap chooses it; it stays 0 until
    /// then, so MoveMiniMap called earlier tweens to the same spot.
    /// </summary>
    protected float MovePos;

    //UI초기화와 게임초기화시 무조건 실행하는 부분
    public virtual void InitInGameUI(BaseGamePanel _panel) {
        panel = _panel;

        // Cleared together with the roots below, so the list keeps no references to widgets from
        // the previous game.
        PlayerInfoDistanceList.Clear();

        Util.RemoveAllChild(panel.DamageInfoRoot, false);
        Util.RemoveAllChild(panel.PlayerInfoRoot, false);

        // Region setups run before InitSkillGroupUI; a subclass can override any one of them on
        // its own.
        InitTopLeft();
        InitTopCenter();
        InitTopRightButton();
        InitMidRight();
        InitBottomLeftButton();

        InitSkillGroupUI();

        // Assigning onClick replaces any earlier handler instead of adding one, so running
        // initialisation again does not stack handlers.
        UIEventListener.Get(panel.logOutButton).onClick = SelectLogOut;

        panel.logOutButton.SetActive(false);

        panel.IntroSkillGuide.SetActive(false);
        panel.BossAppearGroup.SetActive(false);
        panel.mainMessageGroup.SetActive(false);
        panel.buffMessageGroup.SetActive(false);

        // Popup slot rotation restarts at slot 0 and the minimap step at 0 each game.
        DamageShowCount = 0;
        MovePos = 0;

        //Default
        panel.stageNameLabel.text = string.Empty;

        SetStageNameLabel();
    }

    //Default
    protected virtual void InitTopLeft() {
        // Boss info stays hidden until ShowBossInfoGroup receives a controller. Reposition lays
        // out the grid immediately so no gap is left.
        panel.bossInfoGroup.gameObject.SetActive(false);

        panel.TopLeftGrid.Reposition();
    }

    //Default
    protected virtual void InitTopCenter() {
        panel.HelpMessageLabel.gameObject.SetActive(false);
        panel.HelpMessageLabel.text = string.Empty;
    }

    //Default
    protected virtual void InitBottomLeftButton()
    {
        panel.DirectionButton.SetActive(true);

        // A GAMEPLAY_ONOFF value of 0 turns the speed feature off: the button is hidden, the
        // stored speed is reset to 0 and timeScale is forced to 1. Otherwise timeScale comes from
        // GAMEPLAY_SPEED_1 when the stored speed is 0, and from GAMEPLAY_SPEED_2 for any other
        // value.
        if ((int)TableManager.GetFixCByParameter("GAMEPLAY_ONOFF").Value == 0)
        {
            panel.speedButton.SetActive(false);
            Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
            Time.timeScale = 1;
        }
        else
        {
            panel.speedButton.SetActive(true);
            Time.timeScale = Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() == 0 ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value;
        }
        // Button visuals are refreshed only after the speed state above is settled.
        UpdateGameSpeedButton();

        // The pref defaults to 1 when nothing is stored, and only 0 counts as OFF.
        int iOnOff = Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1);
        if (iOnOff == 0)
            panel.DirectionOnOffLabel.text = "OFF";
        else
            panel.DirectionOnOffLabel.text = "ON";

        UIEventListener.Get(panel.DirectionButton).onClick = SelectDirectionOnOffButton;
        UIEventListener.Get(panel.speedButton).onClick = SelectGameSpeedButton;

        // repositionNow defers the layout to the grid's next update, after the SetActive changes
        // above take effect.
        panel.BottomLeftGrid.repositionNow = true;
    }

    //Default
    protected virtual void InitTopRightButton() {
        panel.viewButton.SetActive(true);

        // The auto button shows when the current quest index is above AUTOBATTLE_OPEN_EPISODE, or
        // when the last quest index is. A null quest or index 0 falls through to the second check.
        // With a threshold of 3, a current index of 2 and a last index of 5, the button shows.
        if ((Singleton<GameManager>.instance.NetdataManager.GetQuest() != null &&
            Singleton<GameManager>.instance.NetdataManager.GetQuest().idx != 0 &&
            Singleton<GameManager>.instance.NetdataManager.GetQuest().idx > (int)TableManager.GetFixCByParameter("AUTOBATTLE_OPEN_EPISODE").Value) ||
            Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() > (int)TableManager.GetFixCByParameter("AUTOBATTLE_OPEN_EPISODE").Value)
        {
            panel.autoButton.SetActive(true);
        }
        else
        {
            panel.autoButton.SetActive(false);
        }

        panel.chatButton.SetActive(true);
        panel.pauseButton.SetActive(true);

        UIEventListener.Get(panel.viewButton).onClick = SeletViewButton;
        UIEventListener.Get(panel.autoButton).onClick = SelectAutoButton;
        UIEventListener.Get(panel.chatButton).onClick = SelectChatButton;
        UIEventListener.Get(panel.pauseButton).onClick = SelectPauseButton;

        panel.SkipButton.SetActive(false);

        //default

        LDCameraController.CameraModeType eCurruntMode = (LDCameraController.CameraModeType)Enum.Parse(typeof(LDCameraController.CameraModeType), PlayerPrefs.GetString("CameraType", LDCameraController.CameraModeType.AUTO.ToString()));
        SetCameraModeViewType(eCurruntMode);

        panel.AutoOnOffLabel.text = Singleton<GameManager>.instance.GamedataManager.IsSkillAutoActive() ? "ON" : "OFF";
        panel.pauseButton.SetActive(true);
        // The final chat button visibility comes from this tutorial check and overrides the
        // unconditional activation earlier in this method.
        panel.chatButton.SetActive(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.INGAME_PAUSE_BUTTON));

        panel.TopRightGrid.repositionNow = true;
        panel.TotalPointGroup.SetActive(false);
    }

    //Default
    protected virtual void InitMidRight() {
        // The minimap stays hidden until SetMiniMap is called.
        panel.MiniMapGroup.SetActive(false);

        panel.stepGroup.SetActive(false);
    }

    /// <summary>
    /// A null controller hides the boss group, otherwise the group is filled from that controller.
    /// The grid is repositioned at once in both cases.
    /// </summary>
    public virtual void ShowBossInfoGroup(LDPlayerController playerController) {
        if (playerController == null) {
            panel.bossInfoGroup.gameObject.SetActive(false);
        }
        else {
            panel.bossInfoGroup.gameObject.SetActive(true);
            panel.bossInfoGroup.SetBossInfo(playerController);
        }
        panel.TopLeftGrid.Reposition();
    }

    public virtual void ShowBossAppear() {
        // The guard leaves an already active group as it is.
        if(false == panel.BossAppearGroup.activeSelf) {
            panel.BossAppearGroup.SetActive(true);
        }
    }

    public virtual void BossAppearEnd() {
        // Passing true includes inactive children. Every tween is rewound and played forward
        // before the group is hidden, so the next activation starts from the first frame.
        foreach(UITweener tweener in panel.BossAppearGroup.GetComponentsInChildren<UITweener>(true))
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }

        panel.BossAppearGroup.SetActive(false);
    }

    public virtual void ShowMainMessage(BaseGamePanel.MESSAGE type) {

        // The group is hidden first; the label helper reactivates it and restarts its tweens, so a
        // new message replaces the current one. For FAIL and VICTORY outside MULTI_PVP the group
        // stays hidden.
        panel.mainMessageGroup.SetActive(false);

        switch (type) {
            case BaseGamePanel.MESSAGE.BATTLE_TEAMSTART:

                // The help label fades from 0 to 1 over 0.4 seconds after a 0.8 second delay.
                panel.HelpMessageLabel.gameObject.SetActive(true);
                panel.HelpMessageLabel.alpha = 0;

                var alphaTw = TweenAlpha.Begin(panel.HelpMessageLabel.gameObject, 0.4f, 1.0f);
                alphaTw.from = 0f;
                alphaTw.to = 1.0f;
                alphaTw.delay = 0.8f;

                // The team index is prefixed to the localised text, so team 2 gives "2" followed
                // by the text.
                mainMessageLabelTweenResetStart(Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString() + TableManager.ParseUICode("Hall_of_Victory_UI_02"));
                break;

            case BaseGamePanel.MESSAGE.BATTLE_START:
                
                panel.HelpMessageLabel.gameObject.SetActive(true);
                panel.HelpMessageLabel.alpha = 0;

                var tween = TweenAlpha.Begin(panel.HelpMessageLabel.gameObject, 0.4f, 1.0f);
                tween.from = 0f;
                tween.to = 1.0f;
                tween.delay = 0.8f;
                
                mainMessageLabelTweenResetStart(TableManager.ParseUICode("Battle_UI_01"));
                break;

            case BaseGamePanel.MESSAGE.BATTLE_NEXT:
                mainMessageLabelTweenResetStart(TableManager.ParseUICode("Battle_UI_02"));
                break;

            case BaseGamePanel.MESSAGE.BATTLE_FAIL:

                // The sand clock stops rotating once the battle has ended.
                panel.clearTimeSandClock.GetComponent<TweenRotation>().enabled = false;
                panel.HelpMessageLabel.gameObject.SetActive(false);
                // Only multi-player PvP shows a failure banner.
                if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.MULTI_PVP)
                {
                    mainMessageLabelTweenResetStart(TableManager.ParseUICode("Battle_UI_03"));
                }
                else
                {
                    panel.mainMessageGroup.SetActive(false);
                }
                break;

            case BaseGamePanel.MESSAGE.BATTLE_TIME_OVER:

                panel.HelpMessageLabel.gameObject.SetActive(false);
                panel.clearTimeSandClock.GetComponent<TweenRotation>().enabled = false;
                mainMessageLabelTweenResetStart(TableManager.ParseUICode("In_Game_UI_8"));
                break;

            case BaseGamePanel.MESSAGE.BATTLE_VICTORY:

                panel.HelpMessageLabel.gameObject.SetActive(false);
                panel.clearTimeSandClock.GetComponent<TweenRotation>().enabled = false;

                if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.MULTI_PVP)
                {
                    mainMessageLabelTweenResetStart(TableManager.ParseUICode("Battle_UI_05"));
                }
                else
                {
                    panel.mainMessageGroup.SetActive(false);
                }
                break;
        }

        
    }

    public virtual void ShowBuffMessage(LDBuffProperty buff) {
        
        // Hidden and then reshown through the helper, so each new buff restarts the scale and
        // alpha tweens.
        panel.buffMessageGroup.SetActive(false);

        buffMessageLabelTweenResetStart(buff.BuffName);

        
    }

    /// <summary>
    /// Prefab choice: TeamNumber 1 gets the enemy style, a dragon controller gets the boss style,
    /// anything else the default. The team check comes first, so a dragon on team 1 gets the enemy
    /// prefab.
    /// </summary>
    public virtual void ShowDamageInfoUI(DamageInfoUI.Damage type, LDPawn ldPawn, int Value, int hitAttributeType) {

        GameObject ObjDamageInfo = null;

        if (ldPawn.kLDPlayerController.GetLDPawnStat().TeamNumber == 1)
        {
            ObjDamageInfo = NGUITools.AddChild(panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.ENEMY_DAMAGE_INFO_UI));
        }
        else if (ldPawn.kLDPlayerController is LDDragonController)
        {
            ObjDamageInfo = NGUITools.AddChild(panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.BOSS_DAMAGE_INFO_UI));
        }
        else
        {
            ObjDamageInfo = NGUITools.AddChild(panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.DAMAGE_INFO_UI));
        }

        // The prefab is expected to carry DamageInfoUI; if it does not, SetPlayer throws.
        DamageInfoUI damageInfoUI = ObjDamageInfo.GetComponent<DamageInfoUI>();

        damageInfoUI.SetPlayer(ldPawn.gameObject);

        // Each listed case passes DamageShowCount % 3 as the slot and then advances the count. An
        // unlisted type leaves the popup bound to the pawn with no value and the count unchanged.
        switch (type) {
            case DamageInfoUI.Damage.NORMAL_DAMAGE:
                damageInfoUI.SetDamageCount(Value, (DamageShowCount % 3), false);
                DamageShowCount += 1;
                break;
            case DamageInfoUI.Damage.NORMAL_DAMAGE_LINK_ACTION:
                damageInfoUI.SetDamageCount(Value, (DamageShowCount % 3), true);
                DamageShowCount += 1;
                break;
            case DamageInfoUI.Damage.CRITICAL_DAMAGE:
                damageInfoUI.SetCriticalDamageCount(Value, (DamageShowCount % 3), false);
                DamageShowCount += 1;
                break;
            case DamageInfoUI.Damage.CRITICAL_DAMAGE_LINK_ACTION:
                damageInfoUI.SetCriticalDamageCount(Value, (DamageShowCount % 3), true);
                DamageShowCount += 1;
                break;
            case DamageInfoUI.Damage.SKILL_NORMAL_DAMAGE:
                damageInfoUI.SetSkillDamageCount(Value, (DamageShowCount % 3), false);
                DamageShowCount += 1;
                break;
            case DamageInfoUI.Damage.SKILL_NORMAL_DAMAGE_LINK_ACTION:
                damageInfoUI.SetSkillDamageCount(Value, (DamageShowCount % 3), true);
                DamageShowCount += 1;
                break;
            case DamageInfoUI.Damage.SKILL_CRITICAL_DAMAGE:
                damageInfoUI.SetSkillCriticalDamageCount(Value, (DamageShowCount % 3), false);
                DamageShowCount += 1;
                break;
            case DamageInfoUI.Damage.SKILL_CRITICAL_DAMAGE_LINK_ACTION:
                damageInfoUI.SetSkillCriticalDamageCount(Value, (DamageShowCount % 3), true);
                DamageShowCount += 1;
                break;
            case DamageInfoUI.Damage.DOT_DAMAGE:
                damageInfoUI.SetDotDamageCount(Value, (DamageShowCount % 3));
                DamageShowCount += 1;
                break;
        }

        // A value of 0 means no smite marker; any other value is passed on together with the
        // damage type.
        if (hitAttributeType != 0)
        {
            damageInfoUI.SetSmite(hitAttributeType, type);
        }
    }

    /// <summary>
    /// Prefab selection is the same as for damage. Only HEAL and MP advance DamageShowCount,
    /// although neither passes a slot, which shifts the slot of the next damage popup. Value
    /// defaults to 0 for cases that show no number.
    /// </summary>
    public virtual void ShowNoneDamageInfoUI(DamageInfoUI.NoneDamage type, LDPawn ldPawn, int Value = 0) {

        GameObject ObjDamageInfo = null;

        if (ldPawn.kLDPlayerController.GetLDPawnStat().TeamNumber == 1)
        {
            ObjDamageInfo = NGUITools.AddChild(panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.ENEMY_DAMAGE_INFO_UI));
        }
        else if (ldPawn.kLDPlayerController is LDDragonController)
        {
            ObjDamageInfo = NGUITools.AddChild(panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.BOSS_DAMAGE_INFO_UI));
        }
        else
        {
            ObjDamageInfo = NGUITools.AddChild(panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.DAMAGE_INFO_UI));
        }

        DamageInfoUI damageInfoUI = ObjDamageInfo.GetComponent<DamageInfoUI>();

        damageInfoUI.SetPlayer(ldPawn.gameObject);

        switch (type)
        {
            case DamageInfoUI.NoneDamage.HEAL:
                damageInfoUI.SetHealCount(Value);
                DamageShowCount += 1;
                break;
            case DamageInfoUI.NoneDamage.MP:
                damageInfoUI.SetMpHealCount(Value);
                DamageShowCount += 1;
                break;
            case DamageInfoUI.NoneDamage.DEFENCE:
                damageInfoUI.SetDefenceCount(Value);
                break;
            case DamageInfoUI.NoneDamage.DODGE:
                damageInfoUI.SetDodge();
                break;
            case DamageInfoUI.NoneDamage.RESISTANCE:
                damageInfoUI.SetResistance();
                break;
            case DamageInfoUI.NoneDamage.IMMUNE:
                damageInfoUI.SetImmune();
                break;
            case DamageInfoUI.NoneDamage.FAIL:
                damageInfoUI.SetFail();
                break;

        }
    }

    /// <summary>
    /// Same prefab choice as the damage popups; shows free text and leaves DamageShowCount alone.
    /// </summary>
    public virtual void ShowDamageInfoString(LDPawn ldPawn, string valueString)
    {
        GameObject ObjDamageInfo = null;

        if (ldPawn.kLDPlayerController.GetLDPawnStat().TeamNumber == 1)
        {
            ObjDamageInfo = NGUITools.AddChild(panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.ENEMY_DAMAGE_INFO_UI));
        }
        else if (ldPawn.kLDPlayerController is LDDragonController)
        {
            ObjDamageInfo = NGUITools.AddChild(panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.BOSS_DAMAGE_INFO_UI));
        }
        else
        {
            ObjDamageInfo = NGUITools.AddChild(panel.DamageInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.DAMAGE_INFO_UI));
        }

        DamageInfoUI damageInfoUI = ObjDamageInfo.GetComponent<DamageInfoUI>();
        damageInfoUI.SetPlayer(ldPawn.gameObject);
        damageInfoUI.SetStringLabel(valueString);
    }

    /// <summary>
    /// The new widget joins the distance list and the list is resorted at once, so its depth is
    /// correct from the first frame.
    /// </summary>
    public virtual void AddPlayerInfoUI(UI_OBJECT uiObjType, LDPawn ldPawn) {
        GameObject ObjPlayerInfo = NGUITools.AddChild(panel.PlayerInfoRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(uiObjType));
        
        PlayerInfoUI playerInfoUI = ObjPlayerInfo.GetComponent<PlayerInfoUI>();

        playerInfoUI.SetPlayer(ldPawn.gameObject);

        PlayerInfoDistanceList.Add(playerInfoUI);
        SortDepthPlayerInfo();
    }
    

    /// <summary>
    /// Hides every widget, then calls ShowLevelup only for widgets whose controller is on team 1
    /// and whose GroupIdx appears in the list. A null list just hides them all, and a repeated
    /// index calls ShowLevelup again.
    /// </summary>
    public void SetPlayerInfoByGameEnd(List<int> levelUpCharList)
    {
        for (int i = 0; PlayerInfoDistanceList != null && i < PlayerInfoDistanceList.Count; i++)
        {
            if (PlayerInfoDistanceList[i] == null)
                continue;

            PlayerInfoDistanceList[i].HideInfoUI();
            for (int j = 0; levelUpCharList != null && j < levelUpCharList.Count; j++)
            {
                if (PlayerInfoDistanceList[i].ldPlayerController != null &&
                    PlayerInfoDistanceList[i].ldPlayerController.GetLDPawnStat().TeamNumber == 1 &&
                    PlayerInfoDistanceList[i].ldPlayerController.GetLDPawnStat().GroupIdx == levelUpCharList[j])
                {
                    PlayerInfoDistanceList[i].ShowLevelup();
                }
            }
        }
    }

    //플레이어 정보들의 Depth를 정렬하여 맞춰준다.
    public void SortDepthPlayerInfo() {
        
        // Removal is in place, and i-- keeps the element that shifts into slot i from being
        // skipped. Unity's overloaded == also treats destroyed objects as null.
        for (int i = 0; i < PlayerInfoDistanceList.Count; i++) {
            if(PlayerInfoDistanceList[i] == null)
            {
                PlayerInfoDistanceList.RemoveAt(i);
                i--;
            }
        }

        // Ascending by screen distance, so index 0 is the nearest. List.Sort is unstable, so
        // widgets at equal distances may swap order between calls.
        PlayerInfoDistanceList.Sort(delegate (PlayerInfoUI x, PlayerInfoUI y) {
            if (x.GetScreenDistance() < y.GetScreenDistance()) return -1;
            if (x.GetScreenDistance() > y.GetScreenDistance()) return 1;
            return 0;
        });

        for (int i = 0; i < PlayerInfoDistanceList.Count; i++) {
            //디스턴스 역순으로 depth가 앞에 가서 그려지도록. 1씩 내림
            if (null == PlayerInfoDistanceList[i].depthPanel) {
                PlayerInfoDistanceList[i].depthPanel = PlayerInfoDistanceList[i].gameObject.AddComponent<UIPanel>();
            } 

            UIPanel uiPanel = PlayerInfoDistanceList[i].depthPanel;
            // With a panel depth of 10 and three widgets, the depths are 9, 8 and 7, so the
            // nearest draws on top and all stay below the main panel. A UIPanel is added on demand
            // so each widget can hold its own depth.
            uiPanel.depth = (panel.CachedUIPanel.depth - 1) - i;
        }
    }

    public virtual void InitSkillGroupUI() {
        // Clears both the children and the dictionary, so the same ClassID keys can be added
        // again.
        Util.RemoveAllChild(panel.SkillGroupRoot, false);

        sumSkillUseDirUICount = 0;
        skillGroupList.Clear();
    }

    public virtual void AttachSkillGroupUI(UI_OBJECT uiObjType, LDPlayerController ldPlayerController) {
        GameObject Obj = NGUITools.AddChild(panel.SkillGroupRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(uiObjType));
        // The name is the child count after adding, so the third group is named "3". The x offset
        // is 145 per group already stored (0, 145, 290), since Count is read before this group's
        // Add; the grid reposition below may then override it.
        Obj.name = panel.SkillGroupRoot.transform.childCount.ToString();
        Obj.transform.localPosition = Variable.GetVector3(skillGroupList.Count * 145, 0, 0);

        SkillGroupUI skillGroupUI = Obj.GetComponent<SkillGroupUI>();
        skillGroupUI.SetSkillGroupUI(ldPlayerController);

        // Throws if this ClassID is already registered.
        skillGroupList.Add(ldPlayerController.GetLDPawnStat().ClassID, skillGroupUI);
        panel.SkillGroupRoot.GetComponent<UIGrid>().repositionNow = true;
    }

    public virtual void AddSkillUseDirectionUI(long classID, string skillName, bool bAttackSkill, bool bComboSkill) {
        GameObject obj = null;

        if (bAttackSkill) {
            // && binds tighter than ||, so attack items go to the left grid when the
            // SkillDirection pref is 0, or in PvP when PVP_LINKSKILL_DIRECTION_ONOFF is 0;
            // otherwise they go to the right root. Buff items always go to the left grid.
            if (Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1) == 0 ||
                Util.IsPVPGame() && TableManager.GetFixCByParameter("PVP_LINKSKILL_DIRECTION_ONOFF").Value == 0) {
                obj = NGUITools.AddChild(panel.SkillDirectionGrid.gameObject, panel.SkillDirectionAttackItemObj);
            } else {
                obj = NGUITools.AddChild(panel.SkillDirectionGrid_Right, panel.SkillDirectionAttackItemObj);
            }


        } else {
            obj = NGUITools.AddChild(panel.SkillDirectionGrid.gameObject, panel.SkillDirectionBuffItemObj);
        }

        if (null != obj && null != obj.GetComponent<SkillDirectionItem>()) {
            obj.GetComponent<SkillDirectionItem>().SetSkillInfo(skillName, bComboSkill);

            // For each group, calls SkillOnPress with false on the skill1 button and then on the
            // skill2 button. A group with no skill1 child skips skill2 as well, because of the
            // continue.
            foreach (SkillGroupUI skillGroupUI in skillGroupList.Values) {
                if (skillGroupUI.skill1Root.transform.childCount == 0)
                    continue;

                GameObject skill1Obj = skillGroupUI.skill1Root.transform.GetChild(0).gameObject;
                skill1Obj.GetComponent<Common_SkillInGame>().SkillOnPress(skill1Obj, false);

                if (skillGroupUI.skill2Root.transform.childCount == 0)
                    continue;

                GameObject skill2Obj = skillGroupUI.skill2Root.transform.GetChild(0).gameObject;
                skill2Obj.GetComponent<Common_SkillInGame>().SkillOnPress(skill2Obj, false);
            }
        }

        panel.ChangeSkillUseDirUI();
    }

    //Default
    public virtual void ChangeSkillUseDirUI()
    {
        panel.SkillDirectionGrid.repositionNow = true;
    }

    /// <summary>
    /// LinkCount 1 and 2 choose their own group and gap; any other value, including 0 or a
    /// negative, uses the three-link group. The marker's x is then reset to -218, keeping y and z.
    /// </summary>
    public virtual void SetMiniMap(int LinkCount) {
        panel.MiniMapGroup.SetActive(true);
        panel.MiniMapLink1Group.SetActive(false);
        panel.MiniMapLink2Group.SetActive(false);
        panel.MiniMapLink3Group.SetActive(false);

        switch (LinkCount) {
            case 1:
                panel.MiniMapLink1Group.SetActive(true);
                MovePos = panel.Link1MoveGap;
                break;
            case 2:
                panel.MiniMapLink2Group.SetActive(true);
                MovePos = panel.Link2MoveGap;
                break;
            default:
                panel.MiniMapLink3Group.SetActive(true);
                MovePos = panel.Link3MoveGap;
                break;
        };

        panel.MiniMap_MyPos.localPosition = Variable.GetVector3(-218f, panel.MiniMap_MyPos.localPosition.y, panel.MiniMap_MyPos.localPosition.z);
    }

    public virtual void MoveMiniMap(int MoveLink) {
        // Tweens over 2 seconds from the current x to x plus MovePos: from -218 with a step of 100
        // it goes to -118. Called mid-tween, it starts from the current interpolated position.
        TweenPosition.Begin(panel.MiniMap_MyPos.gameObject, 2f, Variable.GetVector3(panel.MiniMap_MyPos.localPosition.x + MovePos, panel.MiniMap_MyPos.localPosition.y, panel.MiniMap_MyPos.localPosition.z));
    }

    public virtual void SetStageNameLabel() {
        panel.stageNameLabel.text = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageName;
    }

    public virtual void SetClearTime() {
        // Seconds are truncated to int. Ten or fewer seconds switches to the red warning style
        // with the sand clock. Both branches format HH:MM:SS, so 75 gives "00:01:15".
        // TimeSpan.Hours excludes whole days, so 25 hours shows as "01".
        int iLeftTime = (int)Singleton<GameManager>.instance.GamedataManager.GetLeftPlayTimeSecond();
        if (iLeftTime <= 10)
        {
            panel.clearTimeBgSprite.gameObject.SetActive(true);
            panel.clearTimeSandClock.gameObject.SetActive(true);
            panel.clearTimeLabel.color = Color.red;

            TimeSpan time = TimeSpan.FromSeconds(iLeftTime);
            panel.clearTimeLabel.text = time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + (time.Seconds).ToString("00");
        }
        else
        {
            panel.clearTimeBgSprite.gameObject.SetActive(false);
            panel.clearTimeSandClock.gameObject.SetActive(false);
            panel.clearTimeLabel.color = Color.white;

            TimeSpan time = TimeSpan.FromSeconds(iLeftTime);
            panel.clearTimeLabel.text = time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + (time.Seconds).ToString("00");
        }
    }

    /// <summary>
    /// Shows or hides the player info, the damage popups and the four corner anchors found by name
    /// directly under the panel.
    /// </summary>
    public virtual void SetDirectionUI(bool bSetActive) {
        panel.PlayerInfoRoot.SetActive(bSetActive);
        SetDirectionDamageUI(bSetActive);

        FindAndChangeObjectActivationAtFirst(panel.transform, "Anchor_TopLeft", bSetActive);
        FindAndChangeObjectActivationAtFirst(panel.transform, "Anchor_TopRight", bSetActive);
        FindAndChangeObjectActivationAtFirst(panel.transform, "Anchor_BotLeft", bSetActive);
        FindAndChangeObjectActivationAtFirst(panel.transform, "Anchor_BotRight", bSetActive);
    }

    public virtual void SetDirectionDamageUI(bool bSetActive) {
        panel.DamageInfoRoot.SetActive(bSetActive);
    }

    public static void FindAndChangeObjectActivationAtFirst(Transform kRoot, string strObjectName, bool bSetActive) {
        // Transform.FindChild matches by name among direct children; an anchor that is missing is
        // silently ignored.
        Transform kFindRoot = kRoot.FindChild(strObjectName);
        if (kFindRoot != null) {
            kFindRoot.gameObject.SetActive(bSetActive);
        }
    }

    /// <summary>
    /// Sprite variant of the banner: clears the text, sets the sprite, then rewinds and replays
    /// both tweens.
    /// </summary>
    void mainMessageSpriteTweenResetStart(string spriteName) {

        if (panel.mainMessageGroup == null) return;

        panel.mainMessageGroup.SetActive(true);
        panel.mainMessageSprite.gameObject.SetActive(true);
        
        panel.mainMessageLabel.text = string.Empty;

        Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(panel.mainMessageSprite, spriteName, 1.23f);

        panel.mainMessageGroup.GetComponent<TweenScale>().ResetToBeginning();
        panel.mainMessageGroup.GetComponent<TweenScale>().PlayForward();
        panel.mainMessageGroup.GetComponent<TweenAlpha>().ResetToBeginning();
        panel.mainMessageGroup.GetComponent<TweenAlpha>().PlayForward();
    }

    /// <summary>
    /// Label variant: hides the sprite, and because the tweens are rewound before playing, repeated
    /// calls replay the animation from the start. Both tween components are expected on the group.
    /// </summary>
    void mainMessageLabelTweenResetStart(string mainString) {

        if (panel.mainMessageGroup == null) return;

        panel.mainMessageGroup.SetActive(true);
        panel.mainMessageSprite.gameObject.SetActive(false);

        panel.mainMessageLabel.text = mainString;

        panel.mainMessageGroup.GetComponent<TweenScale>().ResetToBeginning();
        panel.mainMessageGroup.GetComponent<TweenScale>().PlayForward();
        panel.mainMessageGroup.GetComponent<TweenAlpha>().ResetToBeginning();
        panel.mainMessageGroup.GetComponent<TweenAlpha>().PlayForward();
    }

    void buffMessageLabelTweenResetStart(string buffString) {

        if (panel.buffMessageGroup == null) return;

        panel.buffMessageGroup.SetActive(true);

        panel.buffMessageLabel.text = buffString;

        panel.buffMessageGroup.GetComponent<TweenScale>().ResetToBeginning();
        panel.buffMessageGroup.GetComponent<TweenScale>().PlayForward();
        panel.buffMessageGroup.GetComponent<TweenAlpha>().ResetToBeginning();
        panel.buffMessageGroup.GetComponent<TweenAlpha>().PlayForward();

    }

    /// <summary>
    /// Only a stored 0 becomes 1; any other value becomes 0. Later AddSkillUseDirectionUI calls
    /// read the new value to choose the grid.
    /// </summary>
    public void SelectDirectionOnOffButton(GameObject go) {
        int iOnOff = Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1);

        if (iOnOff == 0)
        {
            panel.DirectionOnOffLabel.text = "ON";
            Singleton<GameManager>.instance.NetdataManager.SetPlayerPref("SkillDirection", 1);
        }
        else
        {
            panel.DirectionOnOffLabel.text = "OFF";
            Singleton<GameManager>.instance.NetdataManager.SetPlayerPref("SkillDirection", 0);
        }
    }

    public void SeletViewButton(GameObject go) {
        // The camera controller steps to its next mode and the button shows the result.
        // GetComponent returns null if the current app state is not the game state.
        LDCameraController.CameraModeType eCurruntMode = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.CameraController.ChangeNextCamMode();
        SetCameraModeViewType(eCurruntMode);
    }

    public void SeletChatButton(GameObject go) {
    }

    //Default
    protected virtual void SelectAutoButton(GameObject go)
    {
        // Works only when the tutorial allows it: flips the auto-skill flag, refreshes the label
        // and tells the game board to update.
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.SKILL_AUTO_BUTTON))
        {
            Singleton<GameManager>.instance.GamedataManager.SetSkillAutoActive(!Singleton<GameManager>.instance.GamedataManager.IsSkillAutoActive());
            panel.AutoOnOffLabel.text = Singleton<GameManager>.instance.GamedataManager.IsSkillAutoActive() ? "ON" : "OFF";

            Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.UpdateAutoSkill();
        }
    }

    //Default
    protected virtual void SelectChatButton(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHAT_PANEL);
    }

    public void SelectPauseButton(GameObject go) {

        // Ignored outside the game state or after the game is cleared. The camera shake is stopped
        // before time is frozen with timeScale 0, and the pause panel receives a multiplier of 1.
        if (!(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME)) return;
        if ((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.IsGameClear()) return;

        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.CameraController.m_CameraBase.DeActiveShake();

        float ProceduralTimeMultiplier = 1.0f;
        Time.timeScale = 0f;
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PAUSE_PANEL, ProceduralTimeMultiplier);
    }

    //default
    public virtual  void SelectSkip(GameObject go) {
        // Time stays frozen while the popup is open. Confirming stores a per-uid PlayerPrefs key
        // so the skip persists, requests the character list and tracks an event. Both confirm and
        // cancel set timeScale back to 1, whatever game speed was chosen.
        Time.timeScale = 0;
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Skip_Intro", null, () => {
            LD.Account ac = Singleton<GameManager>.instance.NetdataManager.GetAccount();
            PlayerPrefs.SetString("ShowIntro_" + ac.uid, "1");
            Singleton<GameManager>.instance.NetworkManager.CharacterListReq();
            ValuePotionManager.TrackEvent("INTRO_STAGE_SKIP");
            Time.timeScale = 1;
        }, () => {
            Time.timeScale = 1;
        }, true);
    }

    public virtual void SelectLogOut(GameObject go) {
        // Time stays frozen while the popup is open. On confirm, the platform type decides between
        // the platform logout and reloading the "ReStart" scene. Both choices set timeScale back
        // to 1.
        Time.timeScale = 0;
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Login_Another", null, () => {
            if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)//플랫폼 로그아웃일때 처리
            {
                Util.DradevoLogout();
            }
            else
                Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
            Time.timeScale = 1;
        }, () => {
            Time.timeScale = 1;
        }, true);

    }

    public void SetCameraModeViewType(LDCameraController.CameraModeType modeType)
    {
        // AUTO shows the image; MODE1 and MODE2 show the label "1" or "2". Any other mode leaves
        // the button unchanged.
        if (modeType == LDCameraController.CameraModeType.AUTO)
        {
            panel.viewButtonImage.SetActive(true);
            panel.viewButtonLabel.gameObject.SetActive(false);
        }
        else if (modeType == LDCameraController.CameraModeType.MODE1)
        {
            panel.viewButtonImage.SetActive(false);
            panel.viewButtonLabel.gameObject.SetActive(true);
            panel.viewButtonLabel.text = "1";
        }
        else if (modeType == LDCameraController.CameraModeType.MODE2)
        {
            panel.viewButtonImage.SetActive(false);
            panel.viewButtonLabel.gameObject.SetActive(true);
            panel.viewButtonLabel.text = "2";
        }
    }

    public void SelectGameSpeedButton(GameObject go) {
        // Toggles between 0 and 1, and any other stored value becomes 0. timeScale then uses the
        // same table lookup as initialisation.
        Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() == 0 ? 1 : 0);
        Time.timeScale = Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() == 0 ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value;
        UpdateGameSpeedButton();
    }

    public void UpdateGameSpeedButton() {
        // Speed 0 spins the background one full turn every 3 seconds, speed 1 every 1.5 seconds,
        // looping. "to" is set relative to "from", so each turn is -360 degrees from the current
        // angle. Any other value leaves the visuals unchanged.
        switch (Singleton<GameManager>.instance.GamedataManager.GetGameSpeed()) {
            case 0:
                panel.normalSpeedGroup.SetActive(true);
                panel.fastSpeedGroup.SetActive(false);
                var tween = TweenRotation.Begin(panel.speedBackGroup, 3f, Quaternion.Euler(Variable.GetVector3(0, 0, -360)));
                tween.to = Variable.GetVector3(0, 0, tween.from.z - 360);
                tween.style = UITweener.Style.Loop;
                break;
            case 1:
                panel.normalSpeedGroup.SetActive(false);
                panel.fastSpeedGroup.SetActive(true);
                var fastTween = TweenRotation.Begin(panel.speedBackGroup, 1.5f, Quaternion.Euler(Variable.GetVector3(0, 0, -360)));
                fastTween.to = Variable.GetVector3(0, 0, fastTween.from.z - 360);
                fastTween.style = UITweener.Style.Loop;
                break;
        }
    }

    //default
    public virtual void RegistEventByGameUI()
    {
        // Registers the depth sort as an event callback. Pair it with RemoveEventByGameUI, or the
        // listener keeps a delegate to this instance. Delegate equality compares target and
        // method, so the new delegate created for removal still matches.
        EventListener.RegistEvent(SortDepthPlayerInfo);
    }

    //Default
    public virtual void RemoveEventByGameUI()
    {
        EventListener.RemoveEvent(SortDepthPlayerInfo);
    }


    //Default
    public virtual void OnDestroy()
    {

    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleMapPanel : BasePanel
{
    /// <summary>
    /// Each constant is an index into ArrButton; Init binds click handlers by these same positions,
    /// so the inspector order of ArrButton must match this numbering.
    /// </summary>
    public struct BTN_TYPE
    {
        public const int ADVNETURE = 0;
        public const int IMMORTAL = 1;
        public const int FRIEND = 2;
        public const int GUILD = 3;
        public const int HEROES_TOWER = 4;
        public const int PVP = 5;
        public const int TRAINNING_TICKET = 6;
        public const int WEEKLY = 7;
        public const int JEWEL = 8;
        public const int SPIRIT_SANCTUM = 9;
        public const int MULTI_PVP = 10;
        /// <summary>
        /// Count of button types, one past the last index.
        /// </summary>
        public const int MAX = 11;
    }

    /// <summary>
    /// Left and right halves of the map background; WaitFrameFocus adds their widths to get the
    /// scrollable width used for focusing.
    /// </summary>
    public UITexture LeftBgSprite;
    public UITexture RightBgSprite;
    public UIScrollView ScrollView;
    public UIDragScrollView DragObj;
    /// <summary>
    /// Expected to hold at least MAX entries, each with "Label" and "LockIcon" children, because
    /// Init indexes up to 10 and CheckEnterAbleBtn looks both children up without null checks.
    /// </summary>
    public GameObject[] ArrButton;

    /// <summary>
    /// Edge indicators that Update turns on when a marked button lies past the left or right edge
    /// of the scroll view.
    /// </summary>
    public GameObject LeftAddObj;
    public GameObject RightAddObj;

    // 화살표 가이드..
    public GameObject GuideArrowRoot;
    /// <summary>
    /// Time the guide-arrow countdown started; reset by Init and by every OnShowPanel event.
    /// </summary>
    float GuideCheckStartTime = 0f;


    /// <summary>
    /// Scratch list rebuilt on each throttled Update pass with the "NewObject" children found under
    /// the buttons.
    /// </summary>
    private List<Transform> IsInNewObjCheckList = new List<Transform>();

    /// <summary>
    /// Latest friend boss list from the server; stays null until FriendBossListAck runs, and
    /// CheckFriendBossNewLabel does nothing while it is null.
    /// </summary>
    LD.EFFriendBossList.Ack friendBossListAck = null;
    float LastUpdateTime = 0;

    /// <summary>
    /// Set once the OnShowPanel handler has been removed, so Hide followed by Destroy unsubscribes
    /// only once.
    /// </summary>
    bool HideAction = false;

    void Update()
    {
        // Throttles the off-screen and friend boss checks to roughly every 0.1 s instead of every
        // frame.
        if (Time.time - LastUpdateTime > 0.1f)
        {
            if (ArrButton != null && ArrButton.Length > 0)
            {
                LastUpdateTime = Time.time;

                // Cleared and refilled each pass so buttons whose NewObject was removed since the
                // last pass stop counting.
                IsInNewObjCheckList.Clear();
                for (int i = 0; i < ArrButton.Length; i++)
                {
                    if (ArrButton[i].transform.FindChild("NewObject") != null)
                        IsInNewObjCheckList.Add(ArrButton[i].transform.FindChild("NewObject").transform);
                }

                if (IsInNewObjCheckList.Count > 0)
                {
                    LeftAddObj.SetActive(false);
                    RightAddObj.SetActive(false);

                    // Corner 0 is the panel's bottom-left and corner 2 its top-right, so comparing
                    // x against them tells whether a marked button sits beyond the left or right
                    // visible edge.
                    Vector3[] corners = ScrollView.panel.worldCorners;

                    for (int i = 0; i < IsInNewObjCheckList.Count; i++)
                    {
                        // 왼쪽 스크린 벗어남
                        if (IsInNewObjCheckList[i].position.x < corners[0].x)
                            LeftAddObj.SetActive(true);

                        // 우 스크린 벗어남
                        if (IsInNewObjCheckList[i].position.x > corners[2].x)
                            RightAddObj.SetActive(true);
                    }
                }

                // Re-evaluated here because a boss entry's ttl can expire while the panel stays
                // open, even though no new response arrives.
                CheckFriendBossNewLabel();
            }
        }

        // 인게임입장 가이드 화살표
        if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() <= TableManager.GetFixCByParameter("GUIDE_LIMIT_LEVEL_2").Value &&
          Time.time - GuideCheckStartTime > TableManager.GetFixCByParameter("GUIDE_SHOW_TIME").Value &&
          Singleton<GameManager>.instance.UIManager.GetEndingPopupPanel() == null &&
          Singleton<GameManager>.instance.UIManager.GetPopupPanel() == null &&
          Singleton<GameManager>.instance.UIManager.GetSubPagePanel(UI_PANEL.ASSET_PANEL, UI_PANEL.STAGE_MAP_ENTER_PAENL) == null &&
          !GuideArrowRoot.activeSelf)
        {
            // Reached only when the account level is at or below the guide limit, GUIDE_SHOW_TIME
            // has passed since the last reset, no popup, ending popup or listed subpage is open,
            // and the arrow is not already shown.
            GuideArrowRoot.SetActive(true);
            Singleton<GameManager>.instance.UIManager.ShowGuideArrow(GuideArrowRoot.transform, transform);
        }
    }

    /// <summary>
    /// data, when not null, must be a boxed int button index; the cast throws on any other type.
    /// </summary>
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
        // Press, drag and scroll on a button are forwarded to DragObj, so a drag that starts on a
        // button still scrolls the map.
        for (int i = 0; i < ArrButton.Length; i++)
        {
            UIEventListener.Get(ArrButton[i]).onPress = ObjPress;
            UIEventListener.Get(ArrButton[i]).onDrag = ObjDrag;
            UIEventListener.Get(ArrButton[i]).onScroll = ObjScroll;
        }

        // Positions 0 to 10 correspond to the BTN_TYPE constants with the same values.
        UIEventListener.Get(ArrButton[0]).onClick = SelectAdventure;
        UIEventListener.Get(ArrButton[1]).onClick = SelectImmortal;
        UIEventListener.Get(ArrButton[2]).onClick = SelectFriend;
        UIEventListener.Get(ArrButton[3]).onClick = SelectClanDungeon;
        UIEventListener.Get(ArrButton[4]).onClick = SelectHeroesTower;
        UIEventListener.Get(ArrButton[5]).onClick = SelectPVP;
        UIEventListener.Get(ArrButton[6]).onClick = SelectHeroesBattle;
        UIEventListener.Get(ArrButton[7]).onClick = SelectWeekly;
        UIEventListener.Get(ArrButton[8]).onClick = SelectJewel;
        UIEventListener.Get(ArrButton[9]).onClick = SelectSpiritSanctum;
        UIEventListener.Get(ArrButton[10]).onClick = SelectMultiPVP;

        // Lock state and new labels are computed once here; only the friend label is refreshed
        // later, from Update and the server response.
        CheckEnterAbleBtn();
        CheckNewLabelBtn();

        // The friend boss list is requested only when that mode is already usable, so
        // friendBossListAck stays null for players who cannot enter it.
        if (IsFriendBossEnter() == true)
            FriendBossListReq();

        if (data != null)
        {
            int focus = (int)data;
            // Scrolls the map so the given button is in view; see WaitFrameFocus.
            SetFocus(focus);
        }

        // 인게임입장 가이드 화살표
        GuideCheckStartTime = Time.time;
        GuideArrowRoot.SetActive(false);
        // Paired with the removal in Hide and Destroy; without it the handler would keep firing on
        // this panel after it closes.
        Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;
    }

    void OnShowPanel(BasePanel.PANEL_TYPE pType)
    {
        // Whenever any panel is shown while this one is alive, the arrow hides and its countdown
        // restarts.
        if (bDestroy == false)
        {
            GuideCheckStartTime = Time.time;
            GuideArrowRoot.SetActive(false);
        }
    }

    // 버튼 활성화 비활성화 체크
    void CheckEnterAbleBtn()
    {
        for (int i = 0; i < ArrButton.Length; i++)
        {
            // Unavailable buttons are dimmed to 0.6 alpha and show the lock icon; clicks still
            // reach the Select handlers, which run their own checks.
            ArrButton[i].transform.FindChild("Label").GetComponent<UILabel>().alpha = (IsAbleBtn(i) == true) ? 1f : 0.6f;
            ArrButton[i].transform.FindChild("LockIcon").gameObject.SetActive(!(IsAbleBtn(i)));
        }
    }

    // 버튼 new 라벨 체크
    void CheckNewLabelBtn()
    {
        for (int i = 0; i < ArrButton.Length; i++)
        {
            // The friend button is handled only by CheckFriendBossNewLabel, which needs the
            // asynchronous server list.
            if (i == BTN_TYPE.FRIEND) // 친구 보스는 new라벨 대신 데이터 존재할 경우 상주 표시
                continue;

            if (IsNewLabel(i))
                Singleton<GameManager>.instance.UIManager.AddNewObj(ArrButton[i], 0.8f, -70f, 30f, 0, false);
            else
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(ArrButton[i]);
        }
    }

    /// <summary>
    /// Types without a case, such as Adventure or Weekly, never show a new label.
    /// </summary>
    bool IsNewLabel(int btnType)
    {
        switch (btnType)
        {
            case BTN_TYPE.HEROES_TOWER: return Util.CheckTowerNewLabel();
            case BTN_TYPE.PVP: return CheckPVPNewLabel();
            case BTN_TYPE.MULTI_PVP: return CheckMultiPVPNewLabel();
            case BTN_TYPE.GUILD: return CheckGuildNewLabel();
            case BTN_TYPE.JEWEL: return Util.CheckForestNewLabel();
            case BTN_TYPE.SPIRIT_SANCTUM: return Util.CheckSpiritSanctumNewLabel();
        }
        return false;
    }


    /// <summary>
    /// Decides the visual lock state only; Select handlers re-check with their own calls when
    /// clicked.
    /// </summary>
    bool IsAbleBtn(int btnType)
    {
        switch (btnType)
        {
            case BTN_TYPE.ADVNETURE: return true;
            // These availability checks pass false as the second argument, while the matching
            // click handlers pass true for the same button.
            case BTN_TYPE.IMMORTAL: return Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.IMMORTALTEMPLE_BUTTON, false);
            case BTN_TYPE.GUILD: return IsGuildDungeonEnter();
            case BTN_TYPE.FRIEND: return IsFriendBossEnter();
            case BTN_TYPE.HEROES_TOWER: return Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HEROTOWER_BUTTON, false);
            case BTN_TYPE.PVP: return Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.PVP_BUTTON, false);
            case BTN_TYPE.TRAINNING_TICKET: return Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HERO_BATTLE_BUTTON, false);
            case BTN_TYPE.WEEKLY: return Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.WEEKLY_DUNGEON_BUTTON, false);
            case BTN_TYPE.JEWEL: return Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.JEWEL_TREE_BUTTON, false);
            case BTN_TYPE.SPIRIT_SANCTUM: return Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.SPIRIT_SANCTUM_BUTTON, false);
            case BTN_TYPE.MULTI_PVP: return Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.MULTI_PVP_BUTTON, false);
        }
        return false;
    }


    #region BUTTON_EVENT

    void SelectAdventure(GameObject go)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_PANEL);
    }

    void SelectImmortal(GameObject go)
    {
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.IMMORTALTEMPLE_BUTTON, true))
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL);
    }

    void SelectFriend(GameObject go)
    {
        // Same stage check as IsFriendBossEnter but with true as the second argument.
        if (!Singleton<GameManager>.instance.NetdataManager.IsUseableDungeonTypeByNeedStage(GAME_MODE.FRIEND_BOSS, true))
        {
            return;
        }
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_MAIN_PANEL);
    }

    void SelectClanDungeon(GameObject go)
    {
        if (!IsGuildDungeonEnter())
        {
            // The message is chosen by level: at or above GUILD_DUNGEON_LEVEL_LIMIT the failure
            // must come from guild membership or grade, so Need_Guild is shown; below it the limit
            // is shown with no decimals, e.g. 20f becomes "20".
            if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() >= TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value)
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Need_Guild");
            else
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Guild_Dungeon_Need_Levelup", new object[] { TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value.ToString("0") });
            return;
        }
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_MAP_PANEL);
    }

    void SelectHeroesTower(GameObject go)
    {
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HEROTOWER_BUTTON, true))
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_MAP_PANEL);
    }

    void SelectPVP(GameObject go)
    {
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.PVP_BUTTON, true))
        {
            // The static PVP list is cleared before the list panel opens.
            PVPBattleListPanel.pvpBattleList = null;
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_BATTLE_LIST_PAENL);
        }
    }

    void SelectHeroesBattle(GameObject go)
    {
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HERO_BATTLE_BUTTON, true))
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_BATTLE_MAIN_PANEL);
        }
    }

    void SelectWeekly(GameObject go)
    {
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.WEEKLY_DUNGEON_BUTTON, true))
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL);
    }

    void SelectJewel(GameObject go)
    {
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.JEWEL_TREE_BUTTON, true))
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_FOREST_PANEL);
    }
    void SelectSpiritSanctum(GameObject go)
    {
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.SPIRIT_SANCTUM_BUTTON, true))
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL);
    }
    void SelectMultiPVP(GameObject go)
    {
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.MULTI_PVP_BUTTON, true))
        {
            // Same pattern as SelectPVP, clearing the static multi-PVP data first.
            MultiPVPBattleListPanel.MultiPVPData = null;
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_PANEL);
        }
    }
    #endregion


    // 친구 신입생 이벤트 던젼 체크
    bool IsFriendBossEnter()
    {
        if (!Singleton<GameManager>.instance.NetdataManager.IsUseableDungeonTypeByNeedStage(GAME_MODE.FRIEND_BOSS, false))
        {
            return false;
        }

        return true;
    }

    // 친구 신입생이벤트 요청 정보
    void FriendBossListReq()
    {
        // Asynchronous request; FriendBossListAck receives the raw JSON string later.
        LD.EFFriendBossList.Req send = new LD.EFFriendBossList.Req();
        send.SetCallBack(FriendBossListAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, send, false);
    }

    // 친구 신입생이벤트 응답 정보
    void FriendBossListAck(string data)
    {
        LD.EFFriendBossList.Ack ack = NJson.Decode<LD.EFFriendBossList.Ack>(data);
        // Kept in a field so the throttled Update can re-run the label check without another
        // request.
        friendBossListAck = ack;
        CheckFriendBossNewLabel();
    }

    // 친구 신입생 상태에 따른 Show///
    void CheckFriendBossNewLabel()
    {
        if (friendBossListAck == null)
            return;

        foreach (LD.EFFriendBossList.Boss boss in friendBossListAck.iList)
        {
            // A boss counts when the player's account UID, as a string key, is not in its joins
            // and FriendBossMainPanel still allows entry for its ttl; the first such boss shows
            // the label and returns.
            if (boss.joins.ContainsKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()) == false &&
                FriendBossMainPanel.IsEnterFriendBossDungeon(boss.ttl))
            {
                Singleton<GameManager>.instance.UIManager.AddNewObj(ArrButton[BTN_TYPE.FRIEND], 0.8f, -70f, 30f, 0, false);
                return;
            }
        }

        // Reached when the list is empty or no boss qualifies, so a stale label is removed.
        Singleton<GameManager>.instance.UIManager.RemoveNewObj(ArrButton[BTN_TYPE.FRIEND]);
    }


    //PVP 보상 체크
    public bool CheckPVPNewLabel()
    {
        // A positive PVP reward count marks the button; zero or less does not.
        if (Singleton<GameManager>.instance.NetdataManager.GetPvP().rewards > 0)
            return true;
        return false;
    }

    //멀티PVP 보상 체크
    public bool CheckMultiPVPNewLabel()
    {
        if (Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().rewards > 0)
            return true;
        return false;
    }

    //길드 체크
    public bool CheckGuildNewLabel()
    {
        //확인 배틀맵에 들어가면 NEW 표시 없어짐
        if (Singleton<GameManager>.instance.UIManager.guildNewLabel == 2)
            return false;
        //길드 가입 했는지 확인
        if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == 0)
            return false;
        //길마는 캔슬
        if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 9)
            return false;
        // Reached only after the guildNewLabel, no-guild (gid 0) and grade 9 checks have passed;
        // without clan stage data there is nothing to evaluate.
        if (Singleton<GameManager>.instance.NetdataManager.GetClanStage() == null)
            return false;
        foreach (LD.EFClanDungeonList.Ack.Stage stage in Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.Values)
        {
            // Only stages in state 1 are considered.
            if (stage.state != 1)
                continue;
            // Remaining joins are GUILD_DUNGEON_JOIN_COUNT minus joinNum; with a count of 3 and
            // joinNum 3 the result is 0, so the stage is skipped, while joinNum 2 leaves 1 and
            // returns true.
            if ((TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value - stage.joinNum) <= 0)
                continue;
            return true;
        }
        return false;
    }

    bool IsGuildDungeonEnter()
    {
        // True only when the player is in a guild (gid not 0), has a grade from 1 to 3 inclusive,
        // and is at or above GUILD_DUNGEON_LEVEL_LIMIT.
        if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 &&
            Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0 &&
            Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade <= 3 &&
            Singleton<GameManager>.instance.NetdataManager.GetAccLevel() >= TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value)
            return true;
        return false;
    }

    /// <summary>
    /// DontRequireReceiver keeps SendMessage from logging an error when DragObj has no matching
    /// handler.
    /// </summary>
    void ObjPress(GameObject GO, bool pressed) { DragObj.gameObject.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver); }
    void ObjDrag(GameObject GO, Vector2 delta) { DragObj.gameObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver); }
    void ObjScroll(GameObject GO, float delta) { DragObj.gameObject.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver); }
    // 배틀맵 입구에서 포커스
    public void SetFocus(int BattleMapBtnType)
    {
        // ShowAnimationCount counts focus coroutines still running; the last one to finish fires
        // OnShowAnimationEnd.
        ShowAnimationCount += 1;
        StartCoroutine(WaitFrameFocus(BattleMapBtnType));
    }

    IEnumerator WaitFrameFocus(int BattleMapBtnType)
    {
        // Waits until the end of the frame before reading sizes and positions for the scroll
        // calculation.
        yield return new WaitForEndOfFrame();

        // 4 and 2 are subtracted in pairs to line the button position up with the combined
        // background width.
        float fullWidth = LeftBgSprite.localSize.x + RightBgSprite.localSize.x - 4f;
        float curBtnWidthPos = ArrButton[BattleMapBtnType].transform.localPosition.x + LeftBgSprite.localSize.x - 2f;

        // Mathf.Lerp clamps its t to 0..1, so the drag amount stays between -0.5 and 1.5; e.g.
        // halves of 1000 give fullWidth 1996, a button at x 500 gives 1498, t ≈ 0.7505 and amount
        // ≈ 1.001.
        float amountX = Mathf.Lerp(-0.5f, 1.5f, curBtnWidthPos / fullWidth);
        ScrollView.SetDragAmount(amountX, 0f, false);

        ShowAnimationCount -= 1;
        // Invoked once and then cleared, so callers must re-register the handler before the next
        // focus.
        if ((ShowAnimationCount <= 0) && (OnShowAnimationEnd != null))
        {
            OnShowAnimationEnd.Invoke();
            OnShowAnimationEnd = null;
        }
    }

    public override void Destroy()
    {
        base.Destroy();

        // HasReferences guards against touching the GameManager singleton when it no longer has an
        // instance, for example during shutdown.
        if ((HideAction == false) && (Singleton<GameManager>.HasReferences()))
        {
            HideAction = true;
            Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
        }
    }
    public override void Hide()
    {
        base.Hide();
        // Shares the HideAction flag with Destroy so the handler is removed at most once,
        // whichever of the two runs first.
        if (HideAction == false)
        {
            HideAction = true;
            Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
        }
    }
}

/*
 * Drives the lobby's main screen. Init wires every button to BtnClick, registers refresh handlers
 * with EventListener, loads up to five team characters as 3D models and starts a repeating
 * one-second timer; Start or CheckStart then runs the tutorial, notice, event, attendance and
 * review popups. Whether a button shows, and whether it carries a "new" badge, is decided by
 * UpdateBtnActive, UpdateNewLabel and IsNewLabel, which read GameManager's managers and state that
 * the server replies leave behind in the *Ack callbacks. Hide and Destroy share the bHideAction
 * flag, so unsubscribing, destroying the models and removing the timer happen at most once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Welmeza;
using Welmeza.PlayGameService;
using TextInterpretor;

/// <summary>
/// Panel behaviour built on BasePanel's Init, Start, Hide and Destroy hooks. bDestroy, which the
/// timer callback and OnShowPanel read, is not declared here and comes from the base type.
/// </summary>
public class MainPanel : BasePanel
{
	/// <summary>
	/// Index constants into BtnArr. Every loop runs from 0 to TYPE_END - 1, so BtnArr needs at
	/// least 19 slots. In UpdateNewLabel, indexes 2 to 10 count toward the left-middle arrow badge
	/// and 15 to 17 toward the right-middle one.
	/// </summary>
	public struct BTN_TYPE
	{
		public const int EVENT_REWARD 	= 0;
		public const int EVENT 			= 1;
		public const int TRAIN 			= 2;
		public const int DAILY_QUEST 	= 3;
		public const int ACHIEVE_MENT 	= 4;
		public const int RANKING 		= 5;
		public const int GUILD 			= 6;
		public const int FRIEND 		= 7;
		public const int COLLECTION 	= 8;
		public const int FUND 			= 9;
		public const int BLESS			= 10;
		public const int CHARACTER 		= 11;
		public const int SHOP 			= 12;
		public const int LUCKY_SHOP 	= 13;
		public const int BATTLE 		= 14;
		public const int WEEKLY_GACHA 	= 15;
		public const int SALE_SHOP 		= 16;
		public const int BINGO 			= 17;
		public const int PGS			= 18;

		/// <summary>
		/// Count of button slots, used only as a loop bound. It is not a button.
		/// </summary>
		public const int TYPE_END 		= 19;
	}


	/// <summary>
	/// Button objects indexed by BTN_TYPE. Loops skip null slots, but InitMainPanel, SetWeeklyEff,
	/// UpdateLuckyBoxInfo and SetEventReward look up children of the PGS, WEEKLY_GACHA, LUCKY_SHOP
	/// and EVENT_REWARD slots directly, so those slots must be assigned.
	/// </summary>
	public GameObject[] BtnArr;
	/// <summary>
	/// UpdateBtnActive repositions this grid when a button's parent name contains "LT".
	/// LeftMidBtnGrid matches "LM" and RightMidBtnGrid matches "RM".
	/// </summary>
	public UIGrid LeftTopBtnGrid;
	public UIGrid LeftMidBtnGrid;
	public UIGrid RightMidBtnGrid;
	/// <summary>
	/// Root of the idle guide arrow. UpdatePerSecond turns it on, and InitMainPanel and OnShowPanel
	/// turn it off.
	/// </summary>
	public GameObject GuideArrowRoot;
	/// <summary>
	/// Time.time of the last reset of the idle clock. UpdatePerSecond compares the time since this
	/// reset with GUIDE_SHOW_TIME.
	/// </summary>
	private float GuideCheckStartTime;

	/// <summary>
	/// Sliding drawer for the left-middle buttons. Its TweenPosition 'from' is the hidden position
	/// and 'to' is the shown one. LMArrowButtonClick treats a local x below -100 as hidden.
	/// </summary>
	public GameObject LMBtnGroup;
	public GameObject LMArrowBtutton;
	/// <summary>
	/// Sliding drawer for the right-middle buttons. It mirrors the left one, and a local x above
	/// 100 counts as hidden.
	/// </summary>
	public GameObject RMBtnGroup;
	public GameObject RMArrowBtutton;

	// 캐릭터를 디팬다시. 붙일 오브젝트
	public GameObject characterGroupFront;
	public GameObject characterGroupBack;

	/// <summary>
	/// One entry per character model that SetCharaterList actually starts loading.
	/// LoadDoneCharacter sorts the list once all models finish, and Hide or Destroy destroys each
	/// model and clears the list.
	/// </summary>
	private List<Common_3dCharacter>	com3dCharList = new List<Common_3dCharacter>();

	/// <summary>
	/// Prefab for the info widget that LoadDoneCharacter adds for each model.
	/// </summary>
	public GameObject MainPlayerInfoObj;
	/// <summary>
	/// Prefab that SetFocusInfo instantiates for the focused character.
	/// </summary>
	public GameObject MainFocusPlayerInfoObj;
	/// <summary>
	/// The single live focus widget, if any. SetFocusInfo replaces it and OnCharacterListInit
	/// destroys it.
	/// </summary>
	private GameObject MakedMainFocusPlayerObj = null;

	// main character
	public GameObject common_3dCharactetObj;


	// 캐릭터 스킬 사용시 중앙에 있는 캐릭터를 알아보기 위한 센터 벡터
	private Vector3  	CenterVec = Vector3.one;

	/// <summary>
	/// Set when Init receives an object[]. Element 0, when it is a UI_PANEL, is a panel
	/// EndQuestUpdate may open after the quest check. Element 1, when present, is that panel's
	/// argument.
	/// </summary>
	private object[] 	ReserveParameters;

	/// <summary>
	/// Set by CheckStart. When CheckStart runs before Start, Start then skips its identical popup
	/// chain instead of running it a second time.
	/// </summary>
	private bool		bCallCheckStart;
	/// <summary>
	/// Bingo badge flag. Only EFBingoInfoAck sets it, and it sets it to true whenever at least one
	/// full energy cost is available.
	/// </summary>
	private bool 		IsNewLabelBingBtn;
	/// <summary>
	/// Friend-boss badge flag, set by FriendBossListAck. IsNewLabel reads it for the BATTLE button.
	/// </summary>
	private bool 		IsFriendBossNewLabel;

	// Load완료시 캐릭터 카운트
	private int				LoadCharacterCount;

	/// <summary>
	/// Ordered setup of the panel. It takes the parameters, hooks listeners, loads the characters,
	/// binds the buttons, starts the server checks, and finally calls InitMainPanel. InitMainPanel
	/// needs the buttons already bound and the character loads already started.
	/// </summary>
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		// An object[] argument is kept for EndQuestUpdate and is never used directly here.
		if (data is object[])
			ReserveParameters = data as object[];

		// An Action argument runs immediately, before any listener or character setup.
		if (data is Action)
			(data as Action).Invoke ();

		// 초기화
		RegistEventListener ();
		// Cleared before SetCharaterList refills it, so the list matches the LoadCharacterCount
		// that callback counts against.
		com3dCharList.Clear ();

		// Tells the current app state the main group is active. Destroy later sends "SetUIGroup"
		// when no main-type panel remains.
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase ().Notify ("SetMainGroup");

		// 캐릭터 리스트가 변경될시 캐릭터 변경
		(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase () as APP_STATE_LOBBY).OnInitCharacterList = OnCharacterListInit;

		// The hook set on the line above is in place before the characters load, so a later
		// character-list change destroys the focus widget. That hook also casts the current state
		// to APP_STATE_LOBBY, so Init expects the lobby state to be active.
		SetCharaterList ();

		// 버튼 초기화
		for (int i = 0; i < BTN_TYPE.TYPE_END; i++)
		{
			// Every button shares BtnClick, which decides what to do by comparing the clicked
			// object with each slot.
			if (BtnArr[i] != null)
				UIEventListener.Get(BtnArr[i]).onClick = BtnClick;
		}

		// While IsStateEnterCheck is true the main quest check is skipped here. CheckStart is the
		// path that runs it later.
		if (!Singleton<GameManager>.instance.GamedataManager.IsStateEnterCheck)
		{
			Singleton<GameManager>.instance.QuestManager.CheckQuest (QuestManager.QuestCheckType.CHECK_MAIN, EndQuestUpdate);
		}

		Singleton<GameManager>.instance.NetdataManager.CheckNotifyUpdate ();
		// The server reply is handled by WeeklyGachaUpdateRecieve, which refreshes the weekly
		// gacha button.
		Singleton<GameManager>.instance.NetworkManager.CheckWeeklyGachaBoxUpdate (WeeklyGachaUpdateRecieve);

		InitMainPanel();
	}

	/// <summary>
	/// Runs the lobby popup chain once, and only when no state-entry check is pending and
	/// CheckStart has not already run it.
	/// </summary>
	public override void Start()
	{
		if (!Singleton<GameManager>.instance.GamedataManager.IsStateEnterCheck && !bCallCheckStart)
		{
			// The lobby tutorial is only checked when no quest or tutorial panel is open or
			// queued, so it does not stack on top of one.
			if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) == null &&
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL)  == null &&
			Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL) == false &&
			Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL) == false)
			{
				Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY);
			}

			// The image notice is fetched only on the WELMEZA platform, after the training button
			// is unlocked, and only while no notices are cached yet.
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA &&
				Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.TRAINING_BUTTON, false) == true &&
					Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfos().Count == 0)
			{
				// The coroutine is started by its name, so the string must stay equal to the
				// CheckNotice method name.
				StartCoroutine("CheckNotice");
			}

			// 이벤트 팝업을 체크.
			Singleton<GameManager>.instance.UIManager.ShowEventPopupPanel(LD.EFEventPopup.ePopupType.POPUP_TYPE_MAIN);
			// 출석 팝업이 있는지 체크.
			Singleton<GameManager>.instance.UIManager.ShowAttendancePanel();
			// Passes all six induction-payment start types in one call.
			Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_NONE,
				InductionPaymentManager.START_TYPE.DATE_LEVEL,
				InductionPaymentManager.START_TYPE.DATE_BUY,
				InductionPaymentManager.START_TYPE.DATE_VIP,
				InductionPaymentManager.START_TYPE.DATE_MONTLY,
				InductionPaymentManager.START_TYPE.DATE_FUND);

			Singleton<GameManager>.instance.UIManager.ShowReviewPopupPanel();
		}
	}

	/// <summary>
	/// Public entry that runs the same chain as Start without Start's gating. Unlike Start, it also
	/// runs the main quest check. Setting bCallCheckStart first stops a later Start from repeating
	/// the chain.
	/// </summary>
	public void CheckStart()
	{
		bCallCheckStart = true;
		Singleton<GameManager>.instance.QuestManager.CheckQuest (QuestManager.QuestCheckType.CHECK_MAIN, EndQuestUpdate);

		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) == null &&
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) == null &&
			Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL) == false &&
			Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL) == false)
				Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY);

		// Same gate as in Start: the image notice is fetched only on WELMEZA, once the training
		// button is usable, and while no notices are cached.
		if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA &&
			Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.TRAINING_BUTTON, false) == true &&
			Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfos().Count == 0)
		{
			StartCoroutine("CheckNotice");
		}

		// 이벤트 팝업을 체크.
		Singleton<GameManager>.instance.UIManager.ShowEventPopupPanel(LD.EFEventPopup.ePopupType.POPUP_TYPE_MAIN);
		// 출석 팝업이 있는지 체크.
		Singleton<GameManager>.instance.UIManager.ShowAttendancePanel();
		Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_NONE,
														InductionPaymentManager.START_TYPE.DATE_LEVEL,
														InductionPaymentManager.START_TYPE.DATE_BUY,
														InductionPaymentManager.START_TYPE.DATE_VIP,
														InductionPaymentManager.START_TYPE.DATE_MONTLY,
														InductionPaymentManager.START_TYPE.DATE_FUND);

		Singleton<GameManager>.instance.UIManager.ShowReviewPopupPanel();
	}

	/// <summary>
	/// Second half of Init. It first sets which buttons are visible, because UpdateNewLabel's
	/// arrow-badge pass only counts active buttons. It then refreshes every badge, starts the
	/// idle-guide clock and the one-second timer, sets up the PGS and weekly gacha visuals, and
	/// binds the two drawer arrows.
	/// </summary>
	private void InitMainPanel()
	{
		CheckActiveBtn();

		UpdateNewLabel();
		UpdateVipInfo();
		CheckGuildNewLabel();
		CheckFriendNewLabel();
		RefreshDailyQuestList();
		RefreshAchievementList();
		CheckEventNewLabel();
		CheckBingo();
		CheckBattleNewLabel();

		// Starts the idle clock that the guide arrow is measured against.
		GuideCheckStartTime = Time.time;

		// Every panel shown through UIManager resets the idle guide. The handler is removed in
		// Hide and Destroy.
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;
		GuideArrowRoot.SetActive(false);

		// Called once immediately, so the TRAIN badge and the guide do not wait for the first
		// tick.
		UpdatePerSecond();
		// Repeating timer with a one-second interval. Its key "MainPanelUpdatePerSecond" is also
		// the name used to remove it, both here and in Hide and Destroy, so all these uses must
		// spell it the same way.
		Singleton<GameManager>.instance.timeModulator.CreateTimer<TimerLayer>(
		(obj) =>
		{
			// After the panel is flagged destroyed, the next tick removes the timer instead of
			// touching the UI.
			if (!bDestroy)
			{
				UpdatePerSecond();
			}
			else
			{
				if (Singleton<GameManager>.instance != null && Singleton<GameManager>.instance.timeModulator != null)
					Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer (TimeModulator.LayerType.Layer_Timer, "MainPanelUpdatePerSecond");				
			}
		}
		, "MainPanelUpdatePerSecond",
		1f,
		true,
		false);

		// 구글 플레이 애니메이션
		GameObject GP_BGOBJ	= BtnArr[BTN_TYPE.PGS].transform.Find("GooglePlay_BackGroundOverPanel").gameObject;
		// Each Find path must exist under the PGS button; a missing child returns null and the
		// following .gameObject access throws.
		GameObject GC_BGOBJ	= BtnArr[BTN_TYPE.PGS].transform.Find("GameCenter_BackGroundOverPanel").gameObject;

		GameObject QUEST_BTN= BtnArr[BTN_TYPE.PGS].transform.Find ("GooglePlayList/QuestsButton").gameObject;

		UISprite BGObj =   BtnArr[BTN_TYPE.PGS].transform.Find("Background").GetComponent<UISprite>();
		// The overlay named GooglePlay is shown, the GameCenter one is hidden, the quests button
		// is enabled, and the background sprite is resized to its native pixel size.
		GP_BGOBJ.SetActive (true);
		GC_BGOBJ.SetActive (false);

		QUEST_BTN.SetActive (true);
		BGObj.spriteName = "icon_PGS_01";
		BGObj.MakePixelPerfect();
		

		// 소울뽑기 활성화, 업데이트 처리.
		WeeklyGachaInfoUpdate();
		// Starts the looping alpha and rotation tweens on the weekly gacha icon after
		// WeeklyGachaInfoUpdate has set its visibility and icon.
		SetWeeklyEff();

		FundInfoUpdate();
		BingoInfoUpdate();

		// The promotion call is made only on the WELMEZA platform.
		if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			Singleton<GameManager>.instance.NetdataManager.DradevoPoromo();
		}

		// The arrow buttons toggle their drawers by reading the drawer's current x position.
		UIEventListener.Get(LMArrowBtutton).onClick = LMArrowButtonClick;
		UIEventListener.Get(RMArrowBtutton).onClick = RMArrowButtonClick;
	}

	/// <summary>
	/// Shows the TRAIN button once the training tutorial button is usable. Daily quest, achievement
	/// and ranking are shown only when the current quest idx or the last quest index is strictly
	/// greater than DAILYQUEST_OPEN_EPISODE. For example, with a threshold of 10, indexes 10 and 11
	/// show them, while 10 and 10 hide them.
	/// </summary>
	public void CheckActiveBtn()
	{
		if (!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.TRAINING_BUTTON, false) )
		{
			UpdateBtnActive(BTN_TYPE.TRAIN, false);
		}
		else
		{
			UpdateBtnActive(BTN_TYPE.TRAIN);
		}

		

		// 일일임무, 도전과제 특정 스테이지 통과 후 열리기
		if (Singleton<GameManager>.instance.NetdataManager.GetQuest ().idx > (int)TableManager.GetFixCByParameter ("DAILYQUEST_OPEN_EPISODE").Value ||
			Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex ()> (int)TableManager.GetFixCByParameter ("DAILYQUEST_OPEN_EPISODE").Value)
		{
			UpdateBtnActive(BTN_TYPE.DAILY_QUEST);
			UpdateBtnActive(BTN_TYPE.ACHIEVE_MENT);
			UpdateBtnActive(BTN_TYPE.RANKING);
		}
		else
		{
			UpdateBtnActive(BTN_TYPE.DAILY_QUEST, false);
			UpdateBtnActive(BTN_TYPE.ACHIEVE_MENT, false);
			UpdateBtnActive(BTN_TYPE.RANKING, false);
		}
	}

	/// <summary>
	/// Registers nine refresh handlers. RemoveEventListener must list exactly the same ones so that
	/// Hide and Destroy detach each of them.
	/// </summary>
	private void RegistEventListener()
	{
		EventListener.RegistEvent(RefreshDailyQuestList);
		EventListener.RegistEvent(RefreshAchievementList);
		EventListener.RegistEvent(RefreshQuestList);
		EventListener.RegistEvent(CheckEventNewLabel);
		EventListener.RegistEvent(CheckFriendNewLabel);
		EventListener.RegistEvent(CheckGuildNewLabel);
		EventListener.RegistEvent(UpdateVipInfo);
		EventListener.RegistEvent(BuyGoodsAccLimit);
		EventListener.RegistEvent(WeeklyGachaInfoUpdate);
	}

	private void RemoveEventListener()
	{
		EventListener.RemoveEvent(RefreshDailyQuestList);
		EventListener.RemoveEvent(RefreshAchievementList);
		EventListener.RemoveEvent(RefreshQuestList);
		EventListener.RemoveEvent(CheckEventNewLabel);
		EventListener.RemoveEvent(CheckFriendNewLabel);
		EventListener.RemoveEvent(CheckGuildNewLabel);
		EventListener.RemoveEvent(UpdateVipInfo);
		EventListener.RemoveEvent(BuyGoodsAccLimit);
		EventListener.RemoveEvent(WeeklyGachaInfoUpdate);
	}

	/// <summary>
	/// Recomputes badges. With the default -1 it handles every button; with an index it handles
	/// only that button. Either way, the second pass always re-derives both drawer-arrow badges
	/// from all buttons, so a single-button call still keeps the arrows correct.
	/// </summary>
	private void UpdateNewLabel(int BtnType = -1)
	{
		for (int i = 0; i < BTN_TYPE.TYPE_END; i++)
		{
			if (BtnArr[i] != null)
			{
				// With a specific BtnType requested, every other index is skipped in this pass.
				if (BtnType != -1 && BtnType != i){
					continue;
				}
				if (IsNewLabel(i))
				{
					// These defaults (scale 1, offset 0,30) apply to any index the switch does not
					// list, which here is PGS (18).
					float Scale = 1.0f;
					float Xpos = 0.0f;
					float Ypos = 30f;
					// Badge scale and pixel offset per button slot. Slots 2 to 10 sit in the
					// left-middle drawer and use a smaller 0.8 badge. Slots 15 to 17 are the
					// right-middle drawer. Slot 14, the battle button, places its badge 92 pixels
					// up.
					switch (i)
					{
					// Bottom 메뉴
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
					case 10:
						Scale = 0.8f;
						Xpos = -25f;
						Ypos = 38f;
						break;

					case 15:
					case 16:
					case 17:
						Scale = 1.0f;
						Xpos = -40f;
						Ypos = 30f;
						break;
					case 14:
						Scale = 1.0f;
						Xpos = 0f;
						Ypos = 92f;
						break;
					// 상단 메뉴
					case 0:
						Scale = 1.0f;
						Xpos = -35f;
						Ypos = 48f;
						break;
					case 1:
						Scale = 0.6f;
						Xpos = -23f;
						Ypos = 30f;
						break;
					case 11:
						Scale = 1.0f;
						Xpos = -45f;
						Ypos = 55f;
						break;
					case 12:
					case 13:
						Scale = 1.0f;
						Xpos = -35f;
						Ypos = 30f;
						break;
					}
					Singleton<GameManager>.instance.UIManager.AddNewObj(BtnArr[i], Scale, Xpos, Ypos);
				}
				else
				{
					// A button that no longer qualifies has its badge removed, so calling this
					// repeatedly never leaves a stale badge.
					Singleton<GameManager>.instance.UIManager.RemoveNewObj(BtnArr[i]);
				}
			}
		}

		// A drawer arrow gets a badge when any active button in its drawer has a child named
		// "NewObject".
		bool isLMBtnAlert = false;
		bool isRMBtnAlert = false;

		for (int i = 0; i < BTN_TYPE.TYPE_END; i++)
		{
			// Requiring activeSelf keeps hidden buttons from lighting up their drawer's arrow.
			if (BtnArr[i] != null &&
				BtnArr[i].activeSelf &&
				BtnArr[i].transform.Find("NewObject") != null)
			{
				switch (i)
				{
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
					isLMBtnAlert = true;
					break;
				case 15:
				case 16:
				case 17:
					isRMBtnAlert = true;
					break;
				}
			}
		}

		// The two arrow badges use mirrored x offsets: +22 for the left arrow and -22 for the
		// right.
		if (isLMBtnAlert)
			Singleton<GameManager>.instance.UIManager.AddNewObj (LMArrowBtutton, 0.8f, 22f, 55f);
		else
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(LMArrowBtutton);

		if (isRMBtnAlert)
			Singleton<GameManager>.instance.UIManager.AddNewObj (RMArrowBtutton, 0.8f, -22f, 55f);
		else
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(RMArrowBtutton);
	}

	/// <summary>
	/// Badge rule for each button; any slot without a case returns false. That covers EVENT_REWARD,
	/// RANKING, COLLECTION, SALE_SHOP and PGS, which therefore never get a badge. Some cases also
	/// write UIManager label state as a side effect.
	/// </summary>
	private bool IsNewLabel(int BtnType)
	{
		switch (BtnType)
		{
		case BTN_TYPE.BATTLE:
			// The battle badge shows for new tower, forest or sanctum content, for unclaimed
			// single or multi PvP rewards, or once FriendBossListAck has set the friend-boss flag.
			if (Util.CheckTowerNewLabel() || Util.CheckForestNewLabel() || Util.CheckSpiritSanctumNewLabel())
				return true;

			// pvp
			if (Singleton<GameManager>.instance.NetdataManager.GetPvP().rewards > 0 || Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().rewards > 0)
				return true;

			// PVE
			if (IsFriendBossNewLabel)
				return true;

			break;
		// The training badge shows when some slot's character would reach its next level with the
		// experience gained so far. Gain is whole periods of elapsed server time times
		// Training_EXP, truncated to int. For example, 3600 s elapsed with a 600 s period and 50
		// EXP gives 300. Adding a current 1000 gives 1300, which meets a next-level AccEXP of
		// 1250.
		case BTN_TYPE.TRAIN:
			if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.TRAINING_BUTTON, false) == false)
				return false;

			if (Singleton<GameManager>.instance.NetdataManager.GetTrainingCount() > 0)
			{
				foreach (var tmp in Singleton<GameManager>.instance.NetdataManager.GetTrainingSlot().Values)
				{
					// A charGrp of 0 marks an empty training slot, which is skipped.
					if (tmp.charGrp != 0) {
						TimeSpan t1 = Singleton<GameManager>.instance.NetdataManager.GetServerTime () - tmp.date;

						// 훈련으로 획득한 경험치
						int gainExp = (int)(t1.TotalSeconds / TableManager.GetTraingByLevle (tmp.level).Training_EXP_Period * TableManager.GetTraingByLevle (tmp.level).Training_EXP);

						// 훈련 결과 경험치
						long totalExp = gainExp + Singleton<GameManager>.instance.NetdataManager.GetCharacter (tmp.charGrp).exp;

						// The character's EXPGroup picks which experience table applies. Its level
						// + 1 row gives the accumulated experience needed.
						LDCharacterProperty tempLDChar = new LDCharacterProperty (tmp.charGrp, Singleton<GameManager>.instance.NetdataManager.GetCharacter (tmp.charGrp).grade);

						// 다음 레벨에 대한 누적 경험치
						RowDataContainer.Char_EXP.DataSegment expDS = TableManager.GetCharExpData (tempLDChar.EXPGroup, Singleton<GameManager>.instance.NetdataManager.GetCharacter (tmp.charGrp).level + 1);
						// Returns on the first slot that qualifies; the remaining slots are not
						// checked.
						if (expDS.AccEXP <= totalExp)
							return true;
					}
				}
			}
			break;
		case BTN_TYPE.GUILD:
			if (Singleton<GameManager>.instance.UIManager.guildNewLabel == NEW_LABEL_STATE.SHOW)
				return true;
			break;
		case BTN_TYPE.FRIEND:

			// HIDE suppresses the badge outright. Otherwise a pending received request, or any
			// friend whose CP state is not NONE, both sets friendNewLabel to SHOW and returns
			// true.
			if (Singleton<GameManager>.instance.UIManager.friendNewLabel == NEW_LABEL_STATE.HIDE)
				return false;

			if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList ().receive.Count > 0)
			{
				Singleton<GameManager>.instance.UIManager.friendNewLabel = NEW_LABEL_STATE.SHOW;
				return true;
			}

			foreach (var item in Singleton<GameManager>.instance.NetdataManager.GetFriendsList ().friends)
			{
				FRIEND_CP_STATE state = Util.GetFriendCPState (item.Value);
				if (state != FRIEND_CP_STATE.NONE)
				{
					Singleton<GameManager>.instance.UIManager.friendNewLabel = NEW_LABEL_STATE.SHOW;
					return true;
				}
			}
			break;
		case BTN_TYPE.WEEKLY_GACHA:
			// The badge shows while at least one BUY_LEVEL_5X purchase is left.
			int left = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.BUY_LEVEL_5X);
			if (left > 0)
				return true;
			break;
		case BTN_TYPE.LUCKY_SHOP:

			// A free gold pull counts as ready when gold uses remain and the free-gold cooldown
			// has reached zero. The badge also needs the lucky shop gold tutorial button to be
			// usable, plus either a ready free gold pull or a remaining TIME_DIA use.
			bool tmpNewLabel = false;
			if(Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue (GOODS_CATEGORY.GOLD) > 0 &&
			Singleton<GameManager>.instance.NetdataManager.GetFreeGoldOpenLeftTime() <= 0)
				tmpNewLabel = true;

			if (Singleton<GameManager> .instance.TutorialManager. IsUseableButton(TUTORIAL_CHECK_BUTTON.LUCKY_SHOP_GOLD_BUTTON, false) )
			{
				if(tmpNewLabel || Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue (GOODS_CATEGORY.TIME_DIA) > 0)
					return true;
			}
			break;

		case BTN_TYPE.SHOP:
			// Below the SHOP_LABEL_OPEN account level there is never a badge. From that level on,
			// any of the four goods timers at or below zero, or either the hidden or dark goods
			// list being obtainable, shows it.
			if (Singleton<GameManager>.instance.NetdataManager.GetAccount().level < (int)TableManager.GetFixCByParameter("SHOP_LABEL_OPEN").Value)
				return false;
			if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(GOODS_CATEGORY.BUY_LEVEL_10X) <= 0 ||
				Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(GOODS_CATEGORY.TIME_DIA) <= 0 ||
				Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(GOODS_CATEGORY.GOLD) <= 0 ||
				Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(GOODS_CATEGORY.FREE_DIA) <= 0 ||
				Singleton<GameManager>.instance.GamedataManager.isAbleGetHiddenGoodsList == true|| Singleton<GameManager>.instance.GamedataManager.isAbleGetDarkGoodsList == true)
				return true;
			break;
		case BTN_TYPE.BLESS:
			// Shows while the day's dia can still be received.
			if (Singleton<GameManager>.instance.NetdataManager.IsAbleReceiveDiaPeriodOfDay())
				return true;
			break;
		case BTN_TYPE.DAILY_QUEST:
			// Needs a daily quest reward waiting plus the same episode gate as CheckActiveBtn.
			// When there is no current quest, or its idx is 0, only the last quest index is
			// compared.
			if (Singleton<GameManager>.instance.QuestManager.RewardDailyQuestCount(false) > 0)
			{
				if (Singleton<GameManager>.instance.NetdataManager.GetQuest() != null && Singleton<GameManager>.instance.NetdataManager.GetQuest().idx != 0)
				{
					if (Singleton<GameManager>.instance.NetdataManager.GetQuest().idx > (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value ||
						Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() > (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value){
						return true;
					}
				}
				else
				{
					if(Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() > (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value){
						return true;
					}
				}
			}
			break;
		case BTN_TYPE.ACHIEVE_MENT:
			// Shows while at least one achievement is complete.
			if (Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount() > 0)
				return true;
			break;
		case BTN_TYPE.EVENT:
		{
			// A null eventList means the list is not loaded yet. CheckEventNewLabel requests it
			// and calls this again once EventListAck stores it.
			if (Singleton<GameManager>.instance.EventManager.eventList == null)
				return false;

			List<LD.Event.Item> expoEventList = Singleton<GameManager>.instance.EventManager.GetExposeEventList();
			for (int i = 0; i < expoEventList.Count; i++)
			{
				// Each exposed event is only counted once the training result panel tutorial step
				// is usable.
				if (Singleton<GameManager>.instance.EventManager.CheckEventNewLabel (expoEventList [i].idx) &&
					Singleton<GameManager> .instance.TutorialManager. IsUseableButton(TUTORIAL_CHECK_BUTTON.TRAINING_RESULT_PANEL, false))
					return true;
			}
		}
			break;
		case BTN_TYPE.FUND:
			// Shows only while the current fund goods is in STATE_CHARGE.
			if (Singleton<GameManager>.instance.NetdataManager.GetFundState(Singleton<GameManager>.instance.NetdataManager.GetCurFundGoods()) == LD.EFFundInfo.STATE_CHARGE)
				return true;
		
			break;
		case BTN_TYPE.BINGO:
			// Set by EFBingoInfoAck once enough bingo energy exists.
			if (IsNewLabelBingBtn)
				return true;
			break;
		case BTN_TYPE.CHARACTER:
			// Shows for any character-position new label or for a jewel new label.
			if(Util.CheckNewLabel(CHARACTER_POSITION.ALL) || Util.CheckJewelNewLabel() )
				return true;				

			break;

		default:
			break;
		}

		return false;
	}

	/// <summary>
	/// Shows or hides one button, then repositions the grid its parent belongs to, picked by the
	/// parent name containing "LT", then "LM", then "RM", in that order. It finishes by refreshing
	/// that button's badge and both arrow badges. A null slot makes the call do nothing.
	/// </summary>
	private void UpdateBtnActive(int BtnType, bool isActive = true)
	{
		if (BtnArr[BtnType] == null)
			return;

		BtnArr[BtnType].SetActive(isActive);
		if (BtnArr[BtnType].transform.parent.name.Contains ("LT"))
			LeftTopBtnGrid.Reposition();
		else if (BtnArr[BtnType].transform.parent.name.Contains ("LM"))
			LeftMidBtnGrid.Reposition();
		else if (BtnArr[BtnType].transform.parent.name.Contains ("RM"))
			RightMidBtnGrid.Reposition();
		
		UpdateNewLabel(BtnType);
	}

	/// <summary>
	/// Click dispatcher. It compares the clicked object with each BtnArr slot in turn and acts on
	/// the first match. Several panels open only when their tutorial button is usable, and a failed
	/// check does nothing.
	/// </summary>
	private void BtnClick(GameObject go)
	{
		if (BtnArr[BTN_TYPE.BLESS] == go)
		{
			// The BLESS button opens the period shop panel.
			Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.SHOP_PERIOD_PANEL);
		}
		else if (BtnArr[BTN_TYPE.PGS] == go)
		{
			SelectGooglePlay();
		}
		else if (BtnArr[BTN_TYPE.SHOP] == go)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.SHOP_PANEL, SHOP_CATEGORY_GROUP.DIA);
		}
		else if (BtnArr[BTN_TYPE.LUCKY_SHOP] == go)
		{
			// These tutorial checks call IsUseableButton without the false argument that the badge
			// checks pass.
			if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton (TUTORIAL_CHECK_BUTTON.LUCKY_SHOP_GOLD_BUTTON) == true)
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.LUCKY_BOX_PANEL);
			}
		}
		else if (BtnArr[BTN_TYPE.EVENT] == go)
		{
			if( Singleton<GameManager>.instance.TutorialManager.IsUseableButton (TUTORIAL_CHECK_BUTTON.TRAINING_RESULT_PANEL) == true)
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.EVENT_MAIN_PAENL, null);
			}
		}
		else if (BtnArr[BTN_TYPE.EVENT_REWARD] == go)
		{
			if( Singleton<GameManager>.instance.TutorialManager.IsUseableButton (TUTORIAL_CHECK_BUTTON.TRAINING_RESULT_PANEL) == true)
			{
				// EVENT_REWARD opens the same event panel as EVENT, but passes the new-account
				// event instead of null.
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.EVENT_MAIN_PAENL, Singleton<GameManager>.instance.EventManager.GetNewAccountEvent());
			}
		}
		else if (BtnArr[BTN_TYPE.WEEKLY_GACHA] == go)
		{
			if( Singleton<GameManager>.instance.TutorialManager.IsUseableButton (TUTORIAL_CHECK_BUTTON.TRAINING_RESULT_PANEL) == true)
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.WEEKLY_GACHA_PANEL);
			}
		}
		else if (BtnArr[BTN_TYPE.CHARACTER] == go)
		{
			// The character list's sort state is reset before the panel opens.
			CharacterListPanel.InitIsOnSortList();
			Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.CHARACTER_LIST_PANEL);
		}
		else if (BtnArr[BTN_TYPE.FUND] == go)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.FUND_PANEL);
		}
		else if (BtnArr[BTN_TYPE.BINGO] == go)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.BINGO_PANEL);
		}
		else if (BtnArr[BTN_TYPE.TRAIN] == go)
		{
			if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton (TUTORIAL_CHECK_BUTTON.TRAINING_BUTTON) == true)
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TRAINING_PANEL);
			}
		}
		else if (BtnArr[BTN_TYPE.COLLECTION] == go)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.COLLECTION_PANEL, 0);
		}
		else if (BtnArr[BTN_TYPE.ACHIEVE_MENT] == go)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ACHIEVEMENT_PANEL);
		}
		else if (BtnArr[BTN_TYPE.DAILY_QUEST] == go)
		{
			// The same episode gate as CheckActiveBtn; below it, the "Need_Clear_Episode" message
			// is shown instead of the panel.
			if (Singleton<GameManager>.instance.NetdataManager.GetQuest ().idx > (int)TableManager.GetFixCByParameter ("DAILYQUEST_OPEN_EPISODE").Value ||
				Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex () > (int)TableManager.GetFixCByParameter ("DAILYQUEST_OPEN_EPISODE").Value)
				Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.DAILY_QUEST_PANEL);
			else
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode ("Need_Clear_Episode");
		}
		else if (BtnArr[BTN_TYPE.FRIEND] == go)
		{
			Singleton<GameManager>.instance.UIManager.ShowFriendPanel();
		}
		else if (BtnArr[BTN_TYPE.GUILD] == go)
		{
			Singleton<GameManager>.instance.UIManager.ShowGuildPanel();
		}
		else if (BtnArr[BTN_TYPE.SALE_SHOP] == go)
		{
			// An empty induction-payment list shows the "Sale_Shop_Error" message instead of
			// opening the sale shop.
			if (SaleShopPanel.GetCurInductionPaymentList().Count == 0)
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode ("Sale_Shop_Error");
			else
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SALE_SHOP_PANEL);
		}
		else if (BtnArr[BTN_TYPE.RANKING] == go)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RANKING_PANEL);
		}
		else if (BtnArr[BTN_TYPE.BATTLE] == go)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, 0);
		}
	}

	/// <summary>
	/// Builds three looping 3-second tweens on the weekly gacha icon from stepped animation curves.
	/// The main image shows for the first 7% of each cycle, then drops to alpha 0. The flash image
	/// blinks, and it also turns through -310 degrees in ten discrete steps.
	/// </summary>
	private void SetWeeklyEff()
	{
		GameObject MainIcon = BtnArr[BTN_TYPE.WEEKLY_GACHA].transform.Find("EffectGroup/MainGroup/Image").gameObject;
		GameObject flashIcon = BtnArr[BTN_TYPE.WEEKLY_GACHA].transform.Find("EffectGroup/EffectGroup/Image").gameObject;

		TweenAlpha t1 = TweenAlpha.Begin(MainIcon, 3.0f, 1.0f);
		// The curve holds 1 up to 0.07, steps to 0 there, and stays at 0 to the end. The main
		// image is therefore visible for about 0.21 s of each 3 s loop.
		t1.animationCurve = new AnimationCurve (new Keyframe(0.0f,1.0f),
			new Keyframe( 0.07f,1.0f), new Keyframe( 0.07f,0.0f), new Keyframe(1.0f, 0f));
		t1.from = 0.0f;
		t1.style = UITweener.Style.Loop;

		List<Keyframe> keyFrames = new List<Keyframe> ();
		// Flash curve: off until 0.07, then 19 segments alternating lit (held 0.07) and dark (held
		// 0.03). Each segment starts 0.001 after the previous one ends, which turns the curve into
		// hard steps. Each lit-plus-dark pair adds 0.10: after i=1 the curve is at 0.17, after
		// i=17 at 0.97. The last lit segment starts at 0.971 and lasts to the end of the cycle.
		keyFrames.Add(new Keyframe(0.0f,0.0f));
		keyFrames.Add(new Keyframe(0.07f,0.0f));
		float lastTime = 0.07f;
		for(int i=0; i<19; i++) {
			float mulVal = (i % 2) == 0 ? 0.07f : 0.03f;
			float StartTime = lastTime;
			float alpha = i % 2 == 0 ? 1f : 0f;
			keyFrames.Add(new Keyframe(StartTime+0.001f, alpha));
			keyFrames.Add(new Keyframe(StartTime+mulVal, alpha));
			lastTime = StartTime+mulVal;
		}

		t1 = TweenAlpha.Begin(flashIcon, 3.0f, 1.0f);
		t1.animationCurve = new AnimationCurve (keyFrames.ToArray ());
		t1.from = 0.0f;
		t1.style = UITweener.Style.Loop;


		// The same list is reused for the rotation curve, so it is cleared first.
		keyFrames.Clear ();
		keyFrames.Add(new Keyframe(0.0f,0.0f));
		keyFrames.Add(new Keyframe(0.07f,0.0f));
		lastTime = 0.07f;
		// Rotation curve: ten held steps of value i/9, each 0.1 long, starting at 0.07. The tween
		// maps the value onto 0 to -310 degrees, so each step turns about 34.4 degrees; step 3,
		// for example, sits at about -103.3 degrees.
		for(int i=0; i<10; i++) {
			float mulVal = 0.1f;
			float StartTime = lastTime;
			float alpha = (float)i/9.0f;
			keyFrames.Add(new Keyframe(StartTime+0.001f, alpha));
			keyFrames.Add(new Keyframe(StartTime+mulVal, alpha));
			lastTime = StartTime+mulVal;
		}

		TweenRotation r1 = TweenRotation.Begin(flashIcon, 3.0f, Quaternion.Euler(Variable.GetVector3(0,0,-310)));
		r1.animationCurve = new AnimationCurve (keyFrames.ToArray ());
		r1.from = Vector3.zero;
		r1.to = Variable.GetVector3(0, 0, -310);
		r1.style = UITweener.Style.Loop;
	}

	/// <summary>
	/// Refreshes the fund badge, then hides the fund button and closes its panel either when the
	/// fund is COMPLETE, or when it is NONE and the account level is above IREL_FUND_LIMIT_LEVEL.
	/// For example, with a limit of 30, a level-31 account in NONE loses the button, while a
	/// level-30 account keeps it.
	/// </summary>
	public void FundInfoUpdate()
	{
		UpdateNewLabel(BTN_TYPE.FUND);
		if (Singleton<GameManager>.instance.NetdataManager.GetFundState(Singleton<GameManager>.instance.NetdataManager.GetCurFundGoods()) == LD.EFFundInfo.STATE_COMPLETE ||
			(Singleton<GameManager>.instance.NetdataManager.GetFundState(Singleton<GameManager>.instance.NetdataManager.GetCurFundGoods()) == LD.EFFundInfo.STATE_NONE &&
				Singleton<GameManager>.instance.NetdataManager.GetAccount().level > (int)TableManager.GetFixCByParameter ("IREL_FUND_LIMIT_LEVEL").Value)){
			UpdateBtnActive(BTN_TYPE.FUND, false);
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.FUND_PANEL);
		}else{
			UpdateBtnActive(BTN_TYPE.FUND);
		}
	}

	/// <summary>
	/// Hides the bingo button, then shows it again only if a BINGO fast-sale row exists and local
	/// time lies strictly between its parsed BeginDate and EndDate. A date string DateTime.Parse
	/// cannot read throws a FormatException.
	/// </summary>
	public void BingoInfoUpdate()
	{
		 UpdateBtnActive(BTN_TYPE.BINGO, false);
		 RowDataContainer.FastSaleShop.DataSegment fastShop = TableManager.GetFastSaleShopByCategory(FAST_SALESHOP.BINGO);
		if (fastShop != null)
		{
			DateTime begin = DateTime.Parse(fastShop.BeginDate);		//시작일
			DateTime end   = DateTime.Parse(fastShop.EndDate);			//종료일

			if (begin < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() &&
				end >Singleton<GameManager>.instance.NetdataManager.GetLocalTime()) {
				UpdateBtnActive(BTN_TYPE.BINGO);
			}
		}
	}

	//1초에 1번씩 호출
	private void UpdatePerSecond()
	{
		// The training badge is refreshed every tick because its experience gain grows with
		// elapsed time.
		UpdateNewLabel (BTN_TYPE.TRAIN);

		//가이드 제한 레벨 이하 유저 대상 임시 가이드..
		if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel () <= TableManager.GetFixCByParameter ("GUIDE_LIMIT_LEVEL").Value &&
			Time.time - GuideCheckStartTime > TableManager.GetFixCByParameter ("GUIDE_SHOW_TIME").Value &&
			Singleton<GameManager>.instance.UIManager.GetEndingPopupPanel() == null &&
			Singleton<GameManager>.instance.UIManager.GetPopupPanel() == null &&
			Singleton<GameManager> .instance.UIManager.GetSubPagePanel( UI_PANEL.ASSET_PANEL ) == null &&
			GuideArrowRoot.activeSelf == false) 
		{
			// The guide arrow appears once the account level is at or below GUIDE_LIMIT_LEVEL,
			// more than GUIDE_SHOW_TIME seconds have passed since the last reset, no ending popup,
			// popup or asset subpage is open, and the arrow is not already shown. For example,
			// with a reset at 100 s and a show time of 10, it appears on the first tick after 110
			// s.
			GuideArrowRoot.SetActive(true);
			Singleton<GameManager>.instance.UIManager.ShowGuideArrow(GuideArrowRoot.transform, transform);
		}
	}

	/// <summary>
	/// Runs whenever UIManager shows a panel. It restarts the idle clock and hides the guide arrow.
	/// The bDestroy check covers calls that arrive after this panel is flagged destroyed.
	/// </summary>
	private void OnShowPanel(BasePanel.PANEL_TYPE pType)
	{
		if (bDestroy)
			return;

		GuideCheckStartTime = Time.time;
		GuideArrowRoot.SetActive(false);
	}

	/// <summary>
	/// Uses the same date window as BingoInfoUpdate. Only within that window does it ask the game
	/// server for bingo info.
	/// </summary>
	private void CheckBingo()
	{
		RowDataContainer.FastSaleShop.DataSegment fastShop = TableManager.GetFastSaleShopByCategory(FAST_SALESHOP.BINGO);
		if (fastShop != null)
		{
			DateTime begin = DateTime.Parse(fastShop.BeginDate);		//시작일
			DateTime end   = DateTime.Parse(fastShop.EndDate);			//종료일

			if (begin < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() &&
			    end >Singleton<GameManager>.instance.NetdataManager.GetLocalTime()) {
				LD.EFBingoInfo.Req req = new LD.EFBingoInfo.Req();
				req.SetCallBack(EFBingoInfoAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
		}
	}

	/// <summary>
	/// Integer division of remaining energy by EVENT_BINGO_NEED_ENERGY tells whether at least one
	/// full cost is available. For example, 25 / 10 = 2 sets the badge, while 9 / 10 = 0 does not.
	/// </summary>
	private void EFBingoInfoAck(string data)
	{
		LD.EFBingoInfo.Ack ack = NJson.Decode<LD.EFBingoInfo.Ack> (data);
		if (ack.energy.remain / (int)TableManager.GetFixCByParameter ("EVENT_BINGO_NEED_ENERGY").Value > 0) {
			IsNewLabelBingBtn = true;
		}
		UpdateNewLabel (BTN_TYPE.BINGO);
	}

	/// <summary>
	/// Registered as an event handler; it refreshes the same lucky box state as BuyGoodsAccLimit.
	/// </summary>
	private void UpdateVipInfo()
	{
		UpdateLuckyBoxInfo();
	}

	private void BuyGoodsAccLimit()
	{
		UpdateLuckyBoxInfo ();
	}

	/// <summary>
	/// Refreshes the weekly gacha, shop and bless badges, then picks the lucky shop notification
	/// bubble. The first rule that matches wins: first single buy, first ten-pull buy, mileage
	/// remaining at or below ALTAR_NOTICE_COUNT, then a running lucky box event. If none matches,
	/// the bubble is hidden.
	/// </summary>
	private void UpdateLuckyBoxInfo()
	{
		UpdateNewLabel(BTN_TYPE.WEEKLY_GACHA);
		UpdateNewLabel(BTN_TYPE.SHOP);

		UpdateNewLabel(BTN_TYPE.BLESS);

		GameObject notifyObj = BtnArr[BTN_TYPE.LUCKY_SHOP].transform.FindChild("LuckyFirstBuyNotifyGroup").gameObject;

		if (Singleton<GameManager>.instance.NetdataManager.IsLuckDiaNormalFirstBuy(1))
		{
			notifyObj.SetActive(true);
			notifyObj.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("FirstBuy_Notice_1");
		}
		else if (Singleton<GameManager>.instance.NetdataManager.IsLuckDiaNormalFirstBuy(10))
		{
			notifyObj.SetActive(true);
			notifyObj.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("FirstBuy_Notice_2");
		}
		else if (Singleton<GameManager>.instance.NetdataManager.GetLeastLuckyBoxMileageRemainCount() <= TableManager.GetFixCByParameter ("ALTAR_NOTICE_COUNT").Value)
		{
			// For example, with no first-buy offers, 3 pulls remaining and a notice count of 5,
			// the "Altar_UI_07" text is formatted with 3.
			int left = Singleton<GameManager>.instance.NetdataManager.GetLeastLuckyBoxMileageRemainCount();
			notifyObj.SetActive(true);
			notifyObj.transform.FindChild("Label").GetComponent<UILabel>().text = LDStringParser.Format(TableManager.ParseUICode("Altar_UI_07", false), left);
		}
		else if (Singleton<GameManager>.instance.NetdataManager.IsLuckyboxEvent())
		{
			notifyObj.SetActive(true);
			notifyObj.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Altar_UI_02");
		}
		else
		{
			notifyObj.SetActive(false);
		}
	}

	/// <summary>
	/// Returns early when the guild label is HIDE, when the account is in no clan (gid 0), or when
	/// its membership is still waiting. Otherwise it evaluates the clan dungeon stages, fetching
	/// them first if none are cached.
	/// </summary>
	private void CheckGuildNewLabel()
	{
		if (Singleton<GameManager>.instance.UIManager.guildNewLabel == NEW_LABEL_STATE.HIDE)
			return;

		if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == 0)
			return;

		if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_WAIT)
			return;

		if (Singleton<GameManager>.instance.NetdataManager.GetClanStage() == null)
		{
			LD.EFClanDungeonList.Req req = new LD.EFClanDungeonList.Req();
			req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
			req.SetCallBack(ClanDungeonListAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else
		{
			CheckGuildNewLabel_();
		}
	}
	/// <summary>
	/// Caches the fetched stages so later checks skip the request, then evaluates them.
	/// </summary>
	private void ClanDungeonListAck(string data)
	{
		LD.EFClanDungeonList.Ack ack = NJson.Decode<LD.EFClanDungeonList.Ack> (data);
		Singleton<GameManager>.instance.NetdataManager.SetClanStage (ack);
		CheckGuildNewLabel_();
	}

	/// <summary>
	/// Shows the guild badge for the first open stage (state 1) that still has joins left. For
	/// example, a GUILD_DUNGEON_JOIN_COUNT of 3 with joinNum 2 leaves 1. If no stage qualifies,
	/// masters and admins fetch clan info to look for pending applicants. This method never sets
	/// the label back to HIDE.
	/// </summary>
	private void CheckGuildNewLabel_()
	{
		foreach (var stageInfo in Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages)
		{
			if (stageInfo.Value.state == 1)
			{
				if (TableManager.GetFixCByParameter ("GUILD_DUNGEON_JOIN_COUNT").Value - stageInfo.Value.joinNum > 0)
				{
					Singleton<GameManager>.instance.UIManager.guildNewLabel = NEW_LABEL_STATE.SHOW;
					UpdateNewLabel (BTN_TYPE.GUILD);
					return;
				}
			}
		}

		if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_MASTER ||
		    Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_ADMIN)
		{
			LD.EFClanInfoGet.Req req = new LD.EFClanInfoGet.Req();
			req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
			req.SetCallBack(GetClanInfoAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}

	/// <summary>
	/// Any pending applicant in the clan's wait list turns the guild badge on.
	/// </summary>
	private void GetClanInfoAck(string data)
	{
		LD.EFClanInfoGet.Ack ack = NJson.Decode<LD.EFClanInfoGet.Ack> (data);
		if (ack.clan.waitList.Count > 0)
		{
			Singleton<GameManager>.instance.UIManager.guildNewLabel = NEW_LABEL_STATE.SHOW;
			UpdateNewLabel (BTN_TYPE.GUILD);
		}
	}

	private void CheckFriendNewLabel()
	{
		UpdateNewLabel (BTN_TYPE.FRIEND);
	}

	/// <summary>
	/// Loads the event list from the server the first time. Once loaded, it refreshes the event
	/// badge and the event reward button directly.
	/// </summary>
	private void CheckEventNewLabel()
	{
		if (Singleton<GameManager>.instance.EventManager.eventList == null)
		{
			LD.EFEventList.Req req = new LD.EFEventList.Req ();			
			req.SetCallBack(EventListAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else
		{
			UpdateNewLabel (BTN_TYPE.EVENT);
			SetEventReward ();
		}
	}

	/// <summary>
	/// Stores the server list on EventManager. Later CheckEventNewLabel calls then skip the
	/// request.
	/// </summary>
	private void EventListAck(string data)
	{
		LD.EFEventList.Ack ack = NJson.Decode<LD.EFEventList.Ack>(data);
		Singleton<GameManager>.instance.EventManager.eventList = ack.iList;
		UpdateNewLabel (BTN_TYPE.EVENT);
		SetEventReward ();
	}

	/// <summary>
	/// Runs the attendance tracking first, then drives the EVENT_REWARD button from the new-account
	/// event. The button shows only while that event is ING. Its icon comes from the first reward
	/// under the key of the current progress value, so a value of 3 reads rewards["3"].iList[0],
	/// and its label is formatted with that same value.
	/// </summary>
	private void SetEventReward()
	{
		CheckAttendanceEvent();

		LD.Event.Item tmpItem = Singleton<GameManager>.instance.EventManager.GetNewAccountEvent ();
		if (tmpItem == null) {
			UpdateBtnActive (BTN_TYPE.EVENT_REWARD, false);
			return;
		}

		EVENT_STATE state = Singleton<GameManager>.instance.EventManager.GetEventState (tmpItem.idx);

		if (state == EVENT_STATE.ING) {
			UpdateBtnActive (BTN_TYPE.EVENT_REWARD);

			UISprite sprite = BtnArr [BTN_TYPE.EVENT_REWARD].transform.Find ("Root/Icon").GetComponent<UISprite> ();
			UILabel lbl = BtnArr [BTN_TYPE.EVENT_REWARD].transform.Find ("Root/Label").GetComponent<UILabel> ();


			LD.EFEventList.Item info_tmp = Singleton<GameManager>.instance.EventManager.GetEventInfo (tmpItem.idx);
			Singleton<GameManager>.instance.UIManager.SetIcon (sprite, Util.GetCurrencyIconSpriteName (tmpItem.rewards [info_tmp.value.ToString ()].iList [0].type, 
				tmpItem.rewards [info_tmp.value.ToString ()].iList [0].value, 
				true));
			// The icon's scale is reset to 1 after SetIcon.
			sprite.transform.localScale = Vector3.one;
			lbl.text = LDStringParser.Format (TableManager.ParseUICode ("New_Account_Event_UI_01", false), info_tmp.value.ToString ());
		} else {
			UpdateBtnActive (BTN_TYPE.EVENT_REWARD, false);
		}
	}

	/// <summary>
	/// Sends an "ATTENDANCE_EVENT_&lt;value&gt;" analytics event whenever the attendance value
	/// differs from the one stored in PlayerPrefs under this account's UID, then stores the new
	/// value. For example, stored 3 and current 4 sends ATTENDANCE_EVENT_4 and saves 4, and a
	/// repeat call sends nothing.
	/// </summary>
	private void CheckAttendanceEvent()
	{
		LD.Event.Item item = Singleton<GameManager>.instance.EventManager.GetCurAttendanceEvent();
		if (item == null)
			return;

		LD.EFEventList.Item eventQuest = Singleton<GameManager>.instance.EventManager.GetEventInfo(item.idx);
		if (eventQuest == null)
			return;


		if (PlayerPrefs.GetInt("Kochava_Attendance_Day" + Singleton<GameManager>.instance.NetdataManager.GetAccountUID(), 0) != eventQuest.value)
		{
			Kochava.FireEvent("ATTENDANCE_EVENT_"+eventQuest.value.ToString(), string.Empty);
			PlayerPrefs.SetInt("Kochava_Attendance_Day" + Singleton<GameManager>.instance.NetdataManager.GetAccountUID(), eventQuest.value);
		}
	}

	/// <summary>
	/// Both quest refresh handlers recompute the same DAILY_QUEST badge.
	/// </summary>
	private void RefreshQuestList()
	{
		UpdateNewLabel (BTN_TYPE.DAILY_QUEST);
	}

	private void RefreshDailyQuestList()
	{
		UpdateNewLabel (BTN_TYPE.DAILY_QUEST);
	}

	private void RefreshAchievementList()
	{
		UpdateNewLabel (BTN_TYPE.ACHIEVE_MENT);
	}

	/// <summary>
	/// A retry value of 2 leaves the cached weekly gacha data untouched. Any other value copies the
	/// box index, dates, goods, gauge, shift count and assets into the net data. Both paths then
	/// refresh the button.
	/// </summary>
	private void WeeklyGachaUpdateRecieve(string data)
	{
		LD.EFShopGetSoulBoxGoods.Ack ack = NJson.Decode<LD.EFShopGetSoulBoxGoods.Ack> (data);

		if (ack.retry == 2)
		{	// 진행중인 보이 없음.
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaBoxIndex = ack.idx;
			Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaStartDate = ack.startDate;
			Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaEndDate = ack.endDate;
			// Clearing empties the previous list instance before the reference is replaced by the
			// reply's list.
			Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaList.Clear();
			Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaList = ack.goodsList;
			Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaGauge = ack.pickCount;
			Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaShiftCount = ack.shift;
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfo (ack.asset);
		}
		WeeklyGachaInfoUpdate();
	}

	/// <summary>
	/// Shows the weekly gacha button with the main character's icon. The icon row is the evolution
	/// entry at the character group's Start_Grade, with mainChar.value used as the group index.
	/// With no main item, the button is hidden.
	/// </summary>
	private void WeeklyGachaInfoUpdate()
	{
		LD.EFShopGetGoods.Ack.Goods mainChar = Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaMainItem ();
		if (mainChar != null)
		{
			UpdateBtnActive (BTN_TYPE.WEEKLY_GACHA);
			RowDataContainer.Char_Evol_List.DataSegment tmpPCData;
			tmpPCData = TableManager.GetChar_Evol_ListByGroupIndex_Grade (mainChar.value, TableManager.GetChar_ListByCharGroupIndex (mainChar.value).Start_Grade);

			Singleton<GameManager>.instance.UIManager.SetIcon (BtnArr[BTN_TYPE.WEEKLY_GACHA].transform.FindChild("Icon").GetComponent<UISprite>(), tmpPCData.CharacterIcon_C);
		}
		else
		{
			UpdateBtnActive (BTN_TYPE.WEEKLY_GACHA, false);
		}
	}

	/// <summary>
	/// Static re-entry counter, shared by every MainPanel instance. Each path through
	/// EndQuestUpdate increments it on entry and decrements it before leaving, so a call that
	/// arrives while another is still running returns without doing anything.
	/// </summary>
	static int CallEndQuestUpdate = 0;
	private void EndQuestUpdate(bool bRefresh, int LastQuestIndex, int LastStep)
	{
		CallEndQuestUpdate++;
		if (CallEndQuestUpdate > 1) {
			--CallEndQuestUpdate;
			return;
		}
		// The counter is lowered before the quest check is re-run, so a callback from that check
		// can enter even if it arrives before CheckQuest returns.
		if (bRefresh)
		{
			--CallEndQuestUpdate;
			Singleton<GameManager>.instance.QuestManager.CheckQuest (QuestManager.QuestCheckType.CHECK_MAIN, EndQuestUpdate);
		}
		else
		{
			// Reserved panels and popups are only handled when no quest or tutorial panel is open
			// or queued.
			if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) == null &&
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL)  == null &&
				Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL) == false &&
				Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL) == false)
			{
				bool bCheckEvent = false;

				// Picks the quest text row with the highest Index for the last quest and step. If
				// that row's NextStep is 1 and the reserved panel is not the character list, the
				// reserved panel opens, with element 1 as its argument when present. bCheckEvent
				// then suppresses the end-game event popup.
				if (ReserveParameters != null && ReserveParameters.Length > 0 && ReserveParameters[0] is UI_PANEL) {
					var talkTexts = Singleton<GameManager>.instance.QuestManager.GetQuestTextData (LastQuestIndex, LastStep);
					RowDataContainer.Questtex.DataSegment data = null;
					if (talkTexts != null) {
						for (int i = 0; i < talkTexts.Length; ++i) {
							if (data == null || talkTexts [i].Index > data.Index) {
								data = talkTexts [i];
							}
						}
					}
					if (data != null && data.NextStep == 1 && (UI_PANEL)ReserveParameters[0] != UI_PANEL.CHARACTER_LIST_PANEL) {
						bCheckEvent = true;
						if (ReserveParameters.Length > 1)
							Singleton<GameManager>.instance.UIManager.ShowPanel ((UI_PANEL)ReserveParameters [0], ReserveParameters [1]);
						else
							Singleton<GameManager>.instance.UIManager.ShowPanel ((UI_PANEL)ReserveParameters [0]);
					}
				}

				// Only when the lobby tutorial check returns false are the main panel's page data
				// cleared and the end-game event popup offered. The popup is also skipped if it is
				// already queued.
				if (Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY) == false)
				{
					Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.MAIN_PANEL, null);
					// 이벤트 팝업.
					if(bCheckEvent == false && Singleton<GameManager>.instance.EventManager.GetEventPopupList(LD.EFEventPopup.ePopupType.POPUP_TYPE_END_GAME).Count > 0 && Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.EVENT_POPUP_PANEL) == false){
						Singleton<GameManager>.instance.UIManager.ShowPopupPanel (UI_PANEL.EVENT_POPUP_PANEL, LD.EFEventPopup.ePopupType.POPUP_TYPE_END_GAME);
					}
				}
			}
			--CallEndQuestUpdate;
		}
	}

	/// <summary>
	/// Refreshes the battle badge from local data. Only when that shows nothing does it ask the
	/// server for friend bosses, so a badge that is already set avoids the request.
	/// </summary>
	public void CheckBattleNewLabel()
	{
		UpdateNewLabel(BTN_TYPE.BATTLE);

		if (!IsNewLabel(BTN_TYPE.BATTLE))
		{
			LD.EFFriendBossList.Req req = new LD.EFFriendBossList.Req ();
			req.SetCallBack (FriendBossListAck);
			Singleton<GameManager>.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}

	/// <summary>
	/// Each friend boss whose joins lack this account's UID, used as a string key, sets the flag
	/// and refreshes the badge. The flag is only ever set true here.
	/// </summary>
	private void FriendBossListAck(string data)
	{
		LD.EFFriendBossList.Ack ack = NJson.Decode<LD.EFFriendBossList.Ack> (data);
		foreach (var item in ack.iList)
		{
			if ( false == item.joins.ContainsKey (Singleton<GameManager>.instance.NetdataManager.GetAccountUID ().ToString ()) )
			{
				IsFriendBossNewLabel = true;
				UpdateNewLabel (BTN_TYPE.BATTLE);
			}
		}
	}

	/// <summary>
	/// Replaces the single focus widget with a new instance. Object.Destroy takes effect at the end
	/// of the frame, so the old and new widgets coexist until then. The stat strength stays 0 when
	/// either the character's net data or its generated stats are null.
	/// </summary>
	public void SetFocusInfo(GameObject playerObj, LDCharacterProperty charData, int Level)
	{
		if (MakedMainFocusPlayerObj != null)
			GameObject.Destroy (MakedMainFocusPlayerObj);

		MakedMainFocusPlayerObj = NGUITools.AddChild(gameObject, MainFocusPlayerInfoObj);

		string charName = Util.GetCharacterName (charData);
		int stateRate = 0;
		LD.Character charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.Evolution_Group_Index);
		LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);
		if (charInfo != null && statInfo != null)
			stateRate = Util.GetCharacterStatStrength (charInfo, charData, statInfo);


		MakedMainFocusPlayerObj.GetComponent<MainFocusPlayerInfo>()
			.SetInfo(playerObj, charName, charData.Evolution_Grade, Level, stateRate, charData.Attribute);
	}

	/// <summary>
	/// Set as the lobby's character-list callback in Init, so a changed list removes a focus widget
	/// that would otherwise describe the old list.
	/// </summary>
	private void OnCharacterListInit()
	{
		if (MakedMainFocusPlayerObj != null)
			GameObject.Destroy (MakedMainFocusPlayerObj);
	}

	/// <summary>
	/// Loads character models into five lobby positions. The last team is used when the account has
	/// one; otherwise the first five owned character groups are used. Positions beyond the array
	/// get their collider disabled. Grade-0 characters are skipped and subtracted from
	/// LoadCharacterCount, which ends up equal to the number of LoadDoneCharacter callbacks
	/// expected. For example, a four-member team with one grade-0 character expects 3, and position
	/// 5 is disabled.
	/// </summary>
	private void SetCharaterList()
	{
		int[] charGroupArray = Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamCharGroupArray ();
		LoadCharacterCount = 0;
		if (charGroupArray.Length != 0) {
			LoadCharacterCount = charGroupArray.Length;
			for (int i = 0; i < 5; i++)
			{
				if (i >= charGroupArray.Length)
				{
					((APP_STATE_LOBBY)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase ()).CharacterPosition[i].collider.enabled = false;
					continue;
				}

				LD.Character tmpNetChar = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGroupArray[i]);
				if (tmpNetChar.grade == 0) {
					LoadCharacterCount--;
					continue;
				}
				GameObject tmpObj = ResourceManager.LoadPrefap(common_3dCharactetObj);

				tmpObj.transform.parent = transform;
				tmpObj.transform.localScale = Vector3.one;
				com3dCharList.Add (tmpObj.GetComponent<Common_3dCharacter> ());

				tmpObj.GetComponent<Common_3dCharacter>().CharRoot = ((APP_STATE_LOBBY)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase ()).CharacterPosition[i].gameObject;
				tmpObj.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.TITLE_MAIN, tmpNetChar.charGrp, tmpNetChar.grade, tmpNetChar.level, tmpNetChar.spirit, LoadDoneCharacter);
			}
		} else {
			int[] tmpCharGroupIndex = Singleton<GameManager>.instance.NetdataManager.GetCharacterGroupIndexList ();
		
			// Mathf.Min caps the expected count at the five positions the loop can fill.
			LoadCharacterCount = Mathf.Min (tmpCharGroupIndex.Length, 5);
			for (int i = 0; i < 5; i++)
			{
				if (i >= tmpCharGroupIndex.Length)
				{
					((APP_STATE_LOBBY)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase ()).CharacterPosition[i].collider.enabled = false;
					continue;
				}

				LD.Character tmpNetChar = Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmpCharGroupIndex[i]);
				if (tmpNetChar.grade == 0) {
					LoadCharacterCount--;
					continue;
				}
				GameObject tmpObj = ResourceManager.LoadPrefap(common_3dCharactetObj);

				tmpObj.transform.parent = transform;
				tmpObj.transform.localScale = Vector3.one;
				com3dCharList.Add (tmpObj.GetComponent<Common_3dCharacter> ());

				tmpObj.GetComponent<Common_3dCharacter> ().CharRoot = ((APP_STATE_LOBBY)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase ()).CharacterPosition [i].gameObject;
				tmpObj.GetComponent<Common_3dCharacter> ().Set3dCharacter (Common_3dCharacter.Type.TITLE_MAIN, tmpNetChar.charGrp, tmpNetChar.grade, tmpNetChar.level, tmpNetChar.spirit, LoadDoneCharacter);
			}
		}
	}

	/// <summary>
	/// Each loaded model lowers the counter, and only the last one does the layout. Once all models
	/// are in, they are sorted, each is parented under characterGroupFront's child named "1", "2"
	/// and onward, an info widget is created per character, and drag and click on each model's
	/// parent are routed to that character. If every character was skipped, no callback comes and
	/// this never runs.
	/// </summary>
	private void LoadDoneCharacter()
	{
		LoadCharacterCount--;
		if (LoadCharacterCount <= 0) {
			com3dCharList.Sort (new CompareOf3dChar ());
			for (int i = 0; i < com3dCharList.Count; i++) {
				// Frame children are named from "1", so index i uses i + 1.
				GameObject tmpFrame = characterGroupFront.transform.FindChild ((i + 1).ToString ()).gameObject;
				Util.AttatchChild (com3dCharList [i].gameObject, tmpFrame, new Vector3 (1.0f, 1.0f, 1.0f));

				// UI좌표계로 변경
				GameObject playerInfo = NGUITools.AddChild (gameObject, MainPlayerInfoObj);
				string charName = Util.GetCharacterName (com3dCharList [i].charData);
				int stateRate = 0;
				LD.Character charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter (com3dCharList [i].charData.Evolution_Group_Index);
				LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo (com3dCharList [i].charData, charInfo);
				if (charInfo != null && statInfo != null)
					stateRate = Util.GetCharacterStatStrength (charInfo, com3dCharList [i].charData, statInfo);


				// The info widget gets level 0 and a final argument of 0 here, whereas
				// SetFocusInfo passes the real level and attribute.
				playerInfo.GetComponent<MainPlayerInfo> ().SetInfo (com3dCharList [i].modelGameObject, charName, com3dCharList [i].charData.Evolution_Grade, 0, stateRate, 0);

				
				// Drag and click events on the model's parent InputObject go to the character's
				// own handlers.
				com3dCharList[i].modelGameObject.transform.parent.GetComponent<InputObject>().OnDrag = com3dCharList[i].UI3DOnDrag;
				com3dCharList[i].modelGameObject.transform.parent.GetComponent<InputObject>().OnClick = com3dCharList[i].UI3DOnClick;
			}
		}
	}

	/// <summary>
	/// Snaps the character ring to the nearest multiple of 72 degrees, one step per slot of five.
	/// localEulerAngles.y lies between 0 and 360, so the remainder is 0 to 72, and above 36 it
	/// rounds up. For example, y=100 gives 28 and targets 72; y=130 gives 58, becomes -14, and
	/// targets 144. OnDragFinish runs when the tween ends.
	/// </summary>
	private void UIOnDragEnd(GameObject go)
	{
		if (characterGroupFront.transform.localEulerAngles.y % 72f != 0)
		{
			float angle = characterGroupFront.transform.localEulerAngles.y % 72f;
			if (Mathf.Abs(angle) > 36f) {
				if (angle > 0)
					angle -= 72f;
				else
					angle += 72f;
			}

			TweenRotation tweenRot = characterGroupFront.GetComponent<TweenRotation>();
			tweenRot.from = characterGroupFront.transform.localEulerAngles;
			tweenRot.to = Variable.GetVector3(characterGroupFront.transform.localEulerAngles.x, 
					characterGroupFront.transform.localEulerAngles.y-angle,
					characterGroupFront.transform.localEulerAngles.z);
			tweenRot.quaternionLerp = true;
			tweenRot.method = UITweener.Method.EaseIn;
			// Old handlers are cleared so repeated drags do not stack OnDragFinish calls.
			tweenRot.onFinished.Clear();
			tweenRot.onFinished.Add( new EventDelegate(OnDragFinish) );
			// The tween is reset after 'from' is set, so it starts from the current angle when
			// enabled.
			tweenRot.ResetToBeginning();
			tweenRot.enabled = true;
		}
	}

	/// <summary>
	/// Turns every character toward the UI camera, then rewires clicks. The character whose slot
	/// direction lies within 1 degree of CenterVec gets its own click handler, and the others get
	/// OnSelectCharacter.
	/// </summary>
	private void OnDragFinish()
	{
		for (int i = 0; i < com3dCharList.Count; i++)
		{
			com3dCharList[i].transform.LookAt(Singleton<GameManager>.instance.UIManager.uiCamera.transform);
			float calcAngle = Vector3.Angle(CenterVec,
				(com3dCharList[i].transform.parent.position-characterGroupFront.transform.position).normalized);
			if (Mathf.Abs (calcAngle) <= 1f)
			{
				UIEventListener.Get (com3dCharList [i].gameObject).onClick = com3dCharList [i].UIOnClick;
			}
			else
			{
				UIEventListener.Get (com3dCharList [i].gameObject).onClick = OnSelectCharacter;
			}
		}
	}

	/// <summary>
	/// Swaps the clicked character's slot with the currently centered character's slot and resets
	/// both local positions and scales. Then it reassigns click handlers by angle, shrinking the
	/// centered character's title group to 0.75. With nothing centered, it only reassigns.
	/// </summary>
	private void OnSelectCharacter(GameObject go)
	{
		GameObject compareObj = null;
		for (int i = 0; i < com3dCharList.Count; i++)
		{
			float calcAngle = Vector3.Angle(CenterVec,
											(com3dCharList[i].transform.parent.position-characterGroupFront.transform.position).normalized);
			if (Mathf.Abs (calcAngle) <= 1f)
			{
				compareObj = com3dCharList [i].gameObject;
			}
		}

		if (compareObj != null)
		{
			// robot 기준 
			Transform temp = compareObj.transform.parent;
			compareObj.transform.parent = go.transform.parent;
			go.transform.parent = temp;
		
			compareObj.transform.localPosition = Vector3.zero;
			compareObj.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}

		for (int i = 0; i < com3dCharList.Count; i++)
		{
			float calcAngle = Vector3.Angle (CenterVec,
				                  (com3dCharList [i].transform.parent.position - characterGroupFront.transform.position).normalized);
			if (Mathf.Abs (calcAngle) <= 1f)
			{
				UIEventListener.Get (com3dCharList [i].gameObject).onClick = com3dCharList [i].UIOnClick;
				com3dCharList [i].titleMainGroup.transform.localScale = Vector3.one * 0.75f;
			}
			else
			{
				UIEventListener.Get (com3dCharList [i].gameObject).onClick = OnSelectCharacter;
				com3dCharList [i].titleMainGroup.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Horizontal drags of 2 pixels or less are ignored as jitter. Larger drags rotate the ring by
	/// the drag's x delta.
	/// </summary>
	private void UIOnDrag(GameObject go, Vector2 v2)
	{
		if (Mathf.Abs (v2.x) > 2f)
		{
			characterGroupFront.transform.localEulerAngles = new Vector3(
				characterGroupFront.transform.localEulerAngles.x,
				characterGroupFront.transform.localEulerAngles.y - v2.x,
				characterGroupFront.transform.localEulerAngles.z
			);
		}
	}

	/// <summary>
	/// Set once teardown has run, or when the application quits, so Hide and Destroy never repeat
	/// it.
	/// </summary>
	bool bHideAction;

	/// <summary>
	/// Runs the shared teardown unless Hide already did, and only while a GameManager still exists.
	/// Separately, once no main, visit, shop or lucky box panel remains and the game is live, the
	/// app state is told "SetUIGroup".
	/// </summary>
	public override void Destroy()
	{
		base.Destroy();

		if (!bHideAction && Singleton<GameManager>.HasReferences())
		{
			bHideAction = true;
			Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
			RemoveEventListener();

			for(int i=0; i<com3dCharList.Count; i++) {
				if(com3dCharList[i].gameObject != null)
					GameObject.Destroy(com3dCharList[i].gameObject);
			}
			com3dCharList.Clear();

			if (Singleton<GameManager>.instance != null && Singleton<GameManager>.instance.timeModulator != null)
				Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer (TimeModulator.LayerType.Layer_Timer, "MainPanelUpdatePerSecond");
		}

		if (Singleton<GameManager>.HasReferences() && 
			GameManager.bLive == true &&
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) == null &&
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) == null &&
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SHOP_PANEL) == null &&
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_PANEL) == null)
		{
			Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify ("SetUIGroup");
		}
	}

	/// <summary>
	/// Always hides skill effects. The teardown runs here only the first time, matching the same
	/// steps in Destroy.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		Common_3dCharacter.HideSkillEff();

		if (bHideAction == false)
		{
			bHideAction = true;
			Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
			RemoveEventListener();

			for(int i=0; i<com3dCharList.Count; i++) {
				if(com3dCharList[i].gameObject != null)
					GameObject.Destroy(com3dCharList[i].gameObject);
			}
			com3dCharList.Clear();

			if (Singleton<GameManager>.instance != null && Singleton<GameManager>.instance.timeModulator != null)
				Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer (TimeModulator.LayerType.Layer_Timer, "MainPanelUpdatePerSecond");
		}
	}

	/// <summary>
	/// Setting the flag during quit makes a later Destroy skip teardown that would touch
	/// GameManager.
	/// </summary>
	private void OnApplicationQuit()
	{
		bHideAction = true;
	}

	/// <summary>
	/// Does nothing off the WELMEZA platform. When not signed in, it signs in and then shows the
	/// game-service list on success or hides it on failure. When already signed in, it toggles the
	/// list.
	/// </summary>
	public void SelectGooglePlay()
	{
		GameObject GooglePlayList	= BtnArr[BTN_TYPE.PGS].transform.Find("GooglePlayList").gameObject;

		if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			if (!DradevoPlayGameService.IsAuthenticated())
			{

				DradevoPlayGameService.SignIn((bool success, DradevoException exception) =>
				{
					if (success)
					{
						Debug.Log("Social.localUser.Authenticate success!");
						GooglePlayList.SetActive(true);
					}
					else
					{
						Debug.Log("Social.localUser.Authenticate Failed ");
						GooglePlayList.SetActive(false);
					}
				});
			}
			else
			{
				GooglePlayList.SetActive(!GooglePlayList.activeSelf);
			}
		}
	}

	/// <summary>
	/// Same sign-in gate as SelectGooglePlay, then opens the achievements UI. A failed sign-in is
	/// only logged.
	/// </summary>
	public void SelectGPAchievements()
	{
		if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			if (!DradevoPlayGameService.IsAuthenticated())
			{
				DradevoPlayGameService.SignIn((bool success, DradevoException exception) =>
				{
					if (success)
					{
						Debug.Log("Social.localUser.Authenticate success!");

						GPAchievements();
					}
					else
					{
						Debug.Log("Social.localUser.Authenticate Failed ");
					}
				});
			}
			else
			{
				GPAchievements();
			}
		}
	}

	/// <summary>
	/// The result of the achievements UI is ignored.
	/// </summary>
	private void GPAchievements()
	{
		DradevoPlayGameService.ShowAchievementsUI( (bool bResult, DradevoException exception) =>
		{
		});
	}

	/// <summary>
	/// Same sign-in gate, then opens the leaderboard UI.
	/// </summary>
	public void SelectGPLeaderboard()
	{
		if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			if (!DradevoPlayGameService.IsAuthenticated())
			{
				DradevoPlayGameService.SignIn((bool success, DradevoException exception) =>
				{
					if (success)
					{
						Debug.Log("Social.localUser.Authenticate success!");
						GPLeaderboard();
					}
					else
					{
						Debug.Log("Social.localUser.Authenticate Failed ");
					}
				});
			}
			else
			{
				GPLeaderboard();
			}
		}
	}

	private void GPLeaderboard()
	{
		// The first argument is null and the result is ignored.
		DradevoPlayGameService.ShowLeaderboardUI(null,  ( bool bResult, DradevoException Exception ) =>
		{
		});
	}

	/// <summary>
	/// Same sign-in gate, then opens the quests UI.
	/// </summary>
	public void SelectGPQuests()
	{
		if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			if (!DradevoPlayGameService.IsAuthenticated())
			{
				DradevoPlayGameService.SignIn((bool success, DradevoException exception) =>
				{
					if (success)
					{
						Debug.Log("Social.localUser.Authenticate success!");
						GPQuests();
					}
					else
					{
						Debug.Log("Social.localUser.Authenticate Failed ");
					}
				});
			}
			else
			{
				GPQuests();
			}
		}
	}

	/// <summary>
	/// Opens the quests UI and logs the returned quest and milestone fields. The reward request
	/// carries the milestone's QuestId as gid, and PGSRewardAck later claims using the gid the
	/// server returns.
	/// </summary>
	private void GPQuests()
	{
		Debug.Log("ShowAllQuestsUI!");
		DradevoPlayGameService.ShowAllQuestsUI( (	QuestUiResult uiResult, IQuest quest, IQuestMilestone milestone ) =>
		    {
		Debug.Log("End ShowAllQuestsUI");
		Debug.Log("QuestUiResult : " + uiResult);

		Debug.Log("IQuest :: " + quest);
		if(quest != null)
		{
			Debug.Log("IQuest.id :: " + quest.Id);
			Debug.Log("IQuest.Name :: " + quest.Name);
			Debug.Log("IQuest.BannerUrl :: " + quest.BannerUrl);
			Debug.Log("IQuest.IconUrl :: " + quest.IconUrl);
			Debug.Log("IQuest.StartTime :: " + quest.StartTime);
			Debug.Log("IQuest.ExpirationTime :: " + quest.ExpirationTime);
			Debug.Log("IQuest.AcceptedTime :: " + quest.AcceptedTime);
			Debug.Log("IQuest.Milestone :: " + quest.Milestone);
			Debug.Log("IQuest.State :: " + quest.State);

			if(quest.Milestone != null)
			{
				Debug.Log("IQuest.IQuestMilestone.Id :: " + quest.Milestone.Id);
				Debug.Log("IQuest.IQuestMilestone.EventId :: " + quest.Milestone.EventId);
				Debug.Log("IQuest.IQuestMilestone.QuestId :: " + quest.Milestone.QuestId);
				Debug.Log("IQuest.IQuestMilestone.CurrentCount :: " + quest.Milestone.CurrentCount);
				Debug.Log("IQuest.IQuestMilestone.TargetCount :: " + quest.Milestone.TargetCount);
				Debug.Log("IQuest.IQuestMilestone.CompletionRewardData :: " + quest.Milestone.CompletionRewardData);
				Debug.Log("IQuest.IQuestMilestone.State :: " + quest.Milestone.State);
			}
		}


		Debug.Log("IQuestMilestone : " + milestone);
		if(milestone != null)
		{
			Debug.Log("IQuestMilestone.Id :: " + milestone.Id);
			Debug.Log("IQuestMilestone.EventId :: " + milestone.EventId);
			Debug.Log("IQuestMilestone.QuestId :: " + milestone.QuestId);
			Debug.Log("IQuestMilestone.CurrentCount :: " + milestone.CurrentCount);
			Debug.Log("IQuestMilestone.TargetCount :: " + milestone.TargetCount);
			Debug.Log("IQuestMilestone.CompletionRewardData :: " + milestone.CompletionRewardData);
			Debug.Log("IQuestMilestone.State :: " + milestone.State);
		}

		//if quest의 milestone이 진행완료 및 보상대기 상태(CompletedNotClaimed)이면
		//자신의 서버에 API 호출하여 밀스톤에 대한 보상 수령 및 quest 상태 업데이트.
		//자신의 서버에서 보상 수령 처리가 끝난 뒤에는 반드시 Claim() 호출
		if( milestone != null && milestone.State == MilestoneState.CompletedNotClaimed )
		{
			Debug.Log("Send EFPGSReward : " + milestone.QuestId);
			LD.EFPGSReward.Req req = new LD.EFPGSReward.Req ();
			req.gid = milestone.QuestId;
			req.SetCallBack (PGSRewardAck);
			Singleton<GameManager>.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req);
		}
			}
		);
	}

	/// <summary>
	/// Applies the server's rewards first, then claims the game-service quest reward with the
	/// returned gid.
	/// </summary>
	private void PGSRewardAck(string data)
	{
		Debug.Log("Recv EFPGSReward : " + data);
		LD.EFPGSReward.Ack ack = NJson.Decode<LD.EFPGSReward.Ack> (data);
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo (ack.rewards);

		GameServiceManager.QuestRewardClaim(ack.gid);
	}

	/// <summary>
	/// Requests the image-notice list with this game's code, the device MCC and the current
	/// language, and waits for the reply. The raw text is handed to the plugin manager; only if
	/// that parse succeeds and IsShowNotice is set does the notice popup open. The request is
	/// disposed at the end.
	/// </summary>
	IEnumerator CheckNotice()
	{
		string url = NetworkMessenger.WelmezaSys + "/image-notice/list?gcode=" + NetworkMessenger.GameCode + "&mcc=" + DradevoManager.GetMCC() + "&lan=" + DradevoManager.GetCurrentLanguage();
		WWW www = new WWW(url);

		yield return www;

		if (Singleton<GameManager>.instance.PluginManager.SetWelmezaNoticeInfo(www.text))
		{
			if (Singleton<GameManager>.instance.PluginManager.IsShowNotice)
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.NOTICE_POPUP_PANEL);
			}
		}


		www.Dispose();
	}

	/// <summary>
	/// Snaps the left drawer to its tween's 'from' (hidden) or 'to' (shown) position and rotates
	/// the arrow icon 180 degrees while hidden.
	/// </summary>
	public void SetLMBtnGroup(bool isHide)
	{
		TweenPosition t1 = LMBtnGroup.GetComponent<TweenPosition>();
		if (isHide)
		{
			LMBtnGroup.transform.localPosition = t1.from; 
			LMArrowBtutton.transform.Find("Icon").localEulerAngles = Variable.GetVector3(0, 180, 0);
		}
		else
		{
			LMBtnGroup.transform.localPosition = t1.to;
			LMArrowBtutton.transform.Find("Icon").localEulerAngles = Variable.GetVector3(0, 0, 0);
		}
	}

	/// <summary>
	/// Animates the drawer. When hiding, the tween is set to factor 1 and played in reverse toward
	/// 'from'. When showing, it starts at factor 0 and plays forward toward 'to'. The earlier snap
	/// updates the arrow icon right away.
	/// </summary>
	void StartAniLMBtnGroup(bool isHide)
	{
		SetLMBtnGroup(isHide);

		TweenPosition t1 = LMBtnGroup.GetComponent<TweenPosition>();
		t1.ResetToBeginning();

		if (isHide)
			t1.tweenFactor = 1;
		else
			t1.tweenFactor = 0;

		t1.Play(!isHide);
	}

	/// <summary>
	/// Mirror of SetLMBtnGroup for the right drawer.
	/// </summary>
	public void SetRMBtnGroup(bool isHide)
	{
		TweenPosition t1 = RMBtnGroup.GetComponent<TweenPosition>();
		if (isHide)
		{
			RMBtnGroup.transform.localPosition = t1.from; 
			RMArrowBtutton.transform.Find("Icon").localEulerAngles = Variable.GetVector3(0, 180, 0);
		}
		else
		{
			RMBtnGroup.transform.localPosition = t1.to;
			RMArrowBtutton.transform.Find("Icon").localEulerAngles = Variable.GetVector3(0, 0, 0);
		}
	}

	/// <summary>
	/// Mirror of StartAniLMBtnGroup for the right drawer.
	/// </summary>
	void StartAniRMBtnGroup(bool isHide)
	{
		SetRMBtnGroup(isHide);

		TweenPosition t1 = RMBtnGroup.GetComponent<TweenPosition>();
		t1.ResetToBeginning();

		if (isHide)
			t1.tweenFactor = 1;
		else
			t1.tweenFactor = 0;

		t1.Play(!isHide);
	}

	/// <summary>
	/// Toggles the left drawer from its current x. For example, x=-300 counts as hidden, so the
	/// drawer slides in.
	/// </summary>
	void LMArrowButtonClick (GameObject go)
	{
		bool isHide = LMBtnGroup.transform.localPosition.x < -100 ? true : false;
		StartAniLMBtnGroup (!isHide);
	}

	/// <summary>
	/// Toggles the right drawer, counting x above 100 as hidden.
	/// </summary>
	void RMArrowButtonClick (GameObject go)
	{
		bool isHide = RMBtnGroup.transform.localPosition.x > 100 ? true : false;
		StartAniRMBtnGroup (!isHide);
	}
}

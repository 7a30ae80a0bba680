/*
 * Loads, layers, tracks and closes the game's NGUI panels by UI_PANEL key, and also runs tooltips,
 * notification badges, colour-checked currency labels and several server-driven entry flows.
 * ShowPanel resolves a key through panelTable and LoadPanel puts the prefab under UIRoot.
 * LoadPanel then records it in activePanel and gives it a z position and UIPanel depth that put it
 * in front of every panel of the same or a lower layer, with ComparePanel defining those layers.
 * Popups asked for through ShowPopupPanel while another popup is open wait in ReservePopupList
 * until HidePanel opens the next one, and delayed panels wait in ltReservedDelayPanels until
 * Update shows them. Update also routes Escape and Backspace to the topmost closable panel after
 * first closing tooltips. Awake must fill the path tables before any panel is requested.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Z spacing between stacked panels. A new panel sits this far beyond the frontmost comparable
	/// panel, and its UIPanel depth is the negated z, so depths grow in steps of 1000 (1000, 2000,
	/// 3000...). Tooltips subtract it from their anchor panel's depth to land 1000 above it.
	/// </summary>
	public const float PANEL_INTERVAL = -1000f;

	private GameObject mUIRoot;
	/// <summary>
	/// Looked up by name on first use and cached. GameObject.Find skips inactive objects, so while
	/// no active "UIRoot" exists this returns null and searches again on each access.
	/// </summary>
	public GameObject UIRoot
	{
		get
		{
			if(mUIRoot == null)
			{
				mUIRoot = GameObject.Find("UIRoot");
			}

			return mUIRoot;
		}
	}

	private UICamera muiCamera;
	/// <summary>
	/// Cached lookup of the UICamera component on the "UICamera" child of UIRoot; it depends on
	/// UIRoot having been found.
	/// </summary>
	public UICamera uiCamera
	{
		get
		{
			if(muiCamera == null)
				muiCamera = UIRoot.transform.Find("UICamera").GetComponent<UICamera>();
			return muiCamera;
		}
	}

	/// <summary>
	/// Key of the last PAGE or NOT_STACK_PAGE panel that ShowPanel showed. Nothing here resets it
	/// when that panel hides, so GetCurPagePanel returns null once its entry is gone or destroyed,
	/// and Escape then falls through.
	/// </summary>
	public UI_PANEL curPagePanel;
	// Panel들
	Dictionary<UI_PANEL, string>		panelTable 			= new Dictionary<UI_PANEL, string>();
	/// <summary>
	/// Every loaded panel by key; panelTable above maps each key to the prefab path that LoadPanel
	/// loads. An entry can hold a destroyed object, which Unity compares as null: GetPanel treats
	/// it as absent, LoadPanel replaces it and HideAllPanel drops it, but IsActivePanel and
	/// GetActivePanelCount still count it.
	/// </summary>
	public Dictionary<UI_PANEL, GameObject> activePanel 		= new Dictionary<UI_PANEL, GameObject>();

	/// <summary>
	/// Search list for SetIcon and SetIconMakePixelPerfect; the first atlas in list order that has
	/// the sprite name wins, so order decides which atlas supplies a name present in several.
	/// </summary>
	public List<UIAtlas> atlasList = new List<UIAtlas>();

	/// <summary>
	/// Page history entries. Here it is only read and edited, by RemovePagePanelStack,
	/// SetPagePanelData and GetPagePanelData; pushing and popping happen outside this class.
	/// </summary>
	public Stack<PANEL_INFO> pagePanelStack = new Stack<PANEL_INFO>();

	// UI Object들
	Dictionary<UI_OBJECT, string> ObjPathTable = new Dictionary<UI_OBJECT, string>();

	/// <summary>
	/// Within this class the only change is that a value of 1 becomes 2 when the friend or guild
	/// main panel is hidden; other values are left as they are.
	/// </summary>
	[HideInInspector]
	public int friendNewLabel;
	[HideInInspector]
	public int guildNewLabel;

	public delegate void _OnShowPanel(BasePanel.PANEL_TYPE panelType);
	/// <summary>
	/// Invoked by ShowPanel with the shown panel's type, both after a fresh load and when an
	/// already open panel is shown again. Delayed and reserved panels raise it only when they are
	/// finally shown.
	/// </summary>
	public _OnShowPanel OnShowPanel;

	public delegate void _OnShowPanelDeatil(BasePanel.PANEL_TYPE panelType, UI_PANEL panel);
	/// <summary>
	/// Same moments as OnShowPanel, with the panel key added so listeners can react to specific
	/// panels.
	/// </summary>
	public _OnShowPanelDeatil OnShowPanelDeatil;

	public List<AudioClip> UISoundList = new List<AudioClip>();

	/// <summary>
	/// Labels kept coloured by affordability. Each CurrencyLabel remembers its original colour, and
	/// UpdateCurrencyCountLabel refreshes all of them whenever account info changes.
	/// </summary>
	public List<CurrencyLabel> checkCurrencyLabelList = new List<CurrencyLabel>();

	/// <summary>
	/// Time.time of the last stale-tooltip sweep in Update, so the sweep runs at most once per
	/// second.
	/// </summary>
	private float LastUpdateTime;

    /// <summary>
    /// Panels waiting for their delay to expire. Update adds frame time to each entry and shows it
    /// once the accumulated time reaches its delay.
    /// </summary>
    public List<ReservedDelayPanel> ltReservedDelayPanels = new List<ReservedDelayPanel>();  //<!여기에 담아둔 Panel들은 Delay후에 뛰워준다.

	/// <summary>
	/// The path tables must exist before any ShowPanel or LoadUIObj call, because both index them
	/// by key. The account-info listener is removed again in OnDestroy so a destroyed manager is
	/// not called back.
	/// </summary>
	void Awake()
	{
		InitPanel();
		InitObjResource();

		EventListener.RegistEvent(UpdateAccInfo);
	}

	void OnDestroy()
	{
		EventListener.RemoveEvent(UpdateAccInfo);
	}

	/// <summary>
	/// Templates cloned by AddNewObj, AddPointObj and AddJewelEffect; JewelEffectList is indexed at
	/// random, so every element must be a usable prefab.
	/// </summary>
	public GameObject NewObj;
	public GameObject PointObj;
	public List<GameObject> JewelEffectList;

	/// <summary>
	/// Each frame does three jobs: a once-per-second sweep for tooltips whose anchor was destroyed,
	/// Escape/Backspace routing, and release of delayed panels. An Escape press returns early and
	/// skips the delayed-panel step for that frame.
	/// </summary>
	void Update()
	{
		// With a 1 second threshold, a sweep at Time.time 10.2 makes the next one possible only
		// after 11.2.
		if(Time.time - LastUpdateTime > 1f)
		{
			LastUpdateTime = Time.time;
			// HideToolTip removes a dictionary entry, and changing TooltipList while enumerating
			// its keys would throw. The loop therefore stops after the first dead anchor, clearing
			// at most one per sweep.
			foreach(Transform tooltipRect in TooltipList.Keys)
			{
				if(tooltipRect == null)
				{
					HideToolTip(tooltipRect);
					break;
				}
			}
		}

		// ESC(Backspace) 처리//
		if(Input.GetKeyUp(KeyCode.Escape) ||
		   Input.GetKeyUp(KeyCode.Backspace))
		{
			// While the indicator or input-block panel is open, the key is ignored entirely, so no
			// tooltip or panel is closed.
			if(GetPanel(UI_PANEL.INDICATOR_PANEL) != null ||
			   GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) != null)
			{
				return;
			}

			// Open tooltips take the key first: all of them are destroyed and nothing else reacts
			// to this press.
			if(CheckTooltipEscape())
			{
				return;
			}			

			// Priority from here on is ending popup, then indicator, popup, sub page, then the
			// current page. Within each kind the highest UIPanel depth is picked, and only that
			// one panel gets OnEscape per press.
			GameObject endingPopup = GetEndingPopupPanel();
			if(endingPopup != null)
			{
				endingPopup.GetComponent<BasePanel>().OnEscape();
				return;
			}

			GameObject indicatorPanel = GetIndicatorPanel();
			if(indicatorPanel != null)
			{
				indicatorPanel.GetComponent<BasePanel>().OnEscape();
				return;
			}

			GameObject popupPanel = GetPopupPanel();
			if(popupPanel != null)
			{
				popupPanel.GetComponent<BasePanel>().OnEscape();
				return;
			}
			
			// Sub pages other than the asset bar and auto-play panel are preferred. Those two are
			// reached by the next unfiltered search only when no other sub page is open.
			GameObject subPagePanel = GetSubPagePanel(UI_PANEL.ASSET_PANEL, UI_PANEL.AUTO_PLAY_PANEL);
			if(subPagePanel != null)
			{
				subPagePanel.GetComponent<BasePanel>().OnEscape();
				return;
			}

			GameObject anySubPagePanel = GetSubPagePanel();
			if(anySubPagePanel != null)
			{
				anySubPagePanel.GetComponent<BasePanel>().OnEscape();
				return;
			}

			// Last resort is the current page. If it is not open, the key does nothing.
			GameObject curPagePanel = GetCurPagePanel();
			if(curPagePanel != null)
			{
				curPagePanel.GetComponent<BasePanel>().OnEscape();
				return;
			}
		}
		///////////////////

        foreach(var reservedPanel in ltReservedDelayPanels.ToArray())
        {
            // The loop walks a ToArray copy because entries are removed inside it. Time.deltaTime
            // follows Time.timeScale, so a 0.5 delay at 60 fps takes about 30 frames and never
            // ends while the game is paused with a zero time scale.
            reservedPanel.fAccumTime += Time.deltaTime;

            if (reservedPanel.fAccumTime >= reservedPanel.fShowDelay)
            {
                //표시해 준다.
                GameObject kPanelObj = ShowPanel(reservedPanel.enPanel, reservedPanel.kArgument);
                // The callback gets whatever ShowPanel returned, which is null when the panel
                // failed to load.
                if (reservedPanel.kResultCallback != null)    //<!결과확인 Callback.
                {
                    reservedPanel.kResultCallback(kPanelObj);
                }

                // The entry is cleared before it leaves the list so it no longer holds the
                // argument or callback.
                reservedPanel.Clear();
                ltReservedDelayPanels.Remove(reservedPanel);
            }
        }
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so each UI_PANEL may appear once and this must run
	/// only once per instance. A key missing here makes LoadPanel skip it silently and ShowPanel
	/// return null.
	/// </summary>
	void InitPanel()
	{
		// Init PanelTable
		panelTable.Add(UI_PANEL.LOGIN_PANEL					, "UI/LoginPanel"					);
		panelTable.Add(UI_PANEL.TEST_PANEL					, "UI/TestPanel"					);
		panelTable.Add(UI_PANEL.TEST_PANEL_2				, "UI/TestPanel2"					);
		panelTable.Add(UI_PANEL.MAIN_PANEL					, "UI/MainPanel"					);
		panelTable.Add(UI_PANEL.ASSET_PANEL					, "UI/AssetPanel"					);
		panelTable.Add(UI_PANEL.CHARACTER_LIST_PANEL		, "UI/CharacterListPanel"			);
		panelTable.Add(UI_PANEL.STAGE_MAP_PANEL				, "UI/StagePanel"					);
		panelTable.Add(UI_PANEL.STAGE_MAP_ENTER_PAENL		, "UI/StageMapEnterPanel"			);
		panelTable.Add(UI_PANEL.POPUP_PANEL					, "UI/PopupPanel"					);
		panelTable.Add(UI_PANEL.BASE_GAME_PANEL				, "UI/InGame/BaseGamePanel"			);
		panelTable.Add(UI_PANEL.PAUSE_PANEL					, "UI/InGame/PausePanel"			);
		panelTable.Add(UI_PANEL.INDICATOR_PANEL				, "UI/IndicatorPanel"				);
		panelTable.Add(UI_PANEL.VIP_INFO_PANEL				, "UI/VipInfoPanel"					);
		panelTable.Add(UI_PANEL.RESULT_PANEL				, "UI/Result/ResultPanel"			);
		panelTable.Add(UI_PANEL.STAGE_FAIL_PANEL			, "UI/Result/StageFailPanel"		);
		panelTable.Add(UI_PANEL.NORMAL_CONTINUE_PANEL		, "UI/Result/NormalContinuePanel"	);
		panelTable.Add(UI_PANEL.SKIP_RESULT_PANEL			, "UI/Result/SkipResultPanel"		);
		panelTable.Add(UI_PANEL.SKIP_RESULT_ONE_PANEL		, "UI/Result/SkipResultOnePanel"	);
		panelTable.Add(UI_PANEL.SKIP_VICTORY_PANEL			, "UI/Result/SkipVictoryPanel"		);
		panelTable.Add(UI_PANEL.CHEAT_PANEL					, "UI/CheatPanel"					);
		panelTable.Add(UI_PANEL.ACCOUNT_LEVELUP_PANEL		, "UI/AccountLevelUpPanel"			);
		panelTable.Add(UI_PANEL.ACCOUNT_INFO_PANEL			, "UI/AccountInfoPanel"				);
		panelTable.Add(UI_PANEL.NICKNAME_CHANGE_PANEL		, "UI/NicknameChangePanel"			);
		panelTable.Add(UI_PANEL.ACCOUNT_IMG_SELECT_PANEL	, "UI/AccountImgSelectPanel"		);
		panelTable.Add(UI_PANEL.TRAINING_PANEL				, "UI/Training/TrainingPanel_N"		);
		panelTable.Add(UI_PANEL.CHARACTER_DETAIL_PANEL		, "UI/CharacterDetailPanel"			);
		panelTable.Add(UI_PANEL.CHARACTER_DETAIL_SPIRIT_PANEL	, "UI/CharacterDetailSpiritPanel");
		panelTable.Add(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL	, "UI/EnterTeamPanel"				);
		panelTable.Add(UI_PANEL.ENTER_TEAM_SELECT_PANEL		, "UI/EnterTeamSelectPanel"			);
		panelTable.Add(UI_PANEL.ENTER_TEAM_SKILL_SET_PANEL	, "UI/EnterTeamSkillSetPanel"		);
		panelTable.Add(UI_PANEL.ENTER_TEAM_MODIFY_PANEL		, "UI/EnterTeamModifyPanel"			);
		panelTable.Add(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL	, "UI/TrainingSlotUpgradePanel"		);
		panelTable.Add(UI_PANEL.GAME_LOADING_PANEL			, "UI/GameLoadingPanel"				);
		panelTable.Add(UI_PANEL.COMMON_REWARD_PANEL			, "UI/Common_RewardPanel"			);
		panelTable.Add(UI_PANEL.OPTION_PANEL				, "UI/OptionPanel"					);
		panelTable.Add(UI_PANEL.HEROES_TOWER_MAP_PANEL		, "UI/HeroesTowerMapPanel"			);
		panelTable.Add(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL	, "UI/ImmortalTempleMapPanel"		);
		panelTable.Add(UI_PANEL.IMMORTAL_RANK_PANEL			, "UI/ImmortalRankPanel"			);
		panelTable.Add(UI_PANEL.IMMORTAL_JUMP_PANEL			, "UI/ImmortalJumpPanel"			);
		panelTable.Add(UI_PANEL.IMMORTAL_REWARD_PANEL		, "UI/ImmortalRewardPanel"			);
		panelTable.Add(UI_PANEL.HEROES_TOWER_PANEL			, "UI/HeroesTowerPanel"				);
		panelTable.Add(UI_PANEL.HEROES_TOWER_TODAY_PANEL	, "UI/HeroesTowerTodayInfoPanel"	);
		panelTable.Add(UI_PANEL.QUEST_PANEL					, "UI/QuestPanel"					);
		panelTable.Add(UI_PANEL.SHOP_PANEL					, "UI/ShopPanel"					);
		panelTable.Add(UI_PANEL.SALE_SHOP_PANEL				, "UI/SaleShopPanel"				);
		panelTable.Add(UI_PANEL.BOX_LIST_PANEL				, "UI/BoxListPanel"					);
		panelTable.Add(UI_PANEL.GOLD_SHOP_PANEL				, "UI/GoldShopPanel"				);
		panelTable.Add(UI_PANEL.ENERGY_SHOP_PANEL			, "UI/EnergyShopPanel"				);
		panelTable.Add(UI_PANEL.SANCTUN_TICKET_SHOP_PANEL	, "UI/SanctumTicketShopPanel"		);
		panelTable.Add(UI_PANEL.ENERGY_TIP_PANEL			, "UI/EnergyTipPanel"				);
		panelTable.Add(UI_PANEL.DAILY_QUEST_PANEL			, "UI/DailyQuestPanel"				);
		panelTable.Add(UI_PANEL.MAIL_PANEL					, "UI/MailPanel"					);
		panelTable.Add(UI_PANEL.MAIL_WRITE_PANEL			, "UI/MailWritePanel"				);
		panelTable.Add(UI_PANEL.MAIL_READ_PANEL				, "UI/MailReadPanel"				);
		panelTable.Add(UI_PANEL.ACHIEVEMENT_PANEL			, "UI/AchievementPanel"				);
		panelTable.Add(UI_PANEL.FIND_USER_PANEL				, "UI/FindUserPanel"				);
		panelTable.Add(UI_PANEL.ACHIEVEMENT_COMPLETE_PANEL	, "UI/AchievementCompletePanel"		);
		panelTable.Add(UI_PANEL.ACHIEVEMENT_POPUP_PANEL		, "UI/AchievementPopupPanel"		);
		panelTable.Add(UI_PANEL.GUIDE_PANEL					, "UI/GuidePanel"					);
		panelTable.Add(UI_PANEL.GUILD_CREATE_PANEL			, "UI/Guild/GuildCreatePanel"		);
		panelTable.Add(UI_PANEL.GUILD_MAIN_PANEL			, "UI/Guild/GuildMainPanel"			);
		panelTable.Add(UI_PANEL.BATTLE_MAP_PANEL			, "UI/BattleMapPanel"				);
		panelTable.Add(UI_PANEL.COMMON_INPUT_PANEL			, "UI/Common/Common_Input"			);
		panelTable.Add(UI_PANEL.TUTORIAL_PANEL				, "UI/TutorialPanel"				);
		panelTable.Add(UI_PANEL.GUILD_DUNGEON_MAP_PANEL		, "UI/Guild/GuildDungeonMapPanel"	);
		panelTable.Add(UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL	, "UI/SpiritSanctumMapPanel"		);
		panelTable.Add(UI_PANEL.SPIRIT_SANCTUM_READY_PANEL	, "UI/SpiritSanctumReadyPanel"		);
		panelTable.Add(UI_PANEL.SOULSTONE_SUCTION_PANEL		, "UI/SoulStoneSuctionPanel"		);
		panelTable.Add(UI_PANEL.GUILD_DUNGEON_ENTER_PANEL	, "UI/Guild/GuildDungeonEnterPanel"	);
		panelTable.Add(UI_PANEL.GUILD_DUNGEON_REWARD_PANEL	, "UI/Guild/GuildDungeonRewardPanel");
		panelTable.Add(UI_PANEL.CHAT_PANEL					, "UI/ChatPanel"					);
		panelTable.Add(UI_PANEL.GUILD_CREATE_POPUP_PANEL	, "UI/Guild/GuildCreatePopupPanel"	);
		panelTable.Add(UI_PANEL.GUILD_FIND_POPUP_PANEL		, "UI/Guild/GuildFindPopupPanel"	);
		panelTable.Add(UI_PANEL.GUILD_NOTICE_POPUP_PANEL	, "UI/Guild/GuildNoticePopupPanel"	);
		panelTable.Add(UI_PANEL.GUILD_EMBLEM_PANEL			, "UI/Guild/GuildEmblemPanel"		);
		panelTable.Add(UI_PANEL.LOGO_PANEL					, "UI/LogoPanel"					);
		panelTable.Add(UI_PANEL.PVP_BATTLE_LIST_PAENL		, "UI/PVP/PVPBattleListPanel"		);
		panelTable.Add(UI_PANEL.PVP_READY_PANEL				, "UI/PVP/PVPReadyPanel"			);
		panelTable.Add(UI_PANEL.PVP_VIEW_PANEL				, "UI/PVP/PVPViewPanel"				);
		panelTable.Add(UI_PANEL.PVP_RANK_REWARD_PANEL		, "UI/PVP/PVPRankRewardPanel"		);
		panelTable.Add(UI_PANEL.PVP_RECORD_PANEL			, "UI/PVP/PVPRecordPanel"			);
		panelTable.Add(UI_PANEL.FRIEND_MAIN_PANEL			, "UI/Friend/FriendMainPanel"		);
		panelTable.Add(UI_PANEL.UIHELP_POPUP_PANEL			, "UI/UIHelpPopupPanel"				);
		panelTable.Add(UI_PANEL.MILEAGE_HELP_POPUP_PANEL	, "UI/MileageHelpPopupPanel"		);
		panelTable.Add(UI_PANEL.GUILD_BOSS_INFO_POPUP_PANEL	, "UI/Guild/GuildBossInfoPopupPanel");
		panelTable.Add(UI_PANEL.ENDING_POPUP_PANEL			, "UI/EndingPopupPanel"				);
		panelTable.Add(UI_PANEL.INTRO_END_PANEL				, "UI/IntroEndPanel"				);
		panelTable.Add(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, "UI/CharacterGetDirectionPanel"	);
		panelTable.Add(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL	, "UI/SpiritGetDirectionPanel"		);
		panelTable.Add(UI_PANEL.VISIT_PANEL					, "UI/Visit/VisitPanel"				);
		panelTable.Add(UI_PANEL.VISIT_CHARACTER_LIST_PANEL	, "UI/Visit/VisitCharacterListPanel");
		panelTable.Add(UI_PANEL.VISIT_CHARACTER_DETAIL_PANEL, "UI/Visit/VisitCharacterDetailPanel");			
		panelTable.Add(UI_PANEL.CHARACTER_SIMPLE_INFO_PANEL	, "UI/CharacterSimpleInfoPanel"		);
		panelTable.Add(UI_PANEL.VIP_LEVELUP_PANEL			, "UI/VIPLevelUpPanel"				);
		panelTable.Add(UI_PANEL.BATTLE_STATS_PANEL			, "UI/BattleStatsPanel"				);
		panelTable.Add(UI_PANEL.PRESENT_POPUP_PANEL			, "UI/PresentPopupPanel"			);
		panelTable.Add(UI_PANEL.EVENT_MAIN_PAENL			, "UI/Event/EventMainPanel"			);
		panelTable.Add(UI_PANEL.EVENT_POPUP_PANEL			, "UI/Event/EventPopupPanel"		);
		panelTable.Add(UI_PANEL.RANKING_PANEL				, "UI/RankingPanel"					);
		panelTable.Add(UI_PANEL.NOTICE_POPUP_PANEL			, "UI/NoticePopupPanel"				);
		panelTable.Add(UI_PANEL.COUPON_PANEL				, "UI/CouponPanel"					);
		panelTable.Add(UI_PANEL.JEWEL_ADMIN_PANEL			, "UI/JewelAdminPanel"				);
		panelTable.Add(UI_PANEL.JEWEL_CARVE_PANEL			, "UI/JewelCarvePanel"				);
		panelTable.Add(UI_PANEL.JEWEL_SUPER_GRADE_PANEL		, "UI/JewelSuperGradePanel"			);

		panelTable.Add(UI_PANEL.VIP_BOX_HELP_POPUP_PANEL    , "UI/UIVIPBoxHelpPopupPanel"		);
		panelTable.Add(UI_PANEL.ATTENDANCE_PANEL			, "UI/Event/AttendancePanel"		);
		panelTable.Add(UI_PANEL.TRAINING_RESULT_PANEL		, "UI/Training/TrainingResultPanel"	);
		panelTable.Add(UI_PANEL.SHOP_PERIOD_PANEL			, "UI/ShopPeriodPanel"				);
		panelTable.Add(UI_PANEL.SUPPORT_BOARD_PANEL			, "UI/SupportBoardPanel"			);
		panelTable.Add(UI_PANEL.ITEM_PREVIEW_PANEL			, "UI/ItemPreviewPanel"				);
		panelTable.Add(UI_PANEL.ITEM_SELL_PANEL				, "UI/ItemSellPanel"				);
		panelTable.Add(UI_PANEL.SERVER_SELECT_PANEL			, "UI/ServerSelectPanel"			);
		panelTable.Add(UI_PANEL.COLLECTION_PANEL			, "UI/Collection/CollectionPanel"	);
		panelTable.Add(UI_PANEL.FADE_OUT_PANEL				, "UI/FadeOutPanel"					);
		panelTable.Add(UI_PANEL.MAKE_DIRECTION_PANEL		, "UI/MakeDirectionPanel"			);
		panelTable.Add(UI_PANEL.JEWEL_DIRECTION_PANEL		, "UI/JewelDirectionPanel"			);
		panelTable.Add(UI_PANEL.CHARACTER_TOOLTIP_PANEL		, "UI/CharacterTooltipPanel"		);
		panelTable.Add(UI_PANEL.SOULSTONE_TOOLTIP_PANEL		, "UI/SoulStoneTooltipPanel"		);
		panelTable.Add(UI_PANEL.ITEM_TOOLTIP_PANEL			, "UI/ItemTooltipPanel"				);
		panelTable.Add(UI_PANEL.SPIRIT_TOOLTIP_PANEL		, "UI/SpiritTooltipPanel"			);
		panelTable.Add(UI_PANEL.SHOP_POPUP_PANEL			, "UI/ShopPopupPanel"				);
		panelTable.Add(UI_PANEL.COLLECTION_DETAIL_PANEL		, "UI/Collection/CollectionDetailPanel"		);
		panelTable.Add(UI_PANEL.SKILL_TOOLTIP_PANEL			, "UI/Collection/SkillTooltipPanel");
		panelTable.Add(UI_PANEL.REVIEW_POPUP_PANEL			, "UI/ReviewPopupPanel"				);
		panelTable.Add(UI_PANEL.REWARD_CHARACTER_POPUP		, "UI/Reward/RewardCharacterPopup"	);	
		panelTable.Add(UI_PANEL.SERVEY_POPUP_PANEL			, "UI/ServeyPopupPanel"				);
		panelTable.Add(UI_PANEL.DAILY_QUEST_NEW_PANEL		, "UI/DailyQuest/DailyQuestNewPanel");
		panelTable.Add(UI_PANEL.NOTIFICATION_PANEL			, "UI/NotificationPanel"			);
		panelTable.Add(UI_PANEL.USER_SUMMARY_POPUP_PANEL	, "UI/UserSummaryPopupPanel"		);
		panelTable.Add(UI_PANEL.WEEKLY_GACHA_PANEL			, "UI/WeeklyGacha/WeeklyGachaPanel"	);
		panelTable.Add(UI_PANEL.CHARACTER_SELECT_PANEL		, "UI/CharacterSelectBoxPanel"		);
		panelTable.Add(UI_PANEL.JEWEL_SELECT_PANEL			, "UI/JewelSelectBoxPanel"			);
		panelTable.Add(UI_PANEL.SPIRIT_SELECT_PANEL			, "UI/SpiritSelectBoxPanel"			);
		panelTable.Add(UI_PANEL.INPUT_BLOCK_PANEL			, "UI/InputBlockPanel"				);
		panelTable.Add(UI_PANEL.CHAT_NOTIFICATION_PANEL		, "UI/ChatNotificationPanel"		);
		panelTable.Add(UI_PANEL.FRIENDBOSS_MAIN_PANEL		, "UI/FriendBoss/FriendBossMainPanel");

		panelTable.Add(UI_PANEL.FRIENDBOSS_RUINS_PANEL		, "UI/FriendBoss/RuinsDepotPanel"	);
		panelTable.Add(UI_PANEL.FRIENDBOSS_FOUND_POPUP_PANEL, "UI/FriendBoss/FriendBossFoundPopupPanel"		);
		panelTable.Add(UI_PANEL.FRIENDBOSS_REWARD_POPUP_PANEL, "UI/FriendBoss/FriendBossRewardPopupPanel"		);

		panelTable.Add(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL	, "UI/WeeklyDungeonMapPanel"		);

		panelTable.Add(UI_PANEL.JEWEL_FOREST_PANEL			, "UI/JewelForestTreePanel"			);
		panelTable.Add(UI_PANEL.JEWELTREE_INFO_PANEL		, "UI/JewelTreeInfoPanel"			);
		panelTable.Add(UI_PANEL.INDUCTION_PAYMENT_PANEL		, "UI/InductionPaymentPanel"		);
		panelTable.Add(UI_PANEL.DAILY_QUEST_NOTIFICATION_PANEL, "UI/DailyQuest/DailyQuestNotificationPanel"		);

		panelTable.Add(UI_PANEL.HEROES_BATTLE_MAIN_PANEL	, "UI/HeroesBattleMainPanel"		);
		panelTable.Add(UI_PANEL.RECOMMEND_SKILL_COMBO_PANEL	, "UI/RecommendCombo/RecommendComboPanel"		);
		
		panelTable.Add(UI_PANEL.FUND_PANEL					, "UI/FundPanel"					);
		panelTable.Add(UI_PANEL.FUND_EXPLAIN_PANEL			, "UI/FundExplainPanel"				);

		panelTable.Add(UI_PANEL.LUCKY_BOX_PANEL				, "UI/LuckyBox/LuckyBoxPanel"			);
		panelTable.Add(UI_PANEL.LUCKY_BOX_RESULT_PANEL		, "UI/LuckyBox/LuckyBoxResultPanel"		);
		panelTable.Add(UI_PANEL.SPIRIT_LUCKY_BOX_PANEL		, "UI/LuckyBox/SpiritLuckyBoxPanel"		);
		panelTable.Add(UI_PANEL.SPIRIT_LUCKY_BOX_RESULT_PANEL, "UI/LuckyBox/SpiritLuckyBoxResultPanel");

		panelTable.Add(UI_PANEL.CHARACTER_BIG_PANEL		, "UI/CharacterBigPanel"	);
		panelTable.Add(UI_PANEL.DIALOGUE_PANEL			, "UI/Common/DialoguePanel"			);
		panelTable.Add(UI_PANEL.GUILD_DUNGEON_RANK_PANEL		, "UI/Guild/GuildDungeonRankPanel"	);

		panelTable.Add(UI_PANEL.BINGO_PANEL					, "UI/BingoPanel"						);
		panelTable.Add(UI_PANEL.BINGO_CLEAR_RESULT_PANEL	, "UI/BingoClearResultPanel"		);
		panelTable.Add(UI_PANEL.BINGO_REWARD_PANEL			, "UI/BingoRewardPanel"					);
		panelTable.Add(UI_PANEL.SPLASH_LOGO_PANEL			, "UI/SplashLogoPanel"					);
		panelTable.Add(UI_PANEL.GOOGLE_LOGO_PANEL			, "UI/GoogleLogoPanel"					);
		panelTable.Add(UI_PANEL.AUTO_PLAY_PANEL				, "UI/AutoPlayPanel"					);
		panelTable.Add(UI_PANEL.RECOMMEND_CHARACTER_PANEL	, "UI/RecommendCharacterPanel"			);
		panelTable.Add(UI_PANEL.STAGE_CLEAR_TEAM_PANEL		, "UI/StageClearTeamPanel"				);

		panelTable.Add(UI_PANEL.LUCKYBOX_CHARACTER_HELP_POPUP_PANEL	, "UI/LuckyBox/LuckyBoxCharacterHelpPopupPanel"				);
		panelTable.Add(UI_PANEL.CHARACTER_CHANGE_PANEL		, "UI/CharacterChangePanel"		);

		panelTable.Add(UI_PANEL.SPIRIT_ADMIN_PANEL			, "UI/SpiritAdminPanel"			);
		panelTable.Add(UI_PANEL.SPIRIT_DIRECTION_PANEL		, "UI/SpiritDirectionPanel"		);

		panelTable.Add(UI_PANEL.MULTI_PVP_PANEL				, "UI/MultiPVP/MultiPVPPanel"		);
		panelTable.Add(UI_PANEL.MULTI_PVP_BATTLE_LIST_PANEL	, "UI/MultiPVP/MultiPVPBattleListPanel"		);
		panelTable.Add(UI_PANEL.MULTI_PVP_READY_PANEL		, "UI/MultiPVP/MultiPVPReadyPanel"		);
		panelTable.Add(UI_PANEL.MULTI_PVP_VIEW_PANEL		, "UI/MultiPVP/MultiPVPViewPanel"		);

		panelTable.Add(UI_PANEL.MAIN_CAMERA_RENDER_TARGET_PANEL	, "UI/MainCameraRenderTargetPanel"				);

		panelTable.Add(UI_PANEL.BLUR_PANEL					, "UI/BlurPanel"		);
	}	

	/// <summary>
	/// Keys missing here make LoadUIObj throw KeyNotFoundException, because it indexes the table
	/// directly.
	/// </summary>
	void InitObjResource()
	{
		// Init ObjectTable
		ObjPathTable.Add(UI_OBJECT.PLAYER_INFO_UI		, "UI/InGame/PlayerInfoUI"		);
		ObjPathTable.Add(UI_OBJECT.ENEMY_PAWN_INFO_UI	, "UI/InGame/EnemyPawnInfoUI"	);
		ObjPathTable.Add(UI_OBJECT.ELITE_PAWN_INFO_UI	, "UI/InGame/ElitePawnInfoUI"	);
		ObjPathTable.Add(UI_OBJECT.BOSS_PAWN_INFO_UI	, "UI/InGame/BossPawnInfoUI"	);
		ObjPathTable.Add(UI_OBJECT.DAMAGE_INFO_UI		, "UI/InGame/DamageInfoUI"		);
		ObjPathTable.Add(UI_OBJECT.ENEMY_DAMAGE_INFO_UI	, "UI/InGame/EnemyDamageInfoUI"	);
		ObjPathTable.Add(UI_OBJECT.BOSS_DAMAGE_INFO_UI	, "UI/InGame/BossDamageInfoUI"	);
		ObjPathTable.Add(UI_OBJECT.SKILL_GROUP_UI		, "UI/InGame/SkillGroupUI"		);
		ObjPathTable.Add(UI_OBJECT.SKILL_USE_DIRECTION_UI, "UI/InGame/SkillUseDirUI"		);
	}

	/// <summary>
	/// Rebuilds atlasList from every GameObject under the "Atlas" resource folder that carries a
	/// UIAtlas. Objects without one are skipped, and load order becomes the search order used by
	/// SetIcon.
	/// </summary>
	public void InitIconAtlas()
	{
		atlasList.Clear();

		UnityEngine.Object[] atlasObjectArray = Resources.LoadAll("Atlas", typeof(GameObject));
		for(int i=0;i<atlasObjectArray.Length;++i)
		{
			if(((GameObject)atlasObjectArray[i]).GetComponent<UIAtlas>() == null)
				continue;
			atlasList.Add(((GameObject)atlasObjectArray[i]).GetComponent<UIAtlas>());
		}
	}

	/// <summary>
	/// Appends without clearing or checking duplicates, so loading the same path twice lists its
	/// atlases twice; SetIcon still stops at the first match.
	/// </summary>
	public void AddAtlasFromPath(string InResourcePath)
	{
		List<UnityEngine.Object> atlasObjectList = new List<UnityEngine.Object>(Resources.LoadAll(InResourcePath, typeof(GameObject)));

		foreach (UnityEngine.Object AtlasObject in atlasObjectList.ToArray())
		{
			if (((GameObject)AtlasObject).GetComponent<UIAtlas>() == null)
				continue;

			atlasList.Add(((GameObject)AtlasObject).GetComponent<UIAtlas>());
		}
	}

	/// <summary>
	/// After this, SetIcon can only use a sprite's current atlas until InitIconAtlas or
	/// AddAtlasFromPath refills the list.
	/// </summary>
	public void ClearAtlasList()
	{
		atlasList.Clear();
	}

	/// <summary>
	/// Popups waiting for another popup to close, kept in ComparePopupPanel order. HidePanel opens
	/// index 0 when a POPUP-type panel is hidden and no other popup remains.
	/// </summary>
	List<PopupOpenInfo> ReservePopupList = new List<PopupOpenInfo>();
	/// <summary>
	/// One queued popup request: the panel key plus the data later passed to ShowPanel.
	/// </summary>
	public class PopupOpenInfo
	{
		public UI_PANEL panel;
		public object Datas;
		public PopupOpenInfo()
		{

		}
		public PopupOpenInfo(UI_PANEL newPanel, object NewDatas)
		{
			panel = newPanel;
			Datas = NewDatas;
		}
	}
	

	/// <summary>
	/// Drops every queued popup without showing it.
	/// </summary>
	public void ClearReserverdPopup()
	{
		ReservePopupList.Clear();
	}


	/// <summary>
	/// Removes only the first matching request. ShowPopupPanel does not check for duplicates, so a
	/// panel queued twice stays queued once more after this.
	/// </summary>
	public void RemoveReserverdPopup(UI_PANEL checkPanel)
	{
		for(int i = 0; i < ReservePopupList.Count; ++i)
		{
			if(ReservePopupList[i].panel == checkPanel)
			{
				ReservePopupList.RemoveAt(i);
				break;
			}
		}
	}


	/// <summary>
	/// Callers such as ShowEventPopupPanel use this to hold back when a tutorial or quest popup is
	/// already waiting.
	/// </summary>
	public bool IsReservedPopup(UI_PANEL checkPanel)
	{
		for(int i = 0; i < ReservePopupList.Count; ++i)
		{
			if(ReservePopupList[i].panel == checkPanel)
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Sort order for ReservePopupList, where a negative result puts A earlier. POPUP_PANEL as A
	/// goes first. QUEST_PANEL goes after POPUP_PANEL and before others. ACCOUNT_LEVELUP_PANEL goes
	/// after those two, and TUTORIAL_PANEL as A goes later. Example: A=QUEST_PANEL, B=POPUP_PANEL
	/// returns 1, so the generic popup opens first.
	/// </summary>
	int ComparePopupPanel(PopupOpenInfo A, PopupOpenInfo B)
	{
		if(A.panel == B.panel)
		{
			return -1;
		}

		switch(A.panel)
		{
			case UI_PANEL.POPUP_PANEL:
				return -1;
			case UI_PANEL.QUEST_PANEL:
				if(B.panel == UI_PANEL.POPUP_PANEL)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			case UI_PANEL.TUTORIAL_PANEL:
				return 1;
			case UI_PANEL.ACCOUNT_LEVELUP_PANEL:
				if(B.panel == UI_PANEL.POPUP_PANEL ||
					B.panel == UI_PANEL.QUEST_PANEL)
				{
					return 1;
				}
				else
				{
					return -1;
				}
		}


		return -1;
	}

	/// <summary>
	/// Shows the panel now unless a popup other than the pause panel is open. In that case the
	/// request is queued in sorted order and null is returned; the panel opens later from
	/// HidePanel.
	/// </summary>
	public GameObject ShowPopupPanel(UI_PANEL panel, object data = null)
	{
		// The argument is an exclusion list, so the open pause panel itself never causes queuing;
		// any other open POPUP-type panel does.
		if(GetPopupPanel(UI_PANEL.PAUSE_PANEL) != null)
		{
			ReservePopupList.Add(new PopupOpenInfo(panel, data));

			ReservePopupList.Sort(ComparePopupPanel);

			return null;
		}

		return ShowPanel(panel, data);
	}

    /// <summary>
    /// Receives the panel object, or null, once a delayed ShowPanel finally runs.
    /// </summary>
    public delegate void delegate_DelayedShowPanel(GameObject kPanelObject);

    //<!fShowDelay 후에 보여준다. 
	public GameObject ShowPanel( UI_PANEL panel, object data, float fShowDelay, delegate_DelayedShowPanel kResultCallback = null)
    {
        // A delay of zero or less shows at once and returns the panel. A positive delay returns
        // null and the panel appears from Update. Because the float is matched exactly,
        // ShowPanel(panel, data, 1.5f) picks this overload rather than the params one.
        if (fShowDelay <= 0)   //<!0보다 작을 경우는 즉시 보여준다.
        {
            return ShowPanel(panel, data);
        }

        //<!Delay 후에 보여주기 위해서 리스트에 담아둔다.
        ltReservedDelayPanels.Add(new ReservedDelayPanel(panel, data, fShowDelay, kResultCallback));

        // The queued entry is the only trace until Update shows it; the caller learns the result
        // only through kResultCallback.
        return null;
    }

	/// <summary>
	/// Loose arguments reach the panel's Init as one object[].
	/// </summary>
	public GameObject ShowPanel( UI_PANEL panel, params object[] datas)
	{
		// The cast sends the whole array as one data object to the single-data overload. Without
		// it this call would resolve to this same params overload again.
		return ShowPanel(panel, (object)datas);
	}

	/// <summary>
	/// Returns the panel object, or null if its key has no path or the prefab did not load. Open
	/// tooltips are closed first. An open panel is re-initialised in place; otherwise it is loaded,
	/// its companion panels are loaded, listeners are told and page bookkeeping runs.
	/// </summary>
	public GameObject ShowPanel( UI_PANEL panel, object data = null)
	{
		CheckTooltipEscape();

		// An already open panel keeps its z and depth; only curPagePanel, the listeners and Init
		// run again with the new data.
		if(GetPanel( panel ) != null)
		{
			if(GetPanel( panel ).GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.PAGE
				|| GetPanel( panel ).GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE )
			{
				curPagePanel = panel;
			}

			Debug.Log("Already Open : " + panel);
			if(OnShowPanel != null)
			{
				OnShowPanel(GetPanel( panel ).GetComponent<BasePanel>().panelType);
			}
			if(OnShowPanelDeatil != null)
			{
				OnShowPanelDeatil(GetPanel( panel ).GetComponent<BasePanel>().panelType, panel);
			}

			GetPanel( panel ).GetComponent<BasePanel>().Init(panel, data);

			return GetPanel( panel );
		}

		Debug.Log("ShowPanel : " + panel.ToString());
		// LoadPanel may hide all non-manual panels first when this is a page, and it fills
		// activePanel on success.
		LoadPanel(data, panel);

		// The listed panels also bring up ASSET_PANEL. The first argument of LoadPanel is the
		// data, so the asset panel's Init receives the requested panel's key, for example
		// MAIL_PANEL, as its data.
		switch(panel)
		{
			case UI_PANEL.DAILY_QUEST_PANEL:
			case UI_PANEL.MAIL_PANEL:
			case UI_PANEL.ACHIEVEMENT_PANEL:
			case UI_PANEL.GUILD_CREATE_PANEL:
			case UI_PANEL.GUILD_MAIN_PANEL:
			case UI_PANEL.BATTLE_MAP_PANEL:
			case UI_PANEL.GUILD_DUNGEON_MAP_PANEL:
			case UI_PANEL.GUILD_DUNGEON_ENTER_PANEL:
			case UI_PANEL.RECOMMEND_CHARACTER_PANEL:
			case UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL:
			case UI_PANEL.SPIRIT_SANCTUM_READY_PANEL:
			case UI_PANEL.SOULSTONE_SUCTION_PANEL:
			case UI_PANEL.SPIRIT_ADMIN_PANEL:
			case UI_PANEL.MULTI_PVP_PANEL:
			case UI_PANEL.MULTI_PVP_READY_PANEL:
			case UI_PANEL.MULTI_PVP_VIEW_PANEL:
			case UI_PANEL.VISIT_PANEL:
			case UI_PANEL.VISIT_CHARACTER_LIST_PANEL:
			case UI_PANEL.VISIT_CHARACTER_DETAIL_PANEL:
			case UI_PANEL.VISIT_SPIRIT_DETAIL_PANEL:
			case UI_PANEL.EVENT_MAIN_PAENL:
			case UI_PANEL.RANKING_PANEL:
			case UI_PANEL.WEEKLY_GACHA_PANEL:
			case UI_PANEL.FRIENDBOSS_MAIN_PANEL:
			case UI_PANEL.FRIENDBOSS_RUINS_PANEL:
			case UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL:
			case UI_PANEL.JEWEL_FOREST_PANEL:
				LoadPanel (panel, UI_PANEL.ASSET_PANEL);
				break;
			case UI_PANEL.MAIN_PANEL:
			case UI_PANEL.CHARACTER_LIST_PANEL:
			case UI_PANEL.STAGE_MAP_PANEL:
			case UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL:
			case UI_PANEL.ENTER_TEAM_SELECT_PANEL:
			case UI_PANEL.HEROES_BATTLE_MAIN_PANEL:
			case UI_PANEL.RECOMMEND_SKILL_COMBO_PANEL:
			case UI_PANEL.LUCKY_BOX_PANEL:
			case UI_PANEL.SPIRIT_LUCKY_BOX_PANEL:
			case UI_PANEL.PVP_BATTLE_LIST_PAENL:
			case UI_PANEL.PVP_READY_PANEL:
			case UI_PANEL.PVP_VIEW_PANEL:
			case UI_PANEL.FRIEND_MAIN_PANEL:
			case UI_PANEL.TRAINING_PANEL:
			case UI_PANEL.CHARACTER_DETAIL_PANEL:
			case UI_PANEL.HEROES_TOWER_MAP_PANEL:
			case UI_PANEL.HEROES_TOWER_PANEL:
			case UI_PANEL.SHOP_PANEL:
			case UI_PANEL.SALE_SHOP_PANEL:
			case UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL:
			case UI_PANEL.JEWEL_ADMIN_PANEL:
			case UI_PANEL.COLLECTION_PANEL:
			case UI_PANEL.COLLECTION_DETAIL_PANEL:
			case UI_PANEL.BINGO_PANEL:
				LoadPanel (panel, UI_PANEL.ASSET_PANEL );
				break;
		}

		// A null here means the key has no table entry or the prefab failed to load; no listener
		// is called.
		if(GetPanel( panel ) == null)
		{
			return null;
		}

		if(OnShowPanel != null)
		{
			OnShowPanel(GetPanel( panel ).GetComponent<BasePanel>().panelType);
		}
		if(OnShowPanelDeatil != null)
		{
			OnShowPanelDeatil(GetPanel( panel ).GetComponent<BasePanel>().panelType, panel);
		}

		// Showing a page unloads unused character bundles when bundle loading is on, then makes
		// this key the current page.
		if(GetPanel(panel).GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.PAGE
			|| GetPanel(panel).GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE )
		{
			if( Singleton<GameManager>.instance.bBundleLoad )
			{
				LDResourceManager.UnloadUnusedCharacterBundle();
			}

			curPagePanel = panel;
		}

		return GetPanel( panel );
	}

	/// <summary>
	/// Loads or re-shows each requested key in turn, passing the same data to each. Any early
	/// return ends the whole call, so keys after the one being handled are skipped.
	/// </summary>
	void LoadPanel(object data, params UI_PANEL[] args) 
	{
		foreach(UI_PANEL reqPanel in args)
		{
			Debug.Log("LoadPanel : " + reqPanel.ToString());
			if(panelTable.ContainsKey(reqPanel))
			{
				// A live instance already exists for this key.
				if(activePanel.ContainsKey(reqPanel) && activePanel[reqPanel] != null)
				{
					if(activePanel[reqPanel].GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.PAGE
						|| activePanel[reqPanel].GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE )
					{
						// Reopening an open page: every non-manual panel is hidden and the call
						// starts over with the same arguments, so it relies on the hide taking the
						// page out of the live entries.
						HideAllPanel();
						LoadPanel(data, args);
						return;
					}
					else
					{
						// A non-page is brought to the front of its layer. Example: with the
						// frontmost same-or-lower panel at z -2000 it moves to z -3000 and depth
						// 3000, and higher-layer panels are then pushed past it.
						float depth = GetLastPanelDepth(activePanel[reqPanel].GetComponent<BasePanel>().panelType) + PANEL_INTERVAL;
						activePanel[reqPanel].transform.localPosition = new Vector3(0, 0, depth);
						SetPanelDepth(activePanel[reqPanel].gameObject, -(int)depth);
						RefreshPanelDepth(activePanel[reqPanel].GetComponent<BasePanel>().panelType);

						activePanel[reqPanel].GetComponent<BasePanel>().Init(reqPanel, data);
						// Returns after re-initialising, which skips any keys later in args.
						return;
					}

				}

				// A fresh object is loaded from the table path; a null result is only logged.
				GameObject requestObj	= ResourceManager.LoadPrefap( panelTable[reqPanel] );

				if(requestObj != null)
				{
					if(requestObj.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.PAGE
						|| requestObj.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE )
					{
						// A page replaces the current screen, so all non-manual panels are hidden
						// before it is registered.
						HideAllPanel();
					}

					// A destroyed leftover entry must go first, or Dictionary.Add would throw on
					// the existing key.
					if(activePanel.ContainsKey(reqPanel) && activePanel[reqPanel] == null)
					{
						activePanel.Remove(reqPanel);
					}

					activePanel.Add(reqPanel, requestObj);

					// Parenting under UIRoot puts the panel in the NGUI hierarchy, and the scale
					// is reset to one.
					requestObj.transform.parent		= UIRoot.transform;
					requestObj.transform.localScale = Vector3.one;
					requestObj.transform.localScale = Vector3.one;
					// Example: opening a popup while a page sits at z -1000 and a popup at z -2000
					// gives -3000, so the new popup's depth is 3000. SetPanelDepth gives nested
					// UIPanels 3001, 3002 and so on.
					float depth = GetLastPanelDepth(requestObj.GetComponent<BasePanel>().panelType) + PANEL_INTERVAL;
					requestObj.transform.localPosition = new Vector3(0, 0, depth);
					SetPanelDepth(requestObj, -(int)depth);
					// Panels of higher layers, such as indicators, move 1000 further forward so
					// they stay above the new panel.
					RefreshPanelDepth(requestObj.GetComponent<BasePanel>().panelType);

					// Init runs last, after position and depth are final.
					requestObj.GetComponent<BasePanel>().Init(reqPanel, data);
				}
				else
				{
					Debug.LogWarning("Not Found Panel!!!");
				}
			}
		}
	}


	/// <summary>
	/// Hides whichever key the dictionary enumeration yields last. With no entries it passes
	/// UI_PANEL.NONE, which is not a key, so nothing happens.
	/// </summary>
	public void HidePanel()
	{
		UI_PANEL hidePanel = UI_PANEL.NONE;
		foreach(UI_PANEL curActivePanel in activePanel.Keys)
		{
			hidePanel = curActivePanel;
		}

		HidePanel(hidePanel);
	}


	/// <summary>
	/// Runs per-panel side effects, calls BasePanel.Hide, then may open the next reserved popup.
	/// The activePanel entry itself is not removed here; that is left to Hide.
	/// </summary>
	public void HidePanel( UI_PANEL panel )
	{
		Debug.Log("HidePanel : " + panel.ToString());
		if(activePanel.ContainsKey( panel ))
		{
			switch(panel)
			{
				// Side effects happen before Hide so the panel's data, such as the selected event
				// item, is still readable.
				case UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL:
				{
					Singleton<GameManager>.instance.UIManager.evolutionCharacterGroupList.Clear();
				}
				break;
				case UI_PANEL.FRIEND_MAIN_PANEL:
					if(friendNewLabel == 1)
					{
						friendNewLabel = 2;
					}
					break;
				case UI_PANEL.GUILD_MAIN_PANEL:
					if(guildNewLabel == 1)
					{
						guildNewLabel = 2;
					}
					break;
				case UI_PANEL.EVENT_POPUP_PANEL:
						Singleton<GameManager>.instance.UIManager.ShowAttendancePanel();
					break;
				case UI_PANEL.EVENT_MAIN_PAENL:
						// Saves the event main panel's current selection into its page-stack
						// entry, so a later GetPagePanelData for it can return the same item.
						Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.EVENT_MAIN_PAENL, activePanel[panel].GetComponent<EventMainPanel>().selectEventItem);
					break;
			}

			// Whether to open a reserved popup is decided before Hide, while the panel's type can
			// still be read; only POPUP-type panels trigger it.
			bool bReserveedShowPopup = false;
			if(activePanel[panel].GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.POPUP)
			{
				if(ReservePopupList.Count > 0)
				{
					bReserveedShowPopup = true;
				}
			}

			activePanel[panel].GetComponent<BasePanel>().Hide();

			if(bReserveedShowPopup)
			{
				// The queue advances only if no other popup, apart from the pause panel, remains
				// after Hide.
				if(GetPopupPanel(UI_PANEL.PAUSE_PANEL) == null)
				{
					PopupOpenInfo info = ReservePopupList[0];
					ReservePopupList.RemoveAt(0);

					// Goes through ShowPanel directly instead of ShowPopupPanel, so the dequeued
					// popup is not queued again.
					ShowPanel(info.panel, info.Datas);
				}
			}
		}
	}

	/// <summary>
	/// Keys are gathered first and acted on afterwards, because HidePanel and Remove would
	/// otherwise change activePanel during enumeration.
	/// </summary>
	public void HideAllPanel( bool Immediate = false )
	{
		Dictionary<UI_PANEL, GameObject>.Enumerator iter = activePanel.GetEnumerator();
		List<UI_PANEL> removeList = new List<UI_PANEL>();
		List<UI_PANEL> nullPanelList = new List<UI_PANEL>();
		while(iter.MoveNext())
		{
			// Destroyed entries are only dropped from activePanel; they have nothing left to hide.
			if(iter.Current.Value == null)
			{
				nullPanelList.Add(iter.Current.Key);
				continue;
			}
			if(iter.Current.Value.GetComponent<BasePanel>() != null)
			{
				// Panels marked HIDE_MANUAL survive a hide-all and must be closed explicitly.
				// Objects without a BasePanel are not exempt.
				if(iter.Current.Value.GetComponent<BasePanel>().panelHideType == BasePanel.HIDE_TYPE.HIDE_MANUAL)
					continue;
			}
			removeList.Add(iter.Current.Key);
		}
		for(int i = 0; i < nullPanelList.Count; ++i)
		{
			activePanel.Remove(nullPanelList[i]);
		}
		
		for(int i = 0; i < removeList.Count; ++i)
		{
			// Immediate mode destroys through BasePanel.DestroyImmediate and skips HidePanel.
			// Per-panel side effects and reserved-popup handling then do not run.
			if(Immediate)
			{
				activePanel[removeList[i]].GetComponent<BasePanel>().DestroyImmediate();
			}
			else
			{
				HidePanel(removeList[i]);
			}
		}
	}

	/// <summary>
	/// Checks only for the key, so a destroyed entry still counts as active; use GetPanel to test
	/// for a live object.
	/// </summary>
	public bool IsActivePanel( UI_PANEL panel )
	{
		return activePanel.ContainsKey( panel );
	}

	/// <summary>
	/// Counts all entries, including destroyed ones not yet pruned by HideAllPanel.
	/// </summary>
	public int GetActivePanelCount()
	{
		return activePanel.Count;
	}

	/// <summary>
	/// Null for unknown keys and for entries whose object was destroyed. Most lookups in this class
	/// go through here.
	/// </summary>
	public GameObject GetPanel( UI_PANEL panel )
	{
		if(activePanel.ContainsKey( panel ) && activePanel[ panel ] != null)
			return activePanel[ panel ];

		return null;
	}

	/// <summary>
	/// Null when the last page shown is no longer live.
	/// </summary>
	public GameObject GetCurPagePanel()
	{
		return GetPanel(curPagePanel);
	}

	/// <summary>
	/// Returns the ENDING_POPUP panel with the highest UIPanel depth. On equal depth the first one
	/// enumerated is kept, and null is returned when none is open.
	/// </summary>
	public GameObject GetEndingPopupPanel()
	{
		GameObject pagePanel = null;
		int pagePanelDepth = 0;
		foreach(GameObject panelObj in activePanel.Values)
		{
			if(panelObj.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.ENDING_POPUP)
			{
				if(pagePanel == null
					|| pagePanelDepth < panelObj.GetComponent<UIPanel>().depth)
				{
					pagePanelDepth = panelObj.GetComponent<UIPanel>().depth;
					pagePanel = panelObj;
				}
			}
		}

		return pagePanel;
	}

	/// <summary>
	/// Same topmost-by-depth search for INDICATOR panels, skipping the objects in ExceptObjs.
	/// </summary>
	public GameObject GetIndicatorPanel(List<GameObject> ExceptObjs = null)
	{
		GameObject pagePanel = null;
		int pagePanelDepth = 0;
		foreach(GameObject panelObj in activePanel.Values)
		{
			if(ExceptObjs != null)
			{
				if(ExceptObjs.Contains(panelObj))
					continue;
			}
			
			// Panels carrying DailyQuestNotificationPanel are never returned, even though their
			// type is INDICATOR.
			if(panelObj.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.INDICATOR && panelObj.GetComponent<DailyQuestNotificationPanel>() == null)
			{
				if(pagePanel == null
					|| pagePanelDepth < panelObj.GetComponent<UIPanel>().depth)
				{
					pagePanelDepth = panelObj.GetComponent<UIPanel>().depth;
					pagePanel = panelObj;
				}
			}
		}

		return pagePanel;
	}

	/// <summary>
	/// Topmost POPUP by depth. Exclusions are matched by the key each panel reports through
	/// BasePanel.GetPanel, not by object.
	/// </summary>
	public GameObject GetPopupPanel(params UI_PANEL[] ExceptObjs)
	{
		GameObject pagePanel = null;
		int pagePanelDepth = 0;
		foreach(GameObject panelObj in activePanel.Values)
		{
			if(ExceptObjs != null)
			{
				if(ExceptObjs.Contains(panelObj.GetComponent<BasePanel>().GetPanel()))
					continue;
			}
			
			if(panelObj.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.POPUP)
			{
				if(pagePanel == null
					|| pagePanelDepth < panelObj.GetComponent<UIPanel>().depth)
				{
					pagePanelDepth = panelObj.GetComponent<UIPanel>().depth;
					pagePanel = panelObj;
				}
			}
		}

		return pagePanel;
	}

	/// <summary>
	/// Topmost SUB_PAGE by depth, with exclusions by key; with no arguments every sub page is a
	/// candidate.
	/// </summary>
	public GameObject GetSubPagePanel(params UI_PANEL[] ExceptPanels)
	{
		GameObject pagePanel = null;
		int pagePanelDepth = 0;
		foreach(GameObject panelObj in activePanel.Values)
		{
			if(ExceptPanels != null)
			{
				if(ExceptPanels.Contains(panelObj.GetComponent<BasePanel>().GetPanel()))
					continue;
			}
			
			if(panelObj.GetComponent<BasePanel>().panelType == BasePanel.PANEL_TYPE.SUB_PAGE)
			{
				if(pagePanel == null
					|| pagePanelDepth < panelObj.GetComponent<UIPanel>().depth)
				{
					pagePanelDepth = panelObj.GetComponent<UIPanel>().depth;
					pagePanel = panelObj;
				}
			}
		}
		
		return pagePanel;
	}

	/// <summary>
	/// Pushes forward every active panel whose layer ComparePanel ranks above panelType. Each gets
	/// 1000 more depth and the matching z, keeping it in front of a panel just placed 1000 ahead.
	/// </summary>
	public void RefreshPanelDepth(BasePanel.PANEL_TYPE panelType)
	{
		foreach(GameObject panelObj in activePanel.Values)
		{
			if(ComparePanel(panelType, panelObj.GetComponent<BasePanel>().panelType) > 0)
			{
				Debug.Log("Open :" + panelType + " , RePoisition Panel : " + panelObj);
				// Example: an indicator at depth 2500 becomes 3500 at z -3500, ahead of a popup
				// just placed at 3000.
				float depth = panelObj.GetComponent<UIPanel>().depth + 1000;
				panelObj.transform.localPosition = new Vector3(0, 0, -depth);
				SetPanelDepth(panelObj, (int)depth);
			}
		}
	}

	/// <summary>
	/// Gives the root UIPanel the given depth and each nested level one more. With 3000, children
	/// get 3001 and grandchildren 3002; a child is first set to the parent's value and then
	/// overwritten by the recursive call.
	/// </summary>
	public static void SetPanelDepth(GameObject go, int depth)
	{
		UIPanel uiPanel = go.transform.GetComponent<UIPanel>();
		if(uiPanel != null)
		{
			uiPanel.depth = depth;
		}
		
		for(int i = 0; i < go.transform.childCount; ++i)
		{
			Transform childGo = go.transform.GetChild(i);
			uiPanel = childGo.GetComponent<UIPanel>();
			if(uiPanel != null)
			{
				uiPanel.depth = depth;
			}
			
			SetPanelDepth(childGo.gameObject, depth + 1);
		}
	}

	/// <summary>
	/// Returns the most negative z among panels that ComparePanel puts in the same or a lower layer
	/// than panelType. Starting at 0, it stays 0 when no such panel exists. For example, a popup
	/// query sees pages and popups but not indicators.
	/// </summary>
	public float GetLastPanelDepth(BasePanel.PANEL_TYPE panelType = BasePanel.PANEL_TYPE.INDICATOR)
	{
		float depth = 0f;
		foreach(GameObject panelObj in activePanel.Values)
		{
			// A destroyed entry stops the scan and returns the minimum found so far, so panels
			// enumerated after it are ignored.
			if(panelObj == null)
			{
				return depth;
			}

			if(ComparePanel(panelType, panelObj.GetComponent<BasePanel>().panelType) <= 0)
			{
				if(panelObj.transform.localPosition.z <= depth)
					depth = panelObj.transform.localPosition.z;
			}
		}

		return depth;
	}

	/// <summary>
	/// Ranks panel layers: a positive result means B belongs above A, zero means the same layer,
	/// negative means B belongs below. Layers, lowest first: page types (PAGE, SUB_PAGE,
	/// NOT_STACK_PAGE), then POPUP, INDICATOR, ENDING_POPUP. Example: ComparePanel(POPUP,
	/// INDICATOR) is 1.
	/// </summary>
	public int ComparePanel(BasePanel.PANEL_TYPE A, BasePanel.PANEL_TYPE B)
	{
		switch(A)
		{
		case BasePanel.PANEL_TYPE.PAGE :
		case BasePanel.PANEL_TYPE.SUB_PAGE :
		case BasePanel.PANEL_TYPE.NOT_STACK_PAGE :
			switch(B)
			{
			case BasePanel.PANEL_TYPE.PAGE :
			case BasePanel.PANEL_TYPE.NOT_STACK_PAGE :
			case BasePanel.PANEL_TYPE.SUB_PAGE :
				return 0;
			default:
				return 1;
			}
		case BasePanel.PANEL_TYPE.POPUP :
			switch(B)
			{
			case BasePanel.PANEL_TYPE.PAGE :
			case BasePanel.PANEL_TYPE.SUB_PAGE :
			case BasePanel.PANEL_TYPE.NOT_STACK_PAGE :
				return -1;
			case BasePanel.PANEL_TYPE.POPUP :
				return 0;
			default:
				return 1;
			}
		// Against an indicator, only an ending popup ranks higher. Every other type, including
		// another indicator, counts as lower, so indicators stack on each other like one layer.
		case BasePanel.PANEL_TYPE.INDICATOR :
			if(B == BasePanel.PANEL_TYPE.ENDING_POPUP)
			{
				return 1;
			}

			return -1;
		case BasePanel.PANEL_TYPE.ENDING_POPUP :
			return -1;
		// Types not listed here treat every other type as above them.
		default :
			return 1;
		}
	}

	/// <summary>
	/// Prefers the sprite's current atlas when it has a texture and the name. Otherwise the first
	/// atlas in atlasList with the name is used. When nothing has it the sprite is left unchanged.
	/// </summary>
	public void SetIcon(UISprite sprite, string spriteName)
	{
		if(sprite.atlas != null
			&& sprite.atlas.texture != null && sprite.atlas.GetSprite(spriteName) != null)
		{
			SetIcon(sprite.atlas, sprite, spriteName);
			return;
		}

		for(int i=0;i<atlasList.Count;++i)
		{
			if(atlasList[i] != null 
				&& atlasList[i].texture != null && atlasList[i].GetSprite(spriteName) != null)
			{
				SetIcon(atlasList[i], sprite, spriteName);
				break;
			}
		}
	}

	/// <summary>
	/// Assigns the atlas before the name so the name is resolved in the new atlas.
	/// </summary>
	public void SetIcon (UIAtlas atlas, UISprite sprite, string spriteName) 
	{
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
	}

	/// <summary>
	/// Searches atlasList only, ignoring the current atlas and texture, then resizes to the
	/// sprite's native size times sizeRatio. When no atlas has the name, nothing changes.
	/// </summary>
	public void SetIconMakePixelPerfect(UISprite sprite, string spriteName, float sizeRatio = 1.0f)
	{
		for(int i=0;i<atlasList.Count;++i)
		{
			if(atlasList[i] != null 
				&& atlasList[i].GetSprite(spriteName) != null)
			{
				sprite.atlas = atlasList[i];
				sprite.spriteName = spriteName;
				sprite.MakePixelPerfect(sizeRatio);
				break;
			}
		}
	}

	/// <summary>
	/// Either sprite may be null and is then skipped; the icon name and background colour come from
	/// TableManager using the delegatee's idx and bg.
	/// </summary>
	public void SetAccountIcon(UISprite iconSprite, UISprite bgSprite, LD.Account.Delegatee delegatee)
	{
		if(iconSprite != null)
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, TableManager.GetAccountImgString(delegatee.idx));
		}

		if(bgSprite != null)
		{
			bgSprite.color = TableManager.GetAccountBGColor(delegatee.bg);
		}
	}

	/// <summary>
	/// When the panel is open, the loaded object is parented to it with the prefab's own scale at
	/// local z 1. When it is not open, the object is returned unparented.
	/// </summary>
	public GameObject AttachUI(GameObject UIPrefab, UI_PANEL panel)
	{
		GameObject loadObj 	= ResourceManager.LoadPrefap ( UIPrefab );
		GameObject Panel	= GetPanel ( panel );
		
		if(Panel != null)
		{
			loadObj.transform.parent 		= Panel.transform;
			loadObj.transform.localScale 	= UIPrefab.transform.localScale;
			loadObj.transform.localPosition = new Vector3(0, 0, 1f);
		}

		return loadObj;
	}


	/// <summary>
	/// Returns the loaded resource cast to GameObject, or null if it is not one; an unregistered
	/// key throws.
	/// </summary>
	public GameObject LoadUIObj(UI_OBJECT uiObj)
	{
		Object readObj = ResourceManager.ResourcesLoad( ObjPathTable[uiObj] );

		return readObj as GameObject;
	}


	/// <summary>
	/// The two differences count skills of kind 1 and kind 2 added at exactly this grade, by
	/// subtracting counts at grade-1 from counts at grade. Example: 4 kind-1 skills at grade 3 and
	/// 3 at grade 2 give 1.
	/// </summary>
	public void AddEvolutionCharacter(LD.Character charInfo)
	{
		int prevHp = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade, 1).Length 
							- TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade-1, 1).Length;
		int prevMp = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade, 2).Length 
							- TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade-1, 2).Length;
		// A group is recorded once, only above grade 1, and only when the grade added at least one
		// skill of either kind.
		if( !evolutionCharacterGroupList.Contains( charInfo.charGrp )  
			&& charInfo.grade > 1 
			&& ( prevHp > 0 || prevMp > 0 ) )
		{
			evolutionCharacterGroupList.Add( charInfo.charGrp );
		}
	}

	/// <summary>
	/// Spirit indices are kept without duplicates.
	/// </summary>
	public void AddNewSpirit(LD.Spirit spirit)
	{
		if(!newSpiritList.Contains(spirit.idx))
		{
			newSpiritList.Add(spirit.idx);
		}
	}

	/// <summary>
	/// Group ids gathered by AddEvolutionCharacter; cleared when the team-set panel is hidden.
	/// </summary>
	[HideInInspector]
	public List<int> evolutionCharacterGroupList = new List<int>();
	[HideInInspector]
	public List<long> newSpiritList = new List<long>();

	/// <summary>
	/// Rebuilds the stack without entries for the key, keeping order. ToArray lists the top first,
	/// so pushing from the end restores the bottom first. Example: top-to-bottom [C,B,A], remove B,
	/// becomes [C,A].
	/// </summary>
	public void RemovePagePanelStack(UI_PANEL panel)
	{
		PANEL_INFO[] infoPool = pagePanelStack.ToArray();
		pagePanelStack.Clear();

		for(int i=infoPool.Length - 1;i >= 0;--i)
		{
			if(infoPool[i].panel == panel)
				continue;

			pagePanelStack.Push(infoPool[i]);
		}
	}


	/// <summary>
	/// Every entry for the key is updated. This works because PANEL_INFO is a class, so the foreach
	/// variable refers to the stored entry.
	/// </summary>
	public void SetPagePanelData(UI_PANEL panel, object data)
	{
		foreach(PANEL_INFO info in pagePanelStack)
		{
			if(info.panel == panel)
			{
				info.data = data;
			}
		}
	}

	/// <summary>
	/// Returns the data of the entry nearest the top, or null when the key has no entry.
	/// </summary>
	public object GetPagePanelData(UI_PANEL panel)
	{
		foreach(PANEL_INFO info in pagePanelStack)
		{
			if(info.panel == panel)
			{
				return info.data;
			}
		}

		return null;
	}

	/// <summary>
	/// Opens a screen chosen by a direction type and string values. Value and SubValue are parsed
	/// with int.Parse or long.Parse, which throw on non-numeric text, and several targets are gated
	/// by tutorial progress or account state.
	/// </summary>
	public void QuickMove(QUICK_DIRECTION_TYPE directionType, string Value, string SubValue = null)
	{
		switch(directionType)
		{
			// Stage directions do nothing here.
			case QUICK_DIRECTION_TYPE.TYPE_STAGE:
			{
				break;
			}
			case QUICK_DIRECTION_TYPE.TYPE_UI:
			{
				switch((QUICK_DIRECTION_UI)int.Parse(Value))
				{
					case QUICK_DIRECTION_UI.UI_WORLDMAP:
					{
						// Picks a dungeon of the given difficulty to focus. A dungeon the player
						// has data for, with stages and a higher dgIdx than the current pick,
						// replaces it; one without data replaces it only when its ID is lower.
						int difficulty = int.Parse(SubValue);
						RowDataContainer.DungeonInfo.DataSegment[] dungeonInfo = TableManager.GetDungeonInfoByDifficulty(difficulty);
						RowDataContainer.DungeonInfo.DataSegment selectDungeonInfo = null;
						if(dungeonInfo != null)
						{
							for(int i = 0; i < dungeonInfo.Length; ++i)
							{
								LD.Dungeon dungeon = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(dungeonInfo[i].DungeonID);
								if(dungeon != null)
								{
									// Example: IDs 1, 2 and 3, data for 1 and 2 with 2 having
									// stages, none for 3. Step 1 picks 1, step 2 picks 2, and step
									// 3 keeps 2 because 2 is not greater than 3.
									if(selectDungeonInfo == null)
									{
										selectDungeonInfo = dungeonInfo[i];
									}
									else if(selectDungeonInfo != null && dungeon.stages.Count > 0)
									{
										if(selectDungeonInfo.DungeonID < dungeon.dgIdx)
										{
											selectDungeonInfo = dungeonInfo[i];
										}
									}
								}
								else
								{
									if(selectDungeonInfo == null)
									{
										selectDungeonInfo = dungeonInfo[i];
									}
									else if(selectDungeonInfo.DungeonID > dungeonInfo[i].DungeonID)
									{
										selectDungeonInfo = dungeonInfo[i];
									}
								}
							}
						}

						if(selectDungeonInfo != null)
						{
							// Opens the stage map and focuses it on the chosen dungeon; no dungeon
							// found means nothing opens.
							ShowPanel(UI_PANEL.STAGE_MAP_PANEL, null).GetComponent<StagePanel>().SetDungeonFocus(selectDungeonInfo.DungeonID);
						}
						break;
					}
					case QUICK_DIRECTION_UI.UI_TOWER:
					{
						if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HEROTOWER_BUTTON))
						{
							Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_MAP_PANEL);
						}
						break;
					}
					case QUICK_DIRECTION_UI.UI_TRAINING:
					{
						if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.TRAINING_BUTTON))
						{
							Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TRAINING_PANEL);
						}
						break;
					}
					case QUICK_DIRECTION_UI.UI_GUILD:
					{
						ShowGuildPanel();
						break;
					}
					case QUICK_DIRECTION_UI.UI_INFINITY_DUNGEON:
					{
						if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.IMMORTALTEMPLE_BUTTON))
						{
							Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL);
						}
						break;
					}	
					case QUICK_DIRECTION_UI.UI_GUILD_DUNGEON:
					{
						// The account level must reach GUILD_DUNGEON_LEVEL_LIMIT, and the player
						// must belong to a clan with a grade from 1 to 3; each failure shows its
						// own message instead.
						if(Singleton<GameManager>.instance.NetdataManager.GetAccLevel() < TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value)
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Guild_Dungeon_Need_Levelup", new object[] {TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value.ToString("0")});
						}
						else 
						{
							if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0
								&& Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade != 0
								&& Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade <= 3)
							{
								ShowPanel(UI_PANEL.GUILD_DUNGEON_MAP_PANEL);
							}
							else
							{
								Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Need_Guild");
							}
						}
						break;
					}
					case QUICK_DIRECTION_UI.UI_PVP1VS1:
					{
						if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.PVP_BUTTON))
						{
							// The static list is reset so the PvP list panel does not reuse data
							// from an earlier visit.
							PVPBattleListPanel.pvpBattleList = null;
							Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_BATTLE_LIST_PAENL);
						}
						break;
					}
					case QUICK_DIRECTION_UI.UI_FRIEND:
					{
						Singleton<GameManager>.instance.UIManager.ShowFriendPanel();
						break;
					}
					case QUICK_DIRECTION_UI.UI_GOLD_SHOP:
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GOLD_SHOP_PANEL);
						break;
					}
					case QUICK_DIRECTION_UI.UI_LUCKY_SHOP:
					{
						if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.LUCKY_SHOP_GOLD_BUTTON))
						{
							Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_PANEL);
						}
						break;
					}
					case QUICK_DIRECTION_UI.UI_SHOP:
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_PANEL, 1);
						break;
					}
					case QUICK_DIRECTION_UI.UI_CHARACTER_PANEL:
					{
						CharacterListPanel.InitIsOnSortList();
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL);
						break;
					}
					case QUICK_DIRECTION_UI.UI_ENERGY_SHOP:
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENERGY_SHOP_PANEL);
						break;
					}
					case QUICK_DIRECTION_UI.UI_FRIEND_DUNGEON:
					{
						// Returning here has the same effect as break, since nothing follows the
						// switch.
						if(!Singleton<GameManager>.instance.NetdataManager.IsUseableDungeonTypeByNeedStage(GAME_MODE.FRIEND_BOSS))
						{
							return;
						}
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_MAIN_PANEL);
						break;
					}
					case QUICK_DIRECTION_UI.UI_WEEKLY_DUNGEON:
					{
						if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.WEEKLY_DUNGEON_BUTTON))
						{
							Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL);
						}
						break;
					}
					case QUICK_DIRECTION_UI.UI_HERO_BATTLE:
					{
						if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HERO_BATTLE_BUTTON))
						{
							Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_BATTLE_MAIN_PANEL);
						}
						break;
					}
					case QUICK_DIRECTION_UI.UI_FUND:
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FUND_PANEL);	
						break;
					}
					case QUICK_DIRECTION_UI.UI_SALE_SHOP:
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SALE_SHOP_PANEL);	
						break;
					}
					case QUICK_DIRECTION_UI.UI_VICTORY_BATTLE_PANEL:
					{
						if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.MULTI_PVP_BUTTON))
						{
							MultiPVPBattleListPanel.MultiPVPData = null;
							Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_PANEL);
						}
						break;
					}
					case QUICK_DIRECTION_UI.UI_SPIRIT_SANCTUM:
					{
						if(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.SPIRIT_SANCTUM_BUTTON))
						{
							Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL);
						}
						break;
					}
					// Unknown UI targets fall back to the stage map.
					default:
					{
						ShowPanel(UI_PANEL.STAGE_MAP_PANEL);
						break;
					}
				}
				break;
			}
			case QUICK_DIRECTION_TYPE.TYPE_DUNGEON:
			{
				// Value is a dungeon ID parsed as long; the stage map opens focused on it.
				ShowPanel(UI_PANEL.STAGE_MAP_PANEL, null).GetComponent<StagePanel>().SetDungeonFocus(long.Parse(Value));
				break;
			}
		}
	}

	/// <summary>
	/// Sends the cached friends-list version; FriendTDataAck decides whether the full list must be
	/// fetched before the friend panel opens.
	/// </summary>
	public void ShowFriendPanel()
	{
		LD.EFFriendTData.Req req = new LD.EFFriendTData.Req();
		req.version = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().version;
		req.SetCallBack(FriendTDataAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void FriendTDataAck(string data)
	{
		LD.EFFriendTData.Ack res = NJson.Decode<LD.EFFriendTData.Ack>(data);
		// A request value of 1 triggers a full friends-list fetch and the panel opens from
		// FriendsListAck. Otherwise the reply updates the cached data and the panel opens at once.
		if(res.request == 1)
		{
			LD.EFFriendsList.Req friendsListReq = new LD.EFFriendsList.Req();
			friendsListReq.SetCallBack(FriendsListAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, friendsListReq);
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.UpdateFriendTData(res);
			ShowPanel(UI_PANEL.FRIEND_MAIN_PANEL);
		}
	}

	void FriendsListAck(string data)
	{
		LD.EFFriendsList.Ack res = NJson.Decode<LD.EFFriendsList.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetFriendsList(res);

		ShowPanel(UI_PANEL.FRIEND_MAIN_PANEL);
	}

	public void FriendAddRequest(long uid)
	{
		LD.EFFriendAdd.Req req = new LD.EFFriendAdd.Req();
		req.uid = uid;
		req.SetCallBack(FriendAddAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	public void FriendAddAck(string data)
	{
	}

	/// <summary>
	/// With no clan (gid 0) the create panel opens. Grade 9 asks for a clan summary; any other
	/// grade asks for full clan info, and the main panel opens from that reply.
	/// </summary>
	public void ShowGuildPanel()
	{
		if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == 0)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_CREATE_PANEL);
		}
		else
		{
			if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 9)
			{
				LD.EFClanSummaryGet.Req req = new LD.EFClanSummaryGet.Req();
				req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
				req.SetCallBack(ClanSummaryGetAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
			else
			{
				LD.EFClanInfoGet.Req req = new LD.EFClanInfoGet.Req();
				req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
				req.SetCallBack(GetClanInfoAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
		}
	}

	/// <summary>
	/// Grade 0 means the membership is gone: it is reset and the create panel opens. Grade 9 opens
	/// the main panel with the summary's clan without storing it. Any other grade is stored, chat
	/// connects and full info is requested.
	/// </summary>
	void ClanSummaryGetAck(string data)
	{
		LD.EFClanSummaryGet.Ack res = NJson.Decode<LD.EFClanSummaryGet.Ack>(data);
		if(res.grade == 0)
		{
			Singleton<GameManager>.instance.NetdataManager.ResetJoinClan();
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_CREATE_PANEL);
		}
		else if(res.grade == 9)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, res.clan);
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade = res.grade;
			Singleton<GameManager>.instance.ChatManager.ConnectChannel();

			LD.EFClanInfoGet.Req req = new LD.EFClanInfoGet.Req();
			req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
			req.SetCallBack(GetClanInfoAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}

	/// <summary>
	/// The clan is stored before the main panel opens, so the panel can read it from
	/// NetdataManager.
	/// </summary>
	void GetClanInfoAck(string data)
	{
		LD.EFClanInfoGet.Ack res = NJson.Decode<LD.EFClanInfoGet.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetClan(res.clan);

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, res.clan);
	}

	/// <summary>
	/// The visit panel opens from UserSummaryAck once the summary arrives.
	/// </summary>
	public void ShowVisitPanel(long uid)
	{
		LD.EFUserSummary.Req req = new LD.EFUserSummary.Req();
		req.uid = uid;
		req.SetCallBack(UserSummaryAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void UserSummaryAck(string data)
	{
		LD.EFUserSummary.Ack res = NJson.Decode<LD.EFUserSummary.Ack>(data);

		// ShowPanel would only re-run Init on an open visit panel, so it is hidden first to let
		// HidePanel's handling run before the new summary is shown.
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.VISIT_PANEL);
		}

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VISIT_PANEL, res.summary);
	}

	public void ShowUserSummaryPanel(long uid)
	{
		LD.EFUserSummary.Req req = new LD.EFUserSummary.Req();
		req.uid = uid;
		req.SetCallBack(ShowUserSummaryAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	/// <summary>
	/// A failed decode or missing summary opens nothing and reports nothing.
	/// </summary>
	void ShowUserSummaryAck(string data)
	{
		LD.EFUserSummary.Ack res = NJson.Decode<LD.EFUserSummary.Ack>(data);
		if(res == null 
			|| res.summary == null)
		{
			return;
		}

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.USER_SUMMARY_POPUP_PANEL, res.summary);
	}

	/// <summary>
	/// TooltipList holds at most one tooltip per anchor Transform. Most kinds ignore a second
	/// request for the same anchor, while SimpleTip refreshes its data in place. A new tooltip goes
	/// under UIRoot, its depth is set above the anchor's panel, it is placed inside the screen and
	/// then moved 1000 further along z.
	/// </summary>
	public void ShowToolTip(TOOLTIP_TYPE tooltipType, Transform pointTrs, Vector3 pointScale, params object[] Params)
	{
		switch(tooltipType)
		{
			case TOOLTIP_TYPE.TitleOneDescOne:
			{
				
				if (TooltipList.ContainsKey(pointTrs)) 
					break;

				GameObject go = ResourceManager.LoadPrefap( "UI/LDToDoToolTip" );
				Util.AttatchChild(go, UIRoot, Vector3.one);				
				
				LDToDoTooltip uiToolTip = go.GetComponent<LDToDoTooltip>();
				uiToolTip.SetData(Params);
				UIPanel pointPanel = NGUITools.FindInParents<UIPanel>(pointTrs);
				// Example: an anchor inside a panel of depth 3000 gives the tooltip depth 4000.
				uiToolTip.SetPanelDepth(pointPanel.depth - (int)PANEL_INTERVAL);
				ToolTipSetPosByScreenInside(uiToolTip, pointTrs, pointScale);
				TooltipList.Add(pointTrs, uiToolTip);

				go.transform.localPosition += new Vector3(0f, 0f, PANEL_INTERVAL);
				break;
			}
			case TOOLTIP_TYPE.SimpleTip:
			{
				// An existing simple tip for this anchor only gets the new parameters; its
				// position and depth stay as they were.
				if (TooltipList.ContainsKey(pointTrs)) 
				{
					TooltipList[pointTrs].SetData(Params);

					break;
				}
				
				GameObject go = ResourceManager.LoadPrefap( "UI/LDSimpleTooltip" );
				Util.AttatchChild(go, UIRoot, Vector3.one);				
				
				LDSimpleTooltip uiToolTip = go.GetComponent<LDSimpleTooltip>();
				uiToolTip.SetData(Params);
				UIPanel pointPanel = NGUITools.FindInParents<UIPanel>(pointTrs);
				// The cast applies before the division, so this is depth minus -500. An anchor
				// panel at 3000 gives 3500, half the lift of the other kinds.
				uiToolTip.SetPanelDepth(pointPanel.depth - (int)PANEL_INTERVAL/2);
				ToolTipSetPosByScreenInside(uiToolTip, pointTrs, pointScale);
				TooltipList.Add(pointTrs, uiToolTip);

				// The z shift comes after placement, so it does not affect the screen-fit checks.
				go.transform.localPosition += new Vector3(0f, 0f, PANEL_INTERVAL);
				break;
			}
			case TOOLTIP_TYPE.Energy:
			{
				if (TooltipList.ContainsKey(pointTrs)) 
					break;
				
				GameObject go = ResourceManager.LoadPrefap( "UI/LDEnergyTooltip" );
				Util.AttatchChild(go, UIRoot, Vector3.one);
				
				LDEnergyTooltip uiToolTip = go.GetComponent<LDEnergyTooltip>();
				uiToolTip.SetData(Params);
				UIPanel pointPanel = NGUITools.FindInParents<UIPanel>(pointTrs);
				uiToolTip.SetPanelDepth(pointPanel.depth - (int)PANEL_INTERVAL);
				ToolTipSetPosByScreenInside(uiToolTip, pointTrs, pointScale);
				TooltipList.Add(pointTrs, uiToolTip);

				go.transform.localPosition += new Vector3(0f, 0f, PANEL_INTERVAL);
				break;
			}
			case TOOLTIP_TYPE.Monseter:
			{
				if (TooltipList.ContainsKey(pointTrs)) 
					break;
				
				GameObject go = ResourceManager.LoadPrefap( "UI/LDMonsterTooltip" );
				Util.AttatchChild(go, UIRoot, Vector3.one);
				
				LDMonsterTooltip uiToolTip = go.GetComponent<LDMonsterTooltip>();
				uiToolTip.SetData(Params);
				UIPanel pointPanel = NGUITools.FindInParents<UIPanel>(pointTrs);
				uiToolTip.SetPanelDepth(pointPanel.depth - (int)PANEL_INTERVAL);
				ToolTipSetPosByScreenInside(uiToolTip, pointTrs, pointScale);
				TooltipList.Add(pointTrs, uiToolTip);

				go.transform.localPosition += new Vector3(0f, 0f, PANEL_INTERVAL);
				break;
			}
			case TOOLTIP_TYPE.CharInfo:
			{
				if (TooltipList.ContainsKey(pointTrs)) 
					break;
				
				GameObject go = ResourceManager.LoadPrefap( "UI/LDCharacterTooltip" );
				Util.AttatchChild(go, UIRoot, Vector3.one);				
				LDCharacterTooltip uiToolTip = go.GetComponent<LDCharacterTooltip>();
				uiToolTip.SetData(Params);
				BasePanel pointPanel = NGUITools.FindInParents<BasePanel>(pointTrs);
				// When the anchor's BasePanel is a PAGE, depth is taken from the asset panel
				// instead, so the tooltip also clears that bar. The asset panel must then be open.
				if(pointPanel.panelType == BasePanel.PANEL_TYPE.PAGE)
					uiToolTip.SetPanelDepth(GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<UIPanel>().depth - (int)PANEL_INTERVAL);
				else
					uiToolTip.SetPanelDepth(pointPanel.GetComponent<UIPanel>().depth - (int)PANEL_INTERVAL);
				ToolTipSetPosByScreenInside(uiToolTip, pointTrs, pointScale);

				go.transform.localPosition += new Vector3(0f, 0f, PANEL_INTERVAL);

				// Params[0] must be a bool. When it is true the tooltip is not registered, so
				// Escape, ShowPanel and HideToolTip cannot find or close it.
				if(!(bool)Params[0])
					TooltipList.Add(pointTrs, uiToolTip);
				
				break;
			}
			case TOOLTIP_TYPE.Jewel:
			{
				if (TooltipList.ContainsKey(pointTrs)) 
					break;
				
				GameObject go = ResourceManager.LoadPrefap( "UI/LDJewelTooltip" );
				Util.AttatchChild(go, UIRoot, Vector3.one);
				LDJewelTooltip uiToolTip = go.GetComponent<LDJewelTooltip>();
				uiToolTip.SetData(Params);
				// Without an asset panel the anchor's panel sets the depth. With one, the common
				// reward panel takes precedence if open, otherwise the asset panel.
				if(GetPanel(UI_PANEL.ASSET_PANEL) == null)
				{
					UIPanel pointPanel = NGUITools.FindInParents<UIPanel>(pointTrs);
					uiToolTip.SetPanelDepth(pointPanel.depth - (int)PANEL_INTERVAL);
				}
				else
				{
					if(GetPanel(UI_PANEL.COMMON_REWARD_PANEL) != null)
					{
						uiToolTip.SetPanelDepth(GetPanel(UI_PANEL.COMMON_REWARD_PANEL).GetComponent<UIPanel>().depth - (int)PANEL_INTERVAL);
					}
					else
					{
						uiToolTip.SetPanelDepth(GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<UIPanel>().depth - (int)PANEL_INTERVAL);
					}
				}
				ToolTipSetPosByScreenInside(uiToolTip, pointTrs, pointScale);
				uiToolTip.transform.localPosition += new Vector3(0f, 0f, PANEL_INTERVAL);
				TooltipList.Add(pointTrs, uiToolTip);

				break;
			}
			case TOOLTIP_TYPE.Skill:
			{
				if (TooltipList.ContainsKey(pointTrs)) 
				{
					break;
				}
				
				GameObject go = ResourceManager.LoadPrefap( "UI/Collection/SkillTooltipPanel" );
				Util.AttatchChild(go, UIRoot, Vector3.one);				
				
				SkillTooltipPanel uiToolTip = go.GetComponent<SkillTooltipPanel>();
				uiToolTip.SetData(Params);
				UIPanel pointPanel = NGUITools.FindInParents<UIPanel>(pointTrs);
				uiToolTip.SetPanelDepth(pointPanel.depth - (int)PANEL_INTERVAL);
				ToolTipSetPosByScreenInside(uiToolTip, pointTrs, pointScale);
				TooltipList.Add(pointTrs, uiToolTip);

				go.transform.localPosition += new Vector3(0f, 0f, PANEL_INTERVAL);
				break;
			}
		}
	}

	/// <summary>
	/// Destroys every registered tooltip. The return value tells Update whether Escape was used up;
	/// ShowPanel calls it to close tooltips whenever a panel is shown.
	/// </summary>
	public bool CheckTooltipEscape()
	{
		if(TooltipList.Count == 0)
		{
			return false;
		}

		foreach(Transform tooltipTrs in TooltipList.Keys)
		{
			Destroy(TooltipList[tooltipTrs].gameObject);
		}

		TooltipList.Clear();
		
		return true;
	}

	/// <summary>
	/// Unknown anchors are ignored. When the anchor or the tooltip was destroyed only the entry is
	/// removed; otherwise the tooltip is destroyed and its entry removed.
	/// </summary>
	public void HideToolTip(Transform pointTrs)
	{
		if(!TooltipList.ContainsKey(pointTrs))
		{
			return;
		}
		
		// A destroyed Transform compares equal to null in Unity while still being a usable
		// dictionary key, which is how the sweep in Update reaches this branch.
		if(pointTrs == null)
		{
			TooltipList.Remove(pointTrs);
			
			return;
		}
		
		if(TooltipList[pointTrs] == null)
		{
			TooltipList.Remove(pointTrs);
			
			return;
		}

		Destroy(TooltipList[pointTrs].gameObject);
		TooltipList.Remove(pointTrs);
	}

	/// <summary>
	/// Finds the anchor of the given tooltip object and hides through it; an object not in the list
	/// is ignored.
	/// </summary>
	public void HideToolTip(GameObject kToolTipObj)
	{
		Transform hideTrs = null;
		foreach(Transform pointTrs in TooltipList.Keys)
		{
			if(TooltipList[pointTrs].gameObject == kToolTipObj)
			{
				hideTrs = pointTrs;

				break;
			}
		}

		if(hideTrs != null)
		{
			HideToolTip(hideTrs);
		}
	}

	/// <summary>
	/// Anchor Transform to live tooltip. Escape, ShowPanel and the overlap checks in ToolTipSetPos
	/// all read it.
	/// </summary>
	public Dictionary<Transform, LDBaseTooltip> TooltipList = new Dictionary<Transform, LDBaseTooltip>();
	
	/// <summary>
	/// Indexes of the four side rectangles in ToolTipSetPos; MAX is the last index, not a count.
	/// </summary>
	private struct RectType
	{
		public const int TopRECT = 0;
		public const int RightRECT = 1;
		public const int BotRECT = 2;
		public const int LeftRECT = 3;
		public const int MAX = 3;
	}

	/// <summary>
	/// Tries placements in a fixed order: top, right, bottom, left, then the four corners. The
	/// first one IsInScreen accepts is kept. If none fits, SetPosWpByInScreen is the fallback, so
	/// the tooltip always ends up at one of these positions.
	/// </summary>
	public void ToolTipSetPosByScreenInside(LDBaseTooltip newToolTip, Transform newPointTrs, Vector3 newPointScale)
	{
		newToolTip.pointScale = newPointScale;

		newToolTip.SetPosWpByTop(newPointTrs.position);
		if(newToolTip.IsInScreen())
		{
			return;
		}

		newToolTip.SetPosWpByRight(newPointTrs.position);
		if(newToolTip.IsInScreen())
		{
			return;
		}

		newToolTip.SetPosWpByBot(newPointTrs.position);
		if(newToolTip.IsInScreen())
		{
			return;
		}

		newToolTip.SetPosWpByLeft(newPointTrs.position);
		if(newToolTip.IsInScreen())
		{
			return;
		}

		newToolTip.SetPosWpByLT(newPointTrs.position);
		if(newToolTip.IsInScreen())
		{
			return;
		}
		
		newToolTip.SetPosWpByRT(newPointTrs.position);
		if(newToolTip.IsInScreen())
		{
			return;
		}

		newToolTip.SetPosWpByLB(newPointTrs.position);
		if(newToolTip.IsInScreen())
		{
			return;
		}

		newToolTip.SetPosWpByRB(newPointTrs.position);
		if(newToolTip.IsInScreen())
		{
			return;
		}

		newToolTip.SetPosWpByInScreen(newPointTrs.position);
	}

	/// <summary>
	/// Moves the tooltip to each side in turn to record the four rectangles, then chooses a side by
	/// screen fit and by overlap with registered tooltips. Until a final placement is made it is
	/// left at the left position.
	/// </summary>
	public void ToolTipSetPos(LDBaseTooltip newToolTip, Transform newPointTrs, Vector3 newPointScale)
	{
		newToolTip.pointScale = newPointScale;
		
		newToolTip.SetPosWpByTop(newPointTrs.position);
		Rect newToolTipTopRect = newToolTip.GetToolTipRect();
		
		newToolTip.SetPosWpByRight(newPointTrs.position);
		Rect newToolTipRightRect = newToolTip.GetToolTipRect();
		
		newToolTip.SetPosWpByBot(newPointTrs.position);
		Rect newToolTipBotRect = newToolTip.GetToolTipRect();
		
		newToolTip.SetPosWpByLeft(newPointTrs.position);
		Rect newToolTipLeftRect = newToolTip.GetToolTipRect();
		
		// Both arrays follow RectType order: top, right, bottom, left.
		bool[] isRectInScreen = new bool[] {Util.IsScreenInRect(newToolTipTopRect), 
											Util.IsScreenInRect(newToolTipRightRect),
											Util.IsScreenInRect(newToolTipBotRect),
											Util.IsScreenInRect(newToolTipLeftRect)};
		
		bool[] overlapAllToolTip = CheckOverlapAllToolTip(new Rect[]{newToolTipTopRect, newToolTipRightRect, newToolTipBotRect, newToolTipLeftRect});

		// 모든 방향이 ToolTip과 Overlap 될때//
		if(overlapAllToolTip[RectType.TopRECT] && overlapAllToolTip[RectType.RightRECT] &&
			overlapAllToolTip[RectType.BotRECT] && overlapAllToolTip[RectType.LeftRECT])
		{
			// When every side overlaps another tooltip, overlap is ignored and the first side
			// fully on screen wins. If none is on screen the checks below run too.
			if(isRectInScreen[RectType.TopRECT])
			{
				newToolTip.SetPosWpByTop(newPointTrs.position);
				return;
			}

			if(isRectInScreen[RectType.RightRECT])
			{
				newToolTip.SetPosWpByRight(newPointTrs.position);
				return;
			}

			if(isRectInScreen[RectType.BotRECT])
			{
				newToolTip.SetPosWpByBot(newPointTrs.position);
				return;
			}

			if(isRectInScreen[RectType.LeftRECT])
			{
				newToolTip.SetPosWpByLeft(newPointTrs.position);
				return;
			}
		}

		// 하나의 방향만 ToolTip Overlap될때//
		if(isRectInScreen[RectType.TopRECT] && !overlapAllToolTip[RectType.TopRECT])
		{
			// Otherwise the first side that is both on screen and clear of other tooltips wins, in
			// the same top, right, bottom, left order.
			newToolTip.SetPosWpByTop(newPointTrs.position);
			return;

		}
		if(isRectInScreen[RectType.RightRECT] && !overlapAllToolTip[RectType.RightRECT])
		{
			newToolTip.SetPosWpByRight(newPointTrs.position);
			return;
		}
		if(isRectInScreen[RectType.BotRECT] && !overlapAllToolTip[RectType.BotRECT])
		{
			newToolTip.SetPosWpByBot(newPointTrs.position);
			return;
		}
		if(isRectInScreen[RectType.LeftRECT] && !overlapAllToolTip[RectType.LeftRECT])
		{
			newToolTip.SetPosWpByLeft(newPointTrs.position);
			return;
		}

		// 상하좌우 모두 화면을 벗어났을 때 -> ToolTip Overlap֮특수 상황//
		Rect topSpecialRect = new Rect(newToolTipLeftRect);
		// Fallback rectangles shift the left and right placements by one tooltip height along y in
		// each direction, top and bottom from the left rectangle, right and left from the right
		// rectangle. For a tooltip 80 high this is a change of 80 in y.
		topSpecialRect.center += new Vector2(0, topSpecialRect.height);

		Rect rightSpecialRect = new Rect(newToolTipRightRect);
		rightSpecialRect.center += new Vector2(0, newToolTipRightRect.height);

		Rect botSpecialRect = new Rect(newToolTipLeftRect);
		botSpecialRect.center -= new Vector2(0, topSpecialRect.height);

		Rect leftSpecialRect = new Rect(newToolTipRightRect);
		leftSpecialRect.center -= new Vector2(0, newToolTipRightRect.height);

		// The first shifted rectangle fully on screen is used; if none fits, the tooltip is
		// centred on the anchor.
		if(Util.IsScreenInRect(topSpecialRect))
		{
			newToolTip.SetPosWpByRect(newPointTrs.position, topSpecialRect);
		}
		else if(Util.IsScreenInRect(rightSpecialRect))
		{
			newToolTip.SetPosWpByRect(newPointTrs.position, rightSpecialRect);
		}
		else if(Util.IsScreenInRect(botSpecialRect))
		{
			newToolTip.SetPosWpByRect(newPointTrs.position, botSpecialRect);
		}
		else if(Util.IsScreenInRect(leftSpecialRect))
		{
			newToolTip.SetPosWpByRect(newPointTrs.position, leftSpecialRect);
		}
		else
		{
			newToolTip.SetPosWpByCenter(newPointTrs.position);
		}
	}

	/// <summary>
	/// Entry i is true when rectangle i overlaps any registered tooltip. The result is fixed at
	/// four entries, so more than four input rectangles would index past it.
	/// </summary>
	public bool[] CheckOverlapAllToolTip(Rect[] sourceToolTipRectArray)
	{
		bool[] isOverlaps = new bool[4];
		for(int i = 0; i < sourceToolTipRectArray.Length; ++i)
		{
			foreach(LDBaseTooltip tooltipObj in TooltipList.Values)
			{
				if(sourceToolTipRectArray[i].Overlaps(tooltipObj.GetToolTipRect()))
				{
					isOverlaps[i] = true;
					break;
				}
			}
		}

		return isOverlaps;
	}

	/// <summary>
	/// Adds or updates a child badge named "NewObject" on AddObj and returns it; null input returns
	/// null. A count above 0 is shown as a number. An existing badge with a count of 0 or less
	/// shows "!", while a new one keeps the prefab's own label text.
	/// </summary>
	public GameObject AddNewObj(GameObject AddObj, float fScale = 1f, float fLocalPositionX = 0, float fLocalPositionY = 0, int iCount = 0, bool blue = false)
	{
		if(AddObj == null)
			return null;
		
		// An existing badge keeps its scale, position and colour; only the label text changes.
		if(AddObj.transform.FindChild("NewObject") != null)
		{
			// 이미 New Object가 있으면 갯수만 갱신함.
			if(iCount > 0)
			{
				AddObj.transform.FindChild("NewObject").transform.Find("Label").GetComponent<UILabel>().text = iCount.ToString();
			}
			else
			{
				AddObj.transform.FindChild("NewObject").transform.Find("Label").GetComponent<UILabel>().text = "!".ToString();
			}
			return AddObj.transform.FindChild("NewObject").gameObject;
		}
		
		GameObject NewObjectObj = NGUITools.AddChild(AddObj, NewObj);
		
		NewObjectObj.name = "NewObject";
		
		NewObjectObj.transform.localScale = Vector3.one * fScale;
		
		NewObjectObj.transform.localPosition = new Vector3 (fLocalPositionX, fLocalPositionY, 0);
		
		UIPanel uiPanel = NGUITools.FindInParents<UIPanel>(AddObj);
		// Depth 5 above the nearest parent UIPanel keeps the badge over that panel's content.
		NewObjectObj.GetComponent<UIPanel>().depth = uiPanel.depth + 5;
		
		if(iCount > 0)
		{
			NewObjectObj.transform.Find("Label").GetComponent<UILabel>().text = iCount.ToString();
		}
		
		// The blue option swaps only the background sprite, through SetIcon's atlas search.
		if(blue)
		{
			Singleton<GameManager>.instance.UIManager.SetIcon (NewObjectObj.transform.Find("BackGround").GetComponent<UISprite>(), "icon_b_badge");
		}
		
		return NewObjectObj;
	}

	/// <summary>
	/// DestroyImmediate removes the badge at once, so an AddNewObj in the same frame creates a new
	/// one instead of finding the dying child by name.
	/// </summary>
	public void RemoveNewObj(GameObject AddObj)
	{
		if(AddObj.transform.FindChild("NewObject") == null)
			return;
		
		DestroyImmediate((Object)AddObj.transform.FindChild("NewObject").gameObject);
	}
	
	/// <summary>
	/// No point marker is added while the tutorial panel is open. An existing "PointObject" child
	/// is returned unchanged, and a new one sits one depth above its parent panel.
	/// </summary>
	public GameObject AddPointObj(GameObject go, float fScale = 1f, float fLocalPositionX = 0, float fLocalPositionY = 0){
		if(Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.TUTORIAL_PANEL) != null){
			return null;
		}
		if(go == null)
			return null;
		
		if(go.transform.FindChild("PointObject") != null)
		{
			return go.transform.FindChild("PointObject").gameObject;
		}
		
		GameObject PointObjectObj = NGUITools.AddChild(go, PointObj);
		
		PointObjectObj.name = "PointObject";
		
		PointObjectObj.transform.localScale = Vector3.one * fScale;
		
		PointObjectObj.transform.localPosition = new Vector3 (fLocalPositionX, fLocalPositionY, 0);
		
		UIPanel uiPanel = NGUITools.FindInParents<UIPanel>(go);
		PointObjectObj.GetComponent<UIPanel>().depth = uiPanel.depth + 1;
		
		return PointObjectObj;
	}
	
	/// <summary>
	/// Immediate destruction for the same reason as RemoveNewObj: a later FindChild in the same
	/// frame must not find it.
	/// </summary>
	public void RemovePointObj(GameObject go)
	{
		if(go == null)
			return;
		
		if(go.transform.FindChild("PointObject") == null)
			return;
		
		DestroyImmediate((Object)go.transform.FindChild("PointObject").gameObject);
	}

	/// <summary>
	/// Replaces any earlier effect and colour tween on the icon with a new effect chosen at random.
	/// Random.Range with integers excludes the upper bound, so the index runs from 0 to Count-1.
	/// </summary>
	public GameObject AddJewelEffect(UISprite JewelIcon, float fScale = 1f)
	{
		if(JewelIcon == null)
			return null;
		
		if(JewelIcon.transform.FindChild("JewelEffect") != null)
		{
			DestroyImmediate((Object)JewelIcon.transform.FindChild("JewelEffect").gameObject);
		}

		if(JewelIcon.GetComponent<TweenColor>() != null)
		{
			DestroyImmediate(JewelIcon.GetComponent<TweenColor>());
			JewelIcon.color = Color.white;
		}
		
		// An empty JewelEffectList gives Range(0, 0), which returns 0, and indexing the list then
		// throws.
		int effectIdx = UnityEngine.Random.Range(0, JewelEffectList.Count);
		GameObject JewelEffectObj = NGUITools.AddChild(JewelIcon.gameObject, JewelEffectList[effectIdx]);

		// Only effect index 3 also pulses the icon colour, ping-ponging between the dimmed colour
		// and white over 1.5 seconds. The curve stays at full value for the last fifth of each
		// pass.
		if(effectIdx == 3)
		{
			TweenColor tween = TweenColor.Begin(JewelIcon.gameObject, 1.5f, Color.white);
			tween.from = new Color(0.63f, 0.53f, 0.53f);
			tween.to = Color.white;
			tween.animationCurve = new AnimationCurve(
				new Keyframe(0f, 0f),
				new Keyframe(0.8f, 1f),
				new Keyframe(1f, 1f));
			tween.style = UITweener.Style.PingPong;
		}

		
		JewelEffectObj.name = "JewelEffect";
		JewelEffectObj.transform.localScale = Vector3.one * fScale;
		JewelEffectObj.transform.localPosition = new Vector3(0, 0, 0);
		
		// Inactive child sprites are included, so they also draw above the icon when enabled
		// later.
		foreach(UISprite sprite in JewelEffectObj.GetComponentsInChildren<UISprite>(true))
		{
			sprite.depth = JewelIcon.depth + 1;
		}
		
		return JewelEffectObj;
	}
	
	/// <summary>
	/// The tween is removed and the colour reset even when no effect child exists.
	/// </summary>
	public void RemoveJewelEffect(UISprite JewelIcon)
	{
		if(JewelIcon.GetComponent<TweenColor>() != null)
		{
			DestroyImmediate(JewelIcon.GetComponent<TweenColor>());
			JewelIcon.color = Color.white;
		}

		if(JewelIcon.transform.FindChild("JewelEffect") == null)
			return;
		
		DestroyImmediate((Object)JewelIcon.transform.FindChild("JewelEffect").gameObject);
	}

	/// <summary>
	/// Assigning onClick replaces any handler already on the button. The type and Params are
	/// captured and read when the button is clicked.
	/// </summary>
	public void RegistHelpPopup(GameObject helpButton, int helpPopupType, object[] Params = null)
	{
		UIEventListener.Get(helpButton).onClick 	= delegate(GameObject go) {
			ShowHelpPopup (helpPopupType, Params);
		};
	}

	/// <summary>
	/// Opens the help popup and fills it according to a numeric type. Numbers not listed leave the
	/// popup open without calling any setter.
	/// </summary>
	public void ShowHelpPopup(int helpPopupType, params object[] Params)
	{
		GameObject UIHelpPopupPanelObj = Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.UIHELP_POPUP_PANEL);
		UIHelpPopupPanel helpPopup = UIHelpPopupPanelObj.GetComponent<UIHelpPopupPanel> ();
		switch (helpPopupType){
		case 1:			
			helpPopup.SetTrainingHelp ();
			break;

		case 2:				
			helpPopup.SetTeamSettingHelp ();
			break;
		case 3:		
			helpPopup.SetCharacterEvolutionHelp ();
			break;
		case 4:			
			helpPopup.SetItemUpgradeHelp ();
			break;
		case 13:
			helpPopup.SetSkillUpgradeHelp ();
			break;
		case 5:
			helpPopup.SetItemProductionHelp ();
			break;
		case 7:
			// Types 7, 23 and 26 read Params[0], so they need a non-null array with at least one
			// element. RegistHelpPopup's default null Params does not satisfy this.
			helpPopup.SetCharInfoHelp (Params[0] as LDCharacterProperty);
			break;			
		case 8:
			helpPopup.SetGoldLuckyBoxHelp ();
			break;
		case 19:
			helpPopup.SetAttributeLuckyBoxHelp ();
			break;
		case 9:
			helpPopup.SetDiaLuckyBoxHelp ();
			break;	
		case 12:
			helpPopup.SetStateInfoHelp();
			break;
		case 14:
			helpPopup.SetPVPHelp();
			break;
		case 15:
			helpPopup.SetWeeklyGachaHelp();
			break;
		case 16:
			helpPopup.SetWeeklyDungeonHelp();
			break;
		case 17:
			helpPopup.SetImmortalDungeonHelp();
			break;
		case 18:
			helpPopup.SetFriendDungeonHelp();
			break;
		case 20:
			helpPopup.SetGuildHelp();	
			break;
		case 21:
			helpPopup.SetBingoHelp();
			break;
		case 22:
			helpPopup.SetJewelHelp();
			break;
		case 24:
			helpPopup.SetSpiritSanctum();
			break;
		case 23:
			// Params[0] is unboxed as int and throws if it holds another type.
			helpPopup.SetJewelRecommendHelp((int)Params[0]);
			break;
		case 25:
			helpPopup.SetMultiPVPHelp();
			break;
		case 26:
			helpPopup.SetSpiritHelp(Params[0] as RowDataContainer.Spirit.DataSegment);
			break;	
		case 27:
			helpPopup.SetSoulStoneSuctionPanel();
			break;						
		}
	}
	
	
	/// <summary>
	/// Merges normal and optional first-clear rewards before queuing their character assets.
	/// </summary>
	public void CheckShowGetDirection(LD.GameReward gameReward, LD.GameReward gameFirstReward = null)
	{
		List<LD.Asset> totalAssetInfoList = new List<LD.Asset>();
		totalAssetInfoList.AddRange(gameReward.assets.ToArray());
		if(gameFirstReward != null )
			totalAssetInfoList.AddRange(gameFirstReward.assets.ToArray());

		CheckShowGetDirection(totalAssetInfoList);
	}
	
	/// <summary>
	/// Only CHARACTER assets are queued; showing runs even when none were added, which then does
	/// nothing.
	/// </summary>
	public void CheckShowGetDirection(List<LD.Asset> totalAssetInfoList)
	{
		foreach(LD.Asset assetInfo in totalAssetInfoList)
		{
			if(assetInfo.currency == CURRENCY_TYPE.CHARACTER)
				characterGetDirAssetList.Add(assetInfo);
		}

		ShowCharGetDirAsset();
	}
	
	/// <summary>
	/// Single-asset variant of the same queue-and-show step.
	/// </summary>
	public void CheckShowGetDirection(LD.Asset assetInfo)
	{
		if( assetInfo.currency == CURRENCY_TYPE.CHARACTER)
		{
			characterGetDirAssetList.Add(assetInfo);
		}

		ShowCharGetDirAsset();
	}

	/// <summary>
	/// Hands every queued character asset, in order, to the character-get direction panel. The
	/// first one opens the panel if needed and later ones go through SetData on the open panel.
	/// </summary>
	public void ShowCharGetDirAsset()
	{
		// The "--i, ++i" step leaves i at 0, so each pass handles the head entry and removes it.
		// Example: three queued assets take three passes and leave the list empty.
		for(int i=0; i<characterGetDirAssetList.Count; --i, ++i)
		{
			if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL) != null)
			{
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL).GetComponent<CharacterGetDirectionPanel>().SetData(characterGetDirAssetList[i].value, characterGetDirAssetList[i].count);
			}
			else
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, new object[] {characterGetDirAssetList[i].value, characterGetDirAssetList[i].count});
			}

			// Nothing in this class sets the flag back to false.
			isShowCharGetDir = true;
			characterGetDirAssetList.RemoveAt(i);
		}
	}
	
	public List<LD.Asset> characterGetDirAssetList = new List<LD.Asset>();

	/// <summary>
	/// IsAllHideGetDirection reports false once this has been set.
	/// </summary>
	public bool isShowCharGetDir = false;
	public bool IsAllHideGetDirection()
	{
		if(isShowCharGetDir == true)
			return false;
	
		return true;
	}

	/// <summary>
	/// Builds the drop-rate text with NGUI colour markup, where "[-]" ends a colour. A rate at or
	/// above DROP_RATE_HIGH takes the first branch and one at or below DROP_RATE_LOW the second,
	/// with its second part also coloured. Anything in between takes the third.
	/// </summary>
	public string GetDropRateText(float rate)
	{
		string resultStr = string.Empty;
		if(rate >= TableManager.GetFixCByParameter("DROP_RATE_HIGH").Value)
		{
			resultStr = "[683E19]" + TableManager.ParseUICode("Droprate_Display_1", true) + "[-]" + TableManager.ParseUICode("Droprate_Display_2", true);
		}
		else if(rate <= TableManager.GetFixCByParameter("DROP_RATE_LOW").Value)
		{
			resultStr = "[683E19]" + TableManager.ParseUICode("Droprate_Display_1", true) + "[-][683E19]" + TableManager.ParseUICode("Droprate_Display_4", true) + "[-]";
		}
		else
		{
			resultStr = "[683E19]" + TableManager.ParseUICode("Droprate_Display_1", true) + "[-]" + TableManager.ParseUICode("Droprate_Display_3", true);
		}

		return resultStr;
	}

	/// <summary>
	/// Called through EventListener whenever account info changes, so tracked currency labels
	/// follow the new balances.
	/// </summary>
	void UpdateAccInfo()
	{
		UpdateCurrencyCountLabel();
	}
	
	/// <summary>
	/// Refreshes each tracked label's text and colour from NetdataManager.CheckCurrency, pruning
	/// entries whose label was destroyed.
	/// </summary>
	void UpdateCurrencyCountLabel()
	{
		for(int i = 0; i < checkCurrencyLabelList.Count; ++i)
		{
			if(checkCurrencyLabelList[i].label == null)
			{
				// The post-decrement revisits the same index, since RemoveAt moved the next entry
				// into it.
				checkCurrencyLabelList.RemoveAt(i--);
				continue;
			}

			bool isPurchaseAble = Singleton<GameManager>.instance.NetdataManager.CheckCurrency(checkCurrencyLabelList[i].currencyType, checkCurrencyLabelList[i].currencyCount, checkCurrencyLabelList[i].currencyValue);
			// Example: 12345 prints as "12,345" and 0 as "0", because the last digit is fixed.
			checkCurrencyLabelList[i].label.text = checkCurrencyLabelList[i].currencyCount.ToString("###,##0");
			
			if(isPurchaseAble)
			{
				checkCurrencyLabelList[i].label.color = checkCurrencyLabelList[i].buyAbleColor;
			}
			else
			{
				checkCurrencyLabelList[i].label.color = checkCurrencyLabelList[i].buyNotAbleColor;
			}
		}
	}
	
	/// <summary>
	/// Registers a label, or updates one already tracked, then refreshes every tracked label. The
	/// colour the label had at first registration is the one it returns to.
	/// </summary>
	public void SetCurrencyCountLabel(UILabel label, int currencyType, int currencyCount, long currencyValue = 0)
	{
		// The not-affordable colour is fixed for every label.
		Color buyNotAbleColor = Variable.GetColor(255, 36, 36);
		for(int i = 0; i < checkCurrencyLabelList.Count; ++i)
		{
			if(checkCurrencyLabelList[i].label == label)
			{
				checkCurrencyLabelList[i].currencyType = currencyType;
				checkCurrencyLabelList[i].currencyCount = currencyCount;
				checkCurrencyLabelList[i].currencyValue = currencyValue;
				checkCurrencyLabelList[i].buyAbleColor = checkCurrencyLabelList[i].buyAbleColor;
				checkCurrencyLabelList[i].buyNotAbleColor = buyNotAbleColor;

				UpdateCurrencyCountLabel();
				
				return;
			}
		}
		
		CurrencyLabel currencyLabel = new CurrencyLabel();
		currencyLabel.label				= label;
		currencyLabel.currencyType		= currencyType;
		currencyLabel.currencyCount		= currencyCount;
		currencyLabel.currencyValue		= currencyValue;
		// The current label colour becomes the affordable colour, so a label must be registered
		// before anything tints it.
		currencyLabel.buyAbleColor		= label.color;
		currencyLabel.buyNotAbleColor	= buyNotAbleColor;

		checkCurrencyLabelList.Add(currencyLabel);

		UpdateCurrencyCountLabel();
	}
	
	/// <summary>
	/// Restores the stored colour and removes every entry for the label, revisiting the index after
	/// each removal.
	/// </summary>
	public void RemoveCurrencyCountLabel(UILabel label)
	{
		for(int i = 0; i < checkCurrencyLabelList.Count; ++i)
		{
			if(checkCurrencyLabelList[i].label == label)
			{
				label.color = checkCurrencyLabelList[i].buyAbleColor;
				checkCurrencyLabelList.RemoveAt(i--);
			}
		}
	}
	
	/// <summary>
	/// Same "--i, ++i" pattern as ShowCharGetDirAsset: i stays 0, each pass restores the head
	/// label's colour and removes it, until the list is empty.
	/// </summary>
	public void RemoveAllCurrencyCountLabel()
	{
		for(int i = 0; i < checkCurrencyLabelList.Count; --i, ++i)
		{
			checkCurrencyLabelList[i].label.color = checkCurrencyLabelList[i].buyAbleColor;
			checkCurrencyLabelList.RemoveAt(i);
		}
	}

	/// <summary>
	/// Loads from the asset bundle path under "UI/Spine/StoryIcons/".
	/// </summary>
	public static GameObject GetSpineStoryIcon(string strIconName)
	{
		return LDResourceManager.LoadBundlePrefab("UI/Spine/StoryIcons/" + strIconName);
    }

	/// <summary>
	/// Leaves the parent alone when a child already matches the icon name. Otherwise it removes
	/// every child and attaches the loaded icon, attaching nothing when the load returns null.
	/// </summary>
	public static void CreateSpineStoryIcon(string strIconName, GameObject kParentRoot)
	{
		for(int i=0;i<kParentRoot.transform.childCount;++i)
		{
			Transform indicator = kParentRoot.transform.GetChild(i);
			
			if (indicator == null)
				continue;
			
			// The match is a substring test, so "Icon1" also matches a child named
			// "Icon10(Clone)".
			if (indicator.gameObject.name.Contains(strIconName))
			{
				return;
			}
		}
		
		NGUITools.RemoveAllChild(kParentRoot);
		
		GameObject kIconObj = GetSpineStoryIcon(strIconName);
		if(kIconObj != null)
		{
			Util.AttatchChild(kIconObj, kParentRoot, Vector3.one);
		}
	}

	/// <summary>
	/// Does nothing when no event popups exist for the show type, before tutorial progress allows,
	/// or while a tutorial or quest panel is open or queued. Otherwise any queued or open event
	/// popup is replaced with one for this type.
	/// </summary>
	public void ShowEventPopupPanel(int ShowType)
	{
		if(Singleton<GameManager>.instance.EventManager.GetEventPopupList(ShowType).Count <= 0)
		{
			return;
		}
		
		if(!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HEROTOWER_BUTTON, false))
		{
			return;
		}

		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null)
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null)
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL))
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL))
		{
			return;
		}

		// Dropping the old queued request and hiding the open popup keeps just one event popup,
		// for the newest type.
		Singleton<GameManager>.instance.UIManager.RemoveReserverdPopup(UI_PANEL.EVENT_POPUP_PANEL);

		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.EVENT_POPUP_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.EVENT_POPUP_PANEL);
		}
		
		// Through ShowPopupPanel, so it may be queued behind another open popup.
		Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.EVENT_POPUP_PANEL, ShowType);
	}

	/// <summary>
	/// Asks the server for the event list once a day per account, then shows the attendance panel
	/// from EventListAck. The same tutorial, quest and event-existence guards apply.
	/// </summary>
	public void ShowAttendancePanel()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, and DayOfYear runs from 1, so an account
		// with no stored day always passes this check.
		if(PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "AttendanceDayOfYear") == Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear)
		{
			return;
		}
		
		if(!Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.HEROTOWER_BUTTON, false))
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.EventManager.GetCurAttendanceEvent() == null)
		{
			return;
		}

		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null)
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null)
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL))
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL))
		{
			return;
		}

		LD.EFEventList.Req req = new LD.EFEventList.Req();
		req.SetCallBack(EventListAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void EventListAck(string data)
	{
		LD.EFEventList.Ack res = NJson.Decode<LD.EFEventList.Ack>(data);
		Singleton<GameManager>.instance.EventManager.eventList = res.iList;

		// The day is stored only after the reply arrives, so a request with no reply does not use
		// up the day.
		PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "AttendanceDayOfYear",
						Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear);
		Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.ATTENDANCE_PANEL);
	}

	/// <summary>
	/// Shows the review popup only when every gate passes: not already shown or reviewed, service
	/// value not 2, no review limit, level at least REVIEW_FIRST, not already shown today, level
	/// not below the stored level, and no tutorial or quest panel open or queued.
	/// </summary>
	public void ShowReviewPopupPanel()
	{
		if(PlayerPrefs.GetInt("ShowReview", 0) == 1)
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.NetdataManager.GetClientData("Review", string.Empty) == "1")
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.NetdataManager.GetService() == 2)
		{
			return;
		}

		if(Singleton<GameManager>.instance.NetdataManager.GetAccLimitReview() > 0)
		{
			return;
		}

		if(Singleton<GameManager>.instance.NetdataManager.GetAccLevel() < TableManager.GetFixCByParameter("REVIEW_FIRST").Value)
		{
			return;
		}
		
		// The day and level keys are only read here; whatever sets them lies outside this class,
		// and a missing key reads as 0.
		if(PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "ReviewPopupDayOfYear") == Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear)
		{
			return;
		}

		if(PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "ReviewPopupLevel") > Singleton<GameManager>.instance.NetdataManager.GetAccLevel())
		{
			return;
		}

		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null)
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null)
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL))
		{
			return;
		}
		
		if(Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL))
		{
			return;
		}

		ShowPopupPanel(UI_PANEL.REVIEW_POPUP_PANEL);
	}

	/// <summary>
	/// Null rewards are ignored. Type 9 is the only type handled; it opens the reward character
	/// popup with the reward as data.
	/// </summary>
	public void ShowRewardPopup(LD.Event.Reward reward)
	{
		if(reward == null)
		{
			return;
		}

		switch(reward.type)
		{
			case 9:
			{
				ShowPanel(UI_PANEL.REWARD_CHARACTER_POPUP, reward);
				break;
			}
		}
	}

	/// <summary>
	/// Adds a focus guide under Root when Root has no children. When the first child exists but is
	/// inactive it is re-enabled and faded in again; an active one is left alone.
	/// </summary>
	public void ShowGuideArrow(Transform Root, Transform RootPanelObject)
	{
		if(Root.transform.childCount <= 0)
		{
			GameObject resObj = NGUITools.AddChild(Root.gameObject, ResourceManager.ResourcesLoad("UI/Common/FocusGuidePanel") as GameObject);
			// The guide's depth is one above the highest UIPanel depth under RootPanelObject,
			// counting inactive panels, and it fades in from alpha 0 over 0.5 seconds.
			int maxDepth = 0;
			UIPanel[] panels = RootPanelObject.GetComponentsInChildren<UIPanel>(true);
			foreach(UIPanel panel in panels)
			{
				if(maxDepth < panel.depth)
					maxDepth = panel.depth;
			}
			resObj.GetComponent<UIPanel>().depth = maxDepth + 1;
			TweenAlpha.Begin(resObj, 0.5f, 1.0f).from = 0.0f;
		}
		else if(!Root.transform.GetChild(0).gameObject.activeSelf)
		{
			// Re-showing uses a one second fade from alpha 0.
			Root.transform.GetChild(0).gameObject.SetActive(true);
			TweenAlpha.Begin(Root.transform.GetChild(0).gameObject, 1.0f, 1.0f).from = 0.0f;
		}
	}
	
	/// <summary>
	/// Panels to reopen after a scene change, together with their data.
	/// </summary>
	public List<PANEL_INFO> saveNextScenePanelList = new List<PANEL_INFO>();

	/// <summary>
	/// Appends every live panel flagged bSavedNextScene with its current data. The list is not
	/// cleared here, so a second call before LoadNextScenePanel adds the same panels again.
	/// </summary>
	public void SaveNextScenePanel()
	{
		foreach(UI_PANEL panel in activePanel.Keys)
		{
			if(activePanel[panel] != null)
			{
				if(activePanel[panel].GetComponent<BasePanel>().bSavedNextScene == true)
				{
					PANEL_INFO info = new PANEL_INFO();
					info.panel = panel;
					info.data = activePanel[panel].GetComponent<BasePanel>().GetPanelData();
					saveNextScenePanelList.Add(info);
				}
			}
		}
	}
	/// <summary>
	/// Reopens the saved panels in saved order through ShowPanel, then empties the list.
	/// </summary>
	public void LoadNextScenePanel()
	{
		for(int i=0;i<saveNextScenePanelList.Count;++i)
		{
			ShowPanel(saveNextScenePanelList[i].panel, saveNextScenePanelList[i].data);
		}

		saveNextScenePanelList.Clear();
	}

	/// <summary>
	/// Spirits waiting for the get-direction panel, consumed from index 0.
	/// </summary>
	List<LD.Spirit> GetDirSpiritList = new List<LD.Spirit>();
	/// <summary>
	/// With a spirit, it is shown at once if the direction panel is closed and queued if it is
	/// open. Without one, the next queued spirit is played on the open panel or used to open it,
	/// and nothing happens when the queue is empty.
	/// </summary>
	public void ShowSpiritGetDirection(LD.Spirit spiritInfo = null)
	{
		if(spiritInfo == null)
		{
			if(GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL) != null && GetDirSpiritList.Count > 0)
			{
				GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL).GetComponent<SpiritGetDirectionPanel>().StartSpiritGetDirection(GetDirSpiritList[0]);
				GetDirSpiritList.RemoveAt(0);
			}
			else if(GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL) == null && GetDirSpiritList.Count > 0)
			{
				ShowPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL, GetDirSpiritList[0]);
				GetDirSpiritList.RemoveAt(0);
			}
			return;
		}

		// Spirits missing from the table or below SPIRIT_GATE_GOOD_GRADE get no direction.
		if(TableManager.GetSpiritByIndex(spiritInfo.idx) == null
			|| TableManager.GetSpiritByIndex(spiritInfo.idx).Grade < (int)TableManager.GetFixCByParameter("SPIRIT_GATE_GOOD_GRADE").Value)
		{
			return;
		}
		
		if(GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL) == null)
		{
			if(GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL) == null)
			{
				ShowPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL, spiritInfo);
			}
			else
			{
				GetDirSpiritList.Add(spiritInfo);
			}
		}
		else
		{
			GetDirSpiritList.Add(spiritInfo);
		}
	}
	
	/// <summary>
	/// True while spirits are still queued for the direction panel.
	/// </summary>
	public bool IsShowSpiritGetDirection()
	{
		if(GetDirSpiritList.Count == 0)
		{
			return false;
		}
		
		return true;
	}	
	
	public void ShowBlurPanel(bool show, GameObject go)
	{
	}
}

/*
 * The in-game HUD panel holds scene references for each HUD region and hands nearly all behavior
 * to a mode-specific BaseInGameUI, which Init picks from the current dungeon mode. baseInGameUI is
 * only assigned in Init, and Start, Destroy, Update and the forwarding methods call it without a
 * null check. Start registers two EventListener handlers and Destroy removes the same two. Delayed
 * messages and the aura caption chain run on the game's time modulator and do nothing once
 * bDestroy is set. Update throttles two refreshes: clear time about once a second and player info
 * depth sorting about every 0.1 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseGamePanel : BasePanel
{
	// 2015.11.27 리뉴얼
	// TopLeft
	public UIGrid TopLeftGrid;
	public BossInfoGroup bossInfoGroup;

	public GameObject viewButton;                  // ViewButton
	public GameObject viewButtonImage;				//-화면 배율에 따라 View_On, View_Off 결정(On = x0.75, Off = x1.0)
	public UILabel viewButtonLabel;
	public GameObject chatButton;
	public GameObject autoButton;
	public UILabel AutoOnOffLabel;					// 자동 전투 on x0.75
	public GameObject pauseButton;

	// topright
	public UIGrid TopRightGrid;
	public GameObject TotalPointGroup;
	public UILabel TotalPointLabel;
	public GameObject alarmGroup;
	public UILabel alarmNickLabel;
	public UILabel alarmLabel;


	/// <summary>
	/// Filled in Init by GetComponent on this same object, so it stays null until Init runs.
	/// </summary>
	[HideInInspector]
	public UIPanel CachedUIPanel;

	// bottomRight - skills		

	// StageGroup
	public GameObject SkipButton;
	public UILabel HelpMessageLabel;				// 아차하는 순간 넘어가는 딜레이 걸린 튜토리얼

	// DirectionGroup
	public UIGrid SkillDirectionGrid;
	public GameObject SkillDirectionGrid_Right;
	public GameObject SkillDirectionAttackItemObj;
	public GameObject SkillDirectionBuffItemObj;

	// InfoGroup
	public GameObject PlayerInfoRoot;				// PlayerInfo_
	public GameObject DamageInfoRoot;				// DamageInfo_

	// MessageGroup
	public GameObject mainMessageGroup;
	public UISprite mainMessageSprite;
	public UILabel mainMessageLabel;

	// 버프 획득 메시지
	public GameObject buffMessageGroup;
	public UILabel buffMessageLabel;

	// 시작시 보스 등장
	public GameObject BossAppearGroup;

	// 시작시 인트로 연출
	public UISprite DirectionBack;
	public UISprite IntroFadeInOutSprite;
	public GameObject SkillGroupRoot;
	public GameObject IntroSkillGuide;
	public GameObject IntroSkillGuideButton;
	public IntroInGameUIDescBox IntroSkillGuideDesc;

	// instgame stageno, stagename
	public UILabel stageNameLabel;
	public GameObject stepGroup;
	public UILabel stepLabel;

	// clear time
	public GameObject clearTimeGroup;
	public UILabel clearTimeLabel;
	public UISprite clearTimeBgSprite;
	public UISprite clearTimeSandClock;

	// minimap
	public GameObject MiniMapGroup;
	public Transform MiniMap_MyPos;


	//link
	public GameObject MiniMapLink1Group;
	public GameObject MiniMapLink2Group;
	public GameObject MiniMapLink3Group;
	float MovePos = 0f;
	public float Link1MoveGap;
	public float Link2MoveGap;
	public float Link3MoveGap;


	public UIGrid skillUseDirUIGrid;

	// 로그 아웃 버튼
	public GameObject logOutButton;

	// bottom left 2011.10.31
	public UIGrid BottomLeftGrid;
	public GameObject DirectionButton;
	public UILabel DirectionOnOffLabel;			// 연출 생략 on x0.75	
	public GameObject speedButton;
	public GameObject normalSpeedGroup;
	public GameObject fastSpeedGroup;
	public GameObject speedBackGroup;			// 둘다로

	// In game UI
	public BaseInGameUI baseInGameUI = null;

	const int SprArrangeWorldCount = 60;


	public override void Init(UI_PANEL panel, object data)
	{
		// A zero duration makes any alpha tween on this panel finish at once instead of fading in;
		// this happens before base.Init.
		TweenAlpha temp = this.GetComponent<TweenAlpha>();
		if(null != temp)
		{
			temp.duration = 0.0f;
		}

		base.Init(panel, data);
		CachedUIPanel = GetComponent<UIPanel>();

		// PVP, MULTI_PVP and SPIRIT_SANCTUM all share PvPInGameUI, and any mode not listed falls
		// back to NormalInGameUI, so baseInGameUI is always set after this chain.
		int dungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
		if (dungeonMode == GAME_MODE.NORMAL)
		{
			baseInGameUI = new NormalInGameUI();
		}
		else if (dungeonMode == GAME_MODE.TOWER)           
		{
			baseInGameUI = new HeroInGameUI();
		}
		else if (dungeonMode == GAME_MODE.IMMORTAL)
		{
			baseInGameUI = new ImmortalInGameUI();
		}
		else if (dungeonMode == GAME_MODE.TUTORIAL)
		{
			baseInGameUI = new IntroInGameUI();
		}
		else if (dungeonMode == GAME_MODE.PVP)
		{
			baseInGameUI = new PvPInGameUI();
		}
		else if (dungeonMode == GAME_MODE.MULTI_PVP)
		{
			baseInGameUI = new PvPInGameUI();
		}
		else if (dungeonMode == GAME_MODE.SPIRIT_SANCTUM)
		{
			baseInGameUI = new PvPInGameUI();
		}
		else if (dungeonMode == GAME_MODE.GUILD_DUNGEON)
		{
			baseInGameUI = new GuildInGameUI();
		}
        else if (dungeonMode == GAME_MODE.WEEKLY)
        {
            baseInGameUI = new WeeklyDungeonInGameUI();
        }
		else if (dungeonMode == GAME_MODE.FRIEND_BOSS)
		{
			baseInGameUI = new FriendBossInGameUI();
		}
		else
		{
			baseInGameUI = new NormalInGameUI();
		}

		// The mode UI gets this panel, so it works on the serialized references declared above.
		baseInGameUI.InitInGameUI(this);

		// Incrementing the enum visits every integer value from FIRE up to, but not including,
		// ALLTYPE. Each aura effect that loads is handed to ResourceManager.TextureCache and the
		// loaded object is destroyed right away. A null load is skipped.
		for (ATTRIBUTE i = ATTRIBUTE.FIRE; i < ATTRIBUTE.ALLTYPE; ++i)
		{
			GameObject effAura = Util.LoadAuraEffect(i);
			if (effAura != null)
			{
				ResourceManager.TextureCache(effAura);
				GameObject.Destroy(effAura);
			}
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		// The mode UI is cleaned up after the base panel, and only if Init created it.
		if (baseInGameUI != null)
		{
			baseInGameUI.OnDestroy();
		}
	}

	public override void Start()
	{
		base.Start();

		// Each registration here pairs with a removal in Destroy. Keep the two lists in step so no
		// handler outlives the panel.
		baseInGameUI.RegistEventByGameUI();

		EventListener.RegistEvent(ChangeSkillUseDirUI);
		EventListener.RegistEvent(UpdateChat);
	}

	public override void Destroy()
	{
		base.Destroy();

		baseInGameUI.RemoveEventByGameUI();

		EventListener.RemoveEvent(ChangeSkillUseDirUI);
		EventListener.RemoveEvent(UpdateChat);
	}


	/// <summary>
	/// Passed to the mode UI's ShowMainMessage, and the value's name also becomes the timer name
	/// when a delay is used.
	/// </summary>
	public enum MESSAGE
	{
		BATTLE_START = 0,
		BATTLE_NEXT,
		BATTLE_FAIL,
		BATTLE_TIME_OVER,
		BATTLE_VICTORY,
		BATTLE_TEAMSTART,
	}
	public void ShowMainMessage(MESSAGE type, float delayTime)
	{
		// A delay at or below float.Epsilon, including zero or negative, shows the message at
		// once. Otherwise a timer named after the enum value, such as "BATTLE_START", fires later,
		// and the bDestroy check drops it if the panel was destroyed in between.
		if (delayTime > float.Epsilon)
		{
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(
				(obj) =>
				{
					if (bDestroy)
						return;

					baseInGameUI.ShowMainMessage(type);
				}, type.ToString(), delayTime);
		}
		else
		{
			baseInGameUI.ShowMainMessage(type);
		}
	}

	public void ShowBuffMessage(LDBuffProperty buff, float delayTime)
	{
		// Same delayed-or-immediate pattern as ShowMainMessage, with the timer named by
		// buff.BuffName.
		if (delayTime > float.Epsilon)
		{
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(
				(obj) =>
				{
					if (bDestroy)
						return;

					baseInGameUI.ShowBuffMessage(buff);
				}, buff.BuffName, delayTime);
		}
		else
		{
			baseInGameUI.ShowBuffMessage(buff);
		}
	}


	/// <summary>
	/// Chat event handler registered in Start. Each message resets the alarm group to full alpha,
	/// so a new message restarts the fade-out, which begins after a 2 second delay.
	/// </summary>
	void UpdateChat(object msg)
	{
		alarmNickLabel.text = Util.GetChatNickMessage(msg);

		alarmLabel.text = Util.GetEncodingChatMessage(msg);
		alarmLabel.supportEncoding = Common_ChatLabel.IsEncoding(msg);

		alarmGroup.GetComponent<UIWidget>().alpha = 1.0f;

		CUSTOM_ANIMATION_DATA animData = new CUSTOM_ANIMATION_DATA();
		animData.delayTime = 2.0f;
		UIDirectionManager.SetAnimation(alarmGroup, UIDirectionManager.ANIMAIONTYPE.FADE_OUT, null, animData);
	}
   

	/// <summary>
	/// This and the following public methods forward unchanged to baseInGameUI, so what they do
	/// depends on the mode chosen in Init.
	/// </summary>
	public void AddPlayerInfoUI(UI_OBJECT uiObjType, LDPawn ldPawn)
	{
		baseInGameUI.AddPlayerInfoUI(uiObjType, ldPawn);
	}
	public void SetPlayerInfoByGameEnd(List<int> levelUpCharList)
	{
		baseInGameUI.SetPlayerInfoByGameEnd(levelUpCharList);
	}

	public void ShowDamageInfoUI(DamageInfoUI.Damage type, LDPawn ldPawn, int Value, int hitAttributeType)
	{
		baseInGameUI.ShowDamageInfoUI(type, ldPawn, Value, hitAttributeType);
	}

	public void ShowNoneDamageInfoUI(DamageInfoUI.NoneDamage type, LDPawn ldPawn, int Value = 0)
	{
		baseInGameUI.ShowNoneDamageInfoUI(type, ldPawn, Value);
	}

	public void ShowDamageInfoString(LDPawn ldPawn, string valueString)
	{
		baseInGameUI.ShowDamageInfoString(ldPawn, valueString);
	}

	public void ShowBossInfoGroup(LDPlayerController playerController)
	{
		baseInGameUI.ShowBossInfoGroup(playerController);
	}

	//시작시 보스 등장
	public void ShowBossAppear()
	{
		baseInGameUI.ShowBossAppear();
	}
	//보스 등장 끝
	public void BossAppearEnd()
	{		
		baseInGameUI.BossAppearEnd();
	}

	public void InitSkillGroupUI()
	{
		baseInGameUI.InitSkillGroupUI();
	}

	public void AttachSkillGroupUI(UI_OBJECT uiObjType, LDPlayerController ldPlayerController)
	{
		baseInGameUI.AttachSkillGroupUI(uiObjType, ldPlayerController);
	}

	public void AddSkillUseDirectionUI(long classID, string skillName, bool bAttackSkill, bool bComboSkill)
	{
		baseInGameUI.AddSkillUseDirectionUI(classID, skillName, bAttackSkill, bComboSkill);		
	}

	public void ChangeSkillUseDirUI()
	{
		baseInGameUI.ChangeSkillUseDirUI();		
	}

	

	public void SetMiniMap(int LinkCount)
	{
		baseInGameUI.SetMiniMap(LinkCount);
	}

	public void MoveMiniMap(int MoveLink)
	{
		baseInGameUI.MoveMiniMap(MoveLink);
	}

	float LastUpdateTimeBySortDepthPlayerInfo=0f;
	const float UpdateIntervalBySortDepthPlayerInfo = 0.1f;
	float LastUpdateTime=0;
	const float UpdateInterval = 1f;
	/// <summary>
	/// The comparisons are strict, so a refresh runs on the first frame whose elapsed time exceeds
	/// the interval. With LastUpdateTime at 0, the first clear time refresh happens once Time.time
	/// passes 1.
	/// </summary>
	void Update()
	{
		if(Time.time - LastUpdateTime  > UpdateInterval)
		{
			LastUpdateTime  = Time.time;
			baseInGameUI.SetClearTime();
		}


		if (Time.time - LastUpdateTimeBySortDepthPlayerInfo > UpdateIntervalBySortDepthPlayerInfo)
		{
			LastUpdateTimeBySortDepthPlayerInfo = Time.time;
			baseInGameUI.SortDepthPlayerInfo();
		} 
	}

	/// <summary>
	/// Init creates IntroInGameUI only for GAME_MODE.TUTORIAL, and this call goes through that
	/// type.
	/// </summary>
	public void IntroGuideButtonClicked()
	{
		(baseInGameUI as IntroInGameUI).IntroGuideButtonClicked();
	}

	public void SetDirectionUI(bool bSetActive)
	{
		baseInGameUI.SetDirectionUI(bSetActive);
	}

	public void SetDirectionDamageUI (bool bSetActive)
	{
		baseInGameUI.SetDirectionDamageUI(bSetActive);
	}
	

	
	public void FadeBackGroundEnd()
	{
	}

	public void ShowCharacterAuraDirection()
	{
		// The coroutine is started by its method name, so the string must match
		// ShowCharacterAuraDirectionCor exactly.
		base.StartCoroutine("ShowCharacterAuraDirectionCor");		
	}

	IEnumerator  ShowCharacterAuraDirectionCor()
	{		
		// Waits 0.8 seconds of real time. realtimeSinceStartup is not affected by Time.timeScale,
		// so pause or fast speed does not change the wait.
		float fStartTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - fStartTime < 0.8f)
		{
			yield return null;
		}

		SetCharacterAuraDirection();
	}

	void SetCharacterAuraDirection()
	{
		// Assumes the current app state is APP_STATE_GAME, since the state is cast to that type
		// directly.
		GameBase gb = ((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).GB;
		foreach (LDPlayerController player in gb.teamController.PlayerList)
		{
			player.TController = gb.teamController;
			
			Debug.Log(player.GetLDPawn().name);
			bool IsSpiritArua = false;
			
			List<string> AuraDescTextList = new List<string>();
			var affectorSetsArr = player.affectorController.GetAffectorSetsToArray();
			foreach (var affectorSet in affectorSetsArr)
			{
				Affector[] myAffectors = affectorSet.GetAffectorsToArray();
				for (int i = 0; i < myAffectors.Length; ++i)
				{
					// Every AURA_PASSIVE affector in every affector set gets CheckUse. Its apply
					// row's Simple_Description is collected unless it is empty or the literal
					// "Blank".
					if (myAffectors[i] is AURA_PASSIVE)
					{
						AURA_PASSIVE aura = myAffectors[i] as AURA_PASSIVE;
						aura.CheckUse();
						RowDataContainer.Skills_Aura_Apply.DataSegment SkillAuraApply = TableManager.GetSkillAuraApplyByApplyID(aura.AuraProperty.ApplyID);

						if (!string.IsNullOrEmpty(SkillAuraApply.Simple_Description) && !SkillAuraApply.Simple_Description.Equals("Blank"))
						{
							AuraDescTextList.Add(SkillAuraApply.Simple_Description);
							IsSpiritArua = true;
						}
					}
				}
			}

			// The attribute aura effect, taken from the character's Char_List row, is attached
			// only when at least one description was collected.
			if (IsSpiritArua)
			{
				RowDataContainer.Char_List.DataSegment charinfo = TableManager.GetChar_ListByCharGroupIndex(player.GetLDPawnStat().GroupIdx);
				player.GetLDPawn().EFXAttachToLocator(Util.LoadAuraEffect((ATTRIBUTE)charinfo.Attribute));
			}

			// This is called even with an empty list, in which case ShowCharAuraDirection returns
			// at once.
			ShowCharAuraDirection(player.GetLDPawn(), AuraDescTextList);
		}
	}

	/// <summary>
	/// Shows the last string in the list, removes it, then schedules itself 0.3 seconds later until
	/// the list is empty. For [A, B, C], C appears at once, B at 0.3 s and A at 0.6 s. Remove
	/// deletes the first equal string, so duplicates can change the order, but the list still
	/// shrinks by one each step.
	/// </summary>
	void ShowCharAuraDirection(LDPawn ldPawn, List<string> list)
	{
		if (list.Count == 0)
		{
			return;
		}

		string aura = list[list.Count-1];
		list.Remove(aura);

		UITransitionor.AddDamageInfoStringUI(ldPawn, aura);

		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(obj =>
			{
				if (bDestroy)
					return;

				ShowCharAuraDirection(ldPawn, list);
			}, "ShowSpiritAuraDirection2", 0.3f);
	}

	public override void OnEscape()
	{
		// Escape opens the pause menu only when the pause button is visible, the app is in the
		// game state and the stage is not yet cleared. Otherwise it shows the ending popup.
		if (pauseButton.activeSelf && Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME
			&& !((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).GB.IsGameClear())
		{
			baseInGameUI.SelectPauseButton(null);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL, null);
		}
	}

	public void SetTotalPointUpdate(long totalDamage)
	{
		// "###,##0" adds thousands separators and keeps at least one digit. For example, 1234567
		// becomes "1,234,567" and 0 becomes "0". The UI code text is appended after the number.
		TotalPointLabel.text = totalDamage.ToString("###,##0")+TableManager.ParseUICode("PVP_UI_26", true);
	}

	public void UIDirectionNotify(string EventName)
	{
		// Only "Notify_WhiteOut" is handled, and any other event name is ignored. It fades
		// DirectionBack from opaque white to transparent white over 1.5 seconds.
		switch (EventName)
		{
			case "Notify_WhiteOut":
				TweenColor.Begin(DirectionBack.gameObject, 1.5f, Variable.GetColor(1f, 1f, 1f, 0f)).from = Variable.GetColor(1f, 1f, 1f, 1f);
				break;
		}
	}
}

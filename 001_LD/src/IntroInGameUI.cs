/*
 * Runs the intro stage's in-game UI on top of BaseInGameUI. During init it hides most of the HUD
 * and fills a fixed list of skill activations. A caller passes SetGuide a 1-based step, which
 * places the guide button over one skill slot and shows that step's text. IntroGuideButtonClicked
 * then reuses the stored step to fire that slot's skill and unpause the players. Skip and log-out
 * both freeze time behind a popup and set a flag that makes any later SetGuide call return at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroInGameUI : BaseInGameUI
{

    /// <summary>
    /// Last step given to SetGuide, read again by IntroGuideButtonClicked; steps are 1-based, so
    /// step n uses list entry n-1.
    /// </summary>
    private int GuideStep = 0;
    /// <summary>
    /// Set when skip or log-out is confirmed and never cleared here; once true, SetGuide returns
    /// before touching anything.
    /// </summary>
    private bool bSelectIntroEnd = false;

    //튜토리얼패널 에서는 스킬만 이펙트가 나오는게 아니라, 스킬 그룹 4개에 모두 이펙트가 나와야 한다. 그 순서와 그룹을 각각 표시 하기 위한 랜드.
    private List<KeyValuePair<string, int>> ltActivationSenarios = new List<KeyValuePair<string, int>>();
    /// <summary>
    /// Number of entries, which is also the highest step SetGuide will show.
    /// </summary>
    public int iActivationSenarioCount
    {
        get { return ltActivationSenarios.Count; }
    }

    public override void InitInGameUI(BaseGamePanel _panel)
    {
        // Base init runs first so the panel is set up before the overrides below hide parts of it;
        // skill groups stay hidden until ShowBossInfoGroup.
        base.InitInGameUI(_panel); 	// Top                

		Singleton<GameManager>.instance.GamedataManager.SetUseSkillAuto(false);

        panel.SkillGroupRoot.SetActive(false);
		panel.IntroSkillGuide.SetActive(true);
        panel.logOutButton.SetActive(true);

        InitActivationSenario();
    }

    /// <summary>
    /// Worked trace: step 1 uses group "2" with skill2Root, step 3 uses group "4" with skill1Root,
    /// and step 4 uses the same group with skill2Root. Virtual, so a subclass can supply another
    /// sequence.
    /// </summary>
    protected virtual void InitActivationSenario()
    {
        ltActivationSenarios.Add(new KeyValuePair<string, int>("2", 1));
        ltActivationSenarios.Add(new KeyValuePair<string, int>("3", 1));
        ltActivationSenarios.Add(new KeyValuePair<string, int>("4", 0));
        ltActivationSenarios.Add(new KeyValuePair<string, int>("4", 1));
    }

    protected override void InitTopLeft()
    {
        panel.bossInfoGroup.gameObject.SetActive(false);        
    }

    protected override void InitTopRightButton()
    {
        panel.DirectionButton.SetActive(false);
        panel.viewButton.SetActive(false);
        panel.autoButton.SetActive(false);
        panel.chatButton.SetActive(false);        
        panel.pauseButton.SetActive(true);
        UIEventListener.Get(panel.pauseButton).onClick = SelectPauseButton;        
        panel.speedButton.SetActive(false);

        panel.TotalPointGroup.SetActive(false);//튜토리얼은 스코어보드 보여줄 필요가 없다.

        //튜토는 스킵 버튼이 반드시 있어야 한다면 컨버트에서 체크
        UIEventListener.Get(panel.SkipButton).onClick = SelectSkip;
        // The click handler above is attached in every case; the table value only decides whether
        // the button is visible.
        if (TableManager.GetFixCByParameter("INTRO_SKIP_SWITCH").Value == (float)UtilDefines.BOOL.TRUE)
            panel.SkipButton.SetActive(true);
        else
            panel.SkipButton.SetActive(false);

        panel.TopRightGrid.repositionNow = true;//튜토리얼은 스킬버튼이 보이는게 없다. 그러므로 따로 뒤의 오른쪽 위 그리드 따로 갱신
    }

    protected override void InitBottomLeftButton()
    {        
        panel.DirectionButton.SetActive(false);
        panel.speedButton.SetActive(false);

        panel.BottomLeftGrid.repositionNow = true;//튜토리얼은 스킬버튼이 보이는게 없다. 그러므로 따로 뒤의 위왼쪽 아래 그리드 따로 갱신
    }

    protected override void InitMidRight()
    {
        panel.stageNameLabel.gameObject.SetActive(false);
        panel.MiniMapGroup.SetActive(false);

        panel.stepGroup.SetActive(false);
        panel.clearTimeSandClock.gameObject.SetActive(false);
        panel.clearTimeLabel.gameObject.SetActive(false);
        panel.clearTimeBgSprite.gameObject.SetActive(false);
    }

    public override void ShowBossInfoGroup(LDPlayerController playerController)//튜토리얼은 보스가 없지만 요청에 의해 보스 배경을 보여준다.
    {
        base.ShowBossInfoGroup(playerController);

        // Skill groups, hidden in InitInGameUI, first become visible here after the base shows the
        // boss info.
        panel.SkillGroupRoot.SetActive(true);
    }

    public override void ShowBossAppear()
    {
        //보스 나오지 않기 제작 요청.
    }

    /// <summary>
    /// Empty body, so no main message is shown on this panel.
    /// </summary>
    public override void ShowMainMessage(BaseGamePanel.MESSAGE type)
    {
    }

	/****************** IntroStageUIScript 에서만 사용되는 함수. ******************************/
	public override void SetMiniMap(int LinkCount){
		//튜토리얼 화면은 미니맵이 필요 없어 부른 적은 없다. 하지만 안드와중에서 null참조 에러가 있어 아래 함수를 오버라이드해주어 보호.
	}
	
	public override void MoveMiniMap(int MoveLink){
		//튜토리얼 화면은 미니맵이 필요 없어 부른 적은 없다. 하지만 안드와중에서 null참조 에러가 있어 아래 함수를 오버라이드해주어 보호.
	}
	
	public override void SetClearTime(){
		//튜토리얼 화면은 시계가 필요 없어 부른 적은 없다. 하지만 안드와중에서 null참조 에러가 있어 아래 함수를 오버라이드해주어 보호.
	}

	/// <summary>
	/// Hides nearly every HUD group, skill groups included; SetStartUI turns back on only the stage
	/// name label and refreshes the two top grids.
	/// </summary>
	public void SetOffAll(){
		panel.bossInfoGroup.gameObject.SetActive(false);

		panel.DirectionButton.SetActive(false);
		panel.viewButton.SetActive(false);
		panel.autoButton.SetActive(false);
		panel.chatButton.SetActive(false);
		panel.pauseButton.SetActive(false);

		panel.stageNameLabel.gameObject.SetActive(false);
		panel.MiniMapGroup.SetActive(false);
		
		panel.stepGroup.SetActive(false);
		panel.clearTimeSandClock.gameObject.SetActive(false);
		panel.clearTimeLabel.gameObject.SetActive(false);
		panel.clearTimeBgSprite.gameObject.SetActive(false);



		panel.DamageInfoRoot.SetActive(false);		
		panel.PlayerInfoRoot.SetActive(false);

		panel.mainMessageGroup.SetActive(false);
		panel.buffMessageGroup.SetActive(false);
		panel.BossAppearGroup.SetActive(false);
		
		panel.SkillGroupRoot.SetActive (false);
	}

	public void SetStartUI(){		

		// The top-left grid is laid out immediately, while the top-right grid is only flagged for
		// its next update.
		panel.TopLeftGrid.Reposition ();
		panel.TopRightGrid.repositionNow = true;

		panel.stageNameLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// 인트로 에서 사용되는 페이드 인,아웃 되는 이미지 함수.
	/// </summary>
	public TweenAlpha FadeInOut(Color fadeColor, float fTime = 0.5f){
		// Hides the guide button and text. It then fades the sprite from alpha 0.01 to 1 over
		// fTime, and afterwards back to 0.01 over a fixed 0.5 s. The returned tween is the
		// fade-in, so its onFinished runs when the sprite is fully opaque.
		panel.IntroSkillGuideButton.SetActive(false);
		panel.IntroSkillGuideDesc.gameObject.SetActive(false);

		// The existing TweenAlpha is removed so that Begin adds a new component rather than
		// reusing the old one.
		TweenAlpha tweenAlpha = panel.IntroFadeInOutSprite.GetComponent<TweenAlpha>();
		if (null != tweenAlpha){
			Object.DestroyImmediate(tweenAlpha);
		}

		panel.IntroFadeInOutSprite.color = fadeColor;

		tweenAlpha = TweenAlpha.Begin(panel.IntroFadeInOutSprite.gameObject, fTime, 1f);
		// Both the tween's from value and the sprite's alpha are set, so the first frame starts
		// near transparent instead of at the sprite's previous alpha.
		tweenAlpha.from = 0.01f;
		panel.IntroFadeInOutSprite.alpha = 0.01f;		

		// When the fade-in completes, its tween is destroyed and a new 0.5 s tween fades back out;
		// fTime affects only the fade-in.
		tweenAlpha.onFinished.Add(new EventDelegate(()=>{
			TweenAlpha finishedTween = panel.IntroFadeInOutSprite.GetComponent<TweenAlpha>();
			if (null != finishedTween){
				Object.DestroyImmediate(finishedTween);
			}				
			
			TweenAlpha.Begin(panel.IntroFadeInOutSprite.gameObject, 0.5f, 0.01f);
		}));

		return tweenAlpha;
	}

	public override void SelectSkip(GameObject go)
	{
		// Gameplay is frozen while the popup is open; both the confirm and cancel callbacks
		// restore timeScale to 1.
		Time.timeScale = 0;
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Skip_Intro", null, 
		                                               () => {
			(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.LinkLift();
			
			(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.ClearGame();
			
			ValuePotionManager.TrackEvent("INTRO_STAGE_SKIP");

			// Stops any later SetGuide call from showing the guide again after the skip.
			bSelectIntroEnd = true;

			Time.timeScale = 1;
		}, () => {
			Time.timeScale = 1;
		},true);
	}

	public override void SelectLogOut(GameObject go)
	{
		Time.timeScale = 0;
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Login_Another", null, 
		                                               () => {
			// On the WELMEZA platform type the exit goes through Util.DradevoLogout; on any other
			// it loads the "ReStart" level.
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
			{
				Util.DradevoLogout(true);
			}
			else
			{
				Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
			}

			bSelectIntroEnd = true;

			Time.timeScale = 1;
		}, () => {
			Time.timeScale = 1;
		},true);
	}

	public void SetGuide(int guideStep){

		if(bSelectIntroEnd){return;}

		// Stored before the range check, so a step beyond the list is still remembered even though
		// nothing is shown.
		GuideStep = guideStep;

		// With four entries, step 5 returns here with the button still hidden, so the "Intro_UI_5"
		// text is reached only if an override adds a fifth entry.
		if(ltActivationSenarios.Count < guideStep)
		{
			return;
		}		
		panel.IntroSkillGuideButton.SetActive(true);

		// Example: step 2 reads index 1, group "3" with Value 1, so the button goes to that
		// group's skill2Root.
		KeyValuePair<string, int> curScenario = ltActivationSenarios[guideStep-1];		
		// The first child SkillGroupUI whose name matches wins. If none matches, the button keeps
		// its old position but is still shown along with the text.
		SkillGroupUI[] CurrentLinkGroupUIs = panel.SkillGroupRoot.transform.GetComponentsInChildren<SkillGroupUI>();
		
		foreach (SkillGroupUI CurrentLinkGroupUI in CurrentLinkGroupUIs)
		{
			if (CurrentLinkGroupUI.gameObject.name == curScenario.Key) 
			{
				Transform pos = curScenario.Value == 0 ? CurrentLinkGroupUI.skill1Root.transform : CurrentLinkGroupUI.skill2Root.transform;

				panel.IntroSkillGuideButton.transform.position = pos.position;

				// Copies the local scale of the slot's first child when the slot has one; an empty
				// slot leaves the scale unchanged.
				if(pos.childCount > 0){
					panel.IntroSkillGuideButton.transform.localScale = pos.GetChild(0).localScale;						
				}

				break;
			}
		}

		panel.IntroSkillGuideDesc.gameObject.SetActive(true);
		
		if(guideStep == 1){
			panel.IntroSkillGuideDesc.SetDescBox(TableManager.ParseUICode("Intro_UI_1"));
		}else if(guideStep == 2){
			panel.IntroSkillGuideDesc.SetDescBox(TableManager.ParseUICode("Intro_UI_2"));
		}else if(guideStep == 3){
			panel.IntroSkillGuideDesc.SetDescBox(TableManager.ParseUICode("Intro_UI_3"));
		}else if(guideStep == 4){
			panel.IntroSkillGuideDesc.SetDescBox(TableManager.ParseUICode("Intro_UI_4"));
		}else if(guideStep == 5){
			panel.IntroSkillGuideDesc.SetDescBox(TableManager.ParseUICode("Intro_UI_5"));
		}		
	}

	/**
	 * 이펙트 설명 클릭시 사용되는 콜백 함수. 현재 인트로 단계 인덱스를 확인하여 리스트 에 있는 ScenarioName, SkillButton 에 맞는 언링크 한 스킬들은 한번씩 사용한다.(MP 비용은 계산하지 않음.)
	 **/
	public void IntroGuideButtonClicked(){
		
		// Hides the guide first, then finds the same group and slot as the last SetGuide call,
		// using the stored GuideStep.
		panel.IntroSkillGuideDesc.gameObject.SetActive(false);		
		panel.IntroSkillGuideButton.SetActive(false);

		KeyValuePair<string, int> curScenario = ltActivationSenarios[GuideStep - 1];		
		SkillGroupUI[] CurrentLinkGroupUIs = panel.SkillGroupRoot.transform.GetComponentsInChildren<SkillGroupUI>();
		
		foreach (SkillGroupUI CurrentLinkGroupUI in CurrentLinkGroupUIs)
		{
			if (CurrentLinkGroupUI.gameObject.name == curScenario.Key) 
			{
				// If the chosen slot has no Common_SkillInGame, nothing fires, but the guide stays
				// hidden.
				Common_SkillInGame skill_script = curScenario.Value == 0 ? CurrentLinkGroupUI.skill1Root.GetComponentInChildren<Common_SkillInGame>() :
					CurrentLinkGroupUI.skill2Root.GetComponentInChildren<Common_SkillInGame>();
				
				if (skill_script != null)
				{
					// Passes the skill's own GameObject as the clicked object, as a real button
					// press would.
					skill_script.SkillButtonClick(skill_script.gameObject);
					
					TeamController TController = skill_script.ldPlayerController.TController;
					if (TController != null) {
						
						// Unpauses every player in the current link group's team, then every
						// player in the controller's own list; a player in both lists gets
						// Pause(false) twice.
						foreach (LDPlayerController PC in TController.CurrentLinkGroup.LinkTeam.PlayerList) {
							PC.Pause(false);
						}
						
						foreach (LDPlayerController PC in TController.PlayerList) {
							PC.Pause(false);
						}
					}

				}
				
				break;
			}
		}
	}	
}

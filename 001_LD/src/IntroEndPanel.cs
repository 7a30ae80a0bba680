/*
 * Plays the intro story as a sequence of rows read from the intro table by CurrentIntroIndex,
 * starting at row 1 shortly after Init. NextStep moves on one row and shows either centered fading
 * lines or a left or right NPC with typewriter text. While that text is still appearing bDirection
 * is true, and DirectionEnd completes it at once. A click on EventButton either completes the
 * running text or moves on through CurrentStepEnd, SelectSkip jumps to a row's FullSkip target,
 * and some rows advance by themselves through DelayNextStep. When no row is left, IntroEndExit
 * marks the intro as seen for the account and requests the character list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LD;
using LitJson;


public class IntroEndPanel : BasePanel
{
	/// <summary>
	/// Active states of the two NPC spine roots, saved by OnEscape so that OnEscapeReturn can
	/// restore them after the confirm popup closes.
	/// </summary>
	bool bEscapeReturnLeftNPCSpineActive;
	bool bEscapeReturnRightNPCSpineActive;

    public Collider EventButton;

    public GameObject CenterGroup;
    public UIGrid CenterTextGrid;
    public GameObject ArrowObject;
    public GameObject NextLabel;

    public GameObject NextGroup;			// "Next" NPC 버튼
    public GameObject EffectRoot;

    public GameObject LeftNPCGroup;			// 스토리에 나오는 왼쪽 NPC
    public GameObject LeftNPCSpineRoot;
    public UILabel LeftNPCNameLabel;
    public GameObject LeftNPCIconImage;
    public GameObject LeftEffectRoot;
    public GameObject LeftTextGroup;
    public UILabel LeftTextLabel;
    public UILabel LeftArrowLabel;

    public GameObject RightNPCGroup;			// 스토리에 나오는 오른쪽 NPC
    public GameObject RightNPCSpineRoot;
    public UILabel RightNPCNameLabel;
    public GameObject RightTextGroup;
    public UILabel RightTextLabel;
    public UILabel RightArrowLabel;

    /// <summary>
    /// Intro table index of the row on screen. It is 0 before the first row, and NextStep
    /// increments it before each lookup.
    /// </summary>
    int CurrentIntroIndex;
    /// <summary>
    /// True while the current row's text is still appearing. DirectionEnd clears it, and click,
    /// skip and escape complete the text first while it is set.
    /// </summary>
    bool bDirection;

    public GameObject IntroTextLabel;

    public GameObject StartEffect;
    public GameObject StartEffectStay;
    public GameObject NPCDirectionEffect;

    public GameObject FadeInPanel;
    public GameObject WillFadeBackPanel;

    /// <summary>
    /// Looping fire effect made by MakeFireEffect. It is faded out with NcAutoDestruct when the
    /// player leaves row Index 1.
    /// </summary>
    public GameObject kSenarioFireStayEffect;

    /// <summary>
    /// Scene camera found by name in Init. Rows with Index 2 and 4 use it directly, so the
    /// intro_Camera object must exist by the time those rows are shown.
    /// </summary>
    GameObject kIntroCamera;

    bool bIntroEndReq;										// 인트로 종료 처리가 진행중

    public GameObject SkipButton;
    /// <summary>
    /// Every group starts hidden. FadeInEnd is called directly, so about 0.5 s later DelayNextStep
    /// moves the index from 0 to 1 and shows that row, while the fire effect appears after its own
    /// 0.5 s delay.
    /// </summary>
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // 초기화
        CurrentIntroIndex = 0;
        LeftNPCGroup.SetActive(false);
        LeftTextGroup.SetActive(false);
        RightNPCGroup.SetActive(false);
        RightTextGroup.SetActive(false);
        CenterGroup.SetActive(false);

        // Clicks on EventButton go through SelectNext, which either completes the text or
        // advances.
        UIEventListener.Get(EventButton.gameObject).onClick = SelectNext;

        kIntroCamera = GameObject.Find("intro_Camera");
        if (null != kIntroCamera)
        {
            kIntroCamera.camera.enabled = true;
        }

        StartCoroutine(MakeFireEffect(0.5f));

        FadeInEnd();
    }

    /// <summary>
    /// Fades FadeInPanel from fully opaque to clear after a 0.5 s delay and restarts the fire
    /// effect on the same 0.5 s delay. It hands over to FadeInEnd when the tween finishes.
    /// </summary>
    void FadeIn()
    {
        FadeInPanel.SetActive(true);

        // 1초동안 투명해짐
        TweenAlpha kTweenAlpha = TweenAlpha.Begin(FadeInPanel, 1.0f, 0.0f);
        kTweenAlpha.from = 1.0f;
        kTweenAlpha.delay = 0.5f;

        StartCoroutine(MakeFireEffect(0.5f));

        kTweenAlpha.onFinished.Add(new EventDelegate(FadeInEnd));
    }

    void FadeInEnd()
    {
        FadeInPanel.SetActive(false);

        // Half a second after the panel is hidden, the next row is shown, unless the index has
        // changed in the meantime.
        StartCoroutine(DelayNextStep(0.5f));
    }

	/// <summary>
	/// Clears EffectRoot first so that a restart does not stack a second set of effects. It then
	/// plays the one-shot start effect and the looping stay effect 560 units lower, and keeps the
	/// looping one for later removal.
	/// </summary>
	IEnumerator MakeFireEffect(float DelayTime)
	{
		yield return new WaitForSeconds(DelayTime);

		NGUITools.RemoveAllChild(EffectRoot);
		UIDirectionManager.ShowUIEff(EffectRoot, ResourceManager.LoadPrefap(StartEffect), Vector3.zero, Vector3.zero, 50, 2);
		kSenarioFireStayEffect = UIDirectionManager.ShowUIEff(EffectRoot, ResourceManager.LoadPrefap(StartEffectStay), Variable.GetVector3(0, -560, 0), Vector3.zero, 50, 1);
	}

    /// <summary>
    /// Returns false when the table has no row for the new index; the index is then already
    /// incremented and the screen is unchanged. Otherwise it shows that row and returns true.
    /// </summary>
    bool NextStep()
    {
        CurrentIntroIndex++; // 다음 번호

        RowDataContainer.Intro.DataSegment NextData = TableManager.GetIntroByIndex(CurrentIntroIndex);

        if (null != NextData)
        {
            // Set before any layout so that a click during this row's animation completes it
            // instead of advancing.
            bDirection = true;

            TypewriterEffect Effect = null;

            // Every group is hidden here, and only the ones this row uses are shown again below.
            LeftNPCGroup.SetActive(false);
            LeftTextGroup.SetActive(false);
            RightNPCGroup.SetActive(false);
            RightTextGroup.SetActive(false);
            CenterGroup.SetActive(false);
            LeftEffectRoot.SetActive(false);

            SkipButton.SetActive(true);

			if (NextData.PositionType == 1)	// Center
            {
                CenterGroup.SetActive(true);
                ArrowObject.SetActive(true);
                NextGroup.SetActive(false);

                // Centered text is built only when the row's image is the string "0". Row Index 1
                // gets an orange gradient bottom and any other row a green one.
                if ("0" == NextData.Image)
                {
					if (NextData.Index == 1)
						MakeTextLsit(TextInterpretor.LDStringParser.Format(NextData.Story), Color.white, new Color(0.84f, 0.58f, 0.35f));
                    else
						MakeTextLsit(TextInterpretor.LDStringParser.Format(NextData.Story), Color.white, new Color(0.52f, 0.86f, 0.35f));
                }
                
				// Row Index 1 hides both the arrow and the Next button; EndDirectionCheck shows
				// the Next button once all its lines have faded in.
				if( NextData.Index == 1 )
				{
					Singleton<SoundManager>.instance.PlaySoundsByKey("Senario_Burning");

					ArrowObject.SetActive(false);
					NextGroup.SetActive(false);
				}				
				else if( NextData.Index == 2 )
				{    
					// Row Index 2 cannot be skipped and moves on by itself after 5 s. It also
					// turns on the fade-back panel's color tween.
					Singleton<SoundManager>.instance.StopSoundsByKey("Dungeon_hard");
					
					SkipButton.SetActive(false);
					StartCoroutine(DelayNextStep(5));

					ArrowObject.SetActive(false);	
					
					kIntroCamera.camera.enabled = true;
                    TweenColor kTweenColor = WillFadeBackPanel.GetComponent<TweenColor>();

                    if (null != kTweenColor)
                    {
                        kTweenColor.enabled = true;
                    }
				}
            }
			else
            {
                // ImagePosition 0 puts the NPC on the left and 1 on the right. For any other value
                // no NPC group is shown and Effect stays null.
                switch (NextData.ImagePosition)
                {
                    case 0:
                        {
                            LeftNPCGroup.SetActive(true);
                            LeftNPCIconImage.SetActive(true);
                            LeftTextGroup.SetActive(true);

                            UIManager.CreateSpineStoryIcon(NextData.Image, LeftNPCSpineRoot);

							LeftNPCNameLabel.text = TextInterpretor.LDStringParser.Format(NextData.Name);
							LeftTextLabel.text = TextInterpretor.LDStringParser.Format(NextData.Story);

                            // The typewriter component is reused if one is already present, which
                            // is why its listeners are reset further down on every row.
                            Effect = LeftTextLabel.gameObject.GetComponent<TypewriterEffect>();

                            if (Effect == null)
                            {
                                Effect = LeftTextLabel.gameObject.AddComponent<TypewriterEffect>();
                            }

                            if (TableManager.GetIntroByIndex(CurrentIntroIndex + 1) != null)
                                LeftArrowLabel.text = TableManager.ParseUICode("Common_UI_12", true);
                            else
                                LeftArrowLabel.text = TableManager.ParseUICode("Common_UI_12", true);
                        }
                        break;
                    case 1:
                        {
                            RightNPCGroup.SetActive(true);
                            RightTextGroup.SetActive(true);

                            UIManager.CreateSpineStoryIcon(NextData.Image, RightNPCSpineRoot);

							RightNPCNameLabel.text = TextInterpretor.LDStringParser.Format(NextData.Name);
							RightTextLabel.text = TextInterpretor.LDStringParser.Format(NextData.Story);

                            Effect = RightTextLabel.gameObject.GetComponent<TypewriterEffect>();

                            if (Effect == null)
                            {
                                Effect = RightTextLabel.gameObject.AddComponent<TypewriterEffect>();
                            }

                            if (TableManager.GetIntroByIndex(CurrentIntroIndex + 1) != null)
                                RightArrowLabel.text = TableManager.ParseUICode("Common_UI_12", true);
                            else
                                RightArrowLabel.text = TableManager.ParseUICode("Common_UI_12", true);
                        }
                        break;
                }
				
				// Row Index 4 runs a camera sequence: it triggers the camera animator, plays the
				// vignette ping-pong and fades the back panel. It also empties the left NPC's name
				// and text, hides skip and moves on after 1.5 s.
				if( NextData.Index == 4 ) // 블랙리온의 말
				{
					kIntroCamera.camera.enabled = true;
					
					Animator kAnim = kIntroCamera.GetComponent<Animator>();
                    
					if (null != kAnim)
					{
						kAnim.SetTrigger("NextCamera");
					}
					
					IPS_Vignette kVignetter = kIntroCamera.GetComponent<IPS_Vignette>();
					
					if (null != kVignetter)
					{
						kVignetter.PlayTweenAnimation(IPS_Vignette.TweenStyle.Style_PingPong);
					}
					
					TweenColor kTweenColor = WillFadeBackPanel.GetComponent<TweenColor>();

                    if (null != kTweenColor)
					{
                        UISprite kSprite = WillFadeBackPanel.GetComponent<UISprite>();

                        if (null != kSprite)
                        {
                            // Resetting tweenFactor and taking from out of the sprite's current
                            // alpha make the fade start from the panel's present look. It then
                            // runs once to an alpha of 0.005 over 1 s.
                            kTweenColor.tweenFactor = 0;
                            kTweenColor.from.a = kSprite.color.a;
                            kTweenColor.to.a = 0.005f;

                            kTweenColor.duration = 1.0f;
                            kTweenColor.style = UITweener.Style.Once;
                            kTweenColor.Play();
                        }

					}
					
					Singleton<SoundManager>.instance.PlaySoundsByKey("Senario_Goddess");

					LeftNPCIconImage.SetActive(false);
					LeftNPCNameLabel.text = string.Empty;
					LeftTextLabel.text = string.Empty;
					
					SkipButton.SetActive(false);
                    StartCoroutine(DelayNextStep(1.5f));

                    LeftEffectRoot.SetActive(true);
                    UIDirectionManager.ShowUIEff(LeftEffectRoot, ResourceManager.LoadPrefap(NPCDirectionEffect), Vector3.zero, Vector3.zero, 50, 2);
				}

            }

            if (null != Effect)
            {
                // Earlier listeners are removed so that DirectionEnd is registered exactly once on
                // this typewriter, even though the component is reused across rows.
                Effect.onFinished.RemoveAll(delegate(EventDelegate item)
		        {
					return item != null;
				});

                Effect.ResetToBeginning();
                Effect.onFinished.Add(new EventDelegate(DirectionEnd));
            }

			return true;
        }

        return false;
    }

    /// <summary>
    /// Splits the story on newlines, dropping empty entries, and adds one label per line. Each
    /// label fades in over 1.5 s and starts 1.5 s after the previous one. With three lines they
    /// start at 0, 1.5 and 3 s, and the last ends at 4.5 s, when DirectionEnd runs. If no line
    /// remains, no listener is added and the text only completes on a click.
    /// </summary>
    void MakeTextLsit(string NewText, Color colorTop, Color colorBottom)
    {
        NGUITools.RemoveAllChild(CenterTextGrid.gameObject);

        string[] TempList = NewText.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < TempList.Length; i++)
        {
            GameObject LabelObj = NGUITools.AddChild(CenterTextGrid.gameObject, IntroTextLabel);
            LabelObj.GetComponent<UILabel>().text = TempList[i];
			LabelObj.GetComponent<UILabel>().gradientTop = colorTop;
			LabelObj.GetComponent<UILabel>().gradientBottom = colorBottom;
			LabelObj.GetComponent<UILabel>().alpha = 0f;
            TweenAlpha kTweenAlpha = TweenAlpha.Begin(LabelObj, 1.5f, 1f);

            kTweenAlpha.from = 0;
            kTweenAlpha.delay = i * 1.5f;

            if (i == TempList.Length - 1)
                kTweenAlpha.onFinished.Add(new EventDelegate(DirectionEnd));
        }

        // Lays out the new labels at once instead of waiting for the grid's next update.
        CenterTextGrid.Reposition();
    }

	/// <summary>
	/// Captures the index before waiting and advances only if nothing else changed it meanwhile.
	/// This way a click or skip during the wait does not cause a second advance.
	/// </summary>
	IEnumerator DelayNextStep(float fTime)
    {
        int nStartIndex = CurrentIntroIndex;

        yield return new WaitForSeconds(fTime);

        if (nStartIndex == CurrentIntroIndex)
            NextStep();
    }

    /// <summary>
    /// Completes the current row's animation at once. In the centered layout every running fade is
    /// removed and its label made fully visible; for an NPC the typewriter is finished. bDirection
    /// is cleared before EndDirectionCheck, so any later call returns at the guard until NextStep
    /// starts another row.
    /// </summary>
    void DirectionEnd()
    {
        if (!bDirection)
            return;

        if (CenterGroup.activeSelf)
        {
            bool bEnd = true;
            for (int i = 0; i < CenterTextGrid.transform.childCount; i++)
            {
                Transform kTempTransform = CenterTextGrid.transform.GetChild(i);

                // Destroying an unfinished tween also drops the last line's DirectionEnd listener,
                // so that listener no longer fires; this call finishes the row instead.
                if (null != kTempTransform.GetComponent<TweenAlpha>() && kTempTransform.GetComponent<TweenAlpha>().enabled)
                {
                    Destroy(kTempTransform.GetComponent<TweenAlpha>());

                    if( null != kTempTransform.GetComponent<UILabel>() )
                    	kTempTransform.GetComponent<UILabel>().alpha = 1;
                }
            }

            if (bEnd)
            {
                bDirection = false;
                EndDirectionCheck();
            }
        }
        else if (LeftNPCGroup.activeSelf)
        {
            bDirection = false;

            if (null != LeftTextLabel.gameObject.GetComponent<TypewriterEffect>())
            {
                LeftTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
            }

            EndDirectionCheck();
        }
        else if (RightNPCGroup.activeSelf)
        {
            bDirection = false;

            if (null != RightTextLabel.gameObject.GetComponent<TypewriterEffect>())
            {
                RightTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
            }

            EndDirectionCheck();
        }
    }

    /// <summary>
    /// Looks up the row by the current index, so it must run after NextStep has set up that row;
    /// rows other than Index 1 leave the controls as they are.
    /// </summary>
    void EndDirectionCheck()
    {
        RowDataContainer.Intro.DataSegment CurrentData = TableManager.GetIntroByIndex(CurrentIntroIndex);

        if (CurrentData != null)
        {
            switch (CurrentData.Index)
            {
                case 1:	// "다음"  클릭을 통해 넘어감
                    NextGroup.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// The first click during an animation only completes it; a click after that ends the step.
    /// </summary>
    public void SelectNext(GameObject kGameobject)
    {
        if (bDirection)
        {
            DirectionEnd();
        }
        else
        {
			CurrentStepEnd();
        }
    }

    /// <summary>
    /// Jumps to the row's FullSkip target by setting the index to FullSkip - 1, because NextStep
    /// increments before its lookup; with FullSkip 6 the row shown next is row 6. A row whose Index
    /// equals its own FullSkip, or no row at all, ends the intro instead.
    /// </summary>
    public void SelectSkip()
    {
        if (bDirection)
        {
            DirectionEnd();
        }

        RowDataContainer.Intro.DataSegment CurrentData = TableManager.GetIntroByIndex(CurrentIntroIndex);
        SkipButton.SetActive(false);

        if (null != CurrentData && CurrentData.Index != CurrentData.FullSkip)
        {
            // Leaving row Index 1 fades out the looping fire over 0.5 s and waits 1.75 s before
            // the target row. This only happens while its centered text is on screen.
            if (CurrentData.Index == 1)
            {
                if (CenterGroup.activeSelf)
                {
                    CenterGroup.SetActive(false);

					NcAutoDestruct kNcAutoDestruct = kSenarioFireStayEffect.AddComponent<NcAutoDestruct>();
					if (null != kNcAutoDestruct)
					{
						kNcAutoDestruct.m_fLifeTime = 0.5f;
						kNcAutoDestruct.m_fSmoothDestroyTime = 0.5f;
					}

                    CurrentIntroIndex = CurrentData.FullSkip - 1; // 다음 번호
                    StartCoroutine(DelayNextStep(1.75f));
                }
            }
            else
            {
                // Leaving row Index 4 clears the fire effects under EffectRoot before the next row
                // is shown.
                if (CurrentData.Index == 4)
                {
                    NGUITools.RemoveAllChild(EffectRoot);
                }

                CurrentIntroIndex = CurrentData.FullSkip - 1; // 다음 번호
                NextStep();
            }
        }

        else
        {
        	IntroEndExit();
        }
    }
    
    /// <summary>
    /// Runs at most once per panel because of bIntroEndReq. The seen flag is stored in PlayerPrefs
    /// under a key built from the account uid, so it is kept separately for each account.
    /// </summary>
    void IntroEndExit()
    {
    	if( bIntroEndReq )
    		return;
    		
    	bIntroEndReq = true;
    	
    	// 다시 안보게 플래그
        Account kAccount = Singleton<GameManager>.instance.NetdataManager.GetAccount();
        PlayerPrefs.SetString("ShowIntro_" + kAccount.uid, "1");

        Singleton<GameManager>.instance.NetworkManager.CharacterListReq();

        ValuePotionManager.TrackEvent("INTRO_STAGE_CLEAR");
    }

    /// <summary>
    /// Advances by exactly one row, with the same special handling for rows Index 1 and 4 as
    /// SelectSkip. Once NextStep has moved past the last row, the next call finds no row and ends
    /// the intro.
    /// </summary>
    void CurrentStepEnd()
    {
        RowDataContainer.Intro.DataSegment CurrentData = TableManager.GetIntroByIndex(CurrentIntroIndex);

        if (null != CurrentData)
        {
            if (CurrentData.Index == 1)
            {
                if (CenterGroup.activeSelf)
                {
                    CenterGroup.SetActive(false);
					
					NcAutoDestruct kNcAutoDestruct = kSenarioFireStayEffect.AddComponent<NcAutoDestruct>();
					if (null != kNcAutoDestruct)
					{
						kNcAutoDestruct.m_fLifeTime = 0.5f;
						kNcAutoDestruct.m_fSmoothDestroyTime = 0.5f;
					}
                    StartCoroutine(DelayNextStep(1.75f));
                }
            }
            else
            {
                if (CurrentData.Index == 4)
                {
                    NGUITools.RemoveAllChild(EffectRoot);
                }
                
                NextStep();
            }
        }
        
        else
        {
			IntroEndExit();
		}
    }

	/// <summary>
	/// Completes any running text, then records and hides both NPC spine roots before the ending
	/// popup opens with this panel as its data.
	/// </summary>
	public override void OnEscape()
	{
        if (bDirection)
        {
            DirectionEnd();
        }

		bEscapeReturnLeftNPCSpineActive = LeftNPCSpineRoot.activeSelf;
		bEscapeReturnRightNPCSpineActive = RightNPCSpineRoot.activeSelf;
		
		LeftNPCSpineRoot.SetActive(false);
		RightNPCSpineRoot.SetActive(false);
		
		// 확인 팝업창을 띄운다.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL, this);
	}
	
	/// <summary>
	/// Puts the spine roots back to the states saved in OnEscape.
	/// </summary>
	public override void OnEscapeReturn()
	{
		base.OnEscapeReturn();
		
		LeftNPCSpineRoot.SetActive(bEscapeReturnLeftNPCSpineActive);
		RightNPCSpineRoot.SetActive(bEscapeReturnRightNPCSpineActive);
	}

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void Hide()
    {
        base.Hide();
		
		// 씬 NPC가 나타나지 않도록 처리(흔들리는 배경때문)
		LeftNPCSpineRoot.SetActive(false);
		RightNPCSpineRoot.SetActive(false);
    }
}

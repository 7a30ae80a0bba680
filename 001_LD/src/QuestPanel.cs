/*
 * Plays quest dialog: an optional episode title card, followed by one dialog line per tap, shown
 * on the left or right with a typewriter reveal. Init subscribes to panel-show events, pauses the
 * game data and loads the quest and step from an object[] payload. SetQuest loads the text rows,
 * and NextStep shows and consumes the next row. A tap first finishes a running animation
 * (bDirection) and only then advances. When the rows run out, CurrentStepEnd reports the step to
 * QuestManager: step 0 reloads with the returned step, and any other step hides the panel. Hide
 * undoes the pause and the subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestPanel : BasePanel
{
    public GameObject TitleGroup;
    public UILabel TitleLabel;
    public UILabel SubTitleLabel;

    public GameObject LeftNPCGroup;
	public GameObject LeftNPCSpineRoot;
    public UILabel LeftNPCNameLabel;
    public GameObject LeftTextGroup;
    public UILabel LeftTextLabel;
	public UILabel LeftArrowLabel;

    public GameObject RightNPCGroup;
	public GameObject RightNPCSpineRoot;
    public UILabel RightNPCNameLabel;
    public UILabel RightArrowLabel;
    public GameObject RightTextGroup;
    public UILabel RightTextLabel;

    public GameObject SkipButton;

    /// <summary>
    /// CurrentStep 0 marks the main quest, as the comment in CurrentStepEnd notes. It still loads
    /// the table rows of step 1.
    /// </summary>
    private int CurrentQuestIndex = 0;
    private int CurrentStep = 0;

	/// <summary>
	/// True while a title fade or a typewriter reveal is running. DirectionEnd clears it, and
	/// SelectNext and OnEscape read it.
	/// </summary>
	private bool bDirection = false;

    /// <summary>
    /// Rows still to be shown for the current step. NextStep removes each row after displaying it.
    /// </summary>
    private List<RowDataContainer.Questtex.DataSegment> CurrentStepQuestTexList = new List<RowDataContainer.Questtex.DataSegment>();

	/// <summary>
	/// Set by Hide so that taps arriving afterwards are ignored by SelectNext.
	/// </summary>
	private bool bDestroyed = false;

	/// <summary>
	/// OnEscape saves the visibility of the spine roots here before hiding them, and OnEscapeReturn
	/// restores it.
	/// </summary>
	bool bEscapeReturnLeftNPCSpineActive = false;
	bool bEscapeReturnRightNPCSpineActive = false;

    public override void Init( UI_PANEL panel, object data)
	{
		base.Init( panel, data);

		// Unsubscribed in both Hide and Destroy.
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnNewPanelShow;

		Singleton<GameManager>.instance.GamedataManager.SetPause( true);

		// Without an object[] payload no quest is loaded. Entries 0 and 1 must be boxed ints
		// holding the quest index and the step.
		if ( data != null && data is object[])
		{
			object[] questData = data as object[];

			SetQuest( (int)questData[0], (int)questData[1]);
		}
	}

	/// <summary>
	/// Ignored for indicator and ending-popup panels, and while the app is in the game state.
	/// Otherwise the panel is pushed below the last indicator. For example, an indicator depth of
	/// 3000 gives depth 2000, so local z becomes 2000 and the panel depth becomes -2000.
	/// </summary>
	void OnNewPanelShow( BasePanel.PANEL_TYPE panelType)
	{
		if ( panelType == BasePanel.PANEL_TYPE.INDICATOR || panelType == BasePanel.PANEL_TYPE.ENDING_POPUP)
		{
			return;
		}

		if ( Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME)
		{
			return;
		}

		float depth = Singleton<GameManager>.instance.UIManager.GetLastPanelDepth( BasePanel.PANEL_TYPE.INDICATOR) + -1000;
		this.transform.localPosition = Variable.GetVector3( 0, 0, depth);
		UIManager.SetPanelDepth( this.gameObject, -(int)depth);
	}

	/// <summary>
	/// If no row can be shown, the step ends at once. For step 0 this can load the next step
	/// through CurrentStepEnd.
	/// </summary>
	public void SetQuest( int QuestIndex, int Step = 0)
    {
		LoadQuestTexData( QuestIndex, Step);

        if ( !NextStep( true))
        {
            CurrentStepEnd();
        }
	}

	void LoadQuestTexData( int QuestIndex, int Step)
    {
		CurrentStepQuestTexList.Clear();
		// Step 0 is mapped to table step 1 while CurrentStep keeps 0, so the main-quest title card
		// reads its subtitle from step 1's first row.
		CurrentStepQuestTexList.AddRange( TableManager.GetQuesttex( QuestIndex, Step == 0 ? 1 : Step));
		CurrentQuestIndex = QuestIndex;
		CurrentStep = Step;
	}

	public bool NextStep(bool bFirstStep = false)
    {
        // Every group is hidden first, so only the group chosen below is visible afterwards.
        TitleGroup.SetActive( false);
        LeftNPCGroup.SetActive( false);
        RightNPCGroup.SetActive( false);
        LeftTextGroup.SetActive( false);
        RightTextGroup.SetActive( false);
        SkipButton.SetActive(false);

		// The asset panel's top group is shown again here. It is hidden further down whenever a
		// dialog line is displayed.
		if ( Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.ASSET_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(true);
			Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetGroup();
		}

		if (CurrentStepQuestTexList != null && CurrentStepQuestTexList.Count > 0)
        {
			bDirection = true;

			RowDataContainer.Quest.DataSegment questData = TableManager.GetQuestByIndex( CurrentQuestIndex);

			// The title card is only used for step 0 of a quest with a non-zero EpisodeIndex, and
			// only on the first call. It consumes all rows, so the next advance finds the list
			// empty and ends the step.
			if ( CurrentStep == 0 && questData.EpisodeIndex != 0)
			{
				if ( bFirstStep)
				{
					TitleGroup.SetActive( true);
					TitleLabel.text = "Episode " + questData.EpisodeIndex;
					SubTitleLabel.text = "~ " + TextInterpretor.LDStringParser.Format( CurrentStepQuestTexList[ 0].Title) + " ~";

					// Fades TitleGroup from 0 to 1 over 3 seconds. The curve keeps the factor at 0
					// until the halfway point, so the title stays hidden for about 1.5 seconds and
					// then fades in. The fade ends in DirectionEnd.
					TweenAlpha tweenAlpha = TweenAlpha.Begin( TitleGroup, 3, 1);
					tweenAlpha.animationCurve = new AnimationCurve( new Keyframe(0, 0), new Keyframe(0.5f, 0f), new Keyframe(1, 1));
					tweenAlpha.from = 0;
					tweenAlpha.SetOnFinished( DirectionEnd);

					// 사용한 데이터 제거
					CurrentStepQuestTexList.RemoveAll( item =>
						{
							return item != null;
						}
					);
				}
			}
			else
			{
				// Step 0 without an episode is handled as step 1 from here on, so CurrentStepEnd
				// will hide the panel instead of reloading.
				if ( CurrentStep == 0)
				{
					CurrentStep = 1;
				}

				TypewriterEffect typewriterEffect = null;
				SkipButton.SetActive( true);

				if ( Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.ASSET_PANEL) != null)
				{
					Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(false);
				}

				// ImagePosition must be 0 (left) or 1 (right). typewriterEffect is only assigned
				// in those two cases, and it is used right after the switch.
				switch (CurrentStepQuestTexList[0].ImagePosition)
				{
					case 0:
						LeftNPCGroup.SetActive( true);
						LeftTextGroup.SetActive( true);
						UIManager.CreateSpineStoryIcon( CurrentStepQuestTexList[0].Image, LeftNPCSpineRoot);
						LeftNPCNameLabel.text = TextInterpretor.LDStringParser.Format( CurrentStepQuestTexList[0].Name);
						LeftTextLabel.text = TextInterpretor.LDStringParser.Format( CurrentStepQuestTexList[0].Story);
						// The typewriter component is added on first use and reused for later
						// lines.
						typewriterEffect = LeftTextLabel.gameObject.GetComponent<TypewriterEffect>();
						if ( typewriterEffect == null)
						{
							typewriterEffect = LeftTextLabel.gameObject.AddComponent<TypewriterEffect>();
						}
						if (CurrentStepQuestTexList != null && CurrentStepQuestTexList.Count > 1)
						{
							LeftArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
						}
						else
						{
							LeftArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
						}
						break;

					case 1:
						RightNPCGroup.SetActive( true);
						RightTextGroup.SetActive( true);
						UIManager.CreateSpineStoryIcon( CurrentStepQuestTexList[0].Image, RightNPCSpineRoot);
						RightNPCNameLabel.text = TextInterpretor.LDStringParser.Format( CurrentStepQuestTexList[0].Name);
						RightTextLabel.text = TextInterpretor.LDStringParser.Format( CurrentStepQuestTexList[0].Story);
						typewriterEffect = RightTextLabel.gameObject.GetComponent<TypewriterEffect>();
						if ( typewriterEffect == null)
						{
							typewriterEffect = RightTextLabel.gameObject.AddComponent<TypewriterEffect>();
						}
						if (CurrentStepQuestTexList != null && CurrentStepQuestTexList.Count > 1)
						{
							RightArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
						}
						else
						{
							RightArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
						}
						break;
				}

				// Earlier callbacks are removed before DirectionEnd is added, so that one finished
				// reveal calls DirectionEnd only once. ResetToBeginning restarts the reveal for
				// the new text.
				typewriterEffect.onFinished.RemoveAll(item =>
					{
						return item != null;
					}
				);
				typewriterEffect.ResetToBeginning();
				typewriterEffect.onFinished.Add(new EventDelegate(DirectionEnd));

				// Removing the shown row makes the next call display the following row. Once the
				// list is empty, NextStep returns false.
				CurrentStepQuestTexList.RemoveAt(0);
			}

            return true;

        } else {

            return false;
        }
    }

	/// <summary>
	/// Drops all remaining rows and ends the step at once, even if a line is still being revealed.
	/// </summary>
	public void SelectSkip()
	{
		CurrentStepQuestTexList.RemoveRange( 0, CurrentStepQuestTexList.Count);
		CurrentStepEnd();
	}

	/// <summary>
	/// Called both by finished animations and by SelectNext or OnEscape to cut an animation short.
	/// The guard turns repeated calls into no-ops.
	/// </summary>
	void DirectionEnd()
	{
		if (bDirection == false)
			return;

		// Cleared before Finish is called below, so that if Finish fires the completion callback,
		// that callback returns at the guard.
		bDirection = false;

		// The title labels are forced to full alpha and their own tweens are disabled.
		if ( TitleGroup.activeSelf)
		{
			if ( TitleLabel.gameObject.GetComponent<TweenAlpha>() != null)
			{
				TitleLabel.gameObject.GetComponent<TweenAlpha>().enabled = false;
			}
			if ( SubTitleLabel.gameObject.GetComponent<TweenAlpha>() != null)
			{
				SubTitleLabel.gameObject.GetComponent<TweenAlpha>().enabled = false;
			}

			TitleLabel.alpha = 1f;
			SubTitleLabel.alpha = 1f;
		}
		else if ( LeftNPCGroup.activeSelf)
		{
			if ( LeftTextLabel.gameObject.GetComponent<TypewriterEffect>() != null)
			{
				LeftTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
			}
		}
		else if( RightNPCGroup.activeSelf)
		{
			if ( RightTextLabel.gameObject.GetComponent<TypewriterEffect>() != null)
			{
				RightTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
			}
		}
	}

    /// <summary>
    /// A tap during an animation only completes it, and the next tap shows the next row or ends the
    /// step.
    /// </summary>
    public void SelectNext()
    {
		if ( bDestroyed)
		{
			return;
		}

		if (bDirection) // 연출 진행
        {
			DirectionEnd();
		}
		else if (!NextStep()) // 스텝 끝
		{
			CurrentStepEnd();
		}
	}

	/// <summary>
	/// EndStep receives the quest and step and returns the step to load next. Only the main quest
	/// (step 0) continues with it.
	/// </summary>
	void CurrentStepEnd()
	{
		int returnStep = Singleton<GameManager>.instance.QuestManager.EndStep( CurrentQuestIndex, CurrentStep);

		if ( CurrentStep == 0) // 메인 퀘스트
		{
			SetQuest( CurrentQuestIndex, returnStep);
		}
		else // 서브 퀘스트
		{
			Singleton<GameManager>.instance.UIManager.HidePanel( UI_PANEL.QUEST_PANEL);
		}
	}

	/// <summary>
	/// Besides undoing the pause and the subscription, Hide hides both spine roots.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		bDestroyed = true;

		Singleton<GameManager>.instance.GamedataManager.SetPause(false);

		Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnNewPanelShow;

		LeftNPCSpineRoot.SetActive( false);
		RightNPCSpineRoot.SetActive( false);

		// The asset panel's top group is only restored when neither a quest panel nor a tutorial
		// panel is open or reserved, and the asset panel exists.
		if ( Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.QUEST_PANEL) == null &&
			Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.TUTORIAL_PANEL) == null &&
			Singleton<GameManager>.instance.UIManager.IsReservedPopup( UI_PANEL.QUEST_PANEL) == false &&
			Singleton<GameManager>.instance.UIManager.IsReservedPopup( UI_PANEL.TUTORIAL_PANEL) == false &&
			Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.ASSET_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(true);
			Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetGroup();
		}
	}

	/// <summary>
	/// Unsubscribes again, guarded so it still works during teardown when the GameManager or its
	/// UIManager is gone. Removing a handler that is not attached does nothing in C#.
	/// </summary>
	public override void Destroy()
	{
		base.Destroy();

		if ( Singleton<GameManager>.HasReferences() && Singleton<GameManager>.instance.UIManager != null)
			Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnNewPanelShow;
	}

	/// <summary>
	/// Finishes any running animation and hides the spine roots, remembering their state. During an
	/// uncleared game it sets the time scale to 0 and opens the pause panel; otherwise it opens the
	/// ending popup. In both cases this panel is passed along.
	/// </summary>
	public override void OnEscape()
	{
		if ( bDirection)
		{
			DirectionEnd();
		}

		bEscapeReturnLeftNPCSpineActive = LeftNPCSpineRoot.activeSelf;
		bEscapeReturnRightNPCSpineActive = RightNPCSpineRoot.activeSelf;

		LeftNPCSpineRoot.SetActive( false);
		RightNPCSpineRoot.SetActive( false);

		if ( Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME &&
			(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.IsGameClear() == false)
		{
			float GameTimeScale = 1;

			Time.timeScale = 0;
			Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.PAUSE_PANEL, new object[2]{GameTimeScale, this});
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.ENDING_POPUP_PANEL, this);
		}
	}

	/// <summary>
	/// Restores the spine visibility that OnEscape saved.
	/// </summary>
	public override void OnEscapeReturn()
	{
		base.OnEscapeReturn();

		LeftNPCSpineRoot.SetActive( bEscapeReturnLeftNPCSpineActive);
		RightNPCSpineRoot.SetActive( bEscapeReturnRightNPCSpineActive);
	}
}

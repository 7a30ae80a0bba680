/*
 * Shows an intro dialogue one line at a time with a typewriter effect, placing each speaker's
 * portrait on the left or right. Init recognises a list of intro rows as the INTRO type, Set
 * pauses game time, and Show displays and removes the first row. SelectNext first completes a line
 * that is still typing, then advances, and Show hides the panel once the list is empty. Destroy
 * restores the time scale and, during the tutorial, runs the intro game's end action. Escape hides
 * the portraits behind a pause panel, and OnEscapeReturn restores them.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialoguePanel : BasePanel {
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

    /// <summary>
    /// Remaining rows to show. Show removes the front row each time it displays it.
    /// </summary>
    List<RowDataContainer.Introtex.DataSegment> intro = new List<RowDataContainer.Introtex.DataSegment>();
    /// <summary>
    /// Portrait visibility saved on escape, so OnEscapeReturn can put back exactly what was
    /// showing.
    /// </summary>
    private bool bEscapeReturnLeftNPCSpineActive = false;
    private bool bEscapeReturnRightNPCSpineActive = false;

    /// <summary>
    /// True while a line is still being typed. SelectNext uses it to decide between finishing the
    /// line and advancing.
    /// </summary>
    private bool bDirection = false;

    TYPE curType = TYPE.NONE;

    public enum TYPE {
        NONE,
        INTRO,
    }

    public override void Init(UI_PANEL panel, object data) {
        base.Init(panel, data);

        // Any other data type leaves curType NONE. Then Set does nothing and Show only hides the
        // four groups.
        if (data.GetType() == typeof(List<RowDataContainer.Introtex.DataSegment>)) {
            curType = TYPE.INTRO;
            intro = (List<RowDataContainer.Introtex.DataSegment>)data;
        }

        Set();
        Show();
    }

    /// <summary>
    /// Time.timeScale 0 freezes scaled game time while the intro plays. Only Destroy sets it back
    /// to 1.
    /// </summary>
    void Set() {
        switch (curType) {
            case TYPE.INTRO: {
                    // 일시정지
                    Time.timeScale = 0;
                }
                break;
        }
    }

    void Show() {
        LeftNPCGroup.SetActive(false);
        RightNPCGroup.SetActive(false);
        LeftTextGroup.SetActive(false);
        RightTextGroup.SetActive(false);

        switch (curType) {
            case TYPE.INTRO: {
                    // An empty list hides the panel through UIManager instead of showing a line.
                    if (intro.Count == 0) {
                        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.DIALOGUE_PANEL);
                    } else {
                        bDirection = true;

                        TypewriterEffect typewriterEffect = null;

                        // ImagePosition 0 uses the left group and 1 uses the right. The speaker's
                        // portrait, name and parsed story go on that side only.
                        switch (intro[0].ImagePosition) {
                            case 0: {
                                    LeftNPCGroup.SetActive(true);
                                    LeftTextGroup.SetActive(true);

                                    UIManager.CreateSpineStoryIcon(intro[0].Image, LeftNPCSpineRoot);

                                    LeftNPCNameLabel.text = TextInterpretor.LDStringParser.Format(intro[0].Name);
                                    LeftTextLabel.text = TextInterpretor.LDStringParser.Format(intro[0].Story);

                                    typewriterEffect = LeftTextLabel.gameObject.GetComponent<TypewriterEffect>();
									if (typewriterEffect == null) {
										typewriterEffect = LeftTextLabel.gameObject.AddComponent<TypewriterEffect>();
									}

									if (intro.Count > 1) {
                                        LeftArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
                                    }
                                    else {
                                        LeftArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
                                    }
                                }
                                break;
                            case 1: {
                                    RightNPCGroup.SetActive(true);
                                    RightTextGroup.SetActive(true);

                                    UIManager.CreateSpineStoryIcon(intro[0].Image, RightNPCSpineRoot);

                                    RightNPCNameLabel.text = TextInterpretor.LDStringParser.Format(intro[0].Name);
                                    RightTextLabel.text = TextInterpretor.LDStringParser.Format(intro[0].Story);

                                    typewriterEffect = RightTextLabel.gameObject.GetComponent<TypewriterEffect>();
									if (typewriterEffect == null) {
										typewriterEffect = RightTextLabel.gameObject.AddComponent<TypewriterEffect>();
									}

									if (intro.Count > 1) {
                                        RightArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
                                    }
                                    else {
                                        RightArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
                                    }
                                }
                                break;
                        }

                        // Clearing earlier callbacks before adding DirectionEnd keeps it from
                        // being registered once per line on a reused label.
                        typewriterEffect.onFinished.RemoveAll(item => item != null);
                        typewriterEffect.ResetToBeginning();
                        typewriterEffect.onFinished.Add(new EventDelegate(DirectionEnd));

                        // Removing the row after it is displayed makes the next Show pick up the
                        // following row.
                        intro.RemoveAt(0);
                    }
                }
            break;
        }
    }

    void DirectionEnd() {
        if (!bDirection) return;

        // The flag is cleared before Finish, so a repeat call from the finish callback or from
        // SelectNext returns at the guard.
        bDirection = false;
        if (LeftNPCGroup.activeSelf) {
            if (LeftTextLabel.gameObject.GetComponent<TypewriterEffect>() != null) {
                LeftTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
            }
        }
        else if (RightNPCGroup.activeSelf) {
            if (RightTextLabel.gameObject.GetComponent<TypewriterEffect>() != null) {
                RightTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
            }
        }
    }

    /// <summary>
    /// A tap during typing only completes the current line. The next tap shows the next row.
    /// </summary>
    public void SelectNext() {
        if (bDirection) {
            DirectionEnd();
            return;
        }

        Show();
    }

    public override void Destroy() {
        base.Destroy();

        // Without a live GameManager the rest of this method is skipped, including the time scale
        // reset.
        if (!Singleton<GameManager>.HasReferences()) {
            return;
        }

        Time.timeScale = 1;

        switch (curType) {
            case TYPE.INTRO: {
                    // In tutorial mode the current game is taken as IntroGameNew, and its end
                    // action, if set, runs once the dialogue is destroyed.
                    if (Singleton<GameManager>.HasReferences() && Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.TUTORIAL) {
                        if (((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB as IntroGameNew).endIntroDialougeAction != null) {
                            ((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB as IntroGameNew).endIntroDialougeAction();
                        }
                    }
                }
                break;
        }
    }

    public override void Hide() {
        base.Hide();
        LeftNPCSpineRoot.SetActive(false);
        RightNPCSpineRoot.SetActive(false);
    }

    public override void OnEscape() {
        base.OnEscape();

        if (bDirection) {
            DirectionEnd();
        }

        // These states are saved before hiding, so the ones restored on return are those from
        // before the pause.
        bEscapeReturnLeftNPCSpineActive = LeftNPCSpineRoot.activeSelf;
        bEscapeReturnRightNPCSpineActive = RightNPCSpineRoot.activeSelf;
        LeftNPCSpineRoot.SetActive(false);
        RightNPCSpineRoot.SetActive(false);

        float showAgainDelay = 0.0f;
        
        Singleton<GameManager>.instance.UIManager.ShowPanel
            (UI_PANEL.PAUSE_PANEL, new object[] { showAgainDelay, this });
    }

    public override void OnEscapeReturn() {
        base.OnEscapeReturn();
        LeftNPCSpineRoot.SetActive(bEscapeReturnLeftNPCSpineActive);
        RightNPCSpineRoot.SetActive(bEscapeReturnRightNPCSpineActive);
    }
}

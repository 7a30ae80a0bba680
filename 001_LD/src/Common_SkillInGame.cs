/*
 * Drives one in-game skill button bound to a slot of an LDPlayerController. SetSkillSlotAgent
 * binds the slot, fetches its LDUsableSlotAgent, subscribes to OnUseSkill for the spark effect and
 * calls Init; until then skillSlot is -1 and Update only checks the long-press timer. At most once
 * per 0.01 s, Update refreshes mana cost, cooldown text and sliders, the gray tint when MP is
 * short, the reserve marker and the combo highlight, and it stops refreshing once the pawn's HP
 * reaches 0. A tap uses the skill or toggles a reservation, while SkillOnPress and CheckDelayPress
 * show a skill tooltip after a 0.6 s hold and cancel the click that would follow.
 */
using System;
using UnityEngine;

public class Common_SkillInGame : MonoBehaviour
{
    public UISprite iconSprite;
    public UILabel costLabel;
    public UISlider costTimeSlider;
    public UILabel coolTimeLabel;
    public UISlider globalTimeSlider;
    public UISprite sparkSprite;

    public GameObject reserveGroup;
    public UILabel reserveLabel;

    public GameObject ComboLineImage;
    public GameObject instanceEffectGroup;
    public UISprite instanceEffectBuffIcon;

    /// <summary>
    /// -1 means unbound; Update skips its refresh while it holds this value, and Awake resets it
    /// along with the controller and agent references.
    /// </summary>
    public int skillSlot = -1;
    public LDPlayerController ldPlayerController;
    public LDUsableSlotAgent ldSlotAgent;

    /// <summary>
    /// Set once HP drops to 0 so SetPlayerDied runs only once; only SetSkillSlotAgent clears it.
    /// </summary>
    private bool isPawnDied = false;

    private float LastUpdateTime;

    /// <summary>
    /// bComboEnable is this refresh's combo state and bComboEnabled is the state already applied to
    /// the button, so the scale and depth change runs only when the two differ.
    /// </summary>
    private bool bComboEnable = false;
    private bool bComboEnabled = false;

    private void Awake()
    {
        skillSlot = -1;
        ldPlayerController = null;
        ldSlotAgent = null;
    }

    /// <summary>
    /// Needs ldSlotAgent to be set. The combo line is shown when Combo_Description is neither "-"
    /// nor empty, and the click handler is assigned with =, replacing any earlier onClick on this
    /// GameObject.
    /// </summary>
    void Init()
    {
        ComboLineImage.SetActive(false);

        GameManager.instance.UIManager.SetIcon(iconSprite, ldSlotAgent.kLDProperty.SkillIcon);
        if(ldSlotAgent.kLDProperty.Combo_Description != "-"
           && ldSlotAgent.kLDProperty.Combo_Description != string.Empty)
        {
            ComboLineImage.SetActive(true);
        }
        // The cost is floored, so 12.7 mana shows as 12.
        costLabel.text = Mathf.FloorToInt(ldSlotAgent.fManaCost).ToString();
        costTimeSlider.value = 0;
        globalTimeSlider.value = 0.0f;
        reserveGroup.SetActive(false);
        instanceEffectGroup.SetActive(false);
        coolTimeLabel.text = string.Empty;

        reserveLabel.text = TableManager.ParseUICode("In_Game_UI_5");

        UIEventListener.Get(gameObject).onClick = SkillButtonClick;
    }

    /// <summary>
    /// Binds this button to a slot: reads the slot's agent from the controller's dicSlotAgents,
    /// subscribes to OnUseSkill so the spark plays when that slot fires, clears the death latch and
    /// redraws through Init.
    /// </summary>
    public void SetSkillSlotAgent(int skillSlot, LDPlayerController ldPlayerController)
    {
        this.skillSlot = skillSlot;
        this.ldPlayerController = ldPlayerController;
        ldSlotAgent = this.ldPlayerController.skillController.dicSlotAgents[skillSlot] as LDUsableSlotAgent;

        this.ldPlayerController.OnUseSkill += OnUseSkill;

        isPawnDied = false;

        Init();
    }

    /// <summary>
    /// Shows the empty-slot look: runs Init only when an agent was bound, then overrides the icon
    /// and cost and fills the cost slider to 1. skillSlot keeps its value here.
    /// </summary>
    public void SetSkillEmpty()
    {
        if (ldSlotAgent != null)
            Init();
        ComboLineImage.SetActive(false);

        GameManager.instance.UIManager.SetIcon(iconSprite, "button_no_skill_square_box");
        costLabel.text = string.Empty;
        costTimeSlider.value = 1;
    }

    /// <summary>
    /// A full cost slider and cleared cooldown, reserve and effect displays leave the button
    /// looking unusable.
    /// </summary>
    public void SetPlayerDied()
    {
        costTimeSlider.value = 1;
        coolTimeLabel.text = string.Empty;
        reserveGroup.SetActive(false);
        instanceEffectGroup.SetActive(false);
    }

    private void Update()
    {
        // The hold check runs every frame, ahead of the bind check and the 0.01 s throttle.
        CheckDelayPress();

        // The refresh runs only when a slot is bound and more than 0.01 s has passed.
        if (skillSlot != -1 && Time.time - LastUpdateTime > 0.01f)
        {
            LastUpdateTime = Time.time;
            // Once death is latched every refresh exits here, so the display stays as
            // SetPlayerDied left it until the slot is bound again.
            if( isPawnDied )
                return;

            if (ldPlayerController.GetLDPawnStat().HP <= 0)
            {
                isPawnDied = true;
                SetPlayerDied();
                return;
            }

            costLabel.text = Mathf.FloorToInt(ldSlotAgent.fManaCost).ToString();
            // The cooldown is rounded up, so 0.3 s remaining shows 1, and the label clears only at
            // 0 or below.
            if (Mathf.CeilToInt(ldSlotAgent.fRemainCoolTime) > 0)
            {
                coolTimeLabel.text = Mathf.CeilToInt(ldSlotAgent.fRemainCoolTime).ToString();
            }
            else
            {
                coolTimeLabel.text = string.Empty;
            }

            // The slider is remaining over total cooldown, so 2 s left of 8 gives 0.25.
            float costTimeSliderValue = ldSlotAgent.fRemainCoolTime / ldSlotAgent.fUsableCoolTime;
            costTimeSlider.value = costTimeSliderValue;

            float gobalTimeSliderValue = 0;
            // The global slider stays 0 when the controller's usable cooldown is 0, which avoids
            // dividing by zero.
            if(ldPlayerController.skillController.fUsableCoolTime > 0.0f)
            {
                gobalTimeSliderValue = ldPlayerController.skillController.fRemainCoolTime / ldPlayerController.skillController.fUsableCoolTime;
            }
            globalTimeSlider.value = gobalTimeSliderValue;

            // MP에 따른 사용가능 체크
            if (ldSlotAgent != null && !ldSlotAgent.UseableMP())
            {
                iconSprite.color = Color.gray;
            }
            else
            {
                iconSprite.color = Color.white;
            }

            // 예약된 스킬 업데이트
            UpdateReserve();

            // 인스턴스 시전 조건 확인
            ldSlotAgent.ValidateCondition();
            // The returned string drives the effect display: null or empty hides the group, "0"
            // shows the group without a buff icon, and any other value is used as the buff icon
            // sprite name and marks the combo as enabled.
            string bIComboImage = ldSlotAgent.ValidateInstaceEffectCondition(true);

            bComboEnable = false;
            if (string.IsNullOrEmpty(bIComboImage) || bIComboImage == string.Empty)
            {
                instanceEffectGroup.SetActive(false);
            }
            else
            {
                instanceEffectGroup.SetActive(true);
                if (bIComboImage != "0")
                {
                    instanceEffectBuffIcon.gameObject.SetActive(true);
                    GameManager.instance.UIManager.SetIcon(instanceEffectBuffIcon, bIComboImage);
                    bComboEnable = true;
                }
                else
                {
                    instanceEffectBuffIcon.gameObject.SetActive(false);
                }
            }

            // When the combo state changes, the button scales to 1.35 over 0.2 s and every child
            // widget's depth rises by 20; the reverse change undoes both. The +20 and -20 stay
            // balanced because they run only on transitions.
            if( bComboEnabled != bComboEnable ) 
            {
                bComboEnabled = bComboEnable;

                if( bComboEnabled ) 
                {
                    TweenScale.Begin(gameObject, 0.2f, Vector3.one * 1.35f);

                    UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>(true);
                    foreach( UIWidget eachWidget in widgets ) {
                        int depth = eachWidget.depth;
                        eachWidget.depth = depth + 20;
                    }
                }
                else {
                    TweenScale.Begin(gameObject, 0.2f, Vector3.one);
                    UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>(true);
                    foreach( UIWidget eachWidget in widgets ) {
                        int depth = eachWidget.depth;
                        eachWidget.depth = depth - 20;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the agent's ValidateCondition result, or false while unbound.
    /// </summary>
    public bool CheckUseSkill()
    {
        if (ldSlotAgent != null)
        {
            return ldSlotAgent.ValidateCondition();
        }
        return false;
    }

    /// <summary>
    /// Uses the same test as Update's combo highlight: true only when the effect string is
    /// non-empty and not "0", after calling ValidateCondition first as Update does.
    /// </summary>
    public bool CheckComboSkill()
    {
        if (ldSlotAgent != null)
        {
            ldSlotAgent.ValidateCondition();
            string bIComboImage = ldSlotAgent.ValidateInstaceEffectCondition(true);
            if (!string.IsNullOrEmpty(bIComboImage) 
                && bIComboImage != string.Empty 
                && bIComboImage != "0")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// In PVP dungeons a tap only shows a tooltip. Otherwise, when the slot cannot be used now (no
    /// agent, slot not usable, or the controller in an uncontrollable state), the tap cycles the
    /// reservation: a reserved slot is unreserved, an auto-locked slot is removed from the
    /// auto-lock list, and otherwise the slot becomes the reserved one if the tutorial allows the
    /// reserve button.
    /// </summary>
    public void SkillButtonClick(GameObject go)
    {
        if (Util.IsPVPGame(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type))
        {
            Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.SimpleTip, transform.parent.parent.parent, Vector3.zero, TableManager.ParseUICode("PVP_UI_32"));
            return;
        }
        if( ldSlotAgent == null || !ldPlayerController.skillController.ValidateUsableSlot(skillSlot) || ldPlayerController.GetCurrentState() is LDControlState_UnControlable )
        { // 실패시 예약
            if (ldPlayerController.ReserveSkillSlotIndex == skillSlot)
            {
                ldPlayerController.ReserveSkillSlotIndex = -1;
            }
            else if (ldPlayerController.AutoLockSkillSlotIndex.Contains(skillSlot))
            {
                ldPlayerController.AutoLockSkillSlotIndex.Remove(skillSlot);
            }
            else if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.SKILL_RESERVE_BUTTON, false))
            {
                ldPlayerController.ReserveSkillSlotIndex = skillSlot;
            }
        }
        else
        { // 성공시 사용
            // The skill is used through the clicked object's own component, which is this one when
            // the handler was assigned by Init.
            Common_SkillInGame common = go.GetComponent<Common_SkillInGame>();
            common.ldPlayerController.UseSkill(common.skillSlot);
        }
    }

    /// <summary>
    /// Restarts the spark's TweenAlpha from its beginning; sparkSprite's GameObject must carry that
    /// component.
    /// </summary>
    private void StartSpark()
    {
        TweenAlpha tween = sparkSprite.gameObject.GetComponent<TweenAlpha>();
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public void EndSpark()
    {
        sparkSprite.alpha = 0;
    }

    /// <summary>
    /// The controller raises this for every slot, so only the button whose slot matches sparks.
    /// </summary>
    private void OnUseSkill(int useSkillSlot, LDPlayerController ldPlayerController)
    {
        if (this.skillSlot == useSkillSlot)
        {
            StartSpark();
        }
    }

    /// <summary>
    /// The marker follows the controller's single ReserveSkillSlotIndex, so at most one bound
    /// button shows it at a time.
    /// </summary>
    private void UpdateReserve()
    {
        if (ldPlayerController.ReserveSkillSlotIndex == skillSlot)
        {
            reserveGroup.SetActive(true);
            reserveLabel.text = TableManager.ParseUICode("In_Game_UI_5");
        }
        else
        {
            reserveGroup.SetActive(false);
        }
    }

    /// <summary>
    /// isDelayPress is set on press and cleared on release or after the tooltip shows;
    /// pressStartTime is when the current press began.
    /// </summary>
    bool isDelayPress = false;
    float pressStartTime;

    /// <summary>
    /// Once a press has lasted over 0.6 s, builds a tooltip for the bound skill, shows it offset by
    /// the icon's scaled size plus 10 on each axis, then clears isDelayPress so it shows once per
    /// press.
    /// </summary>
    void CheckDelayPress()
    {
        if(isDelayPress && pressStartTime + 0.6f < Time.time)
        {
            long skillID = ldSlotAgent.kLDProperty.SkillID;
            LD.Character characterInfo = GameManager.instance.NetdataManager.GetCharacter(ldPlayerController.GetLDPawnStat().GroupIdx);
            int toolTipType = 1; // 내공 1, 오라 2
            // A 100-wide icon at scale 1.2 gives an x offset of 100 * 1.2 + 10 = 130.
            float toolTipWidth = iconSprite.localSize.x * transform.localScale.x + 10; // 아이템 사이즈 만큼 떨어진 곳 띄우기 위한 스킬과 아이템 UI 넓이
            float toolTipHeight = iconSprite.localSize.y * transform.localScale.y + 10; // 아이템 사이즈 만큼 떨어진 곳 위치하기 위한 스킬과 아이템 UI 크기

            if(toolTipType == 1)
            {
                // The description uses the character's own stats, built from its group and grade
                // with passive bonuses added, so stat-scaled numbers match that character.
                RowDataContainer.Skills.DataSegment skillTable = TableManager.GetSkillBySkillID(skillID);
                int skillLevel = GameManager.instance.NetdataManager.GetMyCharacterSkillLevel(characterInfo.charGrp, skillID);
                LDSkillProperty skillProperty = new LDSkillProperty(skillTable, skillLevel);
                LDCharacterProperty characterc = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade);

                // The title is wrapped in NGUI color markup closed by [-]; a skill named Fireball
                // at level 3 reads "Fireball Lv.3" in that color.
                string skillTitleText = "[623F23]" + skillTable.Name + " Lv." + skillLevel + "[-]";

                LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(characterc, characterInfo);
                Util.AddStatInfoByPassive(statInfo, characterInfo.passive, characterc.Evolution_Group_Index, characterInfo.grade, 1);

                string skillDescText = LDStringWrapper.ParseSkillDescription(skillProperty, statInfo);

                GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, transform, Variable.GetVector3(toolTipWidth, toolTipHeight, 1), skillTitleText, skillDescText);
            }
            else if(toolTipType == 2)
            {
                // Mirrors the skill branch, using the aura level, an LDAuraSkillProperty and the
                // aura description parser.
                int skillLevel = GameManager.instance.NetdataManager.GetMyCharacterAuraLevel(characterInfo.charGrp, skillID);
                LDAuraSkillProperty skillProperty = new LDAuraSkillProperty(skillID, skillLevel);

                string skillTitleText = "[623F23]" + skillProperty.Name + " Lv." + skillLevel + "[-]";

                LDCharacterProperty characterProperty = new LDCharacterProperty(characterInfo.charGrp, characterInfo.grade);
                LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(characterProperty, characterInfo);
                Util.AddStatInfoByPassive(statInfo, characterInfo.passive, characterProperty.Evolution_Group_Index, characterInfo.grade, 1);

                string skillDescText = LDStringWrapper.ParseAuraDescription(skillProperty, skillLevel, statInfo);

                GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, transform, Variable.GetVector3(toolTipWidth, toolTipHeight, 1), skillTitleText, skillDescText);
            }

            isDelayPress = false;
        }
    }

    /// <summary>
    /// On press, starts the hold timer if it is not already running; on release, hides the tooltip,
    /// stops the timer and, if the hold exceeded 0.6 s, sets the current touch's click notification
    /// to None so the release does not also count as a tap on SkillButtonClick.
    /// </summary>
    public void SkillOnPress(GameObject go, bool State)
    {
        if(!State)
        {
            GameManager.instance.UIManager.HideToolTip(go.transform);
            isDelayPress = false;

            // .6초 이상 눌렀으면 입력 파괴
            if(pressStartTime + 0.6f < Time.time && UICamera.currentTouch != null)
            {
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
            }
        }
        else
        {
            if(!isDelayPress && State)
            {
                pressStartTime = Time.time;
                isDelayPress = true;
            }
        }
    }
}

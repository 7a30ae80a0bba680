/*
 * Runs the full-screen presentation shown when a character is obtained, summoned or evolved: a 3D
 * model, an info card and a focus camera. Init reads one entry from the panel data and shows it at
 * once. SetData queues more entries, and SelectEnter shows them one by one. Each ShowCharacter
 * call resets the input delay, loads the model and fills either the get card or the evolution
 * card. Init records which lobby UI groups were showing and hides the other active panels, and
 * Hide puts both back. Because of this, Hide must follow Init on the same instance.
 */
using TextInterpretor;
using UnityEngine;

public class CharacterGetDirectionPanel : BasePanel
{
    /// <summary>
    /// Values stored in charItem.type. Any value other than EVOLUTION is shown with the get card.
    /// </summary>
    public struct TYPE
    {
        public const int GET = 1;
        public const int SUMMON = 2;
        public const int EVOLUTION = 3;
    }

    public GameObject getShapeGroup;
    public GameObject starGroup;

    public UILabel nameLabel;
    public UILabel typeLabel;
    public UILabel attributeLabel;
    public UILabel positionLabel;
    public UILabel rangeTypeLabel;
    public UILabel soulStoneGetLabel;
    public UISprite typeSprite;
    public UISprite attributeSprite;
    public UISprite positionSprite;
    public UISprite rangeTypeSprite;

    public GameObject evolShapeGroup;
    public GameObject evolStarGroup;
    public UISprite evolAttSprite;
    public UILabel evolNameLabel;
    public UILabel evolBPFrontLabel;
    public UILabel evolBPNextLabel;
    public UILabel evolActiveSkillDescLabel;
    public UIGrid evolNewSkillGrid;

    public GameObject commonSkillUIObj;

    /// <summary>
    /// One character to present. soulStoneCount only decides whether the soul-stone line is shown;
    /// its amount is never displayed.
    /// </summary>
    public class charItem
    {
        public int charGid;
        public int soulStoneCount;
        public int type;
    }

    public GameObject character3DRoot;
    public GameObject character3DPref;
    public GameObject characterEffect;

    public UILabel explainLabel;

    /// <summary>
    /// The model instance currently on screen. SelectEnter and Hide destroy it before a new one is
    /// loaded or the panel closes.
    /// </summary>
    private GameObject character3D;
    /// <summary>
    /// These three flags hold the lobby group state read in Init, so that Hide re-sends only the
    /// group notifications that were active before.
    /// </summary>
    private bool bRollBackMainGroup = false;
    private bool bRollBackUIGroup = false;
    private bool bRollBackLuckyUIGroup = false;
    /// <summary>
    /// Set in the model-load callback. SelectEnter ignores input until it is true.
    /// </summary>
    private bool bLoadedCharacter = false;

    /// <summary>
    /// Real time of the last ShowCharacter call, so the press delay does not depend on time scale.
    /// </summary>
    private float updateTime = 0.0f;
    /// <summary>
    /// Queue of characters still to present after the current one. SelectEnter takes them from the
    /// front.
    /// </summary>
    private System.Collections.Generic.List<charItem> charItemList = new System.Collections.Generic.List<charItem>();

    /// <summary>
    /// Seconds after each ShowCharacter before the hint label appears and before SelectEnter
    /// reacts. Both use this one value, so they stay in step.
    /// </summary>
    private float pressDelayTime = 1.5f;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
        // Data is an object array of character group id, soul-stone count and an optional type.
        // The cast throws if the array is shorter than two entries or the entries are not boxed
        // ints.
        object[] getcharlist = (object[])data;
        charItem cItem = new charItem();
        cItem.charGid = (int)getcharlist[0];
        cItem.soulStoneCount = (int)getcharlist[1];

        if (getcharlist.Length >= 3)
            cItem.type = (int)getcharlist[2];
        else
            cItem.type = TYPE.GET;

        ShowCharacter(cItem);

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[9]);

        // These group flags must be read before the SetCharGetDirectionGroup notify below changes
        // the lobby state.
        bRollBackMainGroup = (bool)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("IsMainGroup");
        bRollBackUIGroup = (bool)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("IsUIGroup");
        bRollBackLuckyUIGroup = (bool)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("IsLuckyShopGroup");
        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetCharGetDirectionGroup");

        // The dictionary is walked with a manual enumerator bounded by Count. Every active panel
        // except this one is hidden, and indicator panels are left untouched.
        var actPanelIter = Singleton<GameManager>.instance.UIManager.activePanel.GetEnumerator();

        for (int i = 0; i < Singleton<GameManager>.instance.UIManager.activePanel.Count; i++)
        {
            actPanelIter.MoveNext();

            if (actPanelIter.Current.Value.GetComponent<IndicatorPanel>() != null)
                continue;

            actPanelIter.Current.Value.SetActive(gameObject == actPanelIter.Current.Value);
        }

        ((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionCamera as Component).GetComponent<LobbyCameraController>().SetChangeCameraInfo(((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionCamera as Component).GetComponent<LobbyCameraInfo>(), 0.5f, null, null);
    }

    /// <summary>
    /// Queues a character with the GET type. It is not shown until SelectEnter advances the queue.
    /// </summary>
    public void SetData(int charGid, int soulStonCount)
    {
        charItem item = new charItem();
        item.charGid = charGid;
        item.soulStoneCount = soulStonCount;
        item.type = TYPE.GET;

        charItemList.Add(item);
    }

    public void ShowCharacter(charItem charitem)
    {
        explainLabel.gameObject.SetActive(false);
        // The hint label is hidden now and re-shown after pressDelayTime. The null check covers
        // the timer firing after this panel's objects have been destroyed.
        Singleton<GameManager>.instance.timeModulator.CreateTimer<TimerLayer>((obj) =>
        {
            if (explainLabel == null)
        {
                return;
            }
            explainLabel.gameObject.SetActive(true);
        }
        , "ShowCharacterGetDirectionPanel", pressDelayTime, false, false);

        updateTime = Time.realtimeSinceStartup;

        Util.RemoveAllChild(character3DRoot, false);

        bLoadedCharacter = false;
        // A fresh model object is created for every character. The previous one must already have
        // been destroyed by SelectEnter, or the field would lose its reference to it.
        character3D = ResourceManager.LoadPrefap(character3DPref);
        character3D.transform.parent = transform;
        character3D.transform.localScale = Vector3.one;

        character3D.GetComponent<Common_3dCharacter>().CharRoot = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionPosition.gameObject;

        RowDataContainer.Char_List.DataSegment curChar = TableManager.GetChar_ListByCharGroupIndex(charitem.charGid);
        // The table's starting grade is used for new characters. For evolution the owned
        // character's current grade is used, so the model shows the evolved form.
        int grade = curChar.Start_Grade;

        if (charitem.type == TYPE.EVOLUTION)
        {
            LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charitem.charGid);
            grade = character.grade;
        }

        // This callback runs once the model is loaded. It shrinks the shared display position to
        // 0.8 scale, swaps the attack clip and attaches the effect. It starts the camera focus and
        // only then sets bLoadedCharacter, which unlocks SelectEnter.
        character3D.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.TITLE_MAIN, charitem.charGid, grade, 0, null,
        ()=>{
            (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionPosition.localScale = Variable.GetVector3(0.8f, 0.8f, 0.8f);

            LDPawn.OverrideClipInfo clipInfo = character3D.GetComponent<Common_3dCharacter>().modelGameObject.GetComponent<LDPawn>().GetOverrideClipInfo(LDControlState.AnimationState.State_Attack);
            character3D.GetComponent<Common_3dCharacter>().modelGameObject.GetComponent<LDPawn>().ReplaceOverrideClip(LDControlState.AnimationState.State_Attack, clipInfo.ltOverrideClips.Count);

            NGUITools.AddChild(character3D.GetComponent<Common_3dCharacter>().modelGameObject, characterEffect);
            StartCoroutine("SetFocusCamera");
            bLoadedCharacter = true;
        });

        // Both cards are hidden first, so only the card for the current type stays visible.
        getShapeGroup.SetActive(false);
        evolShapeGroup.SetActive(false);

        if (charitem.type == TYPE.EVOLUTION)
        {
            SetEvolShape(charitem);
        }
        else
        {
                SetGetShape(charitem);
        }
    }

    /// <summary>
    /// Fills the card for a newly obtained character from its table properties at starting grade.
    /// It then replays the card's tweens from the beginning.
    /// </summary>
    void SetGetShape(charItem charitem)
    {
        getShapeGroup.SetActive(true);

        RowDataContainer.Char_List.DataSegment curChar = TableManager.GetChar_ListByCharGroupIndex(charitem.charGid);
        int grade = curChar.Start_Grade;

        LDCharacterProperty property = new LDCharacterProperty(charitem.charGid, grade);

        nameLabel.text = Util.GetCharacterName(property);
        typeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)property.Hero);
        attributeLabel.text = Util.GetAttriduteString((ATTRIBUTE)property.Attribute) + " " + TableManager.ParseUICode("Hero_UI_51");
        positionLabel.text = Util.GetPositionString((CHARACTER_POSITION)property.Position);
        rangeTypeLabel.text = LDStringParser.Format(Util.GetCharacterRangeTypeString(property.TypeID));

        Singleton<GameManager>.instance.UIManager.SetIcon(typeSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)property.Hero));
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeSprite, Util.GetAttributeIconName((ATTRIBUTE)property.Attribute));
        Singleton<GameManager>.instance.UIManager.SetIcon(positionSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)property.Position));
        Singleton<GameManager>.instance.UIManager.SetIcon(rangeTypeSprite, Util.GetCharacterRangeTypeSpriteName(property.TypeID));

        if (charitem.soulStoneCount > 0)
        {
            // The amount shown comes from the evolution grade table for the starting grade, not
            // from soulStoneCount.
            soulStoneGetLabel.GetComponent<UILabel>().text = LDStringParser.Format(TableManager.ParseUICode("Get_Character_UI_1", false), TableManager.GetEvolution_GradeByGrade(property.Start_Grade).SoulStone_Exchange);
        }
        else
        {
            soulStoneGetLabel.GetComponent<UILabel>().text = string.Empty;
        }

        starGroup.GetComponent<GradeGroup>().Init();
        starGroup.GetComponent<GradeGroup>().SetGrade(grade);

        // Tweens are reset before playing, so a queued second character replays the intro
        // animation instead of staying at the end pose.
        UITweener[] twList = getShapeGroup.GetComponentsInChildren<UITweener>();
        foreach (UITweener tw in twList)
        {
            tw.ResetToBeginning();
            tw.PlayForward();
        }
    }

    /// <summary>
    /// Fills the evolution card with the battle-point gain and the skills and auras unlocked at the
    /// new grade. It reads the owned character from NetdataManager and changes its grade for a
    /// short time.
    /// </summary>
    void SetEvolShape(charItem charitem)
    {
        evolShapeGroup.SetActive(true);

        RowDataContainer.Char_List.DataSegment curChar = TableManager.GetChar_ListByCharGroupIndex(charitem.charGid);

        // grade keeps the post-evolution grade, and the restore below depends on this copy.
        LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charitem.charGid);
        int grade = character.grade;

        LDCharacterProperty property = new LDCharacterProperty(charitem.charGid, grade);

        Singleton<GameManager>.instance.UIManager.SetIcon(evolAttSprite, Util.GetAttributeIconName((ATTRIBUTE)property.Attribute));

        evolNameLabel.text = Util.GetCharacterName(property);

        // 진화 후
        LDCharacterProperty property_B = new LDCharacterProperty(character.charGrp, character.grade);
        LDPawnStatInfo statInfo_B = CharacterGenerator.GenerateStatInfo(property_B, character);
        int batPoint_B = Util.GetCharacterStatStrength(character, property_B, statInfo_B, null, character.level);

        // 진화 전
        character.grade--;
        LDCharacterProperty property_F = new LDCharacterProperty(character.charGrp, character.grade);
        LDPawnStatInfo statInfo_F = CharacterGenerator.GenerateStatInfo(property_F, character);
        int batPoint_F = Util.GetCharacterStatStrength(character, property_F, statInfo_F, null, -1);

        character.grade = grade;

        // The two labels read as one text. For example, an after value of 1200 and a before value
        // of 1000 show "…: 1200(1000+" followed by "200)". The bracket codes are NGUI color tags.
        evolBPFrontLabel.text = "[8DFF4F]" + TableManager.ParseUICode("Battle_Point_2") + ": " + batPoint_B + "[-][A4A4A4](" + batPoint_F + "+[-]";
        evolBPNextLabel.text = "[8DFF4F]" + (batPoint_B - batPoint_F) + ")[-]";

        // 스킬
        Util.RemoveAllChild(evolNewSkillGrid.gameObject, false);

        // The reward lists are taken for the character's current, post-evolution grade, since the
        // grade has already been restored.
        LDSkillProperty[] newskill = TableManager.GetRewardSkillDataListByCurGrade(character);
        for (int i = 0; i < newskill.Length; i++)
        {
            GameObject temp = NGUITools.AddChild(evolNewSkillGrid.gameObject, commonSkillUIObj);
            temp.transform.localScale = Vector3.one * 1.4f;

            Common_SkillUI tempSkill = temp.GetComponent<Common_SkillUI>();

            tempSkill.SetGradeUpSkillEdge(newskill[i]);
            tempSkill.RegistSkillToolTip(character);
        }

        // The active-skill line is set only when there are new skills. Otherwise it keeps whatever
        // text it held before.
        if (newskill.Length > 0)
        {
            evolActiveSkillDescLabel.text = LDStringParser.Format(TableManager.ParseUICode("Evolution_BattlePoint_UI_01", false), character.level);
        }

        LDAuraSkillProperty[] newAura = TableManager.GetRewardAuraDataListByCurGrade(character);
        for (int i = 0; i < newAura.Length; i++)
        {
            GameObject temp = NGUITools.AddChild(evolNewSkillGrid.gameObject, commonSkillUIObj);
            temp.transform.localScale = Vector3.one * 1.4f;

            Common_SkillUI tempSkill = temp.GetComponent<Common_SkillUI>();

            tempSkill.SetGradeUpAuraEdge(newAura[i]);
            tempSkill.RegistSkillToolTip(character);
        }

        evolNewSkillGrid.Reposition();

        // When no skill or aura was added, the whole skill section hidden by the grid's parent is
        // switched off.
        if (evolNewSkillGrid.transform.childCount == 0)
        {
            evolNewSkillGrid.transform.parent.gameObject.SetActive(false);
        }

        evolStarGroup.GetComponent<GradeGroup>().Init();
        evolStarGroup.GetComponent<GradeGroup>().SetGrade(grade);

        UITweener[] twList = evolShapeGroup.GetComponentsInChildren<UITweener>();
        foreach (UITweener tw in twList)
        {
            tw.ResetToBeginning();
            tw.PlayForward();
        }
    }

    /// <summary>
    /// Waits 0.25 seconds for the model to settle. It then focuses the lobby camera on the first
    /// pawn under the display position that has a head locator, including inactive pawns. If none
    /// has one, a null target is passed. It then triggers the model's click reaction.
    /// </summary>
    System.Collections.IEnumerator SetFocusCamera()
    {
        yield return new WaitForSeconds(0.25f);
        Transform TargetTrans = null;
        LDPawn[] PawnList = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionPosition.GetComponentsInChildren<LDPawn>( true );

        foreach (var KVPair in PawnList)
        {
            var Result = KVPair.kLocaleChunk.FindLocator(LDEFXAttachSlot.Attach_Head);
            if (Result != null)
            {
                TargetTrans = (Result as Component).transform;
                break;
            }
        }

        (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).SetFocusCamera(TargetTrans, null);
        character3D.transform.GetComponent<Common_3dCharacter>().UIOnClick(character3D);
    }

    public void SelectEnter()
    {
        // Input is taken only after pressDelayTime has passed since the last ShowCharacter call
        // and the model has finished loading. Earlier presses are dropped, not queued.
        if( ( ( Time.realtimeSinceStartup - updateTime ) >= pressDelayTime ) && bLoadedCharacter)
        {
            if (charItemList.Count > 0)
            {
                // The old model is destroyed before ShowCharacter creates the next one. The entry
                // is removed only after it has been passed on.
                ResourceManager.Destroy(character3D.gameObject);
                ShowCharacter(charItemList[0]);
                charItemList.RemoveAt(0);
            }
            else
            {
                CloseClick();

                // Clearing this flag before IsAllHideGetDirection lets that check see this panel
                // as closed.
                Singleton<GameManager>.instance.UIManager.isShowCharGetDir = false;

                if (Singleton<GameManager>.instance.UIManager.IsAllHideGetDirection())
                {
                    EventListener.TriggerEvent("AllHideGetDirection");
                }
            }
        }
    }

    /// <summary>
    /// Undoes Init. It stops the pending focus coroutine and removes the model and anything left
    /// under the display position. It re-shows every active panel and restarts their typewriter
    /// text. It then re-sends the group notifications recorded at Init.
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        StopCoroutine("SetFocusCamera");

        Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY);
        ResourceManager.Destroy(character3D.gameObject);
        Util.RemoveAllChild((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).CharGetDirectionPosition.gameObject, false);

        var actPanelIter = Singleton<GameManager>.instance.UIManager.activePanel.GetEnumerator();

        for (int i = 0; i < Singleton<GameManager>.instance.UIManager.activePanel.Count; i++)
        {
            actPanelIter.MoveNext();

            actPanelIter.Current.Value.SetActive(true);

            foreach (TypewriterEffect tr in actPanelIter.Current.Value.GetComponentsInChildren<TypewriterEffect>(true))
                tr.ResetToBeginning();
        }

        if (bRollBackMainGroup)
            Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetMainGroup");
        if (bRollBackUIGroup)
            Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
        if (bRollBackLuckyUIGroup)
            Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetLuckyShopGroup");
    }

    /// <summary>
    /// Escape goes through SelectEnter, so it obeys the same delay and advances the queue before
    /// closing.
    /// </summary>
    public override void OnEscape()
    {
        base.OnEscape();
        SelectEnter();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // HasReferences guards against creating the GameManager singleton during teardown. A
        // pending spirit presentation is shown after this panel is destroyed.
        if(Singleton<GameManager>.HasReferences())
            if (Singleton<GameManager>.instance.UIManager.IsShowSpiritGetDirection())
                Singleton<GameManager>.instance.UIManager.ShowSpiritGetDirection(null);
    }
}

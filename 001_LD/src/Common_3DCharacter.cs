/*
 * Builds and shows a 3D character preview inside NGUI. Set3dCharacter resets the title groups and
 * icons, resolves the grade, and starts an asynchronous model load. The load callback parents the
 * model under CharRoot and sets scale, rotation, labels and shadows according to the placement
 * Type. It also caches the model transform and pawn, which rotation, positioning and animation
 * methods read and which stay null until a load has finished. Clicks and drags rotate the model or
 * start selection and skill animations. Those animations are guarded by bMutexPlayingAnimation,
 * which the animation-finished callbacks clear when the pawn returns to idle.
 */
using UnityEngine;
using System.Linq;

public class Common_3dCharacter : MonoBehaviour
{
    /// <summary>
    /// Placement mode passed to Set3dCharacter; it picks the layout branch in the load callback,
    /// the offsets in GetModelHeight and GetModelCenter, and whether clicks can reach the selection
    /// clips.
    /// </summary>
    public enum Type
    {
        NONE_TITLE = 0,
        NONE_TITLE_ANGLES_BACK = 1,
        TITLE_MAIN = 2,
        TITLE_EVOLUTION = 3,
        TITLE_EVOLUTION_LEVEL = 4
    }

    public GameObject titleMainGroup = null;
    public UILabel titleMainNameLabel = null;
    public UILabel titleMainLevelLabel = null;
    public UISprite titleMainAttributeSprite = null;
    public LDGrade titleMainGrade = null;

    public GameObject titleEvolutionGroup = null;
    public UILabel titleEvolutionNameLabel = null;
    public UILabel titleEvolutionMaxLevelLabel = null;
    public LDGrade titleEvolutionGrade = null;

    // 진화 화면 진화 레벨업 결과 정보 그룹
    public GameObject titleEvolLevelGroup = null;
    public UILabel titleEvolLevlNameLabel = null;
    public GameObject titleEvolMaxLevelGroup = null;
    public UILabel titleEvolMaxLevelLabel = null;
    public UISprite titleEvolMaxLevelArrowSprite = null;
    public UILabel titleEvolMaxLevelNextLabel = null;
    public LDGrade titleEvolLevelGrade = null;
    public GameObject titleEvolLevelEff = null;

    // 캐릭터
    public GameObject CharRoot = null;

    // 아이콘
    public UITexture shadowSprite = null;
    public UISprite attributeCircleSprite = null;
    public UISprite charTypeSprite = null;

    // 3d캐릭터 정보
    public GameObject modelGameObject = null;
    public LDPawn modelPawn = null;
    /// <summary>
    /// Transform of the loaded model, null until the first load callback succeeds; the drag and
    /// click handlers test it before acting.
    /// </summary>
    Transform modelCachedTrans = null;
    /// <summary>
    /// Yaw kept apart from the transform so each drag delta is subtracted from the stored angle and
    /// then written back through SetEulerAngles.
    /// </summary>
    Vector3 modelCachedEuler;

    // 타입 ( Title, None-Title, 랜덤시 페이셜) 
    public Type enPlaceType;

    /// <summary>
    /// True while a selection, direction or skill animation plays; UIOnClick ignores clicks while
    /// it is set, and OnAnimFinished_SkillAction or OnAnimFinished_Selection clears it.
    /// </summary>
    public bool bMutexPlayingAnimation = false;
    /// <summary>
    /// Number of skill animations that must play between two selection clips in UIOnClick.
    /// </summary>
    public int iConst_RandAnimPlayCount = 3;
    /// <summary>
    /// Index of the next selection clip to play; NONE_TITLE leaves it at 1 after load because clip
    /// 0 plays right away.
    /// </summary>
    public int iVoiceAnimPlayedCount = 0;
    /// <summary>
    /// Skill animations played since the last selection clip, compared against
    /// iConst_RandAnimPlayCount.
    /// </summary>
    public int iRandAnimPlayedCount = 0;
    /// <summary>
    /// Set in OnDestroy so that a model finishing its load afterwards is destroyed instead of
    /// attached.
    /// </summary>
    bool bDestroyed = false;


	public LDCharacterProperty charData = null;

	public int charLevel = 0;

    /// <summary>
    /// Null until a model has loaded.
    /// </summary>
    public Transform kCachedTrans { get { return modelCachedTrans; } }

    /// <summary>
    /// Hides the title groups, the level effect and the icons, then re-attaches the NGUI handlers,
    /// so each Set3dCharacter call starts from a blank layout whatever the previous type had
    /// enabled.
    /// </summary>
    void Init()
    {
        titleMainGroup.SetActive(false);
        titleEvolutionGroup.SetActive(false);
        titleEvolLevelGroup.SetActive(false);
        titleEvolMaxLevelArrowSprite.gameObject.SetActive(false);
        titleEvolMaxLevelNextLabel.gameObject.SetActive(false);
        titleEvolLevelEff.SetActive(false);

        shadowSprite.gameObject.SetActive(false);
        attributeCircleSprite.gameObject.SetActive(false);
        charTypeSprite.gameObject.SetActive(false);

        // The handlers are set again here because the TITLE_MAIN branch clears them; without this,
        // an object reused after a TITLE_MAIN setup would not respond to drag or click.
        UIEventListener.Get(this.gameObject).onDrag = UIOnDrag;
        UIEventListener.Get(this.gameObject).onClick = UIOnClick;

        // Resets the x offset to 0, undoing the -40 shift that TITLE_EVOLUTION_LEVEL applies when
        // the arrow and next label are shown.
        titleEvolMaxLevelGroup.transform.localPosition = Variable.GetVector3(0f, titleEvolMaxLevelGroup.transform.localPosition.y, titleEvolMaxLevelGroup.transform.localPosition.z);

		// Paired with RemoveEvent in OnDestroy.
		EventListener.RegistEvent(OptionChange);
    }

	void OptionChange()
	{
	}

    /// <summary>
    /// Picks one random SkillCast override clip and installs the same index for SkillAction, so
    /// cast and action come from a matching pair. The chain continues in OnAnimFinished_SkillCast
    /// and ends in idle through OnAnimFinished_SkillAction. Needs modelPawn to be loaded.
    /// </summary>
    public void SetSkillAnimation()
    {
        LDPawn.OverrideClipInfo clipInfo = modelPawn.GetOverrideClipInfo(LDControlState.AnimationState.State_SkillCast);
        // The int overload of Random.Range excludes the upper bound, so with 3 clips randAnim is
        // 0, 1 or 2.
        int randAnim = Random.Range(0, clipInfo.ltOverrideClips.Count);

        modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_SkillCast, randAnim);
        modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_SkillAction, randAnim);

        modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_SkillCast), OnAnimFinished_SkillCast);
    }

    /// <summary>
    /// Replaces any current model and starts loading the one for CharGroupID. All layout happens in
    /// the load callback, which calls LoadDone at its end, after modelPawn is set and any spirit is
    /// attached.
    /// </summary>
    public void Set3dCharacter(Type type, int CharGroupID, int charGrade, int icharLevel, LD.Spirit spirit, System.Action LoadDone = null)
    {
        // The old model is destroyed at once so it does not stay visible while the new one loads.
        if (modelGameObject != null)
        {
            Destroy(modelGameObject);
            modelPawn = null;
        }

		Init();

        enPlaceType = type;
        charLevel = icharLevel;

        // A grade of 0 falls back to the group's Start_Grade; e.g. charGrade 0 with Start_Grade 3
        // builds the grade-3 property. The raw charGrade is still used later for the max-level
        // arrow check.
        int iTemGrade = charGrade;
        if (iTemGrade == 0)
        {
            var sdCharInfo = TableManager.GetChar_ListByCharGroupIndex(CharGroupID);
            iTemGrade = sdCharInfo.Start_Grade;
        }


		charData = new LDCharacterProperty(CharGroupID, iTemGrade);
		if(charData == null )
		{
			Util.AddCrashLog("NotFound CharData!!!!     GroupID: " + CharGroupID.ToString() + "    Grade: " + charGrade.ToString());
			Debug.LogError("NotFound CharData!!!!     GroupID: " + CharGroupID.ToString() + "    Grade: " + charGrade.ToString());
		}

		// The callback receives the instantiated object and the name of the resource it loaded.
		LDResourceManager.LoadCharacterData(charData, (GameObject obj, string Name) =>
        {
            // Drops stale results: a later Set3dCharacter call replaces charData, so a callback
            // whose Name no longer matches the current ClassResource discards its object. A
            // callback that arrives after OnDestroy does the same.
            if (bDestroyed || charData.ClassResource != Name)
            {
                GameObject.Destroy(obj);
                return;
            }

            // Model 생성
            if (modelGameObject != null)
            {
                // Covers a model attached by an earlier callback after the destroy at the top of
                // Set3dCharacter had already run.
                Destroy(modelGameObject);
                modelPawn = null;
            }

            modelGameObject = obj;
            if (modelGameObject == null)
            {
                return;
            }
            if (modelGameObject.collider != null)
                modelGameObject.collider.enabled = false;

            // 캐릭터 캐시
            Util.AttatchChild(modelGameObject, CharRoot, Vector3.one);
            // Cached after parenting, so the stored angles are the model's local rotation under
            // CharRoot.
            modelCachedTrans = modelGameObject.transform;
            modelCachedEuler = modelCachedTrans.localEulerAngles;

            // 보유 리스트 형태, 기본 방향 설정
            if (type == Type.NONE_TITLE)
            {
                // List layout: CharRoot is scaled by 100 and the model by the table's uiscale. The
                // attribute circle and hero or fellow icon are shown, and the object is moved to z
                // 500.
                CharRoot.transform.localScale = Variable.GetVector3(100f, 100f, 100f);
                modelCachedTrans.localScale = Variable.GetVector3(charData.uiscale, charData.uiscale, charData.uiscale);
                attributeCircleSprite.gameObject.SetActive(true);
                attributeCircleSprite.color = Util.GetAttriduteColor((ATTRIBUTE)charData.Attribute);
                charTypeSprite.gameObject.SetActive(true);
                if (charData.Hero == 1)
                    Singleton<GameManager>.instance.UIManager.SetIcon(charTypeSprite, "icon_hero_02");
                else
                    Singleton<GameManager>.instance.UIManager.SetIcon(charTypeSprite, "icon_fellow_02");

                gameObject.transform.localPosition = Variable.GetVector3(0f, 0f, 500f);
            }
            else if (type == Type.NONE_TITLE_ANGLES_BACK)
            {
                CharRoot.transform.localScale = Variable.GetVector3(100f, 100f, 100f);
                modelCachedTrans.localScale = Variable.GetVector3(charData.uiscale, charData.uiscale, charData.uiscale);
                // Turns CharRoot 180 degrees around y and shows the shadow sprite at z 0.06 with
                // depth 2.
                CharRoot.transform.localEulerAngles = Variable.GetVector3(0f, -180f, 0f);
                shadowSprite.gameObject.SetActive(true);
                shadowSprite.depth = 2;
                shadowSprite.transform.localPosition = Variable.GetVector3(shadowSprite.transform.localPosition.x, shadowSprite.transform.localPosition.y, 0.06f);
            }
            else if (type == Type.TITLE_MAIN)
            {
                // 레벨, 성급, 속성타입, 진화단계
                this.collider.enabled = false;
                // TITLE_MAIN scales the model by mainscale and leaves CharRoot's scale as it was.
                // The name group is placed at the model height but stays hidden.
                titleMainGroup.SetActive(false);
                titleMainGroup.transform.localScale = Vector3.one;
                modelCachedTrans.localScale = Vector3.one * charData.mainscale;
                titleMainGroup.transform.localPosition = Variable.GetVector3(0f, GetModelHeight(type), -300f);

                titleMainNameLabel.text = Util.GetCharacterName(charData);
                titleMainLevelLabel.text = "Lv. " + charLevel.ToString();
                Singleton<GameManager>.instance.UIManager.SetIcon(titleMainAttributeSprite, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));

                // set grade position
                titleMainGrade.SetGrade(iTemGrade);

                shadowSprite.gameObject.SetActive(false);
                shadowSprite.transform.localPosition = Variable.GetVector3(shadowSprite.transform.localPosition.x, shadowSprite.transform.localPosition.y, -1f);
                gameObject.transform.localPosition = Variable.GetVector3(0f, 0f, -500f);

                // Clearing the listeners makes this object ignore NGUI drag and click in this
                // layout; Init restores them on the next Set3dCharacter call.
                UIEventListener.Get(this.gameObject).onDrag = null;
                UIEventListener.Get(this.gameObject).onClick = null;

                // Materials follow the graphics option. Levels above low get a 256 projection
                // shadow; low loads a blob-shadow projector instead.
                CharacterGenerator.InitMaterialByGraphicLevel(modelGameObject, Singleton<GameManager>.instance.OptionManager.enGraphicLevel);
                if (Singleton<GameManager>.instance.OptionManager.enGraphicLevel != OptionManager.GraphicLevel.Level_Low)
                    CharacterGenerator.InitShadow(modelGameObject, ProjectionShadowProp.TextureSize.Tex_256, false);
                else
                {
                    var go = LDResourceManager.LoadBundlePrefab("Effects/Sharing/BlobShadow");
                    if (go != null)
                    {
                        // The blob shadow follows the bip root when one is found, otherwise the
                        // model root.
                        go.transform.parent = CharacterGenerator.FindBipRoot(modelCachedTrans);
                        if (go.transform.parent == null)
                        {
                            go.transform.parent = modelCachedTrans;
                        }

                        Projector proj = go.GetComponent<Projector>();
                        if (proj != null)
                        {
                            proj.farClipPlane = 7f;
                            proj.orthographicSize = 1.35f;
                        }
                    }
                }
                
            }
            else if (type == Type.TITLE_EVOLUTION)
            {
                titleEvolutionGroup.SetActive(true);
                CharRoot.transform.localScale = Variable.GetVector3(100f, 100f, 100f);

                // 진화
                modelCachedTrans.localScale = Variable.GetVector3(charData.uiscale, charData.uiscale, charData.uiscale);
                CharRoot.transform.localEulerAngles = Variable.GetVector3(0f, -180f, 0f);

                // Capped at 550; e.g. a size of 500 gives 590 from GetModelHeight, which becomes
                // 550.
                float modelHeight = GetModelHeight(type);
				modelHeight = Mathf.Min(modelHeight, 550f);
                titleEvolutionGroup.transform.localPosition = Variable.GetVector3(0f, modelHeight, 0f);
                titleEvolutionNameLabel.text = Util.GetCharacterName(charData);

                titleEvolutionMaxLevelLabel.text = string.Empty;

                titleEvolutionGrade.SetGrade(iTemGrade);
                attributeCircleSprite.gameObject.SetActive(true);
                attributeCircleSprite.color = Util.GetAttriduteColor((ATTRIBUTE)charData.Attribute);

                gameObject.transform.localPosition = Variable.GetVector3(0f, 0f, -500f);
            }
            // 진화 레벨 연출 리스트
            else if (type == Type.TITLE_EVOLUTION_LEVEL)
            {
                CharRoot.transform.localScale = Variable.GetVector3(100f, 100f, 100f);

                // 진화
                modelCachedTrans.localScale = Variable.GetVector3(charData.uiscale, charData.uiscale, charData.uiscale);
                CharRoot.transform.localEulerAngles = Variable.GetVector3(0f, -180f, 0f);

                // Moves this object down by GetModelCenter, e.g. 150 for a size of 300, with z
                // fixed at -500, and raises the level effect by the same amount.
                this.gameObject.transform.localPosition = Variable.GetVector3(this.gameObject.transform.localPosition.x, -GetModelCenter(type), -500f);
                titleEvolLevelEff.SetActive(true);
                titleEvolLevelEff.transform.localPosition = Variable.GetVector3(0f, GetModelCenter(type), 350f);
                titleEvolLevelEff.GetComponent<EFXUIRenderQueue>().iRenderQueue = 40;
                
                titleEvolLevelGroup.transform.localPosition = Variable.GetVector3(0f, GetModelHeight(type), 0f);
                titleEvolLevlNameLabel.text = charData.ClassName + " Lv." + charLevel.ToString();

                // Checks the raw charGrade, not the resolved iTemGrade, so a grade of 0 also shows
                // the arrow and next label and shifts the group to x -40.
                if (charGrade == 1)
                {
                    titleEvolMaxLevelLabel.text = string.Empty;
                }
                else
                {
                    titleEvolMaxLevelArrowSprite.gameObject.SetActive(true);
                    titleEvolMaxLevelNextLabel.gameObject.SetActive(true);
                    titleEvolMaxLevelGroup.transform.localPosition = Variable.GetVector3(-40f, titleEvolMaxLevelGroup.transform.localPosition.y, titleEvolMaxLevelGroup.transform.localPosition.z);

                    titleEvolMaxLevelLabel.text = string.Empty;
                    titleEvolMaxLevelNextLabel.text = string.Empty;
                }

                // Animated grade display, unlike the SetGrade calls in the other title types.
                titleEvolLevelGrade.SetAniGrade(iTemGrade);
                attributeCircleSprite.gameObject.SetActive(true);
                attributeCircleSprite.color = Util.GetAttriduteColor((ATTRIBUTE)charData.Attribute);
            }

            // Expects the model to carry an LDPawn; idle is switched to override clip 1.
            modelPawn = modelGameObject.GetComponent<LDPawn>();
            modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Idle, 1);

            // When selection clips exist, iRandAnimPlayedCount starts at the threshold so the
            // first click can already play a selection clip. NONE_TITLE instead plays clip 0 right
            // away, locks clicks, moves iVoiceAnimPlayedCount to 1 and resets the skill counter to
            // 0.
            LDPawn.OverrideClipInfo clipInfo = modelPawn.GetOverrideClipInfo(LDControlState.AnimationState.State_Selection);
            if (clipInfo != null && clipInfo.ltOverrideClips.Count > 0)
            {
                iRandAnimPlayedCount = iConst_RandAnimPlayCount;
                modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Selection, 0);

                if (type == Type.NONE_TITLE)
                {
                    modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Selection), OnAnimFinished_Selection);
                    bMutexPlayingAnimation = true;
                    iRandAnimPlayedCount = 0;
                    ++iVoiceAnimPlayedCount;
                }
            }

            // A spirit is attached only when the table does not report it as empty.
            if (!TableManager.IsEmptySpirit(spirit) && modelPawn != null)
            {
                Util.GenerateSpiritPawn(spirit, modelPawn);
            }

            if (LoadDone != null)
                LoadDone();
        });
    }

    /// <summary>
    /// Reads the angles back after writing so the cache holds Unity's normalized values, which
    /// UIOnDrag then subtracts from.
    /// </summary>
    public void SetEulerAngles(Vector3 angles)
    {
        modelCachedTrans.localEulerAngles = angles;
        modelCachedEuler = modelCachedTrans.localEulerAngles;
    }

    public void SetPosition(Vector3 position)
    {
        modelCachedTrans.localPosition = position;
    }

    /// <summary>
    /// Plays the Direction state and locks clicks, reusing OnAnimFinished_Selection to return to
    /// idle; does nothing before a model has loaded.
    /// </summary>
    public void SetDirectionAnimation()
    {
        if (modelPawn != null)
        {
            modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Direction), OnAnimFinished_Selection);
            bMutexPlayingAnimation = true;
        }
    }

    /// <summary>
    /// The size is CharRoot's y scale times the model's y scale times the capsule height, or 300
    /// without a capsule, plus a margin that depends on the type. E.g. CharRoot 100, uiscale 1.5
    /// and capsule height 2 give 300, so TITLE_EVOLUTION returns 390. NONE_TITLE_ANGLES_BACK
    /// returns 1. Needs modelGameObject to be loaded.
    /// </summary>
    public float GetModelHeight(Type type)
    {
        float size = 300f;
        if (modelGameObject.GetComponent<CapsuleCollider>() != null)
            size = CharRoot.transform.localScale.y * modelGameObject.transform.localScale.y * modelGameObject.GetComponent<CapsuleCollider>().height;

        switch (type)
        {
            case Type.NONE_TITLE:
                {
                    return size + 20f;
                }
            case Type.TITLE_MAIN:
                {
                    return size + 20f;
                }
            case Type.TITLE_EVOLUTION:
                {
                    return size + 90f;
                }
            case Type.TITLE_EVOLUTION_LEVEL:
                {
                    return size + 120f;
                }
        }
        return 1f;
    }

    /// <summary>
    /// Same size as GetModelHeight. NONE_TITLE, TITLE_MAIN, TITLE_EVOLUTION and
    /// TITLE_EVOLUTION_LEVEL get half of it, e.g. 150 for 300; NONE_TITLE_ANGLES_BACK gets the full
    /// size.
    /// </summary>
    public float GetModelCenter(Type type)
    {
        float size = 300f;
        if (modelGameObject.GetComponent<CapsuleCollider>() != null)
            size = CharRoot.transform.localScale.y * modelGameObject.transform.localScale.y * modelGameObject.GetComponent<CapsuleCollider>().height;

        switch (type)
        {
            case Type.NONE_TITLE:
            case Type.TITLE_MAIN:
                {
                    return size / 2f;
                }
            case Type.TITLE_EVOLUTION:
                {
                    return size / 2f;
                }
            case Type.TITLE_EVOLUTION_LEVEL:
                {
                    return size / 2f;
                }
        }
        return size;
    }

    /// <summary>
    /// Length of the collider bounds' half-diagonal, used as the sort key in CompareOf3dChar; 0
    /// before a model is loaded.
    /// </summary>
    public float GetModelSize()
    {
        if (modelGameObject != null)
        {
            return modelGameObject.collider.bounds.extents.magnitude;
        }
        return 0f;
    }

    /// <summary>
    /// Setting bDestroyed lets a load callback still in flight discard its object.
    /// </summary>
    void OnDestroy()
    {
		EventListener.RemoveEvent(OptionChange);

        if (modelGameObject != null)
        {
            Destroy(modelGameObject);
        }
        bDestroyed = true;
    }

    /// <summary>
    /// In NONE_TITLE and TITLE_MAIN, a selection clip plays once iRandAnimPlayedCount reaches the
    /// threshold and clipInfo holds more clips than iVoiceAnimPlayedCount; otherwise a random skill
    /// plays and the counter rises. E.g. after a NONE_TITLE load the counter is 0, so clicks 1 to 3
    /// play skills and click 4 plays selection clip 1 if at least two clips exist.
    /// </summary>
    public void UIOnClick(GameObject go)
    {
        if(!bMutexPlayingAnimation && modelCachedTrans != null)
        {
            LDPawn.OverrideClipInfo clipInfo = modelPawn.GetOverrideClipInfo(LDControlState.AnimationState.State_Selection);
            if (enPlaceType == Type.NONE_TITLE || enPlaceType == Common_3dCharacter.Type.TITLE_MAIN)
            {
                // 음성 애니메이션 순차 실행, 조건 iRandAnimPlayedCount >= iConst_RandAnimPlayCount
                if (iRandAnimPlayedCount >= iConst_RandAnimPlayCount && clipInfo != null && clipInfo.ltOverrideClips.Count > iVoiceAnimPlayedCount)
                { 
                    // Post-increment: clip iVoiceAnimPlayedCount plays first, then the index
                    // advances.
                    modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Selection, iVoiceAnimPlayedCount++);
                    modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Selection), OnAnimFinished_Selection);
                    // Pins the index to the last clip. With 3 clips, playing clip 1 leaves the
                    // index at 2; playing clip 2 moves it to 3, and this sets it back to 2, so
                    // later selection turns repeat clip 2. With one clip the index becomes 1 and
                    // skills play from then on.
                    if (clipInfo.ltOverrideClips.Count > 1 && clipInfo.ltOverrideClips.Count >= iVoiceAnimPlayedCount)
                    {
                        iVoiceAnimPlayedCount = (clipInfo.ltOverrideClips.Count - 1);
                    }
                    iRandAnimPlayedCount = 0;
                }
                else
                {
                    SetSkillAnimation();
                    iRandAnimPlayedCount++;
                }
            }
            else
            {
                SetSkillAnimation();
                iRandAnimPlayedCount++;
            }
            clipInfo = null;

            // Set on every path through the branch; the finished callbacks unset it.
            bMutexPlayingAnimation = true;
        }
    }

    /// <summary>
    /// Expects the current app state to be APP_STATE_LOBBY and asks it to focus on CharRoot. On
    /// success, the main and visit panels, when open, receive this model's data. The click
    /// animation runs in both cases.
    /// </summary>
    public void UI3DOnClick(GameObject go)
    {
        if ((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).ClickCharacter(CharRoot, () => FocusCameraEnd()))
        {
			if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().SetFocusInfo(modelGameObject, charData, charLevel);

			if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) != null)
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_PANEL).GetComponent<VisitPanel>().SetFocusInfo(modelGameObject, charData, charLevel);

            UIOnClick(go);
        }
        else
        {
            UIOnClick(go);
        }
    }

    // 카메라 포커싱 끝
    void FocusCameraEnd()
    {
    }

    /// <summary>
    /// A horizontal drag turns the model around y; a drag of +10 on x lowers the cached yaw by 10
    /// degrees.
    /// </summary>
    public void UIOnDrag(GameObject go, Vector2 v2)
    {
        if(modelCachedTrans != null)
        {
            modelCachedEuler.y -= v2.x;
            SetEulerAngles(modelCachedEuler);
        }
    }

    /// <summary>
    /// Same rotation as UIOnDrag.
    /// </summary>
    public void UI3DOnDrag(GameObject go, Vector2 v2)
    {
        if (modelCachedTrans != null)
        {
            modelCachedEuler.y -= v2.x;
            SetEulerAngles(modelCachedEuler);
        }
    }

    /// <summary>
    /// Second step of the chain started by SetSkillAnimation: plays the SkillAction clip at the
    /// index installed there.
    /// </summary>
    public void OnAnimFinished_SkillCast(string strAnimStateName)
    {
        modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_SkillAction), OnAnimFinished_SkillAction);
    }

    /// <summary>
    /// Ends the skill chain: back to idle and clicks unlocked.
    /// </summary>
    public void OnAnimFinished_SkillAction(string strAnimStateName)
    {
        modelPawn.SetAnimationState(LDControlState.AnimationState.State_Idle, 0);
        bMutexPlayingAnimation = false;
    }

    /// <summary>
    /// Shared end of the selection and direction animations.
    /// </summary>
    public void OnAnimFinished_Selection(string strAnimStateName)
    {
        modelPawn.SetAnimationState(LDControlState.AnimationState.State_Idle, 0);
        bMutexPlayingAnimation = false;
    }

    // UI에서 애니메이션 시작전에 미리 묻는것 제쳤던 정리.
    public static void HideSkillEff()
    {
        // Static: hides all active objects tagged SPAWNED_FX in the scene, not just the effects of
        // one character.
        GameObject[] gos = GameObject.FindGameObjectsWithTag("SPAWNED_FX");
        for (int i = 0; gos != null && i < gos.Length; ++i)
        {
            gos[i].SetActive(false);
        }
    }
}

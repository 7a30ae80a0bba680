/*
 * A character component built on Pawn. It sends pointer clicks and drags to optional callbacks and
 * swaps animation clips through an AnimatorOverrideController that it creates on first use. It
 * drives one Animator bool parameter per animation state, fades material tint alpha and projection
 * shadow lightness over time, and flashes material brightness when damaged. Awake caches sibling
 * components and applies the first configured clip for each animation state. OnPossessed
 * subscribes a level-up handler for team 1, and OnDestroy removes that handler and clears the
 * override data. The damage flash coroutine, SetMaterialBrightness and OnDisable share
 * dicMatBrightness and bMutexDamageEffect, so a saved brightness is put back whether the flash
 * ends normally or the object is disabled partway through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity adds these components when this script is attached; Awake reads LDEFXLocaleChunk and
/// GetNavMeshAgent reads NavMeshAgent, so removing a requirement can leave those lookups returning
/// null.
/// </summary>
[RequireComponent(typeof(NavMeshAgent), typeof(CapsuleCollider), typeof(Animator))]
[RequireComponent(typeof(LDEFXLocaleChunk))]
public class LDPawn : Pawn, IInputObject
{
    /// <summary>
    /// Holds the alternate clips for one animation state: the clip at index 0 is applied in Awake,
    /// and the others can be chosen later with ReplaceOverrideClip(state, index).
    /// </summary>
    [Serializable]
    public class OverrideClipInfo
    {
        public bool bShowGroup = false;
        public List<AnimationClip> ltOverrideClips = new List<AnimationClip>();

        /// <summary>
        /// Key used by every lookup; List.Find returns the first entry with a matching state, so a
        /// second entry for the same state is never read.
        /// </summary>
        public LDControlState.AnimationState enAnimationState = LDControlState.AnimationState.State_Attack;
    }

    /// <summary>
    /// Pairs a camera animation clip with one of the five CameraClipType slots.
    /// </summary>
    [Serializable]
    public class CameraClipInfo
    {
        public AnimationClip kCameraClip;

        public LDPawn.CameraClipType enClipType = CameraClipType.Camera_Clip_0;
        public bool bShowGroup = false;
    }

    /// <summary>
    /// OnAnimNotify passes the member's name as a string to OnAnimationEvent, so renaming a member
    /// changes the string that event handlers receive.
    /// </summary>
    public enum AnimNotify
    {
        Notify_Attack,
        Notify_ContinuousAttack,
        Notify_SkillEffect,
        Notify_SkillTargetEffect
    }

    /// <summary>
    /// OnAnimUINotify passes the member's name as a string to UITransitionor.NotifyUIEvent, so
    /// these names must match what the UI side expects.
    /// </summary>
    public enum AnimUINotify
    {
        Notify_WhiteOut
    }

    public enum CameraClipType
    {
        Camera_Clip_0,
        Camera_Clip_1,
        Camera_Clip_2,
        Camera_Clip_3,
        Camera_Clip_4
    }

    /// <summary>
    /// Signature of the drag callback; deltaMove is the pointer's movement taken from the input
    /// event.
    /// </summary>
    public delegate void _OnDrag(GameObject go, Vector2 deltaMove);

    /// <summary>
    /// The 'as' cast yields null when there is no controller or when the controller is not an
    /// LDPlayerController.
    /// </summary>
    public LDPlayerController kLDPlayerController
    {
        get
        {
            return kController as LDPlayerController;
        }
    }

    [HideInInspector]
    public List<OverrideClipInfo> ltOverrideClipInfos = new List<OverrideClipInfo>();
    [HideInInspector]
    public List<CameraClipInfo> ltCameraClipInfos = new List<CameraClipInfo>();
    [HideInInspector]
    public LDEFXLocaleChunk kLocaleChunk;
    [HideInInspector]
    public LDPlayableSound kPlayableSound;
    /// <summary>
    /// Stays null until the first ReplaceOverrideClip call, which builds it around the Animator's
    /// current controller and installs it.
    /// </summary>
    [HideInInspector]
    public AnimatorOverrideController kOverrideController;
    [NonSerialized]
    [HideInInspector]
    public float fDebug_RenderBound = 0;

    /// <summary>
    /// Found in Awake; if it stays null, GetRoot returns this pawn's own transform instead.
    /// </summary>
    private Transform BipRoot;
    [HideInInspector]
    private bool bMutexDamageEffect = false;
    [HideInInspector]
    public Action OnNotify_Enable;
    [HideInInspector]
    public Action OnNotify_Disable;
    [HideInInspector]
    public Action OnNotify_Destroy;

    [HideInInspector]
    private Dictionary<Material, float> dicMatBrightness = new Dictionary<Material, float>();

    private NavMeshAgent navMeshAgent;

    public bool bAttack = false;
    public Action<GameObject> OnClick = null;                   //hero click override
    public _OnDrag OnDrag = null;


    //input event
    public void InputEvent(POINTER_INFO ptr)
    {
        // The click and drag checks are independent, so a single pointer event can fire both
        // callbacks.
        if (OnClick != null && ptr.evt == POINTER_INFO.INPUT_EVENT.CLICK)
        {
            OnClick(gameObject);
        }

        // A drag fires only for a delta of at least 1; for example, a delta of (0.6, 0.6) has a
        // magnitude of about 0.85 and is ignored.
        if (OnDrag != null && ptr.mouseOrTouch.delta.magnitude >= 1)
        {
            OnDrag(gameObject, ptr.mouseOrTouch.delta);
        }
    }

    /// <summary>
    /// The body is empty, so long clicks have no effect on this pawn.
    /// </summary>
    public void LongClick(bool Click)
    {
       
    }

    /// <summary>
    /// Effects and callers get the found root bone when there is one, and otherwise the pawn's own
    /// transform.
    /// </summary>
    public Transform GetRoot()
    {
        if(BipRoot == null)
        {
            return this.GetTransform();
        }
        else
        {
            return BipRoot;
        }
    }

    /// <summary>
    /// Looks the agent up once and caches it; the lookup is retried on later calls for as long as
    /// the cached value is null.
    /// </summary>
    public NavMeshAgent GetNavMeshAgent()
    {
        if (navMeshAgent == null && this.gameObject != null)
            navMeshAgent = this.gameObject.GetComponent<NavMeshAgent>();
        return navMeshAgent;
    }

    /// <summary>
    /// base.OnPossessed runs first so that the controller is assigned before kLDPlayerController is
    /// read.
    /// </summary>
    public override void OnPossessed(Controller kPossessedBy)
    {
        base.OnPossessed(kPossessedBy);

        // Only team-1 pawns subscribe to level-up events, and PawnLevelUp then narrows these by
        // group index. OnDestroy removes the handler by passing a new delegate of the same method.
        if (kLDPlayerController.GetLDPawnStat().TeamNumber == 1)
        {
            EventListener.RegistEvent(new EventListener.OneParameterFunc(PawnLevelUp));
        }
    }

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();

        kLocaleChunk = GetComponent<LDEFXLocaleChunk>();
        kPlayableSound = GetComponent<LDPlayableSound>();
        BipRoot = CharacterGenerator.FindBipRoot(GetTransform());

        // Applies the first configured clip for each state as soon as the pawn wakes, so the pawn
        // starts with its own clips in place.
        OnInitOverrideAnimations();
    }

    /// <summary>
    /// Registers base-layer handlers for ten states. Each name comes from ConvAnimStateToString, so
    /// it matches the string that the enum overload of SetAnimationState sends.
    /// </summary>
    public override void OnInitAnimStateHandlers()
    {
        RegisterAnimationStateHander((int)LDCS_AnimationLayer.Layer_Base,
                                     LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Idle),
                                     OnAnimState_Idle);
        RegisterAnimationStateHander((int)LDCS_AnimationLayer.Layer_Base,
                                     LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Run),
                                     OnAnimState_Run);
        RegisterAnimationStateHander((int)LDCS_AnimationLayer.Layer_Base,
                                     LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Damage),
                                     OnAnimState_Damage);
        RegisterAnimationStateHander((int)LDCS_AnimationLayer.Layer_Base,
                                     LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Stun),
                                     OnAnimState_Stun);
        RegisterAnimationStateHander((int)LDCS_AnimationLayer.Layer_Base,
                                     LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Attack),
                                     OnAnimState_Attack);
        RegisterAnimationStateHander((int)LDCS_AnimationLayer.Layer_Base,
                                     LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_SkillCast),
                                     OnAnimState_SkillCast);
        RegisterAnimationStateHander((int)LDCS_AnimationLayer.Layer_Base,
                                     LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_SkillAction),
                                     OnAnimState_SkillAction);
        RegisterAnimationStateHander((int)LDCS_AnimationLayer.Layer_Base,
                                     LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Die),
                                     OnAnimState_Die);
        RegisterAnimationStateHander((int)LDCS_AnimationLayer.Layer_Base,
                                     LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Direction),
                                     OnAnimState_Direction);
        RegisterAnimationStateHander((int)LDCS_AnimationLayer.Layer_Base,
                                     LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Selection),
                                     OnAnimState_Selection);
    }

    public void OnInitOverrideAnimations()
    {
        // Goes through every AnimationState value by index. A state with no entry, or with an
        // empty clip list, keeps the clip from the base controller.
        for (int i = 0; i < EnumUtility.GetEnumCount<LDControlState.AnimationState>(); ++i)
        {
            LDControlState.AnimationState enAnimationState = EnumUtility.GetEnumTypeByIndex<LDControlState.AnimationState>(i);
            OverrideClipInfo kOverrideClipInfo = ltOverrideClipInfos.Find( x => (x.enAnimationState == enAnimationState) );

            if (kOverrideClipInfo == null || kOverrideClipInfo.ltOverrideClips.Count <= 0)
                continue;

            ReplaceOverrideClip(enAnimationState, kOverrideClipInfo.ltOverrideClips[0]);

            kOverrideClipInfo = null;
        }
    }

    /// <summary>
    /// Does nothing when the state has no entry or the index is past the end; for example, with 3
    /// clips an index of 3 returns because 3 &lt;= 3.
    /// </summary>
    public void ReplaceOverrideClip(LDControlState.AnimationState enAnimationState, int iClipIndex)
    {
        OverrideClipInfo kOverrideClipInfo = GetOverrideClipInfo(enAnimationState);

        if (kOverrideClipInfo == null || (kOverrideClipInfo != null && kOverrideClipInfo.ltOverrideClips.Count <= iClipIndex))
            return;

        ReplaceOverrideClip(enAnimationState, kOverrideClipInfo.ltOverrideClips[iClipIndex]);
    }

    //replace animation clip
    public void ReplaceOverrideClip(LDControlState.AnimationState enAnimationState, AnimationClip kAnimationClip)
    {
        if (kOverrideController == null)
        {
            kOverrideController = new AnimatorOverrideController();
            kOverrideController.name = "CustomOverrideController";
            kOverrideController.runtimeAnimatorController = kAnimator.runtimeAnimatorController;
            kAnimator.runtimeAnimatorController = kOverrideController;
        }

        // The indexer key is the clip name of the original state clip, taken from
        // ConvAnimClipNameByAnimState; assigning to it replaces that clip with the new one.
        kOverrideController[LDControlState.ConvAnimClipNameByAnimState(enAnimationState)] = kAnimationClip;
        // Updating with a zero time step applies the clip change at once without moving the
        // animation forward.
        kAnimator.Update(0);
    }

    public void OnAnimNotify(AnimNotify enNotify)
    {
        OnAnimationEvent(EnumUtility.GetEnumNameByType<AnimNotify>(enNotify));
    }

    public void OnAnimUINotify(AnimUINotify enNotify)
    {
        UITransitionor.NotifyUIEvent(EnumUtility.GetEnumNameByType<AnimUINotify>(enNotify));
    }

    /// <summary>
    /// Returns the first entry for the state, or null when none is configured.
    /// </summary>
    public OverrideClipInfo GetOverrideClipInfo(LDControlState.AnimationState enAnimationState)
    {
        return ltOverrideClipInfos.Find( x => (x.enAnimationState == enAnimationState) );
    }

    /// <summary>
    /// Without a locale chunk the effect object is left unattached.
    /// </summary>
    public virtual void EFXAttachToLocator(GameObject kEFXObject)
    {
        if (kLocaleChunk != null)
        {
            kLocaleChunk.AttachToOwner(kEFXObject);
        }
    }

    /// <summary>
    /// Returns null both when there is no locale chunk and when the chunk finds no locator for the
    /// slot.
    /// </summary>
    public virtual LDEFXLocator GetLocator(LDEFXAttachSlot enAttachSlot)
    {
        if (kLocaleChunk == null)
            return null;

        return kLocaleChunk.FindLocator(enAttachSlot);
    }

    /// <summary>
    /// Only records the fade parameters; Update does the blending each frame. A fAnimationTime of 0
    /// makes the next Update jump straight to fToAlpha, and an fToAlpha of -1 matches the idle
    /// value and stops the fade.
    /// </summary>
    public void SetAlpha(float fFromAlpha, float fToAlpha, float fAnimationTime)
    {
        AlphaAnimationStartTime = Time.time;
        AlphaAnimationTime = fAnimationTime;

        TargetAlpha = fToAlpha;
        SourceAlpha = fFromAlpha;

        // The shadow is fetched only when one exists; if it is missing, any shadow cached by an
        // earlier call stays in use.
        if (GetComponent<LDProjectionShadow>() != null)
        {
            kProjectionShadow = GetComponent<LDProjectionShadow>();
        }
    }

    /// <summary>
    /// -1 means that no fade is running; Update skips the alpha work until SetAlpha sets another
    /// value.
    /// </summary>
    private float TargetAlpha = -1;
    private float SourceAlpha;
    private float AlphaAnimationStartTime;
    private float AlphaAnimationTime;
    private LDProjectionShadow kProjectionShadow;

    /// <summary>
    /// Handler for the level-up event. The argument has to be a boxed int for the unboxing cast to
    /// work, and a group index other than this pawn's stops the method before anything is loaded.
    /// </summary>
    private void PawnLevelUp(object charGrp)
    {
        if ((int)charGrp != kLDPlayerController.GetLDPawnStat().GroupIdx)
            return;

        GameObject eff = LDResourceManager.LoadBundlePrefab("Effects/Sharing/eff_level_up");
        if (eff != null)
        {
            // The effect goes through EFXAttachToLocator, so nothing is attached when the pawn has
            // no locale chunk.
            this.EFXAttachToLocator(eff);
        }
    }

    /// <summary>
    /// base.Update runs first, then the fade advances. For example, a fade from 0 to 1 over 2 s
    /// gives t = 0.5/2 = 0.25 after 0.5 s, so alpha is 0.25 and shadow lightness is 0.75.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (TargetAlpha != -1)
        {
            if (Time.time - AlphaAnimationStartTime < AlphaAnimationTime)
            {
                float NowAlpha = Mathf.Lerp(SourceAlpha, TargetAlpha, (Time.time - AlphaAnimationStartTime) / AlphaAnimationTime);
                SetMaterialAlpha(NowAlpha);
                if (kProjectionShadow != null)
                {
                    // A fully opaque pawn gets a shadow lightness of 0.25 instead of the 0 that 1
                    // - alpha would give.
                    if (NowAlpha == 1)
                        kProjectionShadow.fLightness = 0.25f;
                    else
                        kProjectionShadow.fLightness = 1 - NowAlpha;
                }
            }
            else
            {
                // Once the time is up the exact target is applied, so the fade ends on fToAlpha
                // rather than on the last blended value.
                SetMaterialAlpha(TargetAlpha);
                if (kProjectionShadow != null)
                {
                    if (TargetAlpha == 1)
                        kProjectionShadow.fLightness = 0.25f;
                    else
                        kProjectionShadow.fLightness = 1 - TargetAlpha;
                }
                // Resetting to -1 ends the fade, so the materials are no longer touched every
                // frame.
                TargetAlpha = -1;
            }
        }
    }

	public virtual void ApplyDamageEffect(float fBrightness = 0.7f, float fBulletTime = 0.1f)
	{
		// Unity cannot start a coroutine on an inactive object, so the method returns early; the
		// damage sound is skipped too.
		if (gameObject.activeInHierarchy == false)
			return;
		
        // Further hits during a flash do not restart it, but each hit still plays a damage sound.
        if (bMutexDamageEffect == false)
            StartCoroutine(Coroutine_DamageEffect(fBrightness, fBulletTime));

        if (kPlayableSound != null)
        {
            kPlayableSound.OnPlayRandomSound(LDPlayableSound.SoundKeyType.SndKey_Damage);
        }
    }

    /// <summary>
    /// The first SetMaterialBrightness call saves each original brightness and applies the flash.
    /// The call without an argument restores every saved material and removes it from the map, and
    /// Clear then drops anything left over.
    /// </summary>
    private IEnumerator Coroutine_DamageEffect(float fBrightness, float fBulletTime)
    {
        bMutexDamageEffect = true;

        SetMaterialBrightness(fBrightness);
        yield return new WaitForSeconds(fBulletTime);
        SetMaterialBrightness();
        dicMatBrightness.Clear();

        bMutexDamageEffect = false;
    }

    /// <summary>
    /// Only SkinnedMeshRenderers whose shared material uses one of the two character shaders are
    /// changed. The value is written to the renderer's own material instance and only when that
    /// material has the property.
    /// </summary>
    public void SetMaterialValue(string strProperty, float fValue)
    {
        Renderer[] rds = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

        // GetComponentsInChildren returns an empty array when there are no renderers, and this
        // check then ends the call.
        if (rds == null || rds.Length <= 0)
            return;

        foreach (Renderer _renderer in rds)
        {
            for (int i = 0; i < _renderer.sharedMaterials.Length; i++)
            {
                Material source_mat = _renderer.sharedMaterials[i];
                if (source_mat == null)
                    continue;

                // The shader is checked on the shared material, while the write goes to the
                // matching slot in Renderer.materials.
                if (source_mat.shader.name == "Heart Of Dragon/Character/Surface_Common" ||
                    source_mat.shader.name == "Heart Of Dragon/Character/Surface_Common_Low" )
                {
                    Material mat = _renderer.materials[i];
                    if (mat == null || (mat != null && !mat.HasProperty(strProperty)))
                        continue;

                    mat.SetFloat(strProperty, fValue);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same renderer and shader filtering as SetMaterialValue, but sets a texture
    /// property.
    /// </summary>
    public void SetMaterialTexture(string strProperty, Texture kTexture)
    {
        Renderer[] rds = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

        if (rds == null || rds.Length <= 0)
            return;

        foreach (Renderer _renderer in rds)
        {
            for (int i = 0; i < _renderer.sharedMaterials.Length; i++)
            {
                Material source_mat = _renderer.sharedMaterials[i];
                if (source_mat == null)
                    continue;

                if (source_mat.shader.name == "Heart Of Dragon/Character/Surface_Common" ||
                    source_mat.shader.name == "Heart Of Dragon/Character/Surface_Common_Low")
                {
                    Material mat = _renderer.materials[i];
                    if (mat == null || (mat != null && !mat.HasProperty(strProperty)))
                        continue;

                    mat.SetTexture(strProperty, kTexture);
                }
            }
        }
    }

    /// <summary>
    /// Changes only the alpha channel of _TintColor, clamped to between 0 and 1; for example, 1.3
    /// becomes 1 and -0.2 becomes 0. The RGB values are kept.
    /// </summary>
    public void SetMaterialAlpha(float fAlpha)
    {
        Renderer[] rds = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

        if (rds == null || rds.Length <= 0)
            return;

        foreach (Renderer _renderer in rds)
        {
            for (int i = 0; i < _renderer.sharedMaterials.Length; i++)
            {
                Material source_mat = _renderer.sharedMaterials[i];
                if (source_mat == null)
                    continue;

                if (source_mat.shader.name == "Heart Of Dragon/Character/Surface_Common" ||
                    source_mat.shader.name == "Heart Of Dragon/Character/Surface_Common_Low")
                {
                    Material mat = _renderer.materials[i];
                    if (mat == null || (mat != null && !mat.HasProperty("_TintColor")))
                        continue;

                    Color Col = mat.GetColor("_TintColor");
                    Col.a = Mathf.Clamp01(fAlpha);
                    mat.SetColor("_TintColor", Col);
                }
            }
        }
    }

    /// <summary>
    /// Acts as a toggle for each material. A material not yet saved is saved and brightened when
    /// the value is 0 or more, and is left alone for a negative value. A material already saved is
    /// restored and removed whatever the argument, so two calls with 0.7 brighten and then restore.
    /// </summary>
    public virtual void SetMaterialBrightness(float fBrightness = -1.0f)
    {
        Renderer[] rds = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

        if (rds == null || rds.Length <= 0)
            return;

        foreach (Renderer _renderer in rds)
        {
            for (int i = 0; i < _renderer.sharedMaterials.Length; i++)
            {
                Material source_mat = _renderer.sharedMaterials[i];
                if (source_mat == null)
                    continue;

                if ( source_mat.shader.name == "Heart Of Dragon/Character/Surface_Common" ||
                     source_mat.shader.name == "Heart Of Dragon/Character/Surface_Common_Low")
                {
                    Material mat = _renderer.materials[i];
                    if (mat == null)
                        continue;

                    // This value is stored as the original only when the material is not yet in
                    // the map; in the restore branch, TryGetValue overwrites it with the saved
                    // value.
                    float fSrcBrightness = mat.GetFloat("_Brightness");

                    if (dicMatBrightness.ContainsKey(mat) == false)
                    {
                        if (fBrightness >= 0.0f)
                        {
                            dicMatBrightness.Add(mat, fSrcBrightness);
                            // On the low-quality shader the brightness is doubled; for example,
                            // the default 0.7 becomes 1.4 there and stays 0.7 on the common
                            // shader.
                            mat.SetFloat("_Brightness", source_mat.shader.name == "Heart Of Dragon/Character/Surface_Common" ? fBrightness : fBrightness * 2);
                        }
                    }
                    else
                    {
                        if (dicMatBrightness.TryGetValue(mat, out fSrcBrightness))
                            mat.SetFloat("_Brightness", fSrcBrightness);

                        dicMatBrightness.Remove(mat);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts the state to its name and uses the base layer by default, with no finish callback.
    /// </summary>
    public virtual void SetAnimationState(LDControlState.AnimationState enAnimationState, int iLayerIndex = (int)LDCS_AnimationLayer.Layer_Base)
    {
        SetAnimationState(iLayerIndex, LDControlState.ConvAnimStateToString(enAnimationState), null);
    }

    /// <summary>
    /// An Idle request is dropped while the controller is in the stage-move or die state. Any other
    /// state name, or a missing controller, goes straight to the base class.
    /// </summary>
    public override void SetAnimationState(int iLayerIndex, String strAnimStateName, Action<String> kFinishCallback = null)
    {
        if (kController != null && strAnimStateName == LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Idle))
        {
            if (kController.GetCurrentState() is LDControlState_StageMove ||
                kController.GetCurrentState() is LDControlState_Die)
                return;
        }

        base.SetAnimationState(iLayerIndex, strAnimStateName, kFinishCallback);
    }

    /// <summary>
    /// Every state handler works the same way: it clears the other state bools, replays its state
    /// from the start with Play when its own bool is already true, and then sets its own bool. None
    /// of the ten handlers clears the Die bool.
    /// </summary>
    public override void OnAnimState_Idle(AnimatorStateInfo kCurrentStateInfo)
    {
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Direction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection), false);

        // On a first request only the parameter changes and the Animator's transitions move the
        // state. A repeated request restarts the state directly.
        if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle)))
        {
            kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(LDControlState.AnimationState.State_Idle));
        }

        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle), true);
    }

    /// <summary>
    /// Clears the other state bools except Die, then replays or starts the run state in the same
    /// way as the idle handler.
    /// </summary>
    public override void OnAnimState_Run(AnimatorStateInfo kCurrentStateInfo)
    {
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Direction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection), false);

        if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run)))
        {
            kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(LDControlState.AnimationState.State_Run));
        }

        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run), true);
    }

    /// <summary>
    /// Clears the other state bools except Die; a second damage request while the bool is still
    /// true replays the damage state from the start.
    /// </summary>
    public override void OnAnimState_Damage(AnimatorStateInfo kCurrentStateInfo)
    {
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Direction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection), false);

        if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage)))
        {
            kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(LDControlState.AnimationState.State_Damage));
        }

        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage), true);
    }

    /// <summary>
    /// Clears the other state bools except Die, then replays or starts the stun state.
    /// </summary>
    public override void OnAnimState_Stun(AnimatorStateInfo kCurrentStateInfo)
    {
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Direction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection), false);

        if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun)))
        {
           kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(LDControlState.AnimationState.State_Stun));
        }

        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun), true);
    }

    /// <summary>
    /// Clears the other state bools except Die, then replays or starts the attack state.
    /// </summary>
    public override void OnAnimState_Attack(AnimatorStateInfo kCurrentStateInfo)
    {
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Direction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection), false);

        if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack)))
        {
            kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(LDControlState.AnimationState.State_Attack));
        }

        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack), true);
    }

    /// <summary>
    /// Virtual rather than an override, so subclasses can replace how skill casts are driven; it
    /// clears the other state bools except Die.
    /// </summary>
    public virtual void OnAnimState_SkillCast(AnimatorStateInfo kCurrentStateInfo)
    {
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Direction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection), false);

        if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast)))
        {
            kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(LDControlState.AnimationState.State_SkillCast));
        }

        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast), true);
    }

    /// <summary>
    /// Virtual like SkillCast; clears the other state bools except Die, then replays or starts the
    /// skill action state.
    /// </summary>
    public virtual void OnAnimState_SkillAction (AnimatorStateInfo kCurrentStateInfo)
    {
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Direction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection), false);

        if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction)))
        {
            kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(LDControlState.AnimationState.State_SkillAction));
        }

        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction), true);
    }

    /// <summary>
    /// Unlike the other handlers, this one leaves the Direction bool as it is.
    /// </summary>
    public override void OnAnimState_Die(AnimatorStateInfo kCurrentStateInfo)
    {
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection), false);

        if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Die)))
        {
            kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(LDControlState.AnimationState.State_Die));
        }

        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Die), true);
    }

    /// <summary>
    /// Clears the other state bools except Die, then replays or starts the direction state.
    /// </summary>
    public override void OnAnimState_Direction(AnimatorStateInfo kCurrentStateInfo)
    {
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection), false);

        if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Direction)))
        {
            kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(LDControlState.AnimationState.State_Direction));
        }

        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Direction), true);
    }

    /// <summary>
    /// Virtual; clears the other state bools except Die, then replays or starts the selection
    /// state.
    /// </summary>
    public virtual void OnAnimState_Selection(AnimatorStateInfo kCurrentStateInfo)
    {
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Run), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Stun), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Idle), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Attack), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Damage), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillCast), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_SkillAction), false);
        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Direction), false);

        if (kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection)))
        {
            kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(LDControlState.AnimationState.State_Selection));
        }

        kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(LDControlState.AnimationState.State_Selection), true);
    }

    /// <summary>
    /// Listeners are notified only after base.OnEnable has run.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();

        if (OnNotify_Enable != null)
        {
            OnNotify_Enable();
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        // A pending damage flash's coroutine does not survive deactivation, so its saved
        // brightness is put back here.
        if (bMutexDamageEffect)
        {
            // Puts back each saved brightness and skips any material that has already been
            // destroyed.
            foreach (KeyValuePair<Material, float> kv in dicMatBrightness)
            {
                if (kv.Key != null)
                    kv.Key.SetFloat("_Brightness", kv.Value);
            }
            dicMatBrightness.Clear();
            // Clearing the flag lets the next ApplyDamageEffect start a new flash after the pawn
            // is enabled again.
            bMutexDamageEffect = false;
        }

        if (OnNotify_Disable != null)
        {
            OnNotify_Disable();
        }
    }

    /// <summary>
    /// Tells the controller that the death has ended, removes the level-up handler (this is
    /// harmless when it was never added) and releases the override data before notifying listeners.
    /// </summary>
    public override void OnDestroy()
    {
        if (kLDPlayerController != null)
        {
            kLDPlayerController.DieEnd();
        }

        // The handler is removed whatever the team number, so pawns that never subscribed also
        // make this call.
        EventListener.RemoveEvent(new EventListener.OneParameterFunc(PawnLevelUp));

        if (kOverrideController != null)
        {
            if (kOverrideController.clips != null)
            {
                for (int i = 0; i < kOverrideController.clips.Length; ++i)
                {
                    kOverrideController.clips[i] = null;
                }
            }

            kOverrideController = null;
        }

        if(ltOverrideClipInfos != null)
        {
            ltOverrideClipInfos.Clear();
        }
        ltOverrideClipInfos = null;

        // The destroy notification comes last, after the controller call and the cleanup above.
        if (OnNotify_Destroy != null)
        {
            OnNotify_Destroy();
        }
    }
}

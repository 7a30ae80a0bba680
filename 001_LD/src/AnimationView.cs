/*
 * Runs a character animation viewer. On Awake it gathers the LDPawn objects listed in the scene's
 * AnimationViewSources, puts their names in the character popup and spawns a copy of the first
 * one. Picking a character destroys the previous copy, clones the chosen pawn and fills the
 * animation popup from the clone's override clip lists. Picking a clip swaps it into the clone's
 * idle state through ReplaceOverrideClip. The play, slow, pause and step buttons then drive the
 * clone's Animator speed and normalized time, and left Shift decides whether the orbit camera may
 * move.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationView : MonoBehaviour 
{
    #region [public Member's]
    public UIPopupList kCBCharacter;
    public UIPopupList kCBAnimation;
    public UIButton kBtnPlay;
    public UIButton kBtnPlaySlow;
    public UIButton kBtnPause;
    public UIButton kBtnPausePrev;
    public UIButton kBtnPauseNext;
    public UILabel kLabelCharacter;
    public UILabel kLabelAnimation;
    #endregion
    #region [private Member's]
    /// <summary>
    /// Taken from the main camera in Start, and Update writes its IsBlockUpdate every frame, so the
    /// main camera must carry a CameraOrbit.
    /// </summary>
    private CameraOrbit kOrbitCamera;
    /// <summary>
    /// The live clone of the selected pawn; every button acts on its Animator, and it is destroyed
    /// before the next character is spawned.
    /// </summary>
    private GameObject kCurrentModel;
    /// <summary>
    /// True blocks the orbit camera; it is false only while left Shift is held down.
    /// </summary>
    private bool bHoldOnCamera          = true;
    /// <summary>
    /// Name of the clip chosen last, replayed by Play, PlaySlow and the step buttons; it is kept
    /// when the character changes.
    /// </summary>
    private string strLastestClipName   = string.Empty;
    private List<LDPawn> ltViewModels   = new List<LDPawn>();
    /// <summary>
    /// Clips of the current clone in the same order as the animation popup items; SetAnimation
    /// searches it by name.
    /// </summary>
    private List<AnimationClip> ltAnimationClips = new List<AnimationClip>();
    #endregion
    void Awake()
    {
        EventDelegate.Add(kCBCharacter.onChange, ComboClick_Character);
        EventDelegate.Add(kCBAnimation.onChange, ComboClick_Animation);
        UIEventListener.Get(kBtnPlay.gameObject).onClick            = OnClick_Play;
        UIEventListener.Get(kBtnPlaySlow.gameObject).onClick        = OnClick_PlaySlow;
        UIEventListener.Get(kBtnPause.gameObject).onClick           = OnClick_Pause;
        UIEventListener.Get(kBtnPausePrev.gameObject).onClick       = OnClick_PausePrev;
        UIEventListener.Get(kBtnPauseNext.gameObject).onClick       = OnClick_PauseNext;        

        // With no AnimationViewSources in the scene, neither popup is filled and no model is
        // spawned.
        AnimationViewSources kViewSources = FindObjectOfType<AnimationViewSources>();

        if (kViewSources != null)
        {
            foreach(GameObject kSrc in kViewSources.ltViewSources.ToArray())
            {
                LDPawn kSrcPawn = kSrc.GetComponent<LDPawn>();

                // Source objects without an LDPawn are skipped, so only objects that carry one get
                // a popup item.
                if (kSrcPawn != null)
                    ltViewModels.Add(kSrcPawn);                
            }   //  foreach End...

            Initialize();
        }
    }

	void Start()
    {        
        kOrbitCamera = Camera.main.gameObject.GetComponent<CameraOrbit>();
    }

    void Update() 
    {

        // GetKeyDown is true only in the frame Shift goes down and GetKeyUp only in the frame it
        // comes up, so the flag flips once on each edge.
        if (Input.GetKeyDown(KeyCode.LeftShift)) 
            bHoldOnCamera = false;
        else 
        if (bHoldOnCamera == false && Input.GetKeyUp(KeyCode.LeftShift)) 
            bHoldOnCamera = true;

        kOrbitCamera.IsBlockUpdate = bHoldOnCamera;
    }

    #region [event methods...]
    void ComboClick_Character()                         { OnSelectedCharacter(kCBCharacter.value); }

    void ComboClick_Animation()                         { SetAnimation(kCBAnimation.value); }

    public void OnClick_Play(GameObject go)             { SetAnimation(strLastestClipName); }

    public void OnClick_PlaySlow(GameObject go)
    {
        SetAnimation(strLastestClipName);

        // SetAnimation sets speed back to 1, so the slow speed has to be applied after it; 0.15
        // plays at about one seventh of normal speed.
        Animator kAni = kCurrentModel.GetComponent<Animator>();

        if (kAni != null) kAni.speed = 0.15f;
    }

    public void OnClick_Pause(GameObject go)
    {
        Animator kAni = kCurrentModel.GetComponent<Animator>();

        if (kAni != null) kAni.speed = 0.0f;
    }   

    public void OnClick_PausePrev(GameObject go)
    {
        Animator kAni = kCurrentModel.GetComponent<Animator>();

        if (kAni != null)
        {
            // A clip that is still playing is restarted from the chosen clip and then frozen, so
            // stepping always starts from a paused state.
            if (kAni.speed > 0.0f) SetAnimation(strLastestClipName);
            kAni.speed = 0.0f;
            // The step is clip length times 0.005 taken off normalized time: a 2 s clip at 0.5
            // moves to 0.49. No step is taken once time is at 0 or below.
            AnimatorStateInfo aniState = kAni.GetCurrentAnimatorStateInfo(0);

            if (aniState.normalizedTime > 0.0f)
                kAni.ForceStateNormalizedTime(aniState.normalizedTime - aniState.length * 0.005f);
        }
    }

    public void OnClick_PauseNext(GameObject go)
    {
        Animator kAni = kCurrentModel.GetComponent<Animator>();

        if (kAni != null)
        {
            if (kAni.speed > 0.0f) SetAnimation(strLastestClipName);
            kAni.speed = 0.0f;
            AnimatorStateInfo aniState = kAni.GetCurrentAnimatorStateInfo(0);

            // Steps forward by the same amount and stops once normalized time reaches 1; a 4 s
            // clip advances 0.02 per click.
            if (aniState.normalizedTime < 1.0f)
                kAni.ForceStateNormalizedTime(aniState.normalizedTime + aniState.length * 0.005f);
        }
    }
        
    void SetAnimation(string strAnimation)
    {
        // The name and label change even when no model exists, so Play can reuse this name once a
        // character is spawned.
        strLastestClipName  = strAnimation;
        kLabelAnimation.text= strLastestClipName;

        if (kCurrentModel == null) return;

        Animator kAni = kCurrentModel.GetComponent<Animator>();

        if (kAni != null)
        {
            kAni.speed = 1.0f;
            LDPawn kViewPawn = kCurrentModel.GetComponent<LDPawn>();

            // The first clip whose name matches goes into the idle state slot; with no match Find
            // returns null, and that null is what gets passed on.
            if (kViewPawn != null)            
                kViewPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Idle, ltAnimationClips.Find(x => { return x.name == strAnimation; }));        
        }
    }

    #endregion

    public void Initialize()
    {
        // Both popups are rebuilt, and the character items follow the order of ltViewModels.
        kCBCharacter.items.Clear();
        kCBAnimation.items.Clear();

        foreach (LDPawn kViewPawn in ltViewModels.ToArray())        
            kCBCharacter.AddItem(kViewPawn.name);

        //  Select view first item.
        if (kCBCharacter.items.Count > 0)
            OnSelectedCharacter(kCBCharacter.items[0]);
    }

    public void OnSelectedCharacter(string strCharacter)
    {
        #region [Delete prev instantiated data...]
        // DestroyImmediate removes the old clone at once, before the new one is made.
        if (kCurrentModel != null) GameObject.DestroyImmediate(kCurrentModel);
                
        kLabelCharacter.text = strCharacter;
        #endregion

        #region [Create new instantiate data...]
        // Matched by the source object's name, so with duplicate names the first in ltViewModels
        // wins. If nothing matches, the old clone is already gone and the animation popup keeps
        // its old items.
        LDPawn kViewPawn = ltViewModels.Find(x => { return x.name == strCharacter; });

        if (kViewPawn == null) return;

        kCurrentModel = Instantiate(kViewPawn.gameObject) as GameObject;

        if (kCurrentModel != null)
        {
            // From here on the clone's own LDPawn is read, not the source's.
            kViewPawn = kCurrentModel.GetComponent<LDPawn>();

            if (kViewPawn == null) return;

            CharacterGenerator.InitShadow(kCurrentModel, ProjectionShadowProp.TextureSize.Tex_512, true, 0.35f);
            // Both lists are cleared together and filled in the same loop, so popup item i and
            // ltAnimationClips[i] are the same clip. Every clip of every override entry is listed,
            // repeated names included.
            kCBAnimation.items.Clear();
            ltAnimationClips.Clear();

            foreach (LDPawn.OverrideClipInfo clipInfo in kViewPawn.ltOverrideClipInfos.ToArray())
            {
                foreach (AnimationClip clip in clipInfo.ltOverrideClips.ToArray())
                {
                    kCBAnimation.items.Add(clip.name);
                    ltAnimationClips.Add(clip);
                }
            }
        }
        #endregion
    }
}

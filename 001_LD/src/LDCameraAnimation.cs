/*
 * A cinematic camera that follows an animated pivot. Awake loads a camera template with an
 * Animator and a MovingRoot child, plus a sheet of common direction clips. SetAnimation places the
 * template at the target, swaps the chosen clip in through an override controller and plays it.
 * LateUpdate then keeps the camera on the pivot while turning it toward the view target.
 */
using UnityEngine;
using System.Collections.Generic;

/*

# LDCameraAnimation

인게임에서 캐릭터 연출 모드를 위한 카메라

computer graphics에서 dolly 카메라를 위한 인스턴스

생성시 common_direction_camera 와 common_direction_variations 를 load하여
사전 정의된 animation clip을 얻어온다.
카메라는 MovingRoot pivot의 위치를 따라가며 대상을 바라본다.
*/
public class LDCameraAnimation : CameraBase
{
    public Animator kAnimator;
    public GameObject kCameraTemplate;
    public List<AnimationClip> ltCommonAnimClips;
    [HideInInspector]
    public AnimatorOverrideController kOverrideController;
    [HideInInspector]
    public Transform kCameraMovingPivot;
    public string strCommonGroupKey = "Common_Directions";
    public string strAnimationState = "DefaultCameraAnim";
    public string strAnimationdefault = "direct_cam_default";
    public string strAnimationPivot = "MovingRoot";
    /// <summary>
    /// Tracks the position in the sequential cycle. It starts at -1 so the first sequential pick is
    /// clip 0.
    /// </summary>
    protected int iSeqAnimationIndex = -1;
    protected bool bUseSeqAnimIndex = true;

    protected override void Awake()
    {
        kCameraTemplate = LDResourceManager.LoadBundlePrefab("Effects/Sharing/common_direction_camera");
        if (kCameraTemplate != null)
        {
            kAnimator = kCameraTemplate.GetComponent<Animator>();
            // The pivot is looked up by name under the template, and both LateUpdate and
            // SetAnimation rely on it having been found.
            kCameraMovingPivot = kCameraTemplate.transform.FindChild(strAnimationPivot);
        }

        GameObject kVariationClipManager = LDResourceManager.LoadBundlePrefab("Effects/Sharing/common_direction_variations");
        if (kVariationClipManager != null)
        {
            ResourceSheet kResourceSheet = kVariationClipManager.GetComponent<ResourceSheet>();
            { // 특정 커맨트 시트 내에서 animationClip을 얻어옵니다.
                ResourceSheet.ResourceData kResourceData = kResourceSheet.GetResourceData(strCommonGroupKey);
                if (kResourceData != null)
                {
                    // Every AnimationClip under the Common_Directions key joins the selectable
                    // list, and the first one immediately replaces the default clip.
                    ltCommonAnimClips = new List<AnimationClip>(kResourceData.GetResourceObjectsByTypeToArray<AnimationClip>());
                    if (ltCommonAnimClips.Count > 0)
                    {
                        ReplaceOverrideClip(strAnimationdefault, ltCommonAnimClips[0]);
                    }
                }
            }
        }

        // LateUpdate turns this offset through the camera's own axes, so (0.5, 0, 0) aims half a
        // unit to the camera's right of the target.
        camera.fieldOfView = 40;
        ViewTargetPosOffset = new Vector3(0.5f, 0, 0);
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (kCameraTemplate == null || ViewTarget == null)
        {
            return;
        }

        Vector3 dir = (ViewTarget.position
                        + transform.TransformDirection(ViewTargetPosOffset)
                        - transform.position).normalized;

        // Rotation eases toward the target at a rate of 12 times the frame time, while position
        // snaps to the pivot every frame so the animation alone moves the camera.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir, Vector3.up), 12f * Time.deltaTime);
        transform.position = kCameraMovingPivot.position;
    }

    /// <summary>
    /// 인덱스에 해당하는 애니메이션을 구한다.
    /// </summary>
    /// <param name="iAnimationIndex">-1이면 순차 또는 랜덤으로 선택된다.</param>
    public virtual AnimationClip GetAnimationByIndex(int iAnimationIndex = -1)
    {
        // Mathf.Max means a negative index needs only one clip, while an explicit index must be
        // below the clip count.
        if (ltCommonAnimClips == null || ltCommonAnimClips.Count <= Mathf.Max(iAnimationIndex, 0))
        {
            return null;
        }

        if (iAnimationIndex < 0 && bUseSeqAnimIndex)
        {
            // The index advances and wraps, so with 3 clips the picks run 0, 1, 2, 0. A null clip
            // in that slot falls through to a random pick.
            iSeqAnimationIndex = (iSeqAnimationIndex + 1 >= ltCommonAnimClips.Count) ? 0 : iSeqAnimationIndex + 1;
            if (iSeqAnimationIndex < ltCommonAnimClips.Count && ltCommonAnimClips[iSeqAnimationIndex] != null)
            {
                return ltCommonAnimClips[iSeqAnimationIndex];
            }
        }

        if (iAnimationIndex >= 0)
        {
            return ltCommonAnimClips[iAnimationIndex];
        }
        // Reached for a negative index when sequential picking is off or when the sequential slot
        // held a null clip.
        return ltCommonAnimClips[Random.Range(0, ltCommonAnimClips.Count)];
    }

    /// <summary>
    /// 애니메이션을 설정한다.
    /// </summary>
    /// <param name="iAnimationIndex">-1이면 순차 또는 랜덤으로 설정 된다.</param>
    public virtual void SetAnimation(GameObject kViewTarget, int iAnimationIndex = -1)
    {
        SetAnimation(kViewTarget, GetAnimationByIndex(iAnimationIndex));
    }

    /// <summary>
    /// 이름으로 애니메이션을 설정한다. 찾지 못하면 랜덤으로 설정 된다.
    /// </summary>
    public virtual void SetAnimation(GameObject kViewTarget, string strAnimClipName)
    {
        if (string.IsNullOrEmpty(strAnimClipName))
        {
            return;
        }

        // Spaces are stripped and names are compared in lower case, so "Cam Zoom" matches a clip
        // named "camzoom".
        if (strAnimClipName.Contains(" "))
        {
            strAnimClipName = strAnimClipName.Replace(" ", string.Empty);
        }

        AnimationClip kAnimationClip = ltCommonAnimClips.Find(x => x.name.ToLower() == strAnimClipName.ToLower());
        if (kAnimationClip == null)
        {
            if (ltCommonAnimClips == null || ltCommonAnimClips.Count <= 0)
            {
                return;
            }
            kAnimationClip = ltCommonAnimClips[Random.Range(0, ltCommonAnimClips.Count)];
        }
        SetAnimation(kViewTarget, kAnimationClip);
    }

    public virtual void SetAnimation(GameObject kViewTarget, AnimationClip kAnimationClips)
    {
        if (kAnimationClips == null)
        {
            return;
        }

        LDPawn kPawn = kViewTarget.GetComponent<LDPawn>();
        if (kPawn != null)
        {
            // A pawn target is viewed at its head locator, while any other object leaves the
            // previous ViewTarget unchanged.
            ViewTarget = kPawn.kLocaleChunk.FindLocator(LDEFXAttachSlot.Attach_Head).transform;
        }
        if (ViewTarget != null && kAnimationClips != null)
        {
            // Places the template at the given target object's transform.
            kCameraTemplate.transform.position = kViewTarget.transform.position;
            kCameraTemplate.transform.rotation = kViewTarget.transform.rotation;
            if (kAnimator != null)
            {
                ReplaceOverrideClip(strAnimationdefault, kAnimationClips);
                kAnimator.Play(strAnimationState);
                // The camera is snapped to the pivot and turned to face the target at once, so it
                // starts in pose instead of turning toward the target over the next frames.
                transform.position = kCameraMovingPivot.position;
                transform.rotation = Quaternion.LookRotation((ViewTarget.position - transform.position).normalized, Vector3.up);
            }
        }
    }

    /// <summary>
    /// 기본 애니메이션 자리에 지정한 클립을 덮어쓴다.
    /// </summary>
    public void ReplaceOverrideClip(string strOverrideDefaultAnim, AnimationClip kAnimationClip)
    {
        // The override controller is created once, wrapping the Animator's original controller,
        // and then reused for every later clip swap. kAnimator must already be set before the
        // first call.
        if (kOverrideController == null)
        {
            kOverrideController = new AnimatorOverrideController();
            kOverrideController.name = "CustomCameraOverrideController";
            kOverrideController.runtimeAnimatorController = kAnimator.runtimeAnimatorController;
            kAnimator.runtimeAnimatorController = kOverrideController;
        }

        kOverrideController[strOverrideDefaultAnim] = kAnimationClip;
        // A zero-length update applies the new clip immediately.
        kAnimator.Update(0f);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (kOverrideController != null)
        {
            if (kOverrideController.clips != null)
            {
                // Each entry of the override controller's clip array is cleared before the
                // reference is dropped.
                for (int i = 0; i < kOverrideController.clips.Length; i++)
                {
                    kOverrideController.clips[i] = null;
                }
            }
            kOverrideController = null;
        }
    }
}

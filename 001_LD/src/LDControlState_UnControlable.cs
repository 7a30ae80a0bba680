/*
 * Runs a pawn state that applies a disabling effect and undoes it on leaving. The chosen style is
 * stored in enCurrentStyle. OnEnterState applies it, and OnLeaveState restores the default
 * animation speed and clears it. Stone, shock and freeze hold the idle pose at zero animation
 * speed, and stone and freeze also overlay a random texture from a shared sheet. Stun and stop
 * play the stun animation.
 */
using UnityEngine;

public class LDControlState_UnControlable : LDControlState
{
    public TypeConverter.TYPE enCurrentStyle = TypeConverter.TYPE.UNDIFINED;
    public bool bWasStateEntered = false;

    /// <summary>
    /// Shared by every instance and loaded on first use by SetAffectionStyle. If the load fails, it
    /// is tried again on the next call.
    /// </summary>
    protected static ResourceSheet kVariationTextureSheet;

    public override void OnInitialize()
    {
        base.OnInitialize();
    }

    public override void OnAnimationEvent(string strEventName) {
        base.OnAnimationEvent(strEventName);
    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        bWasStateEntered = true;

        SetAffectionStyle(enCurrentStyle, false);
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();

        if (!kLDPlayerController.GetPause()) {
            kPawn.SetAnimationSpeed( kLDPlayerController.GetDefaultAnimationSpeed() );
        }

        SetAffectionStyle(enCurrentStyle, true);

        bWasStateEntered = false;
    }

    public override void OnUpdateState()
    {
        base.OnUpdateState();
    }
    
    public virtual void SetVariationAffectedTexture(string strAffectionGroupName, bool bRestore) {
        // Restoring only sets _OverlayPower to 0 and leaves the texture in place. Applying picks a
        // random texture from the named group and sets the power to 1. An empty group yields index
        // 0, which GetResourceObjectByType turns into null, so no texture is set.
        if (!string.IsNullOrEmpty(strAffectionGroupName) && kVariationTextureSheet != null) {
            if (!bRestore) {
                ResourceSheet.ResourceData kTextureResourceData = kVariationTextureSheet.GetResourceData(strAffectionGroupName);

                if (kTextureResourceData != null) {
                    Texture kTexture = kTextureResourceData.GetResourceObjectByType<Texture>( Random.Range(0, kTextureResourceData.GetResourceObjectCount()) );

                    if (kTexture != null)
                        kLDPawn.SetMaterialTexture("_OverlayTex", kTexture);
                }
            }

            kLDPawn.SetMaterialValue("_OverlayPower", (bRestore == true) ? 0.0f : 1.0f);
        }
    }

    public void SetAffectionStyle(TypeConverter.TYPE enAffectionStyle, bool bRestored)
    {
        if (kVariationTextureSheet == null) {
            GameObject prefabVariationTable = LDResourceManager.LoadBundlePrefab("Effects/Sharing/common_affection_variations");

            if (prefabVariationTable != null)
                kVariationTextureSheet = prefabVariationTable.GetComponent<ResourceSheet>();

            if (kVariationTextureSheet == null)
                Debug.LogError("LDControlState_UnControlable::SetAffectionStyle - kVariationTable was not loaded..");
        }

        if (enAffectionStyle != TypeConverter.TYPE.UNDIFINED) {
            // Visuals change while the state is active or when restoring. A call with bRestored
            // false outside the state only records the style below, for OnEnterState to apply.
            if (bWasStateEntered || (!bWasStateEntered && bRestored))
            {
                switch (enAffectionStyle)
                {
                    case TypeConverter.TYPE.STONE:
                    case TypeConverter.TYPE.SHOCK:
                    case TypeConverter.TYPE.FREEZE:
                        SetAnimationState(AnimationState.State_Idle);

                        if (!kLDPlayerController.GetPause()) {
                            kPawn.SetAnimationSpeed(bRestored ? kLDPlayerController.GetDefaultAnimationSpeed() : 0.0f);
                        }

                        if (enAffectionStyle == TypeConverter.TYPE.STONE)
                            SetVariationAffectedTexture("VariationTex_Stone", bRestored);
                        else if (enAffectionStyle == TypeConverter.TYPE.FREEZE)
                            SetVariationAffectedTexture("VariationTex_Ice", bRestored);

                        break;

                    case TypeConverter.TYPE.STUN:
                        SetAnimationState(AnimationState.State_Stun);
                        break;

                    case TypeConverter.TYPE.STOP:
                        kLDPawn.ReplaceOverrideClip(AnimationState.State_Stun, 1);
                        SetAnimationState(AnimationState.State_Stun);
                        break;
                }
            }

            // A restore resets the stored style to UNDIFINED, so a second restore changes nothing.
            // UNDIFINED input is ignored entirely, including here.
            enCurrentStyle = bRestored == true ? TypeConverter.TYPE.UNDIFINED : enAffectionStyle;
        }
    }
}

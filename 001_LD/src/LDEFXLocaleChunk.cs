/*
 * Spawns effect prefabs for an owner and places them on named locators. OnFXSpawnEvent loads a
 * reserved asset through the pool and hands it to AttachToOwner. AttachToOwner places the object
 * according to the attachment's flags and drops it if the owner is on the UI layer without UI
 * support. It also registers the object with the overlay camera while the controller's direction
 * status is on. TextureCache preloads each reserved asset that is not yet pooled.
 */
using System;

using UnityEngine;

public class LDEFXLocaleChunk : EFXLocaleChunk
{
    public virtual LDEFXLocator FindLocator(LDEFXAttachSlot enAttachSlot) {
        // Looks up the locator named after the enum member, so locators must match LDEFXAttachSlot
        // member names exactly. A match that is not an LDEFXLocator yields null.
        return (FindLocator(EnumUtility.GetEnumNameByType<LDEFXAttachSlot>(enAttachSlot)) as LDEFXLocator);
    }
            
    public virtual void OnFXSpawnEvent(int iInfoIndex)
	{
        EFXLocaleChunk.ReserveSource kReserveSource = GetReserveSource(iInfoIndex);

        // An empty path or the string "0" means there is no asset for this slot.
        if (kReserveSource != null && !string.IsNullOrEmpty(kReserveSource.strAssetPath) && kReserveSource.strAssetPath != "0")
		{
            // Spawned at (1000, 0, 1000) and then moved by AttachToOwner. If no locator matches,
            // AttachToOwner returns early and the object stays there.
            GameObject AttachmentGameObject = LDResourceManager.LoadBundlePrefabUsingPool(kReserveSource.strAssetPath, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one) );

            if (AttachmentGameObject != null) {
                AttachToOwner(AttachmentGameObject);

                if (Singleton<GameManager>.instance != null && (Singleton<GameManager>.instance.AppStateManager != null && 
                    Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY))

                    AttachmentGameObject.tag = "SPAWNED_FX";
            }
        }
	}
	
	public override void AttachToOwner(GameObject kGameObject)
	{
        EFXAttachment kEFXAttachment = kGameObject.GetComponent<EFXAttachment>();

        if (kEFXAttachment == null)
			return;
		
        EFXLocator kEFXLocator = FindLocator(kEFXAttachment.strSpotName);
		
		if (kEFXLocator == null)
			return;
		
        // When attached, the object becomes a child of the locator at its origin. The scale is
        // reset afterwards in either case.
        if (kEFXAttachment.bAttach)
		{
            kGameObject.transform.parent = kEFXLocator.transform;
            kGameObject.transform.localPosition = Vector3.zero;
            kGameObject.transform.localRotation = Quaternion.identity;
        }

        kGameObject.transform.localScale = Vector3.one;

        EFXScaler kEFXScaler = kGameObject.GetComponent<EFXScaler>();

        // With an EFXScaler, the rotated offset goes to the scaler instead of into the position.
        // Unattached objects are moved onto the locator first.
        if (kEFXScaler)
        {
            if (!kEFXAttachment.bAttach)
            {
                kGameObject.transform.position = kEFXLocator.transform.position;

                kEFXScaler.SetScale(kEFXLocator.transform, transform.rotation * kEFXAttachment.vDeltaPosition);
            }
            else
            {
                kEFXScaler.SetScale(transform.rotation * kEFXAttachment.vDeltaPosition);
            }
        }
        else
        {
            // Axis X turns the offset by the owner's rotation, and any other axis uses the
            // locator's rotation. This sets the world position, so it overrides the zero local
            // position given on attach.
            kGameObject.transform.position = kEFXAttachment.enPositionAxis == EFX_Axis.EFX_AXIS_X ? 
                kEFXLocator.transform.position + transform.rotation * (kEFXAttachment.vDeltaPosition) : 
                kEFXLocator.transform.position + kEFXLocator.transform.rotation * kEFXAttachment.vDeltaPosition;
        }

        kGameObject.transform.rotation = kEFXAttachment.enRotationAxis == EFX_Axis.EFX_AXIS_X ?
            transform.rotation * Quaternion.Euler(kEFXAttachment.vDeltaRotation) :
            kEFXLocator.transform.rotation * Quaternion.Euler(kEFXAttachment.vDeltaRotation);
		
        if (kEFXAttachment.bFaceToView)
            kGameObject.transform.position = CalcStepSideView(this.transform, kGameObject.transform.position);

        // On a UI-layer owner, effects without bUseUI are destroyed. The rest get a render queue
        // based on the nearest UIPanel, so a startingRenderQueue of 3000 gives 3000 - 3000 + 5 =
        // 5.
        if (this.gameObject.layer == LayerMask.NameToLayer("UI")) {

            if (!kEFXAttachment.bUseUI) {           
                Destroy(kGameObject);
                return;
            }
            else {
                UIPanel kPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);
                
                if ( kPanel != null) {                
                    if (kGameObject.GetComponent<EFXUIRenderQueue>() == null) {
                        kGameObject.AddComponent<EFXUIRenderQueue>().iRenderQueue = kPanel.startingRenderQueue - 3000 + 5;
                    }
                    else {
                        kGameObject.GetComponent<EFXUIRenderQueue>().iRenderQueue = kPanel.startingRenderQueue - 3000 + 5;
                    }
                }
            }
        }

        LDPawn kLDPawn = this.gameObject.GetComponent<LDPawn>();

        if (kLDPawn != null && kLDPawn.kLDPlayerController != null && kLDPawn.kLDPlayerController.GetDirectionStatus()) {
            FXSpotOverlayCamera kOverlapEffect = kLDPawn.kLDPlayerController.GetOverlayEffect();

            if (kOverlapEffect != null)
                kOverlapEffect.AddSubject(kGameObject, FXSpotOverlayCamera.LayerSearchOption.Type_ImmediateChilds);
        }
	}
    
    public virtual void TextureCache() {
        for (int i = 0; i < ltReserveSources.Count; i++) {

            // Assets already pooled are skipped. Each other asset is loaded once, passed to
            // ResourceManager.TextureCache, then returned to the pool, or destroyed if the pool
            // refuses it.
            if (Singleton<GameManager>.instance.LDPoolManager.HasPoolKey(ltReserveSources[i].strAssetPath))
                continue;

            GameObject AttachmentGameObject = LDResourceManager.LoadBundlePrefabUsingPool(ltReserveSources[i].strAssetPath);

            ResourceManager.TextureCache(AttachmentGameObject);

            if (!Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(AttachmentGameObject))
            {
                UnityEngine.Object.Destroy(AttachmentGameObject);
            }
        }
    }
}

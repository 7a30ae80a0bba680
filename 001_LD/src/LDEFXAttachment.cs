/*
 * Sends an effect attachment back to the pool manager instead of destroying it; the base destroy
 * runs only when the pool refuses it. Time updates stop once the object is pooled, and
 * OnInitialize clears that flag for reuse.
 */
using UnityEngine;

using CALDATO;

public class LDEFXAttachment : EFXAttachment
{
    public LDEFXAttachSlot enAttachSlot;

    private bool bReturnedToPool = false;

	public override void OnInitialize()
	{
        base.OnInitialize();

        fAccumTime = 0.0f;
        bReturnedToPool = false;

        if (bAutoDestroy && bSmoothDestroy)
            OnAdjustSmoothAlpha(1.0f);
	}

    public override void OnUpdateTimeStamp()
    {
        if (!bReturnedToPool)
            base.OnUpdateTimeStamp();
    }

    public override void OnDestroyObject() {
        bReturnedToPool = Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(this.gameObject);

        if (!bReturnedToPool) {
            base.OnDestroyObject();
        }
    }
}

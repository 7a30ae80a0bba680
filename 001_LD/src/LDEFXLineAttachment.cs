/*
 * Points every Beam under this effect from the effect's own position to a target locator found by
 * name in another chunk. If no locator has that name, nothing changes.
 */
using UnityEngine;

using CALDATO;

public class LDEFXLineAttachment : LDEFXAttachment
{
    public LDEFXAttachSlot enTargetAttachSlot;
    public string strTargetSpotName = EFXAttachment.strEmptyName;
    public Vector3 vTargetDeltaPosition = Vector3.zero;

    public void SetLineInfo(LDEFXLocaleChunk TargetLocaleChunk) {
        Vector3 vTarget = transform.position;
        EFXLocator Locator = TargetLocaleChunk.FindLocator(this.strTargetSpotName);

        if (Locator == null)
            return;

        // The offset is turned by the locator's rotation, so it follows the locator's facing.
        vTarget = Locator.transform.position + Locator.transform.rotation * vTargetDeltaPosition;

        Beam[] kBeams = this.transform.GetComponentsInChildren<Beam>(true);

        foreach (Beam kBeam in kBeams)
        {
            kBeam.SetSource(this.transform.position);
            kBeam.SetTarget(vTarget);
        }
    }
}

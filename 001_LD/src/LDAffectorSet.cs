/*
 * Specializes the base affector set: typed shortcuts walk from the owning controller to its player
 * controller and pawn. Removing an affector also raises the controller's OnAffectorRemove
 * callback, but only when the owner is an LDAffectorsController.
 */
using UnityEngine;

public class LDAffectorSet : AffectorSet
{
    public LDAffectorsController kAffectorController { get { return kAffectorsOwner as LDAffectorsController; } }
    public LDPlayerController kPlayerController { get { return kAffectorController.kPlayerController; } }
    public LDPawn kPawn
    {
        get
        {
            return kPlayerController.GetLDPawn();
        }
    }

    public override void RemoveAffector(Affector kAffector)
    {
        base.RemoveAffector(kAffector);
        if (kAffectorController != null)
        {
            if (kAffectorController.OnAffectorRemove != null)
                kAffectorController.OnAffectorRemove((kAffector));
        }
    }
}

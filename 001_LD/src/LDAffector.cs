/*
 * Gives affectors a slot for an effect object and resolves their pawn and controller through the
 * owner of their affector set.
 */
using UnityEngine;

public class LDAffector : Affector
{
    public GameObject kEFXObject;

    public LDPawn kPawn
    {
        get { return kPlayerController.GetPossessePawn() as LDPawn; }
    }
    public LDPlayerController kPlayerController
    {
        get { return kAffectorSet.GetAffectorOwner().kController as LDPlayerController; }
    }
}

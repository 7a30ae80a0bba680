/*
 * Projectile that reports hits to the skill entity that launched it. A trigger contact with
 * anything other than itself or another projectile goes to OnHitTargets. OnHitTargets gathers the
 * player controllers of hit pawns and passes them, with this projectile, to the instigator.
 * Destruction notifies the instigator through OnDestroyProjectile.
 */
using System.Collections.Generic;

using UnityEngine;
using Debug = UnityEngine.Debug;

public class LDProjectile : Projectile
{        
    public LDSkillEntity kInstigator;
    public LDPawn kTargetPawn;

    public override void OnTriggerEnter(Collider kInstigatedBy)
    {
        if (kInstigatedBy.gameObject != null && kInstigatedBy.gameObject != gameObject 
            && kInstigatedBy.gameObject.GetComponent<Projectile>() == null)
        {
            OnHitTargets(new GameObject[] { kInstigatedBy.gameObject });
        }
    }

    public override void OnHitTargets(GameObject[] arrSubjects)
    {
        List<LDPlayerController> listPlayerController = new List<LDPlayerController>();

        foreach (GameObject pawnObject in arrSubjects)
        {
            // Objects without a pawn or controller are skipped, so the instigator can receive an
            // empty array.
            LDPawn kLDPawn = pawnObject.GetComponent<LDPawn>();
            if (kLDPawn != null && kLDPawn.kLDPlayerController != null)
            {
                listPlayerController.Add(kLDPawn.kLDPlayerController);
            }
        }

        if (kInstigator != null)
        {
            kInstigator.OnHItProjectile(this, listPlayerController.ToArray());
        }
    }

    public override void OnTerminate()
    {        
        Destroy(gameObject);
    }

    public virtual void OnDestroy()
    {
        if (kInstigator != null)
        {
            kInstigator.OnDestroyProjectile(this);
        }
    }
}

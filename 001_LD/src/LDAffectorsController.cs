/*
 * Manages the player's affectors. It maps each affector class name to the set class that will hold
 * affectors of that kind. It raises OnAffectorAdd after each successful add, while LDAffectorSet
 * raises OnAffectorRemove when an affector is removed from a set.
 */
using UnityEngine;
using System;

public class LDAffectorsController : AffectorsController
{
    public Action<Affector> OnAffectorAdd;
    public Action<Affector> OnAffectorRemove;
	
    public LDPlayerController kPlayerController { get { return kController as LDPlayerController; } }
    public LDPawn kPawn { get { return kPlayerController.GetLDPawn(); } }

    public override void OnInitialize()
    {
        // Keys are full type names from ToString, so each affector type is paired with its own set
        // class.
        AddAffectorSetClasses(typeof(LDAffector_StatBuff).ToString(), typeof(LDAffectorSet_StatBuff));
        AddAffectorSetClasses(typeof(LDAffector_UnControlable).ToString(), typeof(LDAffectorSet_UnControlable));
        AddAffectorSetClasses(typeof(LDAffector_DotAttack).ToString(), typeof(LDAffectorSet_DotAttack));
		AddAffectorSetClasses(typeof(LDAffector_Condition).ToString(), typeof(LDAffectorSet_Condition));
		AddAffectorSetClasses(typeof(LDAffector_Shield).ToString(), typeof(LDAffectorSet_Shield));
        AddAffectorSetClasses(typeof(LDAffector_Slow).ToString(), typeof(LDAffectorSet_Slow));
    }


    /// <summary>
    /// 버프들을 제거한다. Type -1이면 모두
    /// </summary>
    public virtual void RemoveAffector(int Type = -1)
    {
        foreach (AffectorSet affectorsSet in this.dicAffectorSets.Values)
        {
            foreach (Affector affector in affectorsSet.GetAffectorsToArray())
            {
                LDAffector_StatBuff buff = affector as LDAffector_StatBuff;
                if (buff != null)
                {
                    // Type -1 removes every stat buff; any other Type removes only buffs whose
                    // BuffIFF equals it. Affectors that are not stat buffs are never removed here.
                    if (Type == -1 || buff.kProperty.BuffIFF == Type)
                    {
                        affectorsSet.RemoveAffector(affector);
                    }
                }
            }
        }
    }

    public override bool AddAffector(Affector kAffector)
    {
        bool result = base.AddAffector(kAffector);
        // The callback fires only when the base add succeeded.
        if (result && OnAffectorAdd != null)
            OnAffectorAdd(kAffector);

        return result;

    }
}

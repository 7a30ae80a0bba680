/*
 * Heals multiple targets and also judges whether automatic use is worthwhile. ValidateCondition
 * and ValidateAutoSkill both fill arrAffectTargets from kTargetAgent. OnEnter_Affecting heals each
 * target with an amount built from the caster's SPC, an attribute-versus bonus and the target's
 * SPR. ValidateAutoSkill estimates a similar amount to decide whether any target needs healing.
 */
using UnityEngine;

public class SKILL_HEAL : LDSkillEntity
{
	public override void OnEnter_Ready()
    {   
		base.OnEnter_Ready();
	}

// --> WAITING
	public override bool ValidateCondition()
	{
		bool bIsEnable = base.ValidateCondition();
		
		if(bIsEnable)
		{		
			AddAffectionTargets(kLDPlayerController.FindTarget(kTargetAgent));

			if(arrAffectTargets == null || arrAffectTargets.Length <= 0)
				bIsEnable = false;
		}

		return bIsEnable;
	}	
// <-- WAITING


// --> CASTING
	public override void OnEnter_Casting()
	{
		base.OnEnter_Casting();
	}
	
// --> AFFECTING
	public override void OnEnter_Affecting()
	{
	    string strInstanceEffectGUID = string.Empty;
	    if(arrAffectTargets != null)
	    {
	        if(iAccumContinuousApplyedCount <= 0 && kProperty.SkillInstanceEffectValue == 0)
	            strInstanceEffectGUID = ProcessInstanceEffect();
	
	        
	        foreach(LDPlayerController kPlayerController in arrAffectTargets)
	        {
	            // Buffs and per-target instance effects apply only the first time a target is
	            // reached in the cast.
	            if(CheckInAffectedTargets(kPlayerController) == false)
	            {
	                if(kProperty.SkillInstanceEffectValue == 1)
	                    strInstanceEffectGUID = ProcessInstanceEffect();
	                    
	                // apply spec buff to target
	                ProcessBuff(kPlayerController);
	                AddOverappedTarget(kPlayerController);
	            }
	
					// The bonus table belongs to the caster and is indexed by the target's
					// attribute; the target's SPR is then added on top.
					float fHealAmount = float.Parse(kProperty.MainValue) + kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC) + kLDPlayerController.GetLDPawnStat().VersusAttributeSPCArray[kPlayerController.GetLDPawnStat().AttributeIndex];
					fHealAmount += kPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPR);
					
					// The heal is divided over SkillDamageCount ticks; for example, 300 over 3
					// gives 100 per tick.
					if(kProperty.SkillDamageCount > 1)
						fHealAmount /= Mathf.Max(kProperty.SkillDamageCount, 1);
	
	           	// Passes the caster's GOING_HEAL stat and TypeValueList[0] to Heal along with the
	           	// amount.
	           	kPlayerController.Heal(fHealAmount, kLDPlayerController.GetLDPawnStat().GroupIdx, kLDPlayerController.GetLDPawnStat().TeamNumber, kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.GOING_HEAL), strInstanceEffectGUID, float.Parse(kProperty.TypeValueList[0]));
	
	            if(string.IsNullOrEmpty(kProperty.DamagedEffect) == false && kProperty.DamagedEffect != "0")
	            {
	                GameObject objDEffect = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.DamagedEffect, Variable.GetVector3(1000f, 0, 1000f), Quaternion.Euler(Vector3.one));
	                
	                if(objDEffect != null)
	                {                       
	                    kPlayerController.GetLDPawn().EFXAttachToLocator(objDEffect);
					}
	            }
	        }
	        
	        iAccumContinuousApplyedCount += (iContinuousApplyedCount - iAccumContinuousApplyedCount);
	    }
	
	    
	    base.OnEnter_Affecting();
	}

	
// <-- AFFECTING 

	public override void OnEnter_Finish()
	{

    }
// <-- CASTING

	public override void OnUpdate_Ready()
	{
	}
	
	public override void OnUpdate_Casting()
	{
	}
	
	public override void OnUpdate_Affecting()
	{

	}
	
	public override void OnUpdate_Finish()
	{
	}
	
	/// <summary>
	/// Returns true at the first target that would benefit, and false when no targets are found or
	/// none qualifies.
	/// </summary>
	public override bool ValidateAutoSkill()
	{
		AddAffectionTargets(kLDPlayerController.FindTarget(kTargetAgent));
			
		if(arrAffectTargets == null || arrAffectTargets.Length <= 0)
			return false;
			
		for(int i = 0; i<arrAffectTargets.Length; i++)
		{
			// The estimate multiplies MainValue by the target's ActiveHealRate before adding the
			// same bonuses.
			float fHealAmount = float.Parse(kProperty.MainValue) * arrAffectTargets[i].GetLDPawnStat().ActiveHealRate + kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPC) + kLDPlayerController.GetLDPawnStat().VersusAttributeSPCArray[arrAffectTargets[i].GetLDPawnStat().AttributeIndex];
   		                
   		    fHealAmount += arrAffectTargets[i].GetLDPawnStat().GetData(TypeConverter.TYPE.SPR);
   		    
   		    // When max HP is more than twice the heal, the missing HP must exceed the heal (for
   		    // example, 1000 max and a 300 heal need over 300 missing); otherwise the target must
   		    // be below 70% HP.
   		    if(arrAffectTargets[i].GetLDPawnStat().GetMaxHP() > fHealAmount * 2)
   		    {
   		    	if(arrAffectTargets[i].GetLDPawnStat().GetMaxHP() - arrAffectTargets[i].GetLDPawnStat().HP > fHealAmount)
   		    		return true;
   		    }else
   		    {
   		    	if(arrAffectTargets[i].GetLDPawnStat().HP / arrAffectTargets[i].GetLDPawnStat().GetMaxHP() < 0.7f)
   		    		return true;
   		    }
   		}
   		return false;
	}
}

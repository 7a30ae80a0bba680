/*
 * Basic attack built on the skill state machine, with a cost, optional target switching,
 * projectiles and recovery on hit. BeginState sets the cooldown, and ValidateCondition checks that
 * the caster can attack and finds targets. OnEnter_Casting pays the cost and picks targets, then
 * spawns projectiles, moves to the next state or, in a continuous cast, runs OnEnter_Affecting
 * directly. OnEnter_Affecting deals normal-attack damage and gives the caster life steal, HP per
 * hit and MP per hit. OnFinishedAnimation ends a continuous cast and restores state once no
 * projectiles remain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SKILL_NORMALATTACK : LDSkillEntity
{
	/// <summary>
	/// Built from the table entry in TypeValueList[0] the first time a switch happens, then kept
	/// for later casts.
	/// </summary>
	public TargetBase ChangeTargetAgent = null;
	
	public override void BeginState()
	{
		base.BeginState();
		// The cooldown is the longer of the attack cooldown and Cooltime_Limit; for example, 0.8
		// and 0.5 give 0.8.
		kAgentOwner.fUsableCoolTime = Mathf.Max(kLDPlayerController.GetLDPawnStat().GetAttackCoolDown(), kProperty.Cooltime_Limit);
	}

	public override void OnEnter_Ready()
    {
		base.OnEnter_Ready();
	}

// --> WAITING
	public override bool ValidateCondition()
	{
		bool bIsEnable = true;

		// Fails when the caster is dead or blinded, or is out of range even with the
		// SKILL_USE_ADD_DISTANCE allowance. It also fails when mana is short, or when paying an HP
		// cost would leave zero HP or less.
		if(kLDPlayerController.GetLDPawnStat().HP <= 0 || 
		    kLDPlayerController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_BLIND) ||   
			kLDPlayerController.IsAttackRange(TableManager.GetFixCByParameter("SKILL_USE_ADD_DISTANCE").Value) == false || 
			(kProperty.CostType == SKILL_COST_TYPE.COST_MANA && kLDPlayerController.GetLDPawnStat().MP < kLDAgentOwner.fManaCost)||
			(kProperty.CostType == SKILL_COST_TYPE.COST_HP && kLDPlayerController.GetLDPawnStat().HP - kLDAgentOwner.fManaCost <=0)
		)
			bIsEnable = false;
		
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
		// The cost is paid on every non-continuous cast but only on the first pass of a continuous
		// one.
		if(!bContinuous || bContinuous && iContinuousApplyedCount == 0)
		{
			switch(kProperty.CostType)
			{
				case SKILL_COST_TYPE.COST_MANA:
					kLDPlayerController.GetLDPawnStat().MP -= kLDAgentOwner.fManaCost;
					break;
				case SKILL_COST_TYPE.COST_HP:
					kLDPlayerController.GetLDPawnStat().HP -= kLDAgentOwner.fManaCost;
					break;	
			}
		}
		
		iContinuousApplyedCount++;
		
		 // With at least two type values and no confusion, TypeValueList[1] is the chance to use
		 // the alternative targeting; for example, 0.25 gives a one-in-four chance, and a confused
		 // caster always uses the normal agent.
		 if(kProperty.TypeValueList.Count >= 2 && kLDPlayerController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_CONFUSION) == false)
		{
			if(Util.GetRandomValue(0f, 1f) <= float.Parse(kProperty.TypeValueList[1]))
			{
				if(ChangeTargetAgent == null)
				{
					// The table index is stored as a float string, so it is parsed and then
					// rounded.
					var ChainTargetInfo = TableManager.GetSkillTargetByTargetIndex	(Mathf.RoundToInt(float.Parse(kProperty.TypeValueList[0])));	
					ChangeTargetAgent = TargetGenerator.GenerateTarget(ChainTargetInfo.Target_Type, ChainTargetInfo.Target_Count, ChainTargetInfo.Target_Value);		
				}
				AddAffectionTargets(kLDPlayerController.FindTarget(ChangeTargetAgent));
			}else
				AddAffectionTargets(kLDPlayerController.FindTarget(kTargetAgent));
		}
		else
			AddAffectionTargets(kLDPlayerController.FindTarget(kTargetAgent));
		
		// When no targets are found the cast ends, but a continuous cast does not restore its
		// state here.
		if(arrAffectTargets.Length <= 0)
		{
			if(!bContinuous)
				RestoreState();
			return;
		}
		
		if(HasProjectileClasses())
		{
			LDProjectile kProjectile = SpawnProjectile(kProperty.ProjectileEffect);	
			if(kProjectile != null)
			{							
				LDProjectile_Extends ExtProj = kProjectile.GetComponent<LDProjectile_Extends>();
				
				// A single-action projectile carries every living target and aims at the centre of
				// their bounds; otherwise one projectile is sent per target.
				if(ExtProj != null && ExtProj.bSingleAction)
				{
					List<LDPawn> AffectedPawn = new List<LDPawn>();
					foreach(LDPlayerController PlayerController in  arrAffectTargets)
					{
						if(PlayerController.GetLDPawn() == null)
							continue;	
						if(PlayerController.GetCurrentState() is LDControlState_Die)
							continue;	
						AffectedPawn.Add(PlayerController.GetLDPawn());
					}
					
					List<Transform> AffectedTransform = new List<Transform>();
					foreach(LDPlayerController PlayerController in arrAffectTargets)
					{
						if(PlayerController.GetPawnTransform() != null)
							AffectedTransform.Add(PlayerController.GetPawnTransform());
					}
					Bounds pawnBounds = ExtProj.TransformListToBounds(AffectedTransform.ToArray());	
				
					ExtProj.ltTargetPawns = new List<LDPawn>(AffectedPawn.ToArray());
					if(ExtProj.bFireToGround == true)
					{
						kProjectile.transform.position = pawnBounds.center;
						kProjectile.transform.rotation = Quaternion.identity;
					
					}
					else
					{
						AdjustProjectileLocation(kProjectile);
						ExtProj.vSingleShotDestination = pawnBounds.center;
						ExtProj.SetPrevDirection(Vector3.Normalize(pawnBounds.center - ExtProj.transform.position));
					}
				}
				else
				{
					foreach(LDPlayerController PlayerController in arrAffectTargets)
					{
						// The first target reuses the projectile already spawned, and each later
						// target gets a new one.
						kProjectile = (arrAffectTargets[0] == PlayerController) ? kProjectile : SpawnProjectile(kProperty.ProjectileEffect);					
						if(kProjectile != null)
						{
							kProjectile.kTargetPawn = PlayerController.GetPossessePawn() as LDPawn;
							AdjustProjectileLocation(kProjectile);
						}
					}
				}
				// Cleared so that OnEnter_Affecting in this class finds no targets and deals no
				// direct damage for a projectile cast.
				arrAffectTargets = null;
				
				// On the first application the affected list is emptied, so buffs can apply again
				// to targets of this cast.
				if(iContinuousApplyedCount == 1)
					ltAffectedTargets.Clear();
			}
		}else if(!bContinuous)
		{
			// Without projectiles, a single cast advances the state normally, while a continuous
			// one applies damage at once.
			NextState();
		}else
		{
			OnEnter_Affecting();
		}
    }
	
// --> AFFECTING
	public override void OnEnter_Affecting()
    {		
		string		strInstanceEffectGUID = string.Empty;
		
		if(arrAffectTargets != null)
		{
			if(iAccumContinuousApplyedCount <= 0 && kProperty.SkillInstanceEffectValue == 0)
				strInstanceEffectGUID = ProcessInstanceEffect();
			
			foreach(LDPlayerController kPlayerController in arrAffectTargets)
			{
				// Targets that are gone or have lost their pawn since they were selected are
				// skipped.
				if(kPlayerController == null || kPlayerController.GetPossessePawn() == null)
					continue;
					
				if(CheckInAffectedTargets(kPlayerController) == false)
				{
					if(kProperty.SkillInstanceEffectValue == 1)
						strInstanceEffectGUID = ProcessInstanceEffect();
						
					// apply spec buff to target
					ProcessBuff(kPlayerController);
					AddOverappedTarget(kPlayerController);
				}

				
				// Normal-attack damage is requested with a base value of 0, attribute 0 and ratio
				// 1, so the result rests on GetAttackDamage's own stat handling.
				LDPlayerController.DamageResult kDamageResult = kLDPlayerController.GetAttackDamage(LDPlayerController.ATTACK_TYPE.NORMAL_ATTACK, kPlayerController, strInstanceEffectGUID, 0, 0, 1f, 0);
				
				kDamageResult.LinkParameter = strInstanceEffectGUID;

				if(kProperty.SkillDamageCount > 1)
					kDamageResult.Damage = kDamageResult.Damage / Mathf.Max(kProperty.SkillDamageCount, 1);
					

				// KillNotify is attached only around TakeDamage, so only a kill from this hit
				// reaches the caster.
				kPlayerController.OnPlayDie += new LDPlayerController._OnPlayDie(kLDPlayerController.KillNotify);
				kPlayerController.TakeDamage(kDamageResult, kLDPlayerController.GetLDPawnStat().GetGroupIndex, kLDPlayerController.GetLDPawnStat().TeamNumber, kProperty.SkillID, kLDPlayerController);
				kPlayerController.OnPlayDie -= new LDPlayerController._OnPlayDie(kLDPlayerController.KillNotify);

				float fVampAmount = 0;
				
				// Life steal uses the damage after splitting; for example, 200 damage with VAMP
				// 0.1 and HP_PER_HIT 5 gives 25.
				if(kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.VAMP) > 0)
					fVampAmount +=(kDamageResult.Damage * kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.VAMP));
					
				if(kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HP_PER_HIT) > 0)
					fVampAmount += kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HP_PER_HIT);

				
				// The caster's SPR, scaled by SPR_HITREGEN, is added only when some vamp or
				// per-hit healing is present.
				if(fVampAmount > 0)
					kLDPlayerController.Heal(fVampAmount + kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.SPR) * TableManager.GetFixCByParameter("SPR_HITREGEN").Value, 
					kLDPlayerController.GetLDPawnStat().GroupIdx, kLDPlayerController.GetLDPawnStat().TeamNumber, 1f, string.Empty, 1f);

					
				// MP per hit is restored separately and does not depend on the HP recovery.
				if(kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.MP_PER_HIT) > 0)
					kLDPlayerController.MPHeal(kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.MP_PER_HIT), kLDPlayerController.GetLDPawnStat().GroupIdx);
			}
			
			iAccumContinuousApplyedCount += (iContinuousApplyedCount - iAccumContinuousApplyedCount);
		}

		
		
		
		base.OnEnter_Affecting();
    }

// <-- AFFECTING 

	public override void OnEnter_Finish()
	{

    }
// <-- FINISH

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
	
	public override void OnFinishedAnimation()
	{
		bContinuous = false;
		// State is restored only once no spawned projectiles remain; otherwise it is left
		// unchanged here.
		if(ltSpawnedProjectiles.Count <= 0)
		{
			RestoreState();
		}
	}
}

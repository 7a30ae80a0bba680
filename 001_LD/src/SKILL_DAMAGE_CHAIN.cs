/*
 * Extends the plural damage skill so that a hit from a first-stage projectile spawns second-stage
 * projectiles toward a new set of targets, which is searched for from the caster. First-stage
 * projectiles are kept in ltSpawnedProjectiles and second-stage ones in
 * ltSecondSpawnedProjectiles. OnHItProjectile chains only from the first list, so a chain goes one
 * hop deep. OnDestroyProjectile and OnFinishedAnimation check both lists, and the skill returns to
 * Ready only when neither list holds a projectile.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class SKILL_DAMAGE_CHAIN : SKILL_DAMAGE_PLURAL
{
	/// <summary>
	/// Holds the second-stage projectiles made by SpawnSecondProjectile; OnDestroyProjectile
	/// removes them, and their count is checked with ltSpawnedProjectiles before returning to
	/// Ready.
	/// </summary>
	public List<LDProjectile> ltSecondSpawnedProjectiles = new List<LDProjectile>();

	public override void OnHItProjectile(LDProjectile kInstigatedBy, LDPlayerController[] arrAffectedTargets)
	{
		// A hit that arrives while the sequence is idle or finished is ignored entirely, including
		// the base damage handling.
		if(kCurrentSequentialState != null &&
			kCurrentSequentialState.enState != SkillEntity.StateType.State_None && 
			kCurrentSequentialState.enState != SkillEntity.StateType.State_Finish)
		{
			if(ltSpawnedProjectiles.Contains(kInstigatedBy))
			{
				// TypeValueList[1] holds the target-table index for the chain; it is parsed as an
				// int.
				var ChainTargetInfo = TableManager.GetSkillTargetByTargetIndex(int.Parse(kProperty.TypeValueList[1]));	
				var ChainTargetAgent = TargetGenerator.GenerateTarget(ChainTargetInfo.Target_Type, ChainTargetInfo.Target_Count, ChainTargetInfo.Target_Value);
				// Chained targets are searched for from the caster, not from the position of the
				// hit.
				var ChainedTargets = kLDPlayerController.FindTarget(ChainTargetAgent);
				var kProjectile = SpawnSecondProjectile(kProperty.ProjectileEffect);		
				if(kProjectile != null)
				{
					LDProjectile_Extends ExtProj = kProjectile.GetComponent<LDProjectile_Extends>();
					
					// A single-action projectile carries all chained targets at once; otherwise
					// one projectile is sent per target.
					if(ExtProj != null && ExtProj.bSingleAction)
					{
						List<LDPawn> AffectedPawn = new List<LDPawn>();
						foreach(LDPlayerController PlayerController in ChainedTargets)
						{
							if(PlayerController.GetLDPawn() == null)
								continue;	
							if(PlayerController.GetCurrentState() is LDControlState_Die)
								continue;	
							AffectedPawn.Add(PlayerController.GetLDPawn());
						}
						
						List<Transform> AffectedTransform = new List<Transform>();
						foreach(LDPlayerController PlayerController in ChainedTargets)
						{
							if(PlayerController.GetPawnTransform() != null)
								AffectedTransform.Add(PlayerController.GetPawnTransform());
						}
						// Dead or pawnless targets are left out of ltTargetPawns, but every target
						// with a pawn transform still counts toward the bounds that set the aim
						// point.
						Bounds pawnBounds = ExtProj.TransformListToBounds(AffectedTransform.ToArray());

					
						ExtProj.ltTargetPawns = new List<LDPawn>(AffectedPawn.ToArray());
						// A ground shot appears at the centre of the bounds; otherwise the
						// projectile starts where the first-stage one hit and flies toward that
						// centre.
						if(ExtProj.bFireToGround == true)
						{
							kProjectile.transform.position = pawnBounds.center;
							kProjectile.transform.rotation = Quaternion.identity;
						}
						else
						{
							AdjustSecondProjectileLocation(kProjectile, kInstigatedBy);
							ExtProj.vSingleShotDestination = pawnBounds.center;
							ExtProj.SetPrevDirection(Vector3.Normalize(pawnBounds.center - ExtProj.transform.position));
						}
					}
					else
					{
						foreach(LDPlayerController PlayerController in ChainedTargets)
						{
							// The first target reuses the projectile already spawned, and each
							// later target gets a newly spawned one.
							kProjectile = (ChainedTargets[0] == PlayerController) ? kProjectile : SpawnSecondProjectile(kProperty.ProjectileEffect);					
							if(kProjectile != null)
							{
								kProjectile.kTargetPawn = PlayerController.GetPossessePawn() as LDPawn;
								AdjustSecondProjectileLocation(kProjectile, kInstigatedBy);
							}
						}
					}
					ChainedTargets = null;
				}
			}
			
			// Base damage for the original hit runs whether or not a chain was spawned.
			base.OnHItProjectile(kInstigatedBy, arrAffectedTargets);
		}
	}

	public virtual void AdjustSecondProjectileLocation(LDProjectile kProjectile, LDProjectile FirstProjectile)
	{
		kProjectile.transform.position = FirstProjectile.transform.position;
		kProjectile.transform.rotation = FirstProjectile.transform.rotation;
	}

	/// <summary>
	/// Loads the prefab, sets this skill as instigator and tracks it, returning null when the asset
	/// or its LDProjectile is missing; an fVelocity above zero, such as 12, replaces the prefab
	/// speed, while the default -1 keeps it.
	/// </summary>
	public virtual LDProjectile SpawnSecondProjectile(string strAssetPath, float fVelocity = -1f)
	{
		GameObject prefabInstance = LDResourceManager.LoadBundlePrefab(strAssetPath);
		
		if(prefabInstance == null)
			return null;
			
		LDProjectile kProjectile = prefabInstance.GetComponent<LDProjectile>();
		
		if(kProjectile == null)
			return null;
		
		kProjectile.fVelocity = (fVelocity > 0f) ? fVelocity : kProjectile.fVelocity;
						
		kProjectile.kInstigator = this;		
		
		ltSecondSpawnedProjectiles.Add(kProjectile);
		
		return kProjectile;	
	}

	public override void OnFinishedAnimation()
	{
		// A non-continuous cast goes to Ready here only when it uses no projectiles; with
		// projectiles, OnDestroyProjectile does it later.
		if(bContinuous == false)
		{
			if(HasProjectileClasses() == false)
				SetSequentialState(StateType.State_Ready, true);
		}
		else
		{
			// A continuous cast returns to Ready if it has no projectile classes, or has them but
			// both projectile lists are already empty.
			if(HasProjectileClasses() == false ||
				(HasProjectileClasses() == true && ltSpawnedProjectiles.Count <= 0 && ltSecondSpawnedProjectiles.Count <= 0))
				SetSequentialState(StateType.State_Ready, true);
		}

		bContinuous = false;
	}
	
	public override void OnDestroyProjectile(LDProjectile kInstigatedBy)
	{
		if(ltSpawnedProjectiles.Contains(kInstigatedBy))
			ltSpawnedProjectiles.Remove(kInstigatedBy);
			
		if(ltSecondSpawnedProjectiles.Contains(kInstigatedBy))
		{
			ltSecondSpawnedProjectiles.Remove(kInstigatedBy);
		}
		
		// Ready is entered once both lists are empty, for example after the last second-stage
		// projectile is destroyed, and only for a non-continuous cast.
		if(ltSpawnedProjectiles.Count <= 0 && ltSecondSpawnedProjectiles.Count <= 0 )
			if(bContinuous == false)
				SetSequentialState(StateType.State_Ready, true);
	}
}

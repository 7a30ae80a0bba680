/*
 * Moves the pawn along a NavMesh path by translating its transform directly. With a target it runs
 * along z toward it and switches to Attack or Idle from the controller's range checks. Without a
 * target it runs to the controller's destination z and goes Idle once within attack range. Each
 * update recomputes the path with OverrideCalculatePath, picks a corner, eases fLerpSpeed toward a
 * target speed and steps toward that corner.
 */
using UnityEngine;

public class LDControlState_Run : LDControlState
{
	/// <summary>
	/// Index of the path corner being steered toward; every OverrideCalculatePath call sets it
	/// again.
	/// </summary>
	public int iPathIndex;
	/// <summary>
	/// Full run speed, reloaded from MoveSpeed on each path calculation.
	/// </summary>
	public float fMoveSpeed;
	/// <summary>
	/// Current eased speed, carried across updates; on entry it starts at a tenth of MoveSpeed.
	/// </summary>
	public float fLerpSpeed;
	/// <summary>
	/// Reused buffer that CalculatePath fills on each update.
	/// </summary>
	public NavMeshPath kNavMeshPath = new NavMeshPath();

	public override void 					OnInitialize()																	{ base.OnInitialize(); }

	public override void 					OnAnimationEvent(string strEventName)											{ base.OnAnimationEvent(strEventName); }
	public override void 					OnEnterState()																	
	{ 
		base.OnEnterState();
		
		// Example: MoveSpeed 5 starts the run at 0.5, which OnUpdateState then ramps up.
		this.fLerpSpeed															= kLDPlayerController.GetLDPawnStat().MoveSpeed * 0.1f;
		SetAnimationState(LDControlState.AnimationState.State_Run);
	}

	public virtual void						OverrideCalculatePath(Vector3 vDestination)										
	{
		fMoveSpeed																= kLDPlayerController.GetLDPawnStat().MoveSpeed;
		
		NavMeshAgent nmAgent													= kLDPawn.GetNavMeshAgent();
		if (nmAgent != null)
		{
			// With a null agent, kNavMeshPath and iPathIndex keep their earlier values. Otherwise
			// corner 0 is skipped (index 1) when it lies exactly on the pawn's position.
			nmAgent.CalculatePath(vDestination, kNavMeshPath);
			// An empty path leaves the index past the end, so the update does not move the pawn.
			iPathIndex															= kNavMeshPath.corners.Length > 0 && kNavMeshPath.corners[0] - kLDPlayerController.GetPawnPosition() != Vector3.zero ? 0 : 1;
		}
	}

	public override void 					OnLeaveState()				
	{ 
		base.OnLeaveState();
		
		// The stop and velocity reset happen only while the agent is enabled.
		if (kLDPawn.GetNavMeshAgent().enabled == true)
		{
			kLDPawn.GetNavMeshAgent().Stop();
			kLDPawn.GetNavMeshAgent().velocity = Vector3.zero;
		}
	}

	public override void 					OnUpdateState()					
	{ 
		base.OnUpdateState(); 
		
		if (kLDPlayerController.FindTarget() == true)
		{
			if (kLDPlayerController.IsAttack())
			{
				// Attacking takes priority over running.
				kController.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Attack), false);
			}
			else if (kLDPlayerController.IsAttackRange() == false)
			{
				Vector3 vPawnPosition											= kLDPlayerController.GetPawnPosition();

				// Only z follows the target, and x and y stay the pawn's own, so the run is along
				// z.
				Vector3 vDestination											= Variable.GetVector3
																				(
																					kLDPlayerController.GetPawnPosition().x, 
																					kLDPlayerController.GetPawnPosition().y, 
																					kLDPlayerController.GetTarget().GetPawnPosition().z
																				);

				// Keeps running only while the z gap exceeds both radii plus the attack range, for
				// example 0.5 + 0.5 + 2 = 3; otherwise this update does nothing.
				if ((vDestination - vPawnPosition).magnitude > kLDPlayerController.GetTarget().GetLDPawn().GetNavMeshAgent().radius + kLDPlayerController.GetLDPawn().GetNavMeshAgent().radius + kLDPlayerController.GetLDPawnStat().AttackRange)
				{
					kLDPawn.GetTransform().LookAt(vDestination);

					// Stores the chase point in the controller, which the no-target branch later
					// reads back through GetDestination.
					kLDPlayerController.SetDestination(vDestination);
					OverrideCalculatePath(vDestination);

					// More than two corners only logs a warning, and the pawn still follows the
					// path.
					if (kNavMeshPath.corners.Length > 2)
					{
						Debug.LogWarning("kNavMeshPath.corners.Length is : " + kNavMeshPath.corners.Length);
					}
					
					NavMeshAgent nmAgent											= kLDPawn.GetNavMeshAgent();
					// A null agent, or an index past the end of an empty path, skips moving for
					// this update.
					if (nmAgent != null && kNavMeshPath != null && kNavMeshPath.corners.Length > iPathIndex)
					{
						kLDPawn.GetTransform().LookAt(kNavMeshPath.corners[iPathIndex]);
						// Within 2.5 of the last corner, the speed eases toward 20% of fMoveSpeed;
						// otherwise it eases toward 170%, capped at fMoveSpeed. Example:
						// fMoveSpeed 5, fLerpSpeed 2 and deltaTime 0.02 give Lerp(2, 8.5, 0.02) =
						// 2.13, under the cap of 5.
						this.fLerpSpeed											= (kNavMeshPath.corners.Length == iPathIndex + 1 && (vPawnPosition - kNavMeshPath.corners[iPathIndex]).magnitude < 2.5f) ? 
																					  Mathf.Lerp(this.fLerpSpeed, fMoveSpeed * 0.2f, Time.deltaTime) : 
																					  Mathf.Min(Mathf.Lerp(this.fLerpSpeed, fMoveSpeed * 1.7f, Time.deltaTime), fMoveSpeed);

						Vector3 vMoveDir										= (kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).normalized;
						// The step is capped at the distance left to the corner, so a fast frame
						// does not carry it past that corner.
						kLDPawn.transform.Translate(vMoveDir * Mathf.Min((kNavMeshPath.corners[iPathIndex] - vPawnPosition).magnitude, fLerpSpeed * Time.deltaTime), Space.World);

						// Advances to the next corner once within 1 unit of this one, but never
						// beyond the last corner.
						if ((kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).magnitude <= 1.0f && kNavMeshPath.corners.Length > iPathIndex + 1)
						{
							iPathIndex++;
						}
					}
				}
			}
			else
			{
				// In attack range but IsAttack is false, so the pawn goes Idle.
				kLDPlayerController.Idle();
			}
		}
		else
		{
			// With no target, arrival is judged on z alone against the attack range.
			if (Mathf.Abs(kLDPlayerController.GetPawnPosition().z - kLDPlayerController.GetDestination().z) <= kLDPlayerController.GetLDPawnStat().AttackRange)
			{
				kLDPlayerController.Idle();
			}
			else
			{
				Vector3 vPawnPosition											= kLDPlayerController.GetPawnPosition();
				Vector3 vDestination											= Variable.GetVector3
																				(
																					kLDPlayerController.GetPawnPosition().x, 
																					kLDPlayerController.GetPawnPosition().y, 
																					kLDPlayerController.GetDestination().z
																				);

				// Moves only while farther away than the pawn's own agent radius. This branch does
				// not call SetDestination, because it already runs to the controller's stored
				// destination.
				if ((vDestination - vPawnPosition).magnitude > kLDPlayerController.GetLDPawn().GetNavMeshAgent().radius)
				{
					kLDPawn.GetTransform().LookAt(vDestination);

					OverrideCalculatePath(vDestination);

					if (kNavMeshPath.corners.Length > 2)
					{
						Debug.LogWarning("kNavMeshPath.corners.Length is : " + kNavMeshPath.corners.Length);
					}
					
					NavMeshAgent nmAgent											= kLDPawn.GetNavMeshAgent();
					if (nmAgent != null && kNavMeshPath != null && kNavMeshPath.corners.Length > iPathIndex)
					{
						kLDPawn.GetTransform().LookAt(kNavMeshPath.corners[iPathIndex]);
						this.fLerpSpeed											= (kNavMeshPath.corners.Length == iPathIndex + 1 && (vPawnPosition - kNavMeshPath.corners[iPathIndex]).magnitude < 2.5f) ? 
																					  Mathf.Lerp(this.fLerpSpeed, fMoveSpeed * 0.2f, Time.deltaTime) : 
																					  Mathf.Min(Mathf.Lerp(this.fLerpSpeed, fMoveSpeed * 1.7f, Time.deltaTime), fMoveSpeed);

						Vector3 vMoveDir										= (kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).normalized;
						kLDPawn.transform.Translate(vMoveDir * Mathf.Min((kNavMeshPath.corners[iPathIndex] - vPawnPosition).magnitude, fLerpSpeed * Time.deltaTime), Space.World);
						if ((kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).magnitude <= 1.0f && kNavMeshPath.corners.Length > iPathIndex + 1)
						{
							iPathIndex++;
						}
					}
				}
			}
		}
	}
}

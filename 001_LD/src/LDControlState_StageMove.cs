/*
 * Runs the pawn along a NavMesh path to the controller's destination and calls LinkEnter on
 * reaching the last corner. Speeds are scaled by the RUNNING_SPEED_COEF table value. Each update
 * recomputes the path, picks a corner, eases fLerpSpeed and translates the transform toward that
 * corner. Leaving stops the agent and faces the link group, or the destination when there is none,
 * keeping only the yaw.
 */
using UnityEngine;

public class LDControlState_StageMove : LDControlState
{
	/// <summary>
	/// Full speed, equal to MoveSpeed times RUNNING_SPEED_COEF.
	/// </summary>
	public float fMoveSpeed;
	/// <summary>
	/// Starts at a quarter of fMoveSpeed and is eased on each update.
	/// </summary>
	public float fLerpSpeed;
	public int iPathIndex;
	/// <summary>
	/// Refilled from the destination on entry and on every update.
	/// </summary>
	public NavMeshPath kNavMeshPath = new NavMeshPath();

	public override void 					OnInitialize()																	{ base.OnInitialize(); }

	public override void 					OnAnimationEvent(string strEventName)											{ base.OnAnimationEvent(strEventName); }
	public override void 					OnEnterState()																	
	{ 
		base.OnEnterState();
		
		SetAnimationState(LDControlState.AnimationState.State_Run);
		kLDPawn.GetTransform().LookAt(kLDPlayerController.GetDestination());
		iPathIndex																= 0;

		// Example: MoveSpeed 4 with a coefficient of 1.5 starts fLerpSpeed at 1.5 and sets
		// fMoveSpeed to 6.
		this.fLerpSpeed															= kLDPlayerController.GetLDPawnStat().MoveSpeed * TableManager.GetFixCByParameter("RUNNING_SPEED_COEF").Value * 0.25f;
		fMoveSpeed																= kLDPlayerController.GetLDPawnStat().MoveSpeed * TableManager.GetFixCByParameter("RUNNING_SPEED_COEF").Value;
		
		NavMeshAgent nmAgent													= kLDPawn.GetNavMeshAgent();
		if (nmAgent != null)
		{
			nmAgent.CalculatePath(kLDPlayerController.GetDestination(), kNavMeshPath);
		}
	}

	public override void 					OnLeaveState()				
	{ 
		base.OnLeaveState();
		
		if (kLDPawn.GetNavMeshAgent() != null && kLDPawn.GetNavMeshAgent().enabled == true)
		{
			kLDPawn.GetNavMeshAgent().Stop();
			kLDPawn.GetNavMeshAgent().velocity = Vector3.zero;
		}
		
		if (kLDPlayerController.linkGroup != null)
		{
			kLDPawn.GetTransform().LookAt(kLDPlayerController.linkGroup.transform.position);
		}
		else
		{
			kLDPawn.GetTransform().LookAt(kLDPlayerController.GetDestination());
		}

		// Zeroes the pitch and roll that LookAt may leave, so the pawn stays upright.
		kLDPawn.GetTransform().eulerAngles										= Variable.GetVector3(0.0f, kLDPawn.GetTransform().eulerAngles.y, 0.0f);
	}

	public override void 					OnUpdateState()					
	{ 
		base.OnUpdateState();

		Vector3 vPawnPosition													= kLDPlayerController.GetPawnPosition();
		Vector3 vDestination													= kLDPlayerController.GetDestination();

		// The pawn position used in the distance checks below has its height zeroed.
		vPawnPosition.y															= 0;
		vDestination.y															= 0;

		NavMeshAgent nmAgent													= kLDPawn.GetNavMeshAgent();
		if (nmAgent != null && kNavMeshPath != null)
		{
			nmAgent.CalculatePath(kLDPlayerController.GetDestination(), kNavMeshPath);
			// An empty path skips the update without moving the pawn.
			if (kNavMeshPath.corners.Length == 0)
				return;
			// A single corner is always aimed at; otherwise corner 0 is skipped when it lies
			// exactly on the pawn's position.
			iPathIndex															= (kNavMeshPath.corners.Length == 1 || kNavMeshPath.corners[0] - kLDPlayerController.GetPawnPosition() != Vector3.zero) ? 0 : 1;
			
			kLDPawn.GetTransform().LookAt(kNavMeshPath.corners[iPathIndex]);
			// Same easing as the Run state: toward 20% of fMoveSpeed within 2.5 of the last
			// corner, otherwise toward 170% capped at fMoveSpeed.
			this.fLerpSpeed														= (kNavMeshPath.corners.Length == iPathIndex + 1 && (vPawnPosition - kNavMeshPath.corners[iPathIndex]).magnitude < 2.5f) ? 
																					  Mathf.Lerp(this.fLerpSpeed, fMoveSpeed * 0.2f, Time.deltaTime) : 
																					  Mathf.Min(Mathf.Lerp(this.fLerpSpeed, fMoveSpeed * 1.7f, Time.deltaTime), fMoveSpeed);

			Vector3 vMoveDir													= (kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).normalized;
			kLDPawn.transform.Translate(vMoveDir * Mathf.Min((kNavMeshPath.corners[iPathIndex] - vPawnPosition).magnitude, fLerpSpeed * Time.deltaTime), Space.World);
			
			// Within 1 unit of the corner, the index advances, or at the final corner LinkEnter is
			// called.
			if ((kNavMeshPath.corners[iPathIndex] - kLDPawn.transform.position).magnitude <= 1.0f)
			{
				if (kNavMeshPath.corners.Length > iPathIndex + 1)
				{
					iPathIndex++;
				}
				else
				{
					kLDPlayerController.LinkEnter();
				}
			}
		}
	}
}

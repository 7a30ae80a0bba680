/// <summary>
/// One state of a Controller; animator requests go to the possessed pawn.
/// </summary>
public class ControlState
{
	/// <summary>
	/// Controller.RegisterControlState sets this before it calls OnInitialize; a state created any
	/// other way keeps it null, and then kPawn is null.
	/// </summary>
	public Controller kController;

	public Pawn kPawn
	{
		// Read on each call, so a state always reaches the pawn the controller possesses now, and
		// null before OnPossess.
		get { return kController != null ? kController.GetPossessePawn() : null; }
	}

	public virtual void OnInitialize()
	{
	}

	public virtual void OnAnimationEvent(string strEventName)
	{
	}

	public virtual void OnEnterState()
	{
	}

	public virtual void OnLeaveState()
	{
	}

	public virtual void OnUpdateState()
	{
	}

	public virtual void OnDestroyState()
	{
	}

	public virtual void SetAnimationState(int iLayerIndex, string strAnimStateName)
	{
		if (kPawn != null)
			kPawn.SetAnimationState(iLayerIndex, strAnimStateName);
	}

	public virtual bool CheckAnimationState(int iLayerIndex, string strAnimStateName)
	{
		// Answers false, without error, while no pawn is possessed.
		return kPawn != null && kPawn.CheckAnimationState(iLayerIndex, strAnimStateName);
	}
}

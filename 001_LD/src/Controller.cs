using System.Collections.Generic;

/// <summary>
/// Plain-object brain of a pawn: holds its control states by type name, runs the current one and
/// possesses the pawn it drives.
/// </summary>
public class Controller
{
	/// <summary>
	/// Events the pawn sends besides the clip notifies; the member name is the event string.
	/// </summary>
	public enum AnimationEvent
	{
		Event_AnimWasFinished,
	}

	/// <summary>
	/// Team numbers as LDPawnStatInfo.TeamNumber holds them.
	/// </summary>
	public enum EnumTeam
	{
		Team_Player = 1,
		Team_Enemy = 2,
	}

	protected ControlState kCurrentState;
	protected Pawn kPossesedPawn;
	protected Dictionary<string, ControlState> dicControlStates = new Dictionary<string, ControlState>();

	/// <summary>
	/// Registers the states only; the default state is entered once a pawn is possessed.
	/// </summary>
	public virtual void OnInitialize()
	{
		OnInitStates();
	}

	public virtual void OnInitStates()
	{
	}

	public virtual void OnInitDefaultState()
	{
	}

	public void RegisterControlState<T>() where T : ControlState, new()
	{
		string strStateName = typeof(T).ToString();
		if (dicControlStates.ContainsKey(strStateName))
			return;

		T kState = new T();
		kState.kController = this;
		dicControlStates.Add(strStateName, kState);
		kState.OnInitialize();
	}

	public ControlState GetControlState(string strStateName)
	{
		ControlState kState;
		dicControlStates.TryGetValue(strStateName, out kState);
		return kState;
	}

	public ControlState GetCurrentState()
	{
		return kCurrentState;
	}

	public Pawn GetPossessePawn()
	{
		return kPossesedPawn;
	}

	public virtual void OnPossess(Pawn kPossessPawn)
	{
		kPossesedPawn = kPossessPawn;
		if (kPossesedPawn != null)
		{
			kPossesedPawn.OnPossessed(this);
		}

		OnInitDefaultState();
	}

	/// <summary>
	/// Unknown names are ignored, and so is the current state unless bForceState is set.
	/// </summary>
	public virtual void SetControlState(string strStateName, bool bForceState = false)
	{
		ControlState kNextState;
		if (string.IsNullOrEmpty(strStateName) || !dicControlStates.TryGetValue(strStateName, out kNextState))
			return;

		if (kCurrentState == kNextState && !bForceState)
			return;

		if (kCurrentState != null)
		{
			kCurrentState.OnLeaveState();
			OnLeaveState(kCurrentState);
		}

		if (kPossesedPawn != null)
			kPossesedPawn.ClearInitiateAnimState();

		kCurrentState = kNextState;
		kCurrentState.OnEnterState();
		OnEnterState(kCurrentState);
	}

	public virtual void OnEnterState(ControlState kState)
	{
	}

	public virtual void OnLeaveState(ControlState kState)
	{
	}

	public virtual void OnUpdate()
	{
		if (kCurrentState != null)
			kCurrentState.OnUpdateState();
	}

	public virtual void OnAnimationEvent(string strEventName)
	{
		if (kCurrentState != null)
			kCurrentState.OnAnimationEvent(strEventName);
	}
}

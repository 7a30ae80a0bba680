using System.Collections.Generic;

/// <summary>
/// One running copy of a skill: a sequential state machine Ready, Casting, Affecting, Finish in
/// that order. A state set with bReserved waits in ltReservedState until the next update, so a
/// state may ask for the next one from inside its own enter call.
/// </summary>
public class SkillEntity
{
	/// <summary>
	/// The order matters: callers compare states with &lt; and &gt;.
	/// </summary>
	public enum StateType
	{
		State_None,
		State_Ready,
		State_Casting,
		State_Affecting,
		State_Finish,
	}

	public class SequentialState
	{
		public StateType enState;

		public SequentialState(StateType enNewState)
		{
			enState = enNewState;
		}
	}

	public Controller kController;
	public UsableSlotAgent kAgentOwner;

	public SequentialState kCurrentSequentialState = null;
	public List<StateType> ltReservedState = new List<StateType>();

	public int iReservedStateCount
	{
		get { return ltReservedState.Count; }
	}

	/// <summary>
	/// Starts the sequence in Ready; called once the copy is made for its agent.
	/// </summary>
	public virtual void BeginState()
	{
		ltReservedState.Clear();
		SetSequentialState(StateType.State_Ready);
	}

	/// <summary>
	/// How many copies of this skill may run at once.
	/// </summary>
	public virtual int GetReplicationCount()
	{
		return 1;
	}

	/// <summary>
	/// Only a copy standing in Ready with nothing reserved may start.
	/// </summary>
	public virtual bool ValidateCondition()
	{
		return kCurrentSequentialState != null && kCurrentSequentialState.enState == StateType.State_Ready && ltReservedState.Count <= 0;
	}

	public void SetSequentialState(StateType enState, bool bReserved = false)
	{
		if (bReserved)
		{
			ltReservedState.Add(enState);
			return;
		}

		kCurrentSequentialState = new SequentialState(enState);

		switch (enState)
		{
			case StateType.State_Ready:		OnEnter_Ready();		break;
			case StateType.State_Casting:	OnEnter_Casting();		break;
			case StateType.State_Affecting:	OnEnter_Affecting();	break;
			case StateType.State_Finish:	OnEnter_Finish();		break;
		}
	}

	/// <summary>
	/// Goes straight to the given state, dropping what was reserved.
	/// </summary>
	public void PassSequentialState(StateType enState)
	{
		ltReservedState.Clear();
		SetSequentialState(enState);
	}

	/// <summary>
	/// Steps to the following state; after Finish the sequence starts again at Ready.
	/// </summary>
	public void NextState()
	{
		if (kCurrentSequentialState == null || kCurrentSequentialState.enState >= StateType.State_Finish)
			SetSequentialState(StateType.State_Ready);
		else
			SetSequentialState(kCurrentSequentialState.enState + 1);
	}

	/// <summary>
	/// Stops the running state; the copy is back in Ready at the next update.
	/// </summary>
	public virtual void RestoreState()
	{
		kCurrentSequentialState = null;
		ltReservedState.Clear();
		ltReservedState.Add(StateType.State_Ready);
	}

	/// <summary>
	/// Enters the first reserved state, or else updates the current one.
	/// </summary>
	public virtual void OnUpdateState()
	{
		if (ltReservedState.Count > 0)
		{
			StateType enReserved = ltReservedState[0];
			ltReservedState.RemoveAt(0);
			SetSequentialState(enReserved);
			return;
		}

		if (kCurrentSequentialState == null)
			return;

		switch (kCurrentSequentialState.enState)
		{
			case StateType.State_Ready:		OnUpdate_Ready();		break;
			case StateType.State_Casting:	OnUpdate_Casting();		break;
			case StateType.State_Affecting:	OnUpdate_Affecting();	break;
			case StateType.State_Finish:	OnUpdate_Finish();		break;
		}
	}

	public virtual void OnEnter_Ready() { }
	public virtual void OnEnter_Casting() { }
	public virtual void OnEnter_Affecting() { }
	public virtual void OnEnter_Finish() { }

	public virtual void OnUpdate_Ready() { }
	public virtual void OnUpdate_Casting() { }
	public virtual void OnUpdate_Affecting() { }
	public virtual void OnUpdate_Finish() { }
}

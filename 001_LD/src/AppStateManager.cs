/*
 * Holds the current app state and its StateBase component, plus a parameter list for each state
 * that is filled before the state starts and handed over once. SetReserve appends to a state's
 * list. PopReserveParameters drains and removes it, which StateBase.Start does before calling
 * OnEnter.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppStateManager
{
	public enum APP_STATE
	{
		APP_STATE_NONE = -1,
		APP_STATE_START,
		APP_STATE_LOGO,
		APP_STATE_LOADING,
		APP_STATE_INTRO,
		APP_STATE_LOGIN,
		APP_STATE_LOBBY,
		APP_STATE_GAMELOADING,
		APP_STATE_GAME,
		APP_STATE_RESULT,
		APP_STATE_RESTART,
		APP_STATE_EMPTY,
		APP_STATE_MAX
	}

	[HideInInspector]
	public StateBase stateBase;
	[HideInInspector]
	public APP_STATE appState = APP_STATE.APP_STATE_NONE;

	public Dictionary<APP_STATE, List<object>> StateReserveParameters = new Dictionary<APP_STATE, List<object>>();


	/// <summary>
	/// Repeated calls before the pop accumulate, so parameters from two calls arrive as one array
	/// in call order.
	/// </summary>
	public void SetReserve(APP_STATE reserveState, params object[] parameters)
	{
		if (!StateReserveParameters.ContainsKey(reserveState))
			StateReserveParameters.Add(reserveState, new List<object>());
			
		StateReserveParameters[reserveState].AddRange(parameters);
	}
	
	/// <summary>
	/// Always returns an array, which is empty when nothing was reserved. The entry is removed, so
	/// the next entry into the same state starts with no parameters unless more are reserved.
	/// </summary>
	public object[] PopReserveParameters(APP_STATE reserveState)
	{
		List<object> parameters = new List<object>();
		if (StateReserveParameters.ContainsKey(reserveState))
		{
			parameters.AddRange(StateReserveParameters[reserveState].ToArray());
			StateReserveParameters.Remove(reserveState);
		}

		return parameters.ToArray();
	}

	public void SetCurrentState( APP_STATE fromAppState, StateBase fromAppStateBase )
	{
		appState = fromAppState;
		stateBase = fromAppStateBase;
	}
	
	public APP_STATE GetAppState()
	{
		return appState;
	}
	
	public StateBase GetAppStateBase()
	{
		return stateBase;
	}

	/// <summary>
	/// The as cast yields null when the current state is not a T.
	/// </summary>
	public T GetAppStateBase<T>() where T : StateBase
	{
		return stateBase as T;
	}
}

/*
 * Base component for app states. Awake registers the component as the current state. Start passes
 * that state's reserved parameters to OnEnter and then, if StateLoadSavePanel is set, loads the
 * next-scene panel. OnDestroy calls OnExit.
 */
using UnityEngine;
using System;

public class StateBase : MonoBehaviour
{
	public int CurrentLoadingObjectCount = 0;
	public int TotalLoadingObjectCount = 0;

	public bool StateLoadSavePanel = true;

	public virtual void Awake()
	{
		// The subclass's class name is parsed as an APP_STATE member, so a class whose name is not
		// a member makes Enum.Parse throw.
		Singleton<GameManager>.instance.AppStateManager.SetCurrentState( (AppStateManager.APP_STATE)Enum.Parse(typeof(AppStateManager.APP_STATE), GetType().Name), this );
	}

	void Start()
	{
		OnEnter(Singleton<GameManager>.instance.AppStateManager.PopReserveParameters((AppStateManager.APP_STATE)Enum.Parse(typeof(AppStateManager.APP_STATE), GetType().Name)));

		if( StateLoadSavePanel )
		{
			Singleton<GameManager>.instance.UIManager.LoadNextScenePanel ();
		}
	}

	void OnDestroy()
	{
		OnExit();
	}

	public virtual void Notify(string FuncName)
	{
	}

	public virtual object ReturnNotify(string FuncName)
	{
		return null;
	}

	public virtual void OnEnter(object[] ReserveParameters)
	{
	}

	public virtual void OnExit()
	{
	}
}

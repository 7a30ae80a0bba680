using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animator layers the pawns drive; only the base layer is used.
/// </summary>
public enum LDCS_AnimationLayer
{
	Layer_Base = 0,
}

/// <summary>
/// Character MonoBehaviour possessed by a Controller. It keeps its own pawn states, calls the
/// registered handler when an animator state is requested, follows the requested state and tells
/// the controller when its clip has run out (Controller.AnimationEvent.Event_AnimWasFinished).
/// </summary>
public class Pawn : MonoBehaviour
{
	/// <summary>
	/// The animator state last requested on one layer; bStarted is set once the animator is in it.
	/// </summary>
	protected class AnimStateRequest
	{
		public string strStateName;
		public Action<string> kFinishCallback;
		public bool bStarted = false;
		public bool bFinished = false;
	}

	[HideInInspector]
	public Animator kAnimator;
	[HideInInspector]
	public Controller kController;

	protected Transform kCachedTransform;
	protected PawnState kCurrentPawnState;
	protected Dictionary<string, PawnState> dicPawnStates = new Dictionary<string, PawnState>();
	protected Dictionary<int, Dictionary<string, Action<AnimatorStateInfo>>> dicAnimStateHandlers = new Dictionary<int, Dictionary<string, Action<AnimatorStateInfo>>>();
	protected Dictionary<int, AnimStateRequest> dicAnimStateRequests = new Dictionary<int, AnimStateRequest>();

	// hit-stop: the speed goes back to fRestoreAnimationSpeed once fRemainHitStopTime has run out
	protected float fRemainHitStopTime = 0.0f;
	protected float fRestoreAnimationSpeed = 1.0f;

	public virtual void Awake()
	{
		kCachedTransform = transform;
		kAnimator = GetComponent<Animator>();

		OnInitAnimStateHandlers();
		OnInitStates();
	}

	public virtual void Update()
	{
		if (kCurrentPawnState != null)
			kCurrentPawnState.OnUpdateState();

		if (fRemainHitStopTime > 0.0f)
		{
			fRemainHitStopTime -= Time.deltaTime;
			if (fRemainHitStopTime <= 0.0f && kAnimator != null)
				kAnimator.speed = fRestoreAnimationSpeed;
		}

		UpdateAnimStateRequests();
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual void OnDestroy()
	{
		foreach (PawnState kState in dicPawnStates.Values)
			kState.OnDestroy();

		dicPawnStates.Clear();
		kCurrentPawnState = null;
	}

	public Transform GetTransform()
	{
		if (kCachedTransform == null)
			kCachedTransform = transform;

		return kCachedTransform;
	}

	public virtual void OnPossessed(Controller kPossessedBy)
	{
		kController = kPossessedBy;
	}

	//---------------------------------------------------------------
	// Pawn states
	//---------------------------------------------------------------
	public virtual void OnInitStates()
	{
	}

	public virtual void OnInitDefaultState()
	{
	}

	public void RegisterPawnState<T>() where T : PawnState, new()
	{
		string strStateName = typeof(T).ToString();
		if (dicPawnStates.ContainsKey(strStateName))
			return;

		T kState = new T();
		kState.kPawn = this;
		dicPawnStates.Add(strStateName, kState);
		kState.OnInitialize();
	}

	public void SetPawnState(string strStateName)
	{
		PawnState kState;
		if (!dicPawnStates.TryGetValue(strStateName, out kState))
			return;

		if (kCurrentPawnState != null)
			kCurrentPawnState.OnLeaveState();

		kCurrentPawnState = kState;
		kCurrentPawnState.OnEnterState();
	}

	/// <summary>
	/// Animation events go to the current pawn state, which hands them on to the controller;
	/// without a pawn state they go to the controller directly.
	/// </summary>
	public void OnAnimationEvent(string strEventName)
	{
		if (kCurrentPawnState != null)
			kCurrentPawnState.OnAnimationEvent(strEventName);
		else if (kController != null)
			kController.OnAnimationEvent(strEventName);
	}

	//---------------------------------------------------------------
	// Animator states
	//---------------------------------------------------------------
	public virtual void OnInitAnimStateHandlers()
	{
	}

	public void RegisterAnimationStateHander(int iLayerIndex, string strAnimStateName, Action<AnimatorStateInfo> kHandler)
	{
		Dictionary<string, Action<AnimatorStateInfo>> dicHandlers;
		if (!dicAnimStateHandlers.TryGetValue(iLayerIndex, out dicHandlers))
		{
			dicHandlers = new Dictionary<string, Action<AnimatorStateInfo>>();
			dicAnimStateHandlers.Add(iLayerIndex, dicHandlers);
		}

		dicHandlers[strAnimStateName] = kHandler;
	}

	/// <summary>
	/// Runs the handler registered for the state and follows it until its clip has run out.
	/// </summary>
	public virtual void SetAnimationState(int iLayerIndex, String strAnimStateName, Action<String> kFinishCallback = null)
	{
		AnimStateRequest kRequest = new AnimStateRequest();
		kRequest.strStateName = strAnimStateName;
		kRequest.kFinishCallback = kFinishCallback;
		dicAnimStateRequests[iLayerIndex] = kRequest;

		Dictionary<string, Action<AnimatorStateInfo>> dicHandlers;
		Action<AnimatorStateInfo> kHandler;
		if (kAnimator != null && dicAnimStateHandlers.TryGetValue(iLayerIndex, out dicHandlers) && dicHandlers.TryGetValue(strAnimStateName, out kHandler))
		{
			kHandler(kAnimator.GetCurrentAnimatorStateInfo(iLayerIndex));
		}
	}

	public virtual bool CheckAnimationState(int iLayerIndex, String strAnimStateName)
	{
		if (kAnimator == null)
			return false;

		return kAnimator.GetCurrentAnimatorStateInfo(iLayerIndex).IsName(strAnimStateName);
	}

	/// <summary>
	/// Forgets the requested states, so a clip of the state being left reports no finish.
	/// </summary>
	public void ClearInitiateAnimState()
	{
		dicAnimStateRequests.Clear();
	}

	protected virtual void UpdateAnimStateRequests()
	{
		if (kAnimator == null || dicAnimStateRequests.Count <= 0)
			return;

		foreach (int iLayerIndex in new List<int>(dicAnimStateRequests.Keys))
		{
			AnimStateRequest kRequest;
			if (!dicAnimStateRequests.TryGetValue(iLayerIndex, out kRequest) || kRequest.bFinished)
				continue;

			AnimatorStateInfo kStateInfo = kAnimator.GetCurrentAnimatorStateInfo(iLayerIndex);
			bool bInState = kStateInfo.IsName(kRequest.strStateName);

			if (bInState)
				kRequest.bStarted = true;

			// A looping clip never runs out; a state left on the animator's own counts as finished.
			if (kRequest.bStarted && ((bInState && !kStateInfo.loop && kStateInfo.normalizedTime >= 1.0f) || !bInState))
			{
				kRequest.bFinished = true;

				if (kRequest.kFinishCallback != null)
					kRequest.kFinishCallback(kRequest.strStateName);

				OnAnimationEvent(EnumUtility.GetEnumNameByType<Controller.AnimationEvent>(Controller.AnimationEvent.Event_AnimWasFinished));
			}
		}
	}

	/// <summary>
	/// Sets the playback speed and drops a hit-stop still waiting to restore.
	/// </summary>
	public void SetAnimationSpeed(float fSpeed)
	{
		fRemainHitStopTime = 0.0f;

		if (kAnimator != null)
			kAnimator.speed = fSpeed;
	}

	/// <summary>
	/// Hit-stop: plays at fSpeed for fDuration seconds, then at fRestoreSpeed.
	/// </summary>
	public void SetAnimationSpeed(float fSpeed, float fRestoreSpeed, float fDuration)
	{
		SetAnimationSpeed(fSpeed);

		fRestoreAnimationSpeed = fRestoreSpeed;
		fRemainHitStopTime = fDuration;
	}

	//---------------------------------------------------------------
	// Animator state handlers
	//---------------------------------------------------------------
	public virtual void OnAnimState_Idle(AnimatorStateInfo kCurrentStateInfo) { }
	public virtual void OnAnimState_Run(AnimatorStateInfo kCurrentStateInfo) { }
	public virtual void OnAnimState_Attack(AnimatorStateInfo kCurrentStateInfo) { }
	public virtual void OnAnimState_Damage(AnimatorStateInfo kCurrentStateInfo) { }
	public virtual void OnAnimState_Stun(AnimatorStateInfo kCurrentStateInfo) { }
	public virtual void OnAnimState_Die(AnimatorStateInfo kCurrentStateInfo) { }
	public virtual void OnAnimState_Direction(AnimatorStateInfo kCurrentStateInfo) { }
}

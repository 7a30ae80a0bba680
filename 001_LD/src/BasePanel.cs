using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every UI panel that UIManager opens. UIManager loads the prefab, sets its depth by
/// panelType and calls Init; Hide takes the panel out of UIManager and destroys it. PAGE panels
/// are pushed on UIManager.pagePanelStack when they are initialised, so BackClick can go back to
/// the page before; NOT_STACK_PAGE panels are pages that stay out of that history. UIManager sets
/// and reads each panel's depth on its UIPanel.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class BasePanel : MonoBehaviour
{
	public enum PANEL_TYPE
	{
		PAGE,
		NOT_STACK_PAGE,
		SUB_PAGE,
		POPUP,
		INDICATOR,
		ENDING_POPUP,
	}

	/// <summary>
	/// HIDE_MANUAL panels stay open through UIManager.HideAllPanel; they close only by HidePanel.
	/// </summary>
	public enum HIDE_TYPE
	{
		HIDE_AUTO,
		HIDE_MANUAL,
	}

	/// <summary>
	/// Show and close movements that UIDirectionManager.SetAnimationDirection plays.
	/// </summary>
	public enum DIRECTERTYPE
	{
		NONE,
		FADEIN_AND_MOVE_FROM_RIGHT,
		FAST_FADEIN_AND_MOVE_FROM_RIGHT,
		FADEOUT_AND_MOVE_TO_RIGHT,
	}

	public PANEL_TYPE	panelType			= PANEL_TYPE.PAGE;
	public HIDE_TYPE	panelHideType		= HIDE_TYPE.HIDE_AUTO;
	public DIRECTERTYPE	showDirecterType	= DIRECTERTYPE.NONE;
	public DIRECTERTYPE	closeDirecterType	= DIRECTERTYPE.NONE;

	/// <summary>
	/// Panels marked so are reopened with their data after the next scene change.
	/// </summary>
	public bool			bSavedNextScene		= false;

	[HideInInspector]
	public bool			bDestroy			= false;

	/// <summary>
	/// Run when the panel starts to close, before its close movement.
	/// </summary>
	public List<Action>	closeDirectionStartActionList = new List<Action>();

	/// <summary>
	/// Show animations still running; OnShowAnimationEnd is called when the last one ends.
	/// </summary>
	[HideInInspector]
	public int			ShowAnimationCount	= 0;
	public Action		OnShowAnimationEnd	= null;

	/// <summary>
	/// SHOW while the panel's show movement plays, HIDE otherwise.
	/// </summary>
	[HideInInspector]
	public UI_PANEL_STATE	panelState		= UI_PANEL_STATE.HIDE;

	private UI_PANEL	enPanel				= UI_PANEL.NONE;
	private object		kPanelData			= null;
	private bool		bParsedText			= false;
	private bool		bShown				= false;

	public virtual void Start()
	{
	}

	public virtual void Init(UI_PANEL panel, object data)
	{
		enPanel = panel;
		kPanelData = data;

		if (bParsedText == false)
		{
			bParsedText = true;
			InitParseText();
		}

		if (panelType == PANEL_TYPE.PAGE)
		{
			PANEL_INFO kInfo = new PANEL_INFO();
			kInfo.panel = panel;
			kInfo.data = data;
			Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(kInfo);
		}

		if (bShown == false)
		{
			bShown = true;
			if (showDirecterType != DIRECTERTYPE.NONE)
			{
				++ShowAnimationCount;
				panelState = UI_PANEL_STATE.SHOW;
				UIDirectionManager.SetAnimationDirection(gameObject, showDirecterType, EndShowAnimation);
			}
		}
	}

	public UI_PANEL GetPanel()
	{
		return enPanel;
	}

	public object GetPanelData()
	{
		return kPanelData;
	}

	/// <summary>
	/// Label texts set in the prefab are UI codes; each is replaced by its text from the UI table
	/// (a text that is no code stays as it is).
	/// </summary>
	public virtual void InitParseText()
	{
		if (Singleton<GameManager>.instance.LDRepository == null || Singleton<GameManager>.instance.LDRepository.isLoadDone == false)
			return;

		foreach (UILabel kLabel in GetComponentsInChildren<UILabel>(true))
		{
			if (string.IsNullOrEmpty(kLabel.text) == false)
				kLabel.text = TableManager.ParseUICode(kLabel.text);
		}
	}

	/// <summary>
	/// Runs kAction once every show animation has ended, at once when none is running.
	/// </summary>
	public void SetOnShowAnimationEnd(Action kAction)
	{
		if (ShowAnimationCount <= 0)
		{
			if (kAction != null)
				kAction();
			return;
		}

		OnShowAnimationEnd = kAction;
	}

	private void EndShowAnimation()
	{
		panelState = UI_PANEL_STATE.HIDE;
		--ShowAnimationCount;
		if (ShowAnimationCount <= 0 && OnShowAnimationEnd != null)
		{
			Action kAction = OnShowAnimationEnd;
			OnShowAnimationEnd = null;
			kAction();
		}
	}

	/// <summary>
	/// The back key reached this panel; panels override it with their own back action.
	/// </summary>
	public virtual void OnEscape()
	{
	}

	/// <summary>
	/// The popup this panel opened on the back key (EndingPopupPanel) has closed again.
	/// </summary>
	public virtual void OnEscapeReturn()
	{
	}

	public virtual void CloseClick()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(enPanel);
	}

	/// <summary>
	/// Leaves this page for the page before it on the page stack, which opens with the data it was
	/// left with. Without a page before, the panel just closes.
	/// </summary>
	public virtual void BackClick()
	{
		Stack<PANEL_INFO> kPageStack = Singleton<GameManager>.instance.UIManager.pagePanelStack;

		if (kPageStack.Count > 0 && kPageStack.Peek().panel == enPanel)
			kPageStack.Pop();

		if (kPageStack.Count == 0)
		{
			CloseClick();
			return;
		}

		PANEL_INFO kPrevPage = kPageStack.Pop();
		Singleton<GameManager>.instance.UIManager.ShowPanel(kPrevPage.panel, kPrevPage.data);
	}

	/// <summary>
	/// Takes the panel out of UIManager, runs the close actions and destroys it after its close
	/// movement.
	/// </summary>
	public virtual void Hide()
	{
		if (bDestroy)
			return;

		RemoveFromUIManager();

		foreach (Action kAction in closeDirectionStartActionList.ToArray())
		{
			if (kAction != null)
				kAction();
		}

		if (closeDirecterType != DIRECTERTYPE.NONE)
			UIDirectionManager.SetAnimationDirection(gameObject, closeDirecterType, () => { Destroy(gameObject); });
		else
			Destroy(gameObject);
	}

	/// <summary>
	/// Called when the panel object goes (OnDestroy); overrides drop what the panel registered.
	/// </summary>
	public virtual void Destroy()
	{
		RemoveFromUIManager();
	}

	public void DestroyImmediate()
	{
		RemoveFromUIManager();
		DestroyImmediate(gameObject);
	}

	public virtual void OnDestroy()
	{
		Destroy();
	}

	private void RemoveFromUIManager()
	{
		bDestroy = true;

		if (Singleton<GameManager>.HasReferences() == false || Singleton<GameManager>.instance.UIManager == null)
			return;

		Dictionary<UI_PANEL, GameObject> dicActivePanel = Singleton<GameManager>.instance.UIManager.activePanel;
		GameObject kActiveObj = null;
		if (dicActivePanel.TryGetValue(enPanel, out kActiveObj) && (kActiveObj == null || kActiveObj == gameObject))
			dicActivePanel.Remove(enPanel);
	}
}

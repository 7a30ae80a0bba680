/*
 * Drives a step-by-step tutorial overlay in which each GuideItem step names a panel and,
 * optionally, a child path under that panel. ProcessGuide appends steps to CurGuideSteps,
 * subscribes to the UI manager's OnShowPanel event and calls CheckStep. CheckStep finds the latest
 * step whose panel is open and either completes it when it has no path, or clones the named button
 * into TargetRoot with a pointing arrow. A click on the clone (ClickObj) or a newly shown page
 * panel (OnShowPanel) moves the guide forward. Once the list is empty, EndAction runs and is
 * cleared, the panel closes, and Hide removes the event subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One guide step. An empty ObjName means the step is done as soon as its panel is open; otherwise
/// ObjName is a Transform.Find path to the button that must be clicked.
/// </summary>
public class GuideItem
{
	public UI_PANEL		panel;
	public string		ObjName;
	
	public GuideItem(){}
	
	public GuideItem( UI_PANEL newPanel, string newObjName )
	{
		panel		= newPanel;
		ObjName		= newObjName;
	}	
}


public class GuidePanel : BasePanel
{
	/// <summary>
	/// Shared by all instances; maps a guide name to its preset steps, and the lists are copied
	/// into CurGuideSteps rather than consumed.
	/// </summary>
	private static Dictionary<string, List<GuideItem>>	guideStepList;
	/// <summary>
	/// Steps still to do, in order; a step reached by CheckStep always ends up at index 0, which
	/// ClickObj relies on.
	/// </summary>
	private List<GuideItem>		CurGuideSteps = new List<GuideItem>();

	public GameObject			FocusEffRoot;
	public GameObject			FocusEff;
	public TweenPosition		FocusTween;
	public Transform			TargetRoot;
	
	public Action				EndAction = null;
	
	static GuidePanel()
	{
		guideStepList = new Dictionary<string, List<GuideItem>>();
		// A single step with no object path, so this guide completes as soon as MAIN_PANEL is
		// open.
		guideStepList.Add("MAIN_PANEL", new List<GuideItem> { new GuideItem(UI_PANEL.MAIN_PANEL, string.Empty)} );
		guideStepList.Add("STAGE_MAP_PANEL", new List<GuideItem> { new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/AdventrueButton") } );		
	}
	
	public void ProcessGuide( string Target, Action NewEndAction = null )
	{
		EndAction	= NewEndAction;
		
		// An unknown name adds nothing; CheckStep then finds no step and falls through to
		// highlighting the asset panel's back button.
		if ( guideStepList.ContainsKey(Target) )
			CurGuideSteps.AddRange(guideStepList[Target].ToArray());
		
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;
		
		CheckStep();
	}
	
	//! 가이드 진행.
	public void ProcessGuide( GuideItem[] guideSteps, Action NewEndAction = null )
	{		
		EndAction	= NewEndAction;
		
		CurGuideSteps.AddRange(guideSteps);
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;
		
		CheckStep();
	}
	
	//! 가이드 단계 검사.
	private bool CheckStep()
	{
		bool bFind = false;
		// Scans from the end so the furthest step whose panel is already open wins, skipping
		// earlier steps the player has passed; only that one match is handled before the break.
		for(int i=CurGuideSteps.Count-1; i>=0; --i)
		{
			if( Singleton<GameManager>.instance.UIManager.GetPanel(CurGuideSteps[i].panel) != null )
			{
				GameObject targetPanel = Singleton<GameManager>.instance.UIManager.GetPanel(CurGuideSteps[i].panel);
				
				if(string.IsNullOrEmpty(CurGuideSteps[i].ObjName))
				{
					bFind = true;
					CurGuideSteps.RemoveAt(i);
					if( CurGuideSteps.Count <= 0 )
					{
						if( EndAction != null )
							EndAction();	
    					
						EndAction = null;
    					
						CloseClick();
    					return true;
					}
				}
				else
				{
					// The clone, not the real button, receives the click, since it sits under
					// TargetRoot above the overlay.
					Transform TargetButton = targetPanel.transform.Find(CurGuideSteps[i].ObjName);
    				
					FocusEffRoot.transform.position = TargetButton.position;

					GameObject obj		= GameObject.Instantiate(TargetButton.gameObject, TargetButton.position, TargetButton.rotation) as GameObject;
					// Parenting to the button's own parent first makes localScale mean the same as
					// on the original; Unity's parent setter then keeps that world scale when the
					// clone moves under TargetRoot.
					obj.transform.parent = TargetButton.parent;
					obj.transform.localScale	= TargetButton.localScale;
					obj.transform.parent = TargetRoot; //! TargetRoot 의 하위 개체가 되어함.
					obj.transform.localPosition = Variable.GetVector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0f);
					obj.GetComponent<UIButton>().onClick.Add(new EventDelegate(ClickObj));    					
					NGUITools.MarkParentAsChanged(obj);
					// A target in the upper half (local y >= 0) gets the arrow turned 90 degrees
					// and bobbing between y -80 and -50 below it; a lower target gets the mirror
					// image above it.
					if( obj.transform.localPosition.y >= 0 )
					{
						FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 90f);
    					FocusTween.to		= Variable.GetVector3(0f, -50f, 0f);
    					FocusTween.from		= Variable.GetVector3(0f, -80f, 0f);
					}
					else
					{
						FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -90f);
    					FocusTween.to		= Variable.GetVector3(0f, 50f, 0f);
    					FocusTween.from		= Variable.GetVector3(0f, 80f, 0f);
					}
    				
					bFind = true;
					
					// Drops every step before the matched one, e.g. [A, B, C] with C's panel open
					// becomes [C], so index 0 is the highlighted step.
					if( i > 0 )
						CurGuideSteps.RemoveRange(0, i);
				}
				break;
			}
		}
		
		//! 지치기 패널 연동.
		if( bFind == false )
		{
			// No step matched, so the back button of ASSET_PANEL is cloned and pointed at; no
			// ClickObj handler is added, and the guide moves on only when a page panel is shown.
			GameObject targetPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL);
			if( targetPanel != null )
			{
				Transform TargetButton	= targetPanel.transform.Find("Anchor_TopLeft/A_Top/BackButton");
				
				FocusEffRoot.transform.position = TargetButton.transform.position;

				GameObject FocusObj = GameObject.Instantiate(TargetButton.gameObject, TargetButton.position, TargetButton.rotation) as GameObject;
				FocusObj.transform.parent = TargetButton.parent;
				FocusObj.transform.localScale	= TargetButton.localScale;
				FocusObj.transform.parent = TargetRoot; //! TargetRoot 의 하위 개체가 되어함.
				FocusObj.transform.localPosition = Variable.GetVector3(FocusObj.transform.localPosition.x, FocusObj.transform.localPosition.y, 0f);

				NGUITools.MarkParentAsChanged(FocusObj);
				
				if( FocusObj.transform.localPosition.y >= 0f )
				{
					FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 90f);
					FocusTween.to		= Variable.GetVector3(0f, -50f, 0f);
					FocusTween.from		= Variable.GetVector3(0f, -80f, 0f);
				}
				else
				{
					FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -90f);
					FocusTween.to		= Variable.GetVector3(0f, 50f, 0f);
					FocusTween.from		= Variable.GetVector3(0f, 80f, 0f);
				}
			}
		}
		
		return bFind;
	}
	
	/// <summary>
	/// Only page-type panels re-run CheckStep, after the previous clone is removed so at most one
	/// highlight remains.
	/// </summary>
	private void OnShowPanel( BasePanel.PANEL_TYPE panelType )
	{					
		//! 쌓이는 페이지 인 경우,
		if( panelType == BasePanel.PANEL_TYPE.PAGE || panelType == BasePanel.PANEL_TYPE.NOT_STACK_PAGE )
		{
			NGUITools.RemoveAllChild(TargetRoot.gameObject);
			CheckStep();
		}
	}	
	
	private void ClickObj()
	{
		// Removes the clicked clone before the step list changes.
		NGUITools.RemoveAllChild(TargetRoot.gameObject);
		
		// Assumes at least one step is left; the clicked copy always stands for the first entry.
		CurGuideSteps.RemoveAt(0);
		if( CurGuideSteps.Count <= 0 )
		{
			if( EndAction != null )
				EndAction();	
			
			EndAction = null;			
			
			CloseClick();
		}
	}
    public override void Hide()
	{
		base.Hide();
		// Balances the += done in ProcessGuide so a hidden guide no longer reacts to panel
		// changes.
		Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
	}	
}

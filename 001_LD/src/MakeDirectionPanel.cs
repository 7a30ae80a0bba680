/*
 * Plays a fast-evolution sequence that shows each required material in turn, then closes itself
 * and runs endCallback if one is set. ShowEquipFastEvol stores the context and starts
 * ShowMateiralDirecion. That method pops the next material, shows it on one of two alternating
 * clones of the equipment make view, and schedules itself again 0.5 s later until the list is
 * empty. Delayed steps run through the timeModulator under named groups, which OnDestroy removes.
 * The skip button and OnEscape cut the sequence short by hiding DirectionRoot and running a
 * delayed end step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MakeDirectionPanel : BasePanel
{
	/// <summary>
	/// Delay in seconds between hiding the sequence and calling endCallback and then closing.
	/// </summary>
	float endCallbackDelayTime = 0.15f;

	public GameObject DirectionRoot = null;
	public GameObject SkipButton = null;
	public UIPanel SkipButtonPanel = null;

	CharacterDetailEquipmentMake PrevEquipmentMake = null;
	CharacterDetailEquipmentMake CurEquipmentMake = null;
	CharacterDetailEquipment characterDetailEquipment = null;

	List<MaterialNeedCount> FastEvolMaterialList = new List<MaterialNeedCount>();

	LDCharacterProperty CharData;
	RowDataContainer.Char_BasicParts.DataSegment PartsData;
	LD.Character.Equip EquipInfo;

	public Action endCallback;

	UIPanel CachedPanel;

	/// <summary>
	/// Set after the first material, so only that one slides in from the right.
	/// </summary>
	bool isFirstLeftMove = false;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		FastEvolMaterialList.Clear();

		isFirstLeftMove = false;
		CachedPanel = GetComponent<UIPanel>();

		UIEventListener.Get(SkipButton).onClick = delegate(GameObject go)
		{
			// Requires ShowEquipFastEvol to have run first, since characterDetailEquipment is
			// assigned there.
			characterDetailEquipment.EvolutionObject.IsAllEvolAniSkip = true;

			if(endCallback != null)
			{
				// Clearing the handler stops a second click from scheduling endCallback a second
				// time.
				UIEventListener.Get(SkipButton).onClick = null;
				DirectionRoot.gameObject.SetActive(false);
				Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((string obj)=>
				{
					endCallback();
					CloseClick();
				}, "MakeDirectionPanel", endCallbackDelayTime);
			}
			else
			{
				CloseClick();
			}
		};
	}
	public override void OnEscape()
	{
		if(endCallback != null)
		{
			UIEventListener.Get(SkipButton).onClick = null;
			DirectionRoot.gameObject.SetActive(false);
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((string obj)=>
			{
				endCallback();
				CloseClick();
			}, "MakeDirectionPanel", endCallbackDelayTime);
		}
		else
		{
			CloseClick();
		}
	}
	/// <summary>
	/// _FastEvolMaterialList must hold at least one entry, because ShowMateiralDirecion reads index
	/// 0 without a check. The entries are appended to the list that Init cleared.
	/// </summary>
	public void ShowEquipFastEvol(CharacterDetailEquipment _characterDetailEquipment, List<MaterialNeedCount> _FastEvolMaterialList, LDCharacterProperty _CharData,
		RowDataContainer.Char_BasicParts.DataSegment _PartsData, LD.Character.Equip _EquipInfo)
	{
		characterDetailEquipment = _characterDetailEquipment;
		FastEvolMaterialList.AddRange(_FastEvolMaterialList);
		CharData = _CharData;
		PartsData = _PartsData;
		EquipInfo = _EquipInfo;

		DirectionRoot.transform.position = characterDetailEquipment.MakeObject.gameObject.transform.position;
		// The world position copied from the make view is kept in x and y, while local z is forced
		// to 0 so the clones sit on the panel's plane.
		DirectionRoot.transform.localPosition = Variable.GetVector3(DirectionRoot.transform.localPosition.x, DirectionRoot.transform.localPosition.y, 0);

		ShowMateiralDirecion();
	}

	void ShowMateiralDirecion()
	{
		InitMaterialDirection();

		if(CurEquipmentMake.gameObject.activeSelf == false)
		{
			CurEquipmentMake.gameObject.SetActive(true);
		}

		MaterialNeedCount makeItemCnt = FastEvolMaterialList[0];
		// Consumes the head of the queue, so each call shows the next material. The Count check
		// below then decides whether another step follows.
		FastEvolMaterialList.RemoveAt(0);

		RowDataContainer.ItemList.DataSegment itemListData = TableManager.GetItemListByItemID(makeItemCnt.materialItemID);
		CurEquipmentMake.SetData(CharData, PartsData, EquipInfo, itemListData, makeItemCnt.needCount);
		CurEquipmentMake.MakeDirection(CurEquipmentMake.GetComponent<UIPanel>().depth + 1, makeItemCnt.materialItemID, makeItemCnt.needCount);

		if(isFirstLeftMove == false)
		{
			UIDirectionManager.SetAnimationDirection(CurEquipmentMake.gameObject, BasePanel.DIRECTERTYPE.FAST_FADEIN_AND_MOVE_FROM_RIGHT, delegate()
			{
				CurEquipmentMake.transform.localPosition = Vector3.zero;
			});

			isFirstLeftMove = true;
		}

		if(FastEvolMaterialList.Count > 0)
		{
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((string obj)=>
			{
				// Returns early if the timer fires after the current view has been destroyed.
				if(CurEquipmentMake == null) return;

				ShowMateiralDirecion();
			}, "MakeDirectionPanel", 0.5f);
		}
		else
		{
			UIEventListener.Get(SkipButton).onClick = null;
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((string objParam)=>{
				if(CurEquipmentMake == null) return;

				// Destroys both clones under DirectionRoot before the end step.
				Util.RemoveAllChild(DirectionRoot);

				if(endCallback != null)
				{
					DirectionRoot.gameObject.SetActive(false);
					Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((string obj)=>
					{
						endCallback();
						CloseClick();
					}, "MakeDirectionPanelEndCallback", endCallbackDelayTime);
				}
				else
				{
					CloseClick();
				}
			}, "MakeDirectionPanel", 0.5f);
		}
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
		Singleton<GameManager>.instance.timeModulator.RemoveTimersFromGroup("MakeDirectionPanelEndCallback");
		Singleton<GameManager>.instance.timeModulator.RemoveTimersFromGroup("MakeDirectionPanel");
	}

	void InitMaterialDirection()
	{
		// Swaps the two views so the one shown last becomes Prev and the older one is reused. On
		// the first two calls Cur is still null, so a new clone of MakeObject is created.
		CharacterDetailEquipmentMake temp = PrevEquipmentMake;
		PrevEquipmentMake = CurEquipmentMake;
		CurEquipmentMake = temp;

		if(CurEquipmentMake == null)
		{
			CurEquipmentMake = NGUITools.AddChild(DirectionRoot, characterDetailEquipment.MakeObject.gameObject).GetComponent<CharacterDetailEquipmentMake>();
			CurEquipmentMake.GetComponent<UIPanel>().alpha = 1;
		}

		if(PrevEquipmentMake != null)
		{
			// Each new view draws two depth steps above the previous one, and the skip button two
			// steps above that. For example, a panel depth of 10 gives the first view 11, the
			// second 13 with the button at 15, and the third 15 with the button at 17.
			CurEquipmentMake.GetComponent<UIPanel>().depth = PrevEquipmentMake.GetComponent<UIPanel>().depth + 2;
			SkipButtonPanel.depth = CurEquipmentMake.GetComponent<UIPanel>().depth + 2;
		}
		else
		{
			CurEquipmentMake.GetComponent<UIPanel>().depth = CachedPanel.depth + 1;
		}
	}
}

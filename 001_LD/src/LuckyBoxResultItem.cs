/*
 * Drives one face-down reward card in a lucky box result. SetItem stores the reward and builds a
 * hidden Common_Item. A ready sequence, which can be delayed and plays a sound, spawns a ready
 * effect and 0.3 s later a grade-dependent waiting effect, after which the card accepts taps. A
 * tap runs SelectHideCard, which blocks input, plays the open effect and 0.3 s later swaps the
 * hidden face for the item and a grade effect. ReadyAction and OpenAction are set by the owner to
 * be told when the card is ready and when it is opened; for costume assets OpenAction waits until
 * AllHideGetDirection runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TextInterpretor;
using Debug = UnityLogUtil.Debug;

public class LuckyBoxResultItem : MonoBehaviour {

	/// <summary>
	/// Face-down side of the card; while it is active the card counts as unopened, and the owning
	/// panel reads activeSelf and its collider for that.
	/// </summary>
	public GameObject HideObj;
	public GameObject ResultItemRoot;

	public GameObject CommonItemObj;
	public GameObject WaitEffectRoot;
	public GameObject OpenEffect;
	/// <summary>
	/// Indexed by grade: 0 default, 1 high-grade item or jewel or a character asset, 2 a costume
	/// asset, so it needs three entries once a costume can appear.
	/// </summary>
	public List<GameObject> GradeEffect;
	/// <summary>
	/// Same indexing as GradeEffect, but shown while the card waits to be opened.
	/// </summary>
	public List<GameObject> GradeReadyEffect;
	public GameObject ReadyEffect;

	/// <summary>
	/// Reward object set by SetItem; every later effect choice is made by testing its runtime type.
	/// </summary>
	object ResultData;

	public System.Action OpenAction;
	public System.Action ReadyAction;

	/// <summary>
	/// Set only at the end of SetWaitEffect; SelectHideCard ignores taps until then.
	/// </summary>
	bool bReady;

	public AudioClip CreateSound;
	public AudioClip OpenSound;

	/// <summary>
	/// Must run before the ready or open sequence, since both read ResultData; the item is built
	/// under the inactive ResultItemRoot so it only shows once the card opens. A type not matched
	/// below still gets a card with the index 0 effects.
	/// </summary>
	public void SetItem(object Data)
	{
		ResultData = Data;

		HideObj.SetActive (true);
		ResultItemRoot.SetActive (false);

		GameObject ResultItemObj = NGUITools.AddChild (ResultItemRoot, CommonItemObj);

		if(ResultData is LD.GameReward.CItem)
		{
		    ResultItemObj.GetComponent<Common_Item>().SetCItemInfo(ResultData as LD.GameReward.CItem);
		}
		else if(ResultData is LD.Asset)
		{
		    ResultItemObj.GetComponent<Common_Item>().SetAssetInfo(ResultData as LD.Asset, false);
		}
		else if (ResultData is LD.Jewel)
		{
			ResultItemObj.GetComponent<Common_Item>().SetJewelInfo(ResultData as LD.Jewel);
		}
		else if (ResultData is LD.GameReward.Energy)
		{
			ResultItemObj.GetComponent<Common_Item>().SetCurrency(CURRENCY_TYPE.ENERGY, (ResultData as LD.GameReward.Energy).count, 0, true);
		}
		else if (ResultData is LD.GameReward.SanctumTicket)
		{
			// Sanctum tickets go through the same currency display as energy, with a numeric type
			// code in place of an enum member.
			ResultItemObj.GetComponent<Common_Item>().SetCurrency(33, (ResultData as LD.GameReward.SanctumTicket).count, 0, true);
		}
	}

	/// <summary>
	/// Delay is in seconds; the panel passes growing delays to stagger cards.
	/// </summary>
	public void SetDelyReady(float fDelayTime)
	{
		StartCoroutine(SetDelayReadyEffect(fDelayTime));
	}

	IEnumerator SetDelayReadyEffect(float DelayTime)
	{
		yield return new WaitForSeconds(DelayTime);

		if(CreateSound != null)
		{
			NGUITools.PlaySound(CreateSound);
		}

		SetReadyEffect();
	}

	/// <summary>
	/// The ready effect is parented to the card itself, not WaitEffectRoot, so the RemoveAllChild
	/// calls on WaitEffectRoot never clear it.
	/// </summary>
	public void SetReadyEffect()
	{
		NGUITools.AddChild (gameObject, ReadyEffect);

		StartCoroutine (SetDelayWaitEffect ());
	}

	IEnumerator SetDelayWaitEffect()
	{
		yield return new WaitForSeconds(0.3f);
		
		SetWaitEffect ();
	}

	public void SetWaitEffect()
	{
		// Clearing first keeps repeated calls from stacking waiting effects.
		NGUITools.RemoveAllChild (WaitEffectRoot);

		if(ResultData is LD.Asset)
		{
			LD.Asset AssetInfo = ResultData as LD.Asset;
			if(AssetInfo.currency == (int)LD.Asset.CURRENCY.COSTUME)
			{
                NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[2]);
			}
			else if(AssetInfo.currency == (int)LD.Asset.CURRENCY.CHAR)
			{
                NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[1]);
			}
			else
			{
                NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[0]);
			}
		}
		else if(ResultData is LD.GameReward.CItem)
		{
			LD.GameReward.CItem ItemInfo = ResultData as LD.GameReward.CItem;
			RowDataContainer.ItemList.DataSegment ItemData = TableManager.GetItemListByItemID(ItemInfo.idx);
			// Items count as high grade when their table ItemSubType reaches the fixed
			// HIGH_GRADE_VISUALIZATION value; e.g. threshold 4, subtype 5 picks index 1, subtype 3
			// picks 0. A missing table row falls back to 0.
			if(ItemData != null && ItemData.ItemSubType >= TableManager.GetFixCByParameter("HIGH_GRADE_VISUALIZATION").Value)
			{
                NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[1]);
			}
			else
			{
                NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[0]);
			}
		}
		else if(ResultData is LD.Jewel)
		{
			LD.Jewel jewelInfo = ResultData as LD.Jewel;
			RowDataContainer.ItemList.DataSegment ItemData = TableManager.GetItemListByItemID(jewelInfo.idx);
			if(ItemData != null && ItemData.ItemSubType >= TableManager.GetFixCByParameter("HIGH_GRADE_VISUALIZATION").Value)
			{
                NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[1]);
			}
			else
			{
                NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[0]);
			}
		}
		else
		{
            NGUITools.AddChild(WaitEffectRoot, GradeReadyEffect[0]);
		}

		// The panel's ReadyAction counts this card down before bReady opens it for taps.
		if(ReadyAction != null)
			ReadyAction();

		bReady = true;
	}

	public void SelectHideCard()
	{
		if(!bReady)
			return;

		// The input block stays up until SetDelayOpenAction hides it, so no other card can be
		// tapped mid-open.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL);

		if (OpenSound != null)
		{
			NGUITools.PlaySound(OpenSound);
		}

		NGUITools.AddChild (gameObject, OpenEffect);

		StartCoroutine (SetDelayOpenAction ());
	}

	/// <summary>
	/// Reuses WaitEffectRoot: the waiting effect is removed and replaced by the GradeEffect chosen
	/// with the same rules as SetWaitEffect.
	/// </summary>
	IEnumerator SetDelayOpenAction()
	{
		yield return new WaitForSeconds(0.3f);
		
		HideObj.SetActive (false);
		ResultItemRoot.SetActive (true);

		NGUITools.RemoveAllChild (WaitEffectRoot);

		if(ResultData is LD.Asset)
		{
			LD.Asset assetInfo = ResultData as LD.Asset;
			if(assetInfo.currency == (int)LD.Asset.CURRENCY.COSTUME)
			{
                NGUITools.AddChild(WaitEffectRoot, GradeEffect[2]);
			}
			else if(assetInfo.currency == (int)LD.Asset.CURRENCY.CHAR)
			{
                NGUITools.AddChild(WaitEffectRoot, GradeEffect[1]);
			}
			else
			{
                NGUITools.AddChild(WaitEffectRoot, GradeEffect[0]);
			}
		}
        else if (ResultData is LD.GameReward.CItem)
		{
            LD.GameReward.CItem itemInfo = ResultData as LD.GameReward.CItem;
			RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(itemInfo.idx);
			if(itemData != null && itemData.ItemSubType >= TableManager.GetFixCByParameter("HIGH_GRADE_VISUALIZATION").Value)
			{
                NGUITools.AddChild(WaitEffectRoot, GradeEffect[1]);
			}
			else
			{
                NGUITools.AddChild(WaitEffectRoot, GradeEffect[0]);
			}
		}
		else if(ResultData is LD.Jewel)
		{
			LD.Jewel jewelInfo = ResultData as LD.Jewel;
			RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID(jewelInfo.idx);
			if(itemData != null && itemData.ItemSubType >= TableManager.GetFixCByParameter("HIGH_GRADE_VISUALIZATION").Value)
			{
                NGUITools.AddChild(WaitEffectRoot, GradeEffect[1]);
			}
			else
			{
                NGUITools.AddChild(WaitEffectRoot, GradeEffect[0]);
			}
		}
		else
		{
            NGUITools.AddChild(WaitEffectRoot, GradeEffect[0]);
		}

		//코스튬 획득시에만, 출현연출뒤에 획득연출 표시
		if(ResultData is LD.Asset)
		{
			LD.Asset assetInfo = ResultData as LD.Asset;
			if(assetInfo.currency == (int)LD.Asset.CURRENCY.COSTUME)
			{
				// Input is unblocked, the UI group switched and the get direction shown;
				// OpenAction is held back until AllHideGetDirection is called through the
				// EventListener registration.
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
				EventListener.RegistEvent(AllHideGetDirection);
				Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
				Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(assetInfo);
			    
			}
			else
			{
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
				if (OpenAction != null)
					OpenAction();
			}
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
			if (OpenAction != null)
				OpenAction();
			
		}
	}
	/// <summary>
	/// Switches the UI group back to the lucky shop and unregisters itself so it runs once per
	/// registration, then reports the card as opened.
	/// </summary>
	public void AllHideGetDirection()
	{
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetLuckyShopGroup");
		EventListener.RemoveEvent(AllHideGetDirection);
		if (OpenAction != null)
			OpenAction();
	}
}

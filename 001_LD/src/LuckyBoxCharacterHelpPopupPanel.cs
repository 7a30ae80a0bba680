/*
 * Shows the character groups passed in as an int[] in a recycling scroll list, under a description
 * filled with a value from a fixed parameter table. Init fills CharGrpList and calls SetBox.
 * SetBox builds at most 10 pooled rows and hands the list length to the wrap content, which calls
 * OnCharInitializeItem to fill each row as it scrolls.
 */
using UnityEngine;

public class LuckyBoxCharacterHelpPopupPanel : BasePanel 
{
	public EFUIWrapContent	CharacterwrapContent;
	public UIScrollView		CharacterScrollView;
	public GameObject ItemPref;
	
	public UILabel DescLabel;

	System.Collections.Generic.List<int> CharGrpList = new System.Collections.Generic.List<int>();

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		int Amount = (int)TableManager.GetFixCByParameter("SHOP_SPECIALMILEAGE_NEED_VALUE").Value;
		DescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Altar_UI_03"), Amount);
		
		if (data != null)
		{
			// The list is not cleared here, so each Init call appends to any entries it already
			// holds.
			CharGrpList.AddRange(data as int[]);
		}

		SetBox();
	}

	public void SetBox()
	{
		Util.RemoveAllChild(CharacterwrapContent.gameObject);
		
		int Count = 0;
		for (int i = 0; i < CharGrpList.Count; ++i)
		{
			Count ++;

			// At most 10 row objects are created, while Count still grows to the full list length,
			// which sets the scroll range.
			if (CharacterwrapContent.transform.childCount < 10)
			{
				NGUITools.AddChild(CharacterwrapContent.gameObject, ItemPref);
			}
		}
		
		CharacterScrollView.ResetPosition();
		CharacterwrapContent.SortBasedOnScrollMovement();
		
		CharacterwrapContent.onInitializeItem = OnCharInitializeItem;
		CharacterwrapContent.SetMinMaxIndex(Count);
		CharacterwrapContent.ResetClipping();
		
		CharacterScrollView.SetDragAmount(0.5f, 0, false);
	}


	public void OnCharInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// A negative realIndex uses its absolute value, for example -2 shows entry 2; indices past
		// the list end hide the row.
		if(CharGrpList.Count > Mathf.Abs(realIndex))
		{
			go.SetActive(true);
			
			go.GetComponent<Common_Item>().SetCharIcon(CharGrpList[Mathf.Abs(realIndex)]);
		}
		else
		{
			go.SetActive(false);
		}
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}

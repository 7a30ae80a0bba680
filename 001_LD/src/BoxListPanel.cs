/*
 * Shows the contents of one shop box category as a recycled scrolling list. Init takes the
 * category number as data, sets a title for it, then gathers that category's shop box rows into
 * boxList without duplicates. A fixed pool of item objects is given to the wrap content, which
 * calls OnInitializeItem to fill each visible slot from boxList.
 */
using System.Collections.Generic;
using TextInterpretor;

using UnityEngine;

public class BoxListPanel : BasePanel
{
	public UISprite titleBgSprite;

	public UILabel titleLabel;

	public UIScrollView scrollView;

	public EFUIWrapContent wrapContent;

	public GameObject commonItemObj;

	private int categoryType;

	private List<RowDataContainer.ShopBox.DataSegment> boxList = new List<RowDataContainer.ShopBox.DataSegment>();

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		// Data must be a boxed int; any other type throws at this cast.
		categoryType = (int)data;
		SetTitle();
		SetScrollView();
	}

	public override void OnEscape()
	{
		CloseClick();
	}

	private void SetTitle()
	{
		// Categories outside 7 to 11 leave the title label and background unchanged.
		if (categoryType == 8 || categoryType == 7)
		{
			titleLabel.color = Variable.GetColor(0.8980392f, 0.99607843f, 0.24313726f);
			titleBgSprite.color = Variable.GetColor(0.36862746f, 0.38431373f, 0.11372549f);
			titleLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_11"), "GOLD BOX ");
		}
		else if (categoryType == 10 || categoryType == 9)
		{
			titleLabel.color = Variable.GetColor(0.24313726f, 0.99607843f, 0.91764706f);
			titleBgSprite.color = Variable.GetColor(0.11372549f, 0.36078432f, 0.38431373f);
			titleLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_11"), "DIAMOND BOX ");
		}
		else if (categoryType == 11)
		{
			titleLabel.color = Variable.GetColor(0.7647059f, 0.4862745f, 1f);
			titleBgSprite.color = Variable.GetColor(0.32156864f, 0.14117648f, 0.5294118f);
			titleLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_11"), "V.I.P BOX ");
		}
	}

	private void SetScrollView()
	{
		boxList.Clear();
		Util.RemoveAllChild(wrapContent.gameObject, false);
		RowDataContainer.ShopBox.DataSegment[] shopBoxByCategoryType = TableManager.GetShopBoxByCategoryType(categoryType);
		for (int i = 0; i < shopBoxByCategoryType.Length; i++)
		{
			// Keeps the first row for each Type and Value pair; a later row with the same pair is
			// skipped, as is every row whose Type is 0.
			if (!IsInBoxList(boxList, shopBoxByCategoryType[i].Type, shopBoxByCategoryType[i].Value))
			{
				boxList.Add(shopBoxByCategoryType[i]);
			}
		}
		// These fourteen children are reused for every entry, while SetMinMaxIndex limits
		// scrolling to boxList.Count entries.
		for (int j = 0; j < 14; j++)
		{
			NGUITools.AddChild(wrapContent.gameObject, commonItemObj);
		}
		scrollView.ResetPosition();
		wrapContent.SortBasedOnScrollMovement();
		wrapContent.onInitializeItem = OnInitializeItem;
		wrapContent.SetMinMaxIndex(boxList.Count);
		wrapContent.ResetClipping();
		scrollView.SetDragAmount(0f, 0f, false);
	}

	private bool IsInBoxList(List<RowDataContainer.ShopBox.DataSegment> boxList, int Type, long itemVal)
	{
		if (Type == 0)
		{
			return true;
		}
		for (int i = 0; i < boxList.Count; i++)
		{
			if (boxList[i].Type == Type && boxList[i].Value == itemVal)
			{
				return true;
			}
		}
		return false;
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Wrap indexes can be negative, so the absolute value is used; with 5 boxes, realIndex -3
		// shows boxList[3] and realIndex 5 hides the slot.
		if (boxList.Count > Mathf.Abs(realIndex))
		{
			go.SetActive(true);
			RowDataContainer.ShopBox.DataSegment dataSegment = boxList[Mathf.Abs(realIndex)];
			go.GetComponent<Common_Item>().SetBoxListCurrency(dataSegment.Type, 0, (int)dataSegment.Value);
		}
		else
		{
			go.SetActive(false);
		}
	}
}

/*
 * Fills a grid with reward icons, one Common_Item per entry. The entries are either a stage's
 * rewards or the possible contents of a character, jewel or spirit box looked up by item ID. Each
 * Set method only adds children, so calling one twice on the same panel appends a second set.
 * Escape closes the panel.
 */
using UnityEngine;

using LD;

public class ItemPreviewPanel : BasePanel {

    // 팝업 리스트 영역
    public UISprite rewardScrollBg;
    public UIScrollView rewardScrollView;
    public UIGrid rewardGrid;
    public GameObject rewardCommon_ItemObj;

	public GameObject okButton;

	public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
	}
	
	/// <summary>
	/// Adds one reward icon. As SetStageItem's calls show, Value is the id for soul stones, spirits
	/// and items, and Count is the amount for gold, exp and tickets. Gold, soul stone, character,
	/// exp and jewel icons are renamed to a three-digit code such as "001" for gold, which
	/// overrides the name argument; other types keep it.
	/// </summary>
	public virtual void SetItemInfo(int Type, int Value, int Count, string name = null)
    {
        GameObject rewardObj = NGUITools.AddChild(rewardGrid.gameObject, rewardCommon_ItemObj);
        rewardObj.transform.localScale = Vector3.one;

        if(name != null)
            rewardObj.name = name;

        rewardObj.GetComponent<Common_Item>().SetCurrency(Type, Count, Value, true);

		switch (Type)
		{
            case CURRENCY_TYPE.GOLD:
				rewardObj.name = string.Format("{0:000}" , 1);break;
            case CURRENCY_TYPE.SOUL_STONE:
				rewardObj.name = string.Format("{0:000}" , 2);break;
            case CURRENCY_TYPE.CHARACTER:
				rewardObj.name = string.Format("{0:000}" , 3);break;
			case CURRENCY_TYPE.EXP:
			case CURRENCY_TYPE.JEWEL:
				rewardObj.name = string.Format("{0:000}" , 2);break;
		}

        // The grid lays the new child out on its next update rather than immediately.
        rewardGrid.repositionNow = true;
    }

	/// <summary>
	/// Adds every soul stone entry as listed, then gold and exp when nonzero, then nonzero spirit
	/// ids, tickets when nonzero and nonzero item ids. Item icons are named by their array
	/// position, such as "0" or "1".
	/// </summary>
	public void SetStageItem(RowDataContainer.StageItem.DataSegment stageItemData)
	{
		for(int i = 0; i < stageItemData.SoulStone.Length; i++)
			SetItemInfo(CURRENCY_TYPE.SOUL_STONE, stageItemData.SoulStone[i], 0);		


		if(stageItemData.Gold != 0)
			SetItemInfo(CURRENCY_TYPE.GOLD, 0, (int)stageItemData.Gold);

		if(stageItemData.Exp != 0)
			SetItemInfo(CURRENCY_TYPE.EXP, 0, (int)stageItemData.Exp);
        
        for(int i = 0; i < stageItemData.Spirit.Length; i++)
            if(stageItemData.Spirit[i] != 0)
                SetItemInfo(CURRENCY_TYPE.SPIRIT, stageItemData.Spirit[i], 0);

        if (stageItemData.TrainingTicket != 0)
            SetItemInfo(CURRENCY_TYPE.TRAINING_TICKET, 0, (int)stageItemData.TrainingTicket);

        for(int i = 0; i < stageItemData.Item.Length; i++)
			if(stageItemData.Item[i] != 0)
				SetItemInfo(CURRENCY_TYPE.ITEM, (int)stageItemData.Item[i], 0, i.ToString());
	}


    /// <summary>
    /// Shows every character a box with this item ID can give, as soul stone icons at 0.9 scale
    /// sorted by ascending Sorting. With no table rows the panel closes at once.
    /// </summary>
    public void SetCharacterRandomBox(long Value)
    {
        System.Collections.Generic.List<RowDataContainer.Reward_Character.DataSegment> RewardCharacterList = new System.Collections.Generic.List<RowDataContainer.Reward_Character.DataSegment>();
        RewardCharacterList.Clear();

        RewardCharacterList.AddRange(TableManager.GetRewardCharacterByItemID(Value));

        if(RewardCharacterList.Count == 0)
        {
            CloseClick();
            return;
        }

        RewardCharacterList.Sort(delegate(RowDataContainer.Reward_Character.DataSegment x, RowDataContainer.Reward_Character.DataSegment y)
        {
            return x.Sorting.CompareTo(y.Sorting);
        }
        );
        
        for (int i = 0; i < RewardCharacterList.Count; ++i)
        {
			GameObject rewardObj = NGUITools.AddChild(rewardGrid.gameObject, rewardCommon_ItemObj);
			rewardObj.transform.localScale = Vector3.one * 0.9f;
			rewardObj.GetComponent<Common_Item>().SetCurrency(CURRENCY_TYPE.SOUL_STONE, 0, (int)RewardCharacterList[i].Value, false);
        }
    }

    /// <summary>
    /// Works like SetCharacterRandomBox but with item icons. Each icon also shows the jewel grade
    /// when the enchant status table has that id.
    /// </summary>
    public void SetJewelRandomBox(long Value)
    {
        System.Collections.Generic.List<RowDataContainer.Reward_Jewel.DataSegment> RewardJewelList = new System.Collections.Generic.List<RowDataContainer.Reward_Jewel.DataSegment>();
        RewardJewelList.Clear();

        RewardJewelList.AddRange(TableManager.GetRewardJewelByItemID(Value));

        if (RewardJewelList.Count == 0)
        {
            CloseClick();
            return;
        }

        RewardJewelList.Sort(delegate(RowDataContainer.Reward_Jewel.DataSegment x, RowDataContainer.Reward_Jewel.DataSegment y)
        {
            return x.Sorting.CompareTo(y.Sorting);
        }
        );

        for (int i = 0; i < RewardJewelList.Count; ++i)
        {
			GameObject rewardObj = NGUITools.AddChild(rewardGrid.gameObject, rewardCommon_ItemObj);
			rewardObj.transform.localScale = Vector3.one * 0.9f;
			rewardObj.GetComponent<Common_Item>().SetCurrency(CURRENCY_TYPE.ITEM, 0, (int)RewardJewelList[i].Value, false);

			RowDataContainer.EnchantStatus.DataSegment JewelData = TableManager.GetEnchantStatusByID(RewardJewelList[i].Value);
			if (JewelData != null)
			{
				rewardObj.GetComponent<Common_Item>().SetJewelGrade(JewelData.Grade);
			}
        }
    }

    /// <summary>
    /// Works like SetCharacterRandomBox, but for spirits.
    /// </summary>
    public void SetSpiritRandomBox(long Value)
    {
        System.Collections.Generic.List<RowDataContainer.Reward_Spirit.DataSegment> RewardSpiritList = new System.Collections.Generic.List<RowDataContainer.Reward_Spirit.DataSegment>();
        RewardSpiritList.Clear();

        RewardSpiritList.AddRange(TableManager.GetRewardSpiritByItemID(Value));

        if (RewardSpiritList.Count == 0)
        {
            CloseClick();
            return;
        }

        RewardSpiritList.Sort(delegate(RowDataContainer.Reward_Spirit.DataSegment x, RowDataContainer.Reward_Spirit.DataSegment y)
        {
            return x.Sorting.CompareTo(y.Sorting);
        }
        );

        for (int i = 0; i < RewardSpiritList.Count; ++i)
        {
			GameObject rewardObj = NGUITools.AddChild(rewardGrid.gameObject, rewardCommon_ItemObj);
			rewardObj.transform.localScale = Vector3.one * 0.9f;
			rewardObj.GetComponent<Common_Item>().SetCurrency(CURRENCY_TYPE.SPIRIT, 0, (int)RewardSpiritList[i].Value, false);
        }
    }

    public override void OnEscape()
    {
        base.OnEscape();
		CloseClick();
    }
}

/*
 * Lists the friends from the network data cache, one PresentItem row per friend, and repositions
 * the grid once every row exists. The goods segment is passed to each row when the panel's data
 * has that type.
 */
using UnityEngine;

public class PresentPopupPanel : BasePanel 
{
    public UIInput NickInput;
    public UILabel NikcNameLabel;

    public UIGrid FriendsListGrid;
    public GameObject PresentItemPrefab;

    private RowDataContainer.Goods.DataSegment goodsData;

    public override void Init( UI_PANEL panel, object data)
    {
        base.Init(panel, data);
		// GetType is called on data, so data must be non-null. Data of any other type leaves
		// goodsData at its previous value.
		if(data.GetType() == typeof(RowDataContainer.Goods.DataSegment))
		{
			goodsData = (RowDataContainer.Goods.DataSegment)data;
		}
        foreach(LD.Friend friendInfo in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
        {
            GameObject presentItem = NGUITools.AddChild(FriendsListGrid.gameObject, PresentItemPrefab);
            PresentItem item = presentItem.GetComponent<PresentItem>();
            item.SetPresentItem(friendInfo, goodsData);
        }

        FriendsListGrid.Reposition();
    }

    public void OnSubmit()
    {
        // Cuts the typed nick down to USER_MAX_NAME_LEN characters. For example, with a limit of
        // 12, a 15-character entry keeps its first 12 characters.
        if (NickInput.value.Length > (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value)
        {
          NickInput.value =  NickInput.value.Substring(0, (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value);
        }
    }

    public void FriendsItemClicked()
    {
    }

    public void PresentButtonClicked()
    {
    }
}

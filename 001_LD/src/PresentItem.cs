/*
 * Fills one friend row of the gift list with the friend's account icon, nickname and a button
 * caption looked up from the UI text table.
 */
using UnityEngine;

public class PresentItem : MonoBehaviour 
{
    public UISprite AccColorBgSprite;
    public UISprite AccIconSprite;
    public UILabel NameLabel;
    public UILabel ButtonLabel;

	public void SetPresentItem(LD.Friend friendInfo, RowDataContainer.Goods.DataSegment goodsData)
	{
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(AccIconSprite, AccColorBgSprite, friendInfo.delegatee);
        NameLabel.text = friendInfo.nick;
        ButtonLabel.text = TableManager.ParseUICode("Shop_UI_28");
	}

    public void FriendPresentButtonClicked()
    {

    }
}

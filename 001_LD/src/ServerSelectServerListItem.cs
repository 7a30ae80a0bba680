/*
 * Fills one server row from a list item: its name, an account-level badge, a state label, and a
 * recommend icon chosen by the item's label value.
 */
using UnityEngine;
using LD;

public class ServerSelectServerListItem : BaseUIObject
{
    public UISprite sprite;
    public UILabel serverLabel;
    public UISprite accountIcon;
    public UILabel accountLabel;
    public UILabel stateLabel;
    public ServerGroup.ServerList.Item item;

	public void Set(ServerGroup.ServerList.Item item, int accountLevel = 0)
    {
        this.item = item;
        serverLabel.text = Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(item.name);

        // A level of 0 shows a grey icon with no text; any other level shows a gold icon, for
        // example 7 as "Lv.7".
        if (accountLevel == 0)
        {
            accountIcon.spriteName = "icon_level_grey";
            accountLabel.text = string.Empty;
        }
        else
        {
            accountIcon.spriteName = "icon_level_gold";
            accountLabel.text = "Lv." + accountLevel.ToString();
        }

        // 여기서 보이게 하기 처리
        stateLabel.gameObject.SetActive(item.label == 1 || item.label == 3);
        
        // 1은 서버 그냥, 2는추천, 3은 신규를 체크하는 항목.
        if(item.label == 2 || item.label == 3)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_recommand_01");
            sprite.MakePixelPerfect();
        }
    }
}

/*
 * Fills a result notice row's icon and count label from the current game data's material entry.
 */
using UnityEngine;

public class ResultNoticeItem : MonoBehaviour
{
    public enum TYPE { NONE = 0, MATERIAL}

    public UISprite icon;
    public UILabel label;
    public void SetResultNotice(TYPE type, System.Object data)
    {
        // MATERIAL is the only handled type; any other type leaves the icon and label as they
        // were.
        switch(type)
        {
            case TYPE.MATERIAL:
                {
                    Singleton<GameManager>.instance.UIManager.SetIcon(icon, Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.Image);
                    // Shows the held count of the material item against the needed count, so 3
                    // held of 10 needed reads 3/10.
                    label.text = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID) + "/" + Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.needCount;
                }
                break;
        }
    }
}

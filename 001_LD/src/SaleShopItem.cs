/*
 * One sale-shop entry: SetShopItem stores its InductionPayment row, starts its image download from
 * the CDN URL and wires the button, which asks for purchase confirmation of the row's first goods.
 */
using UnityEngine;

public class SaleShopItem : MonoBehaviour
{
    public UITexture TextureImg;
    public GameObject Button;
    public UILabel    ButtonLabel;

    RowDataContainer.InductionPayment.DataSegment InductionPaymentData;

    void Awake()
    {
        ButtonLabel.text = TableManager.ParseUICode( "Shop_UI_10" );
    }

    public void SetShopItem(RowDataContainer.InductionPayment.DataSegment _InductionPaymentData)
    {
        InductionPaymentData = _InductionPaymentData;

        // A new DownloadTexture component is added on every call, so calling SetShopItem again
        // adds another one.
        DownloadTexture dt = TextureImg.gameObject.AddComponent<DownloadTexture>();
        dt.pixelPerfect = false;
        dt.url = SaleShopPanel.GetUrl() + Singleton<GameManager>.instance.inductionPaymentManager.GetImageURL(InductionPaymentData);

        UIEventListener.Get(Button).onClick = ButtonClick;
    }

    void ButtonClick(GameObject go)
    {
        RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByIndex((int)InductionPaymentData.GoodsID1);

        // An unknown GoodsID1 returns null, and the click then does nothing.
        if (goodsData != null)
        {
            var price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);
            // The purchase is sent only from the confirm action; the cancel action is null.
            Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Sale_Shop_Buy", goodsData.Currency, price, new object[] { goodsData.Name }
            , () => Singleton<GameManager>.instance.NetworkManager.ShopBuy(goodsData.Category, goodsData.Index, -1), null);
        }
    }
}

/*
 * Shows a title, an icon for the given currency type and a price label formatted by the UI
 * manager; calling Set again refreshes all three.
 */
using UnityEngine;

public class Common_CurrencyButton : MonoBehaviour
{
    public UILabel titleLabel;
    public UISprite CurrencyIcon;
    public UILabel priceLabel;

    public void Set(string title, int currencyType, int price)
    {
        this.titleLabel.text = title;

        this.CurrencyIcon.spriteName = Util.GetCurrencyIconSpriteName(currencyType, 0, false);

        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(this.priceLabel, currencyType, price);
    }
}

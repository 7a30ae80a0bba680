/*
 * Fills a row of currency icon and label slots. The params overloads fill slot i from entry i when
 * both the icon and the label there exist, then hide every slot at or past the entry count. The
 * single-currency overload touches slot 0 only and leaves the other slots' visibility alone.
 * SetCurrency formats counts through UIManager, while SetRewardCurrency uses a plain "X n".
 */
using UnityEngine;

public class CurrencyGroup : MonoBehaviour {
    public UILabel[] currencyLabel;
    public UISprite[] currencyIcon;

    /// <summary>
    /// Plain holder for one currency's type, count and value, as passed to the params overloads.
    /// </summary>
    public class CurrencySet {
        public int  currencyType;
        public int  currencyCount;
        public long currencyValue;

        public CurrencySet() {}
        public CurrencySet(int _currencyType,int _currencyCount, long _currencyValue) {
            currencyType    = _currencyType;
            currencyCount   = _currencyCount;
            currencyValue   = _currencyValue;
        }
    }

    /// <summary>
    /// Does nothing if slot 0's icon or label is missing.
    /// </summary>
    public void SetCurrency(int currencyCount, int currencyType, long currencyValue = 0 ) {
        if (currencyIcon.Length > 0 && currencyIcon[0] != null && currencyLabel.Length > 0 && currencyLabel[0] != null) {
            Singleton<GameManager>.instance.UIManager.SetIcon(currencyIcon[0], Util.GetCurrencyIconSpriteName(currencyType));
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyLabel[0], currencyType, currencyCount, currencyValue);
        }
    }

    public void SetCurrency(params CurrencySet[] currencySetArray) {

        for (int cs = 0; cs < currencySetArray.Length; cs++)
        {
            // Entries beyond the slot arrays are skipped, so five entries on three slots show only
            // the first three.
            if (currencyIcon.Length > cs && currencyIcon[cs] != null && currencyLabel.Length > cs && currencyLabel[cs] != null)
            {
                currencyIcon[cs].gameObject.SetActive(true);
                Singleton<GameManager>.instance.UIManager.SetIcon(currencyIcon[cs], Util.GetCurrencyIconSpriteName(currencySetArray[cs].currencyType));
                currencyLabel[cs].gameObject.SetActive(true);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(currencyLabel[cs], currencySetArray[cs].currencyType, currencySetArray[cs].currencyCount, currencySetArray[cs].currencyValue);
            }
        }

        // Hiding starts at the entry count, so two entries on three slots leave slot 2 hidden.
        for (int hideLabel = currencySetArray.Length; hideLabel < currencyLabel.Length; hideLabel++) {
            currencyLabel[hideLabel].gameObject.SetActive(false);
        }

        for (int hideIcon = currencySetArray.Length; hideIcon < currencyIcon.Length; hideIcon++) {
            currencyIcon[hideIcon].gameObject.SetActive(false);
        }
        
    }

    public void SetRewardCurrency(params CurrencySet[] currencySetArray) {

        for (int cs = 0; cs < currencySetArray.Length; cs++) {
            if (currencyIcon.Length > cs && currencyIcon[cs] != null && currencyLabel.Length > cs && currencyLabel[cs] != null) {
                currencyIcon[cs].gameObject.SetActive(true);
                Singleton<GameManager>.instance.UIManager.SetIcon(currencyIcon[cs], Util.GetCurrencyIconSpriteName(currencySetArray[cs].currencyType));
                currencyLabel[cs].gameObject.SetActive(true);
                // Reward counts skip the UIManager formatting and currencyValue, so a count of 30
                // shows as "X 30".
                currencyLabel[cs].text = "X " + currencySetArray[cs].currencyCount.ToString();
            }
        }

        for (int hideLabel = currencySetArray.Length; hideLabel < currencyLabel.Length; hideLabel++) {
            currencyLabel[hideLabel].gameObject.SetActive(false);
        }

        for (int hideIcon = currencySetArray.Length; hideIcon < currencyIcon.Length; hideIcon++) {
            currencyIcon[hideIcon].gameObject.SetActive(false);
        }

    }


}

/*
 * Shows a review request popup. Confirming either opens the store page at once or first claims a
 * server reward, then stores a review flag on the server and opens a store link once that request
 * is acknowledged. Closing, by button or by escape, stores per-account PlayerPrefs values: a
 * future account level and the local day of year.
 */
using LD;
using UnityEngine;

public class ReviewPopupPanel : BasePanel
{
    public ReviewPopupPanel() { }

    public override void CloseClick()
    {
        base.CloseClick();

        // Rounds the account level up to the next multiple of REVIEW_REPEAT using integer
        // division: level 23 with repeat 10 gives (2 + 1) * 10 = 30, and level 30 gives 40, so the
        // result is never the current level.
        int NewReviewPopupLevel = (int)(((Singleton<GameManager>.instance.NetdataManager.GetAccLevel() / (int)TableManager.GetFixCByParameter("REVIEW_REPEAT").Value) + 1) * TableManager.GetFixCByParameter("REVIEW_REPEAT").Value);

        // Caps the stored level at ACCOUNT_MAX_LEVEL, so with a maximum of 50 a computed 60 is
        // stored as 50.
        if (NewReviewPopupLevel > TableManager.GetFixCByParameter("ACCOUNT_MAX_LEVEL").Value)
        {
            NewReviewPopupLevel = (int)TableManager.GetFixCByParameter("ACCOUNT_MAX_LEVEL").Value;
        }

        // Both keys are prefixed with the account UID, so each account on the device keeps its own
        // level and day values.
        PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ReviewPopupLevel", NewReviewPopupLevel);
        PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ReviewPopupDayOfYear", Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear);
    }

    public override void OnEscape()
    {
        base.OnEscape();
        // Escape runs the same CloseClick path, so the PlayerPrefs writes happen however the popup
        // is dismissed.
        CloseClick();
    }

    public void SelectOK()
    {
        // A REVIEW_REWARD of zero skips the reward request; otherwise the store opens only after
        // reviewCallback handles the reward ack.
        if (TableManager.GetFixCByParameter("REVIEW_REWARD").Value == 0)
        {
            ShowReview();
            CloseClick();
        }
        else
        {
            EFReviewReward.Req req = new EFReviewReward.Req();
            req.SetCallBack(reviewCallback);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
    }

    private void reviewCallback(string data)
    {
        EFReviewReward.Ack ack = NJson.Decode<EFReviewReward.Ack>(data);
        // Marks the review reward as taken and hands the rewards over before the store link is
        // requested and the popup closes.
        Singleton<GameManager>.instance.NetdataManager.SetAccLimitReview(1);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards);
        ShowReview();
        CloseClick();
    }

    private void ShowReview()
    {
        Debug.Log("ShowReview");
        // Unlike the keys written on close, this flag is not prefixed with the account UID.
        PlayerPrefs.SetInt("ShowReview", 1);

        LD.EFClientDataSet.Req req = new LD.EFClientDataSet.Req();
        req.SetCallBack(RecieveSetData);
        req.key = "Review";
        req.value = "1";
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void RecieveSetData(string data)
    {
        LD.EFClientDataSet.Ack ack = NJson.Decode<EFClientDataSet.Ack>(data);
        foreach (string key in ack.data.Keys)
        {
            Singleton<GameManager>.instance.NetdataManager.SetClientData(key, ack.data[key]);
        }

        // Only PlayStore and the enum's default value open a link; any other market type opens
        // nothing.
        if (Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.PlayStore)
        {
            // 플레이 스토어로
            Application.OpenURL(TableManager.ParseUICode( "Review_UI_4" ));
        }
        else if (Singleton<GameManager>.instance.CurMarketType == default(MARKET_TYPE))
        {
            Application.OpenURL(TableManager.ParseUICode( "Review_UI_5" ));
        }
    }
}

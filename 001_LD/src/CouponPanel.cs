/*
 * Lets the player enter a coupon code and sends it to the game server. On the reply it hands the
 * rewards to NetdataManager and hides the coupon panel.
 */
using UnityEngine;

public class CouponPanel : BasePanel
{
    public UIInput input;


    public override void Init( UI_PANEL panel, object data )
    {
        base.Init( panel, data );
        ShowPanel();
    }

    private void ShowPanel()
    {
    }

    public void SelectOK()
    {
        string inputCode = input.value;

        // Dashes are stripped before the length check, so a code typed in four dash-separated
        // groups of four characters still counts as 16. Anything shorter is rejected locally
        // without a request.
        inputCode = inputCode.Replace( "-", string.Empty );

        if( inputCode.Length < 16 )
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( "UNKNOWN_COUPON" );
            return;
        }

        LD.EFUseCoupon.Req req = new LD.EFUseCoupon.Req();
        req.code = inputCode;
        req.SetCallBack( UseCouponAck );

        Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, req );
    }

    void UseCouponAck( string data )
    {
        LD.EFUseCoupon.Ack ack = NJson.Decode<LD.EFUseCoupon.Ack>( data );

        // The reply's rewards and idx go to SetGameRewardInfo before the panel is hidden.
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo( ack.rewards, 3, 0, 4, ack.idx );

        // 荤侩帕扼搁农 崔谅瞪
        Singleton<GameManager>.instance.UIManager.HidePanel( UI_PANEL.COUPON_PANEL );
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel( UI_PANEL.COUPON_PANEL );
    }

    public override void OnEscape()
    {
        // Canvas 叼泛前肺 飘妙 Null
        CloseClick();
    }
}

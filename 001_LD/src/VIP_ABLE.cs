/// <summary>
/// Holds int constants in a struct instead of an enum, so they are used as plain ints; NONE is 0
/// and the rest run from 1 to 14 without gaps. Several names also appear in VIP_ABLE_BUTTON with
/// different numbers: SKIP_TICKET_USE is 4 here but 11 there.
/// </summary>
public struct VIP_ABLE
{
    public const int NONE                   = 0;

    public const int VIP_LUKCY_BUY          = 1;
    public const int NORMAL_SHOP_RENEW      = 2;
    public const int SKIP_TICKET_BUY        = 3;
    public const int SKIP_TICKET_USE        = 4;
    public const int HIDDEN_SHOP_RENEW      = 5;
    public const int CLAN_SHOP_RENEW        = 6;
    public const int PVP_SHOP_RENEW         = 7;
    public const int TOWER_RE_ENTER         = 8;
    public const int HEART_SHOP_RENEW       = 9;
    public const int PVP_RE_ENTER           = 10;
    public const int IMMORTAL_RE_ENTER      = 11;
    public const int DARK_SHOP_RENEW        = 12;
    public const int MULTI_PVP_SHOP_RENEW   = 13;
    public const int MULTI_PVP_RE_ENTER     = 14;

}

/// <summary>
/// Holds int constants in a struct instead of an enum, so values pass as plain ints with no casts;
/// NONE is 0 and the rest run from 1 to 21 without gaps. Numbers differ from VIP_ABLE even where
/// names match: PVP_RE_ENTER is 9 here but 10 there, and SKIP_TICKET_BUY is 12 here but 3 there, so
/// values from the two sets must not be mixed.
/// </summary>
public struct VIP_ABLE_BUTTON {
    public const int NONE               = 0;

    public const int DAILY_GOLD         = 1;
    public const int DAILY_ENERGY       = 2;
    public const int RENEW_NORMAL       = 3;
    public const int RENEW_HIDDEN       = 4;
    public const int RENEW_CLAN         = 5;
    public const int RENEW_PVP          = 6;
    public const int RENEW_CP           = 7;
    public const int TRAINING_TICKET    = 8;
    public const int PVP_RE_ENTER       = 9;
    public const int TOH_RE_ENTER       = 10;
    public const int SKIP_TICKET_USE    = 11;
    public const int SKIP_TICKET_BUY    = 12;
    public const int IMMORTAL_ENTER_COUNT = 13;
    public const int LUCKY_VIP_BUY      = 14;
    public const int TRAINING_OPEN      = 15;
    public const int IMMORTAL_RE_ENTER_COUNT = 16;
    public const int RENEW_DARK         = 17;
    public const int WEEKLY_RE_ENTER_COUNT = 18;
    public const int DAILY_SANCTUM_TICKET = 19;
    public const int RENEW_MULTI_PVP    = 20;
    public const int MULTI_PVP_RE_ENTER = 21;
}

/// <summary>
/// Base of the pawn stat bags; LDPawnStatInfo holds the stats.
/// </summary>
public class PawnStatInfo
{
}

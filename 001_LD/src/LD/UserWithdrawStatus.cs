/*
 * An account's withdrawal state; NONE, the first member, is its default.
 */
namespace LD
{
	public enum UserWithdrawStatus
	{
		NONE,
		WITHDRAW,
	}
}

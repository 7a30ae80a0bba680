/*
 * Maps a target type name, matched exactly, to a selector instance and copies the count and string
 * values into it.
 */
using System.Collections.Generic;

// Token: 0x020001D3 RID: 467
public class TargetGenerator
{
	// Token: 0x06001928 RID: 6440
	public static TargetBase GenerateTarget(string TargetType, int TargetCount, string[] Values = null)
	{
		TargetBase targetBase;
		switch (TargetType)
		{
		case "TARGET_COLUMN_FOE":
			targetBase = new TARGET_COLUMN_FOE();
			break;
		case "TARGET_COLUMN_FOE_HP":
			targetBase = new TARGET_COLUMN_FOE_HP();
			break;
		case "TARGET_COLUMN_FRIEND":
			targetBase = new TARGET_COLUMN_FRIEND();
			break;
		case "TARGET_COLUMN_FRIEND_HP":
			targetBase = new TARGET_COLUMN_FRIEND_HP();
			break;
		case "TARGET_COLUMN_FRIEND_MP":
			targetBase = new TARGET_COLUMN_FRIEND_MP();
			break;
		case "TARGET_FAR_FOE":
			targetBase = new TARGET_FAR_FOE();
			break;
		case "TARGET_NEAR_FOE":
			targetBase = new TARGET_NEAR_FOE();
			break;
		case "TARGET_NEAR_FRIEND":
			targetBase = new TARGET_NEAR_FRIEND();
			break;
		case "TARGET_NEARCOLUMN_FOE":
			targetBase = new TARGET_NEARCOLUMN_FOE();
			break;
		case "TARGET_RANDOM_FOE":
			targetBase = new TARGET_RANDOM_FOE();
			break;
		case "TARGET_RANDOM_FRIEND":
			targetBase = new TARGET_RANDOM_FRIEND();
			break;
		// Unknown names get the plain base search, which returns every living foe in range without
		// applying TargetCount.
		default:
			targetBase = new TargetBase();
			break;
		}
		targetBase.TargetCount = TargetCount;
		// Values are appended to the new, empty TargetValue list. Without them, types that read
		// TargetValue[0] have no entry to read.
		if (Values != null)
		{
			targetBase.TargetValue.AddRange(Values);
		}
		return targetBase;
	}
}

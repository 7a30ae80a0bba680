namespace LD
{
	/// <summary>
	/// Protocol constant holders; where GameDefine already names a value, these stand for it.
	/// </summary>
	public class Protocol
	{
		public class Enum
		{
			// 보석 상태 (비트 플래그)
			public struct JewelState
			{
				public const int NONE = JEWEL_STATE.NONE;
				public const int LEVEL_UP_ABLE = JEWEL_STATE.MAX_LEVEL;
				public const int GRADE_MAX = JEWEL_STATE.MAX_GRADE;
				public const int ENCHANT_ABLE = JEWEL_STATE.SHINE;
				public const int SUPER_GRADE_MAX = JEWEL_STATE.MAX_SUPER_GRADE;
				public const int GRADE_MAX_BY_SELECT = JEWEL_STATE.SAME_CUREXP_MAXEXP;
			}

			// 정령 상태 (비트 플래그)
			public struct SpiritState
			{
				public const int NONE = SPIRIT_STATE.NONE;
				public const int LEVEL_UP_ABLE = SPIRIT_STATE.MAX_LEVEL;
			}

			// Char_Skill 의 SkillType
			public struct CharSkillTypeInt
			{
				public const int All = -1;
				public const int Skill = 1;
				public const int Aura = 2;
			}

			public struct JewelTreeTypeEnum
			{
				public const int Quick_Well = JEWELTREE_TYPE.NORMAL;
				public const int Energy_Well = JEWELTREE_TYPE.RARE;
			}

			// 상품(Goods) 카테고리
			public struct ShopCategoryCommodities
			{
				public const int JEWELTREE = 26;
			}
		}
	}
}

// ReSharper disable InconsistentNaming
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace RowDataContainer
{
    // The Serializable and ProtoContract attributes let Unity and protobuf-net serialize the
    // sheet. Each ProtoInclude registers one subclass under a tag, and protobuf-net writes that
    // tag so it can rebuild the concrete sheet type when reading. The tags start at 100, apart
    // from the member tags 1 and 2 below. Each tag must stay unique and keep its value for data
    // already serialized; the order of the attributes does not matter.
    [System.Serializable()]		// Unity Prefab Object에 Serializable 정보를 담는다..
    [ProtoContract]
    [ProtoInclude(100, typeof(KOR))]
    [ProtoInclude(101, typeof(ENG))]
    [ProtoInclude(102, typeof(JPN))]
    [ProtoInclude(103, typeof(CHN))]
    [ProtoInclude(104, typeof(TW))]
    [ProtoInclude(105, typeof(Attribute_Control))]
    [ProtoInclude(106, typeof(PvP_Attribute_Control))]
    [ProtoInclude(107, typeof(Char_Evol_List))]
    [ProtoInclude(108, typeof(Char_List))]
    [ProtoInclude(109, typeof(Char_Type_ID))]
    [ProtoInclude(110, typeof(Char_Category))]
    [ProtoInclude(111, typeof(Char_Enc_List))]
    [ProtoInclude(112, typeof(Evolution_Grade))]
    [ProtoInclude(113, typeof(Char_BasicParts))]
    [ProtoInclude(114, typeof(MonsterParameter))]
    [ProtoInclude(115, typeof(Char_Skill))]
    [ProtoInclude(116, typeof(Char_EXP))]
    [ProtoInclude(117, typeof(Char_Stat))]
    [ProtoInclude(118, typeof(Evolution_Grade_Bonus))]
    [ProtoInclude(119, typeof(Char_Change))]
	[ProtoInclude(213, typeof(PRICE_RATE))]
    [ProtoInclude(173, typeof(Goods))]
    [ProtoInclude(120, typeof(Char_Change_Image))]
    [ProtoInclude(121, typeof(LinkInfo))]
    [ProtoInclude(122, typeof(StageInfo))]
    [ProtoInclude(123, typeof(DungeonInfo))]
    [ProtoInclude(124, typeof(StageItem))]
    [ProtoInclude(125, typeof(StartLink))]
    [ProtoInclude(126, typeof(DailyStage))]
    [ProtoInclude(127, typeof(StageDesign))]
    [ProtoInclude(128, typeof(ImmotalTempleMob))]
    [ProtoInclude(129, typeof(RecoProperty))]
    [ProtoInclude(130, typeof(FriendStage))]
	[ProtoInclude(131, typeof(RecoSkill))]
	[ProtoInclude(132, typeof(Message))]
    [ProtoInclude(133, typeof(UI))]
    [ProtoInclude(134, typeof(FixC))]
    [ProtoInclude(135, typeof(Prohibit))]
    [ProtoInclude(136, typeof(ParameterLimit))]
    [ProtoInclude(137, typeof(Tip))]
    [ProtoInclude(138, typeof(Loading))]
    [ProtoInclude(139, typeof(Guide))]
    [ProtoInclude(140, typeof(GuideStep))]
    [ProtoInclude(141, typeof(GuildMain))]
    [ProtoInclude(142, typeof(Guild_Buff))]
    [ProtoInclude(143, typeof(GDungeon_JustReward))]
    [ProtoInclude(144, typeof(Intro))]
    [ProtoInclude(145, typeof(Tutorial_Intro_ChaData))]
    [ProtoInclude(146, typeof(Introtex))]
    [ProtoInclude(147, typeof(Equipment_Parts))]
    [ProtoInclude(148, typeof(Equipment_Grade))]
    [ProtoInclude(149, typeof(Equipment_Status))]
    [ProtoInclude(150, typeof(Materials_Improvement))]
    [ProtoInclude(151, typeof(Equipment_Improvement))]
    [ProtoInclude(152, typeof(ItemList))]
    [ProtoInclude(153, typeof(ItemColor))]
    [ProtoInclude(154, typeof(ItemUpgradeValue))]
    [ProtoInclude(155, typeof(Upgrade))]
    [ProtoInclude(156, typeof(MinDamageValue))]
    [ProtoInclude(157, typeof(Box))]
    [ProtoInclude(158, typeof(ShopBox))]
    [ProtoInclude(159, typeof(EnchantStatus))]
    [ProtoInclude(160, typeof(EnchantAbility))]
    [ProtoInclude(161, typeof(EnchantStatusSuper))]
    [ProtoInclude(162, typeof(EnchantExp))]
    [ProtoInclude(163, typeof(BoxInBox))]
    [ProtoInclude(164, typeof(EnchantExchangePrice))]
    [ProtoInclude(165, typeof(JewelTree))]
    [ProtoInclude(166, typeof(JewelTreeLevel))]
    [ProtoInclude(167, typeof(JewelTreePrice))]
	[ProtoInclude(212, typeof(VIP))]
    [ProtoInclude(168, typeof(Reward))]
    [ProtoInclude(169, typeof(RankReward))]
    [ProtoInclude(170, typeof(Reward_Character))]
    [ProtoInclude(171, typeof(Reward_Jewel))]
    [ProtoInclude(172, typeof(Reward_Spirit))]
	[ProtoInclude(211, typeof(FriendEffect))]
    [ProtoInclude(174, typeof(Market))]
    [ProtoInclude(175, typeof(ShopCategory))]
    [ProtoInclude(176, typeof(BasicGoods))]
    [ProtoInclude(177, typeof(InductionPayment))]
    [ProtoInclude(178, typeof(Fund))]
    [ProtoInclude(179, typeof(InductionPayment_IMAGE_URL))]
    [ProtoInclude(180, typeof(WeeklyCharacter))]
    [ProtoInclude(181, typeof(FastSaleShop))]
    [ProtoInclude(182, typeof(Account_Limit))]
    [ProtoInclude(183, typeof(Skills))]
    [ProtoInclude(184, typeof(Skills_Apply))]
    [ProtoInclude(185, typeof(Skills_Use))]
    [ProtoInclude(186, typeof(Skills_Target))]
    [ProtoInclude(187, typeof(Skills_TypeLevel))]
    [ProtoInclude(188, typeof(Buffs))]
    [ProtoInclude(189, typeof(Skills_Aura))]
    [ProtoInclude(190, typeof(Skills_Aura_Apply))]
    [ProtoInclude(191, typeof(Skills_Upgrade))]
    [ProtoInclude(192, typeof(Skills_InstanceEffect))]
    [ProtoInclude(193, typeof(Skill_Summon))]
    [ProtoInclude(194, typeof(Skill_Starter))]
    [ProtoInclude(195, typeof(Skill_Combo_Group))]
    [ProtoInclude(196, typeof(SoulStone))]
    [ProtoInclude(197, typeof(Spirit))]
    [ProtoInclude(198, typeof(Spirit_Level))]
    [ProtoInclude(199, typeof(SpiritExchangePrice))]
    [ProtoInclude(200, typeof(StoreService))]
    [ProtoInclude(201, typeof(Account_Level))]
    [ProtoInclude(202, typeof(Account_Image))]
    [ProtoInclude(203, typeof(Account_BGColor))]
	[ProtoInclude(210, typeof(Training))]
    [ProtoInclude(204, typeof(Quest))]
    [ProtoInclude(205, typeof(Questtex))]
    [ProtoInclude(206, typeof(DailyQuest))]
    [ProtoInclude(207, typeof(DailyQuestReward))]
    [ProtoInclude(208, typeof(AchievementType))]
    [ProtoInclude(209, typeof(Achievement))]
    ////////// if you want to implement a new table, Do Not Add Below Columns ////////
    ////////// please modify above in order of protoinclude numbers ////////
    public partial class SheetData
    {
        ////[Public Methods]////
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string strSheetName;

        // Serialized under tag 2 and initialized to an empty list, so a new sheet can take rows at
        // once.
        [ProtoBuf.ProtoMemberAttribute(2)] 
        public List<SheetData.DataUnit> ltDataUnit = new List<SheetData.DataUnit>();

        // The base version ignores all five arguments and changes nothing. A call has an effect
        // only where a subclass overrides it.
        public virtual void SetFieldValuesByMethodName(string strMethodName, System.Type kTypeKey, string strKey, System.Type kTypeValue, string strValue)
        {
             
        }

        // Appends with no duplicate check. The position a row lands at is the index GetDataUnit
        // later uses.
        public virtual void AddDataUnit(SheetData.DataUnit kDataUnit)
        {
            ltDataUnit.Add(kDataUnit);
        }

        public virtual SheetData.DataUnit GetDataUnit(int iDataIndex)
        {
            // Out-of-range requests return null instead of throwing. For example, with 3 rows,
            // index 3 gives null. A negative index passes this check and still throws
            // ArgumentOutOfRangeException.
            if (ltDataUnit == null || ltDataUnit.Count <= iDataIndex)
                return null;
                
            return ltDataUnit[iDataIndex];
        }

        // Returns a copy of the list, so resizing the array leaves the sheet unchanged; the
        // elements are the same row objects.
        public virtual SheetData.DataUnit[] GetDataUnitsToArray()
        {
            return ltDataUnit.ToArray();
        }

        // Unlike GetDataUnit, this does not check for a null list and throws
        // NullReferenceException if ltDataUnit was set to null.
        public virtual int GetDataUnitCount()
        {
            return ltDataUnit.Count;
        }

        public virtual T GetDataUnitByType<T>(int iDataIndex)
        {
            // Skips the range check that GetDataUnit has, so a bad index throws. A row that is not
            // a T throws InvalidCastException.
            return (T)(object)ltDataUnit[iDataIndex];
        }

        public virtual T[] GetDataUnitsToArrayByType<T>()
        {
            List<T> ltContainer = new List<T>();

            // Works on a snapshot of the rows. The first row that cannot be cast to T aborts the
            // whole call with InvalidCastException.
            foreach (RowDataContainer.SheetData.DataUnit kDataUnit in ltDataUnit.ToArray())
                ltContainer.Add((T)(object)kDataUnit);

            return ltContainer.ToArray();
        }

        // The base sheet has no localized text and returns an empty string for every key.
        public virtual string GetLocalizeString(string strLocalizeKey)
        {
            return string.Empty;
        }

        public static System.Object ConvToSystemTypeObject(System.Type kFieldType, System.Object kFieldValue)
        {
            // Booleans are read from text: any value whose string form is not exactly "0" is true,
            // so "1" and "2" both give true. A null value throws NullReferenceException here.
            if (kFieldType == typeof(bool))
                return (kFieldValue.ToString() != "0" ? true : false);

            // Other types go through Convert.ChangeType. For example, ("42", typeof(int)) gives
            // 42, while text that cannot be parsed throws FormatException.
            return Convert.ChangeType(kFieldValue, kFieldType);
        }
    }
}

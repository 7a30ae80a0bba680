using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills the description sentences of the tables (skills, auras, goods, achievements) with the
/// values they describe and runs them through LDStringParser.
/// </summary>
public static class LDStringWrapper
{
	/// <summary>
	/// Skill sentences: {0} is the skill's power for the given stats (MainValue plus SPC, as a
	/// heal adds it), {1} onwards the first value of each of its buffs, shown the way
	/// TypeConverter shows that stat. bWithCombo adds the combo sentence on a new line.
	/// </summary>
	public static string ParseSkillDescription(LDSkillProperty kSkill, LDPawnStatInfo kStatInfo, bool bWithCombo = false)
	{
		return ParseSkillSimpleDescription(null, kSkill, kStatInfo, bWithCombo ? 0 : 1);
	}

	/// <summary>
	/// iType 0 gives the description and the combo sentence, 1 the description, 2 the combo
	/// sentence. Without kStatInfo the stats of kOwner are used.
	/// </summary>
	public static string ParseSkillSimpleDescription(LDPlayerController kOwner, LDSkillProperty kSkill, LDPawnStatInfo kStatInfo, int iType)
	{
		if (kSkill == null)
			return string.Empty;

		if (kStatInfo == null && kOwner != null)
			kStatInfo = kOwner.GetLDPawnStat();

		List<object> ltArgs = new List<object>();
		float fMainValue = 0f;
		float.TryParse(kSkill.MainValue, out fMainValue);
		if (kStatInfo != null)
			fMainValue += kStatInfo.GetData(TypeConverter.TYPE.SPC);
		ltArgs.Add(Mathf.FloorToInt(fMainValue));
		for (int i = 0; i < kSkill.BuffID.Count; i++)
			AddBuffValue(ltArgs, kSkill.BuffID[i], kSkill.Level, kStatInfo);

		string strDesc = iType == 2 ? string.Empty : FormatSentence(kSkill.Description, ltArgs.ToArray());
		string strCombo = iType == 1 ? string.Empty : FormatSentence(kSkill.Combo_Description, ltArgs.ToArray());
		if (strDesc.Length > 0 && strCombo.Length > 0)
			return strDesc + "\n" + strCombo;

		return strDesc + strCombo;
	}

	/// <summary>
	/// Aura sentences: {0} onwards the first value of each buff the aura gives at iLevel (with
	/// the caster's SPC share, see AddBuffValue), shown the way TypeConverter shows that stat, then
	/// arrExtraArgs. Without kStatInfo the stats of kOwner are used.
	/// </summary>
	public static string ParseAuraDescription(LDAuraSkillProperty kAura, int iLevel, LDPawnStatInfo kStatInfo, LDPlayerController kOwner = null, object[] arrExtraArgs = null)
	{
		if (kAura == null)
			return string.Empty;

		return FormatSentence(kAura.Description, GetAuraArgs(kAura, iLevel, kStatInfo, kOwner, arrExtraArgs));
	}

	/// <summary>
	/// Like ParseAuraDescription with the short sentence of the aura's level row.
	/// </summary>
	public static string ParseAuraSimpleDescription(string strDefault, LDAuraSkillProperty kAura, int iLevel, LDPawnStatInfo kStatInfo, LDPlayerController kOwner, object[] arrExtraArgs)
	{
		if (kAura == null)
			return strDefault ?? string.Empty;

		RowDataContainer.Skills_Aura_Apply.DataSegment[] arrApplys = TableManager.FindAuraApplys(kAura.ApplyID, iLevel);
		if (arrApplys == null || arrApplys.Length < 2 || arrApplys[0] == null || arrApplys[1] == null)
			return strDefault ?? string.Empty;

		// The same row the aura's values came from: the upper one once its level is reached.
		RowDataContainer.Skills_Aura_Apply.DataSegment kApply = arrApplys[1].Level <= iLevel ? arrApplys[1] : arrApplys[0];
		string strText = FormatSentence(kApply.Simple_Description, GetAuraArgs(kAura, iLevel, kStatInfo, kOwner, arrExtraArgs));
		return strText.Length > 0 ? strText : (strDefault ?? string.Empty);
	}

	/// <summary>
	/// Goods sentences: {0} is the count the goods give, {1} the mileage and {2} the VIP points.
	/// </summary>
	public static string GoodsDescriptionParse(RowDataContainer.Goods.DataSegment kGoods)
	{
		if (kGoods == null)
			return string.Empty;

		return FormatSentence(kGoods.Description, new object[] { kGoods.Count_Max, kGoods.Mileage, kGoods.VIP_Point });
	}

	public static string GoodsDescriptionParse(LD.EFShopGetGoods.Ack.Goods kGoods)
	{
		if (kGoods == null)
			return string.Empty;

		return GoodsDescriptionParse(kGoods.type, kGoods.count, kGoods.value);
	}

	/// <summary>
	/// The description of an asset: an item's or a spirit's own sentence, else the currency's
	/// name. {0} is iCount.
	/// </summary>
	public static string GoodsDescriptionParse(int iCurrencyType, int iCount, int iValue)
	{
		string strText = null;
		if (iCurrencyType == CURRENCY_TYPE.ITEM)
		{
			RowDataContainer.ItemList.DataSegment kItem = TableManager.GetItemListByItemID(iValue);
			if (kItem != null)
				strText = kItem.Description;
		}
		else if (iCurrencyType == CURRENCY_TYPE.SPIRIT)
		{
			RowDataContainer.Spirit.DataSegment kSpirit = TableManager.GetSpiritByIndex(iValue);
			if (kSpirit != null)
				strText = kSpirit.Description;
		}

		if (string.IsNullOrEmpty(strText))
			strText = Util.GetCurrencyName(iCurrencyType, iValue);

		return FormatSentence(strText, new object[] { iCount });
	}

	/// <summary>
	/// Achievement sentences: {0} to {2} are the three conditions of the achievement type.
	/// </summary>
	public static string ParseAchievementString(string strText, RowDataContainer.AchievementType.DataSegment kType)
	{
		if (kType == null)
			return FormatSentence(strText, new object[0]);

		return FormatSentence(strText, new object[] { kType.Type_Condition1, kType.Type_Condition2, kType.Type_Condition3 });
	}

	private static object[] GetAuraArgs(LDAuraSkillProperty kAura, int iLevel, LDPawnStatInfo kStatInfo, LDPlayerController kOwner, object[] arrExtraArgs)
	{
		if (kStatInfo == null && kOwner != null)
			kStatInfo = kOwner.GetLDPawnStat();

		List<object> ltArgs = new List<object>();
		for (int i = 0; i < kAura.Value.Count; i++)
		{
			long lBuffID;
			// "0" and empty entries are unused slots; other aura types keep non-buff values here.
			if (kAura.Value[i] == "0" || !long.TryParse(kAura.Value[i], out lBuffID))
				continue;

			AddBuffValue(ltArgs, lBuffID, iLevel, kStatInfo);
		}

		if (arrExtraArgs != null)
			ltArgs.AddRange(arrExtraArgs);

		return ltArgs.ToArray();
	}

	private static void AddBuffValue(List<object> ltArgs, long lBuffID, int iLevel, LDPawnStatInfo kStatInfo)
	{
		RowDataContainer.Buffs.DataSegment[] arrBuffs = TableManager.GetBuffByBuffID(lBuffID);
		if (arrBuffs == null || arrBuffs.Length == 0)
			return;

		LDBuffProperty kBuff = new LDBuffProperty(lBuffID, iLevel);
		if (kBuff.Values.Count == 0)
			return;

		float fValue = kBuff.Values[0];
		// A buff with a BuffCode grows with its caster's SPC, as the damage over time applies it.
		if (kStatInfo != null && kBuff.BuffCode != 0f)
			fValue += kBuff.BuffCode * TableManager.GetFixCByParameter("SPC_BUFF_ADD").Value * kStatInfo.GetData(TypeConverter.TYPE.SPC);

		ltArgs.Add(TypeConverter.GetValToTypeString(kBuff.Parameter, fValue, true));
	}

	/// <summary>
	/// "-" (and "Blank") mark an empty cell in the tables.
	/// </summary>
	private static string FormatSentence(string strText, object[] arrArgs)
	{
		if (string.IsNullOrEmpty(strText) || strText == "-" || strText == "Blank")
			return string.Empty;

		return TextInterpretor.LDStringParser.Format(strText, arrArgs);
	}
}

/*
 * Shows one jewel's details. SetData takes an LD.Jewel in Params[0] and looks up its item row and
 * enchant status row by the jewel's idx. From those rows it fills the name, colors, icon, grade
 * and level points, the main and sub stat lines, and one grid label per extra stat. The two color
 * helpers map the enchant row's JewelType to a text color and a background color.
 */
using UnityEngine;

public class LDJewelTooltip : LDBaseTooltip
{
    [HideInInspector]
    public LD.Jewel JewelInfo;
    [HideInInspector]
    public RowDataContainer.ItemList.DataSegment ItemJewelData;

    public UILabel JewelName;
    public UISprite JewelNameBG;
    public UISprite JewelIcon;
    public LDJewelPoints JewelGrade;
    public LDJewelPoints JewelLevel;

    public UILabel MainStats;
    public UILabel SubStats;

    public UIGrid AddStatsGrid;

    public enum State  //장비 보기 전용, 장비 강화 선택가능, 장비 강화 중 선택됨, 장비 강화 중 선택됨(체크상태)
    {
        NONE = 0,
        SELECTABLE = 1,
        SELECTED = 2,
        CHECK = 3
    }

    public override void SetData(object[] Params)
    {
        base.SetData(Params);

        // Params[0] must be an LD.Jewel. With any other type the as-cast leaves JewelInfo null,
        // and the idx read on the next line throws.
        JewelInfo = Params[0] as LD.Jewel;
        ItemJewelData = TableManager.GetItemListByItemID(JewelInfo.idx);
        RowDataContainer.EnchantStatus.DataSegment jewelData = TableManager.GetEnchantStatusByID(JewelInfo.idx);

        JewelGrade.SetPoints(JewelInfo.grade, jewelData.JewelType, jewelData.Shine, true);
        JewelLevel.SetPoints(JewelInfo.level, jewelData.JewelType, jewelData.Shine, false);

        JewelName.text = Util.GetJewelName(ItemJewelData, JewelInfo.superGrade);
        JewelName.color = GetJewelNameColor(jewelData.JewelType);
        JewelNameBG.color = GetJewelNameBGColor(jewelData.JewelType);

        Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(jewelData.JewelType, jewelData.Shine, JewelInfo.superGrade));

        MainStats.text = Util.GetStatValueString(jewelData.Ability_Status) + ": " + Util.GetJewelDataMainResultValue(jewelData, JewelInfo.grade, JewelInfo.level, JewelInfo.superGrade);
        SubStats.text = Util.GetStatValueString(jewelData.SubAbility_Status) + ": " + Util.GetJewelDataSubResultValue(jewelData, JewelInfo.grade, JewelInfo.level, JewelInfo.superGrade);

        // Every grid label is blanked first, so lines from a jewel shown earlier with more extra
        // stats don't stay visible.
        for (int i = 0; i < AddStatsGrid.transform.childCount; ++i)
            AddStatsGrid.transform.GetChild(i).GetComponent<UILabel>().text = string.Empty;

        // Stat i is written to the grid child named i + 1, so the grid needs children named "1",
        // "2" and so on up to the stat count. An index with no EnchantAbility row is skipped, and
        // its label stays empty.
        for (int i = 0; i < JewelInfo.stats.Count; ++i)
        {
            RowDataContainer.EnchantAbility.DataSegment addJewelData = TableManager.GetEnchantAbilityByIndex(JewelInfo.stats[i]);
            if (addJewelData == null)
                continue;

            AddStatsGrid.transform.FindChild((i + 1).ToString()).GetComponent<UILabel>().text = Util.GetStatValueString(addJewelData.Status) + ": " + TypeConverter.GetValToTypeString(addJewelData.Status, Util.GetJewelDataAddStatResultValue(addJewelData, JewelInfo.superGrade), false);
        }
    }

    /// <summary>
    /// Types 1, 2 and 3 each get their own light text color, and any other type falls back to
    /// black. The background helper below uses the same type numbers with darker shades.
    /// </summary>
    private Color GetJewelNameColor(int jewelType)
    {
        if (1 == jewelType)
            return Variable.GetColor(255, 189, 189);
        if (2 == jewelType)
            return Variable.GetColor(115, 207, 255);
        if (3 == jewelType)
            return Variable.GetColor(155, 255, 115);
        return Variable.GetColor(0, 0, 0);
    }

    private Color GetJewelNameBGColor(int jewelType)
    {
        if (1 == jewelType)
            return Variable.GetColor(171, 1, 1);
        if (2 == jewelType)
            return Variable.GetColor(0, 58, 174);
        if (3 == jewelType)
            return Variable.GetColor(40, 118, 1);
        return Variable.GetColor(0, 0, 0);
    }
}

/*
 * Displays one jewel stat row with a toggle that marks whether the stat is chosen for carving.
 * SetStat fills the icon, text and tint from the enchant-ability table, and Empty swaps in a
 * placeholder. The two buttons flip isAbleCarve through UseCarve and UnuseCarve, which also
 * recolor the label and broadcast "UpdateCarveCount" so a listener can recount.
 */
using UnityEngine;

public class Common_JewelCarveStat : MonoBehaviour
{
    public GameObject StatGroup;
    public UISprite StatIcon;
    public UISprite StatIconBg1;
    public UISprite StatIconBg2;
    public UILabel StatLabel;

    public GameObject AbleButton;
    public GameObject UnAbleButton;

    public GameObject EmptyGroup;
    public UILabel EmptyLabel;

    [HideInInspector]
    public bool isAbleCarve = true;
    [HideInInspector]
    public int JewelInfoStat = -1;

    void Awake()
    {
        StatGroup.SetActive(true);
        EmptyGroup.SetActive(false);

        StatLabel.color = Variable.GetColor(232, 199, 116);

        // The clicks are wired crosswise: AbleButton calls UnuseCarve and UnAbleButton calls
        // UseCarve, so each click swaps in the other button.
        UIEventListener.Get(AbleButton).onClick = delegate(GameObject go)
        {
            UnuseCarve();
        };
        UIEventListener.Get(UnAbleButton).onClick = delegate(GameObject go)
        {
            UseCarve();
        };

        EmptyLabel.text = TableManager.ParseUICode("Jewel_Craft_02", true);
        AbleButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Craft_05", true);
        UnAbleButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Craft_06", true);
    }

    public void SetStat(int jewelInfoStat, int jewelSuperGrade)
    {
        JewelInfoStat = jewelInfoStat;
        StatGroup.SetActive(true);
        EmptyGroup.SetActive(false);
        Util.SetEnchantAbilityIconSprite(JewelInfoStat, StatIcon.gameObject);

        RowDataContainer.EnchantAbility.DataSegment ablityData = TableManager.GetEnchantAbilityByIndex(jewelInfoStat);
        if (ablityData != null)
        {
            StatLabel.text = Util.GetStatValueString(ablityData.Status) + ": " + TypeConverter.GetValToTypeString(ablityData.Status, Util.GetJewelDataAddStatResultValue(ablityData, jewelSuperGrade), false);
            // The background tint comes from string R, G and B fields; int.Parse throws a
            // FormatException if any of them is not an integer.
            StatIconBg1.color = Variable.GetColor(int.Parse(ablityData.BgcolorR), int.Parse(ablityData.BgcolorG), int.Parse(ablityData.BgcolorB));
            StatIconBg2.color = Variable.GetColor(int.Parse(ablityData.BgcolorR), int.Parse(ablityData.BgcolorG), int.Parse(ablityData.BgcolorB));
        }

        // The buttons follow the current isAbleCarve, which SetStat does not change; the label
        // keeps the color that the last UseCarve or UnuseCarve set.
        AbleButton.SetActive(isAbleCarve);
        UnAbleButton.SetActive(!isAbleCarve);
    }

    public void Empty()
    {
        StatGroup.SetActive(false);
        EmptyGroup.SetActive(true);
        // An empty row counts as not carved, and no UpdateCarveCount event is fired.
        isAbleCarve = false;
    }

    public void UseCarve()
    {
        isAbleCarve = true;

        StatLabel.color = Variable.GetColor(255, 255, 255);

        AbleButton.SetActive(isAbleCarve);
        UnAbleButton.SetActive(!isAbleCarve);

        EventListener.TriggerEvent("UpdateCarveCount");
    }

    public void UnuseCarve()
    {
        isAbleCarve = false;

        StatLabel.color = Variable.GetColor(232, 199, 116);

        AbleButton.SetActive(isAbleCarve);
        UnAbleButton.SetActive(!isAbleCarve);
        EventListener.TriggerEvent("UpdateCarveCount");
    }
}

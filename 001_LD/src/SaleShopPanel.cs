/*
 * Lists the sale-shop offers that are active now. Init asks GetCurInductionPaymentList for
 * DATE_SALE_SHOP rows filtered by account level and local time. It creates one SaleShopItem per
 * row under the grid and then repositions the grid. GetUrl gives the CDN image base that each item
 * puts in front of its image path.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaleShopPanel : BasePanel
{
    public UIScrollView ScrollView;
    public UIGrid       Grid;

    public GameObject   SaleShopItemPref;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        var list = GetCurInductionPaymentList();

        for (int i = 0; i < list.Count; i++)
        {
            var gameObject = NGUITools.AddChild(Grid.gameObject, SaleShopItemPref);
            var saleshopitem = gameObject.GetComponent<SaleShopItem>();

            saleshopitem.SetShopItem(list[i]);
        }

        // Reposition runs after all children are added, so the grid lays them out in one pass.
        Grid.Reposition();
    }

    public static string GetUrl()
    {
        return "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/" + NetworkMessenger.CDNServType + "/Image/";
    }

    public static List<RowDataContainer.InductionPayment.DataSegment> GetCurInductionPaymentList()
    {
        var list = new List<RowDataContainer.InductionPayment.DataSegment>();
        list.Clear();

        RowDataContainer.InductionPayment.DataSegment[] inductionPaymentDatas = TableManager.GetInductionPaymentByCategoryType((int)InductionPaymentManager.START_TYPE.DATE_SALE_SHOP);

        for (int i = 0; i < inductionPaymentDatas.Length; ++i)
        {
            // Both dates are parsed before the level check, so an unparsable date string throws
            // FormatException even for rows the level filter would skip.
            var beginDate = System.DateTime.Parse(inductionPaymentDatas[i].BeginDate);
            var endDate = System.DateTime.Parse(inductionPaymentDatas[i].EndDate);
            var level = Singleton<GameManager>.instance.NetdataManager.GetAccount().level;

            if (inductionPaymentDatas[i].Start_Type == (uint)InductionPaymentManager.START_TYPE.DATE_LEVEL)
            {
                // For DATE_LEVEL rows the level range is inclusive: with a range of 5 to 10,
                // levels 5 and 10 pass and level 11 is skipped.
                if (inductionPaymentDatas[i].Start_Type_Value > level || level > inductionPaymentDatas[i].End_Type_Value)
                {
                    continue;
                }
            }

            // The date window is exclusive at both ends, so a local time equal to BeginDate or
            // EndDate leaves the row out.
            if (beginDate < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && endDate > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
            {
                list.Add(inductionPaymentDatas[i]);
            }
        }

        return list;
    }
}

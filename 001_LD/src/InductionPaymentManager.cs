/*
 * Decides which promotional purchase offers to show and remembers which ones have been shown.
 * CheckStart asks GetInductionPaymentList for offers of the given start types. Each table row must
 * lie inside its date window and pass three filters: the start condition, the end condition
 * against buyable goods, and the repeat rule. A non-empty result opens the offer panel.
 * ShowInductionPayment records a shown offer in memory or in PlayerPrefs under the account UID,
 * and CheckRepeatType reads those records back, so both must use the same keys. The URL helpers
 * build image addresses from CDN settings and the image table.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class InductionPaymentManager
{
    /// <summary>
    /// Wrapper that lets the int list be encoded and decoded as a JSON object.
    /// </summary>
    public class IntList
    {
        public List<int> list = new List<int>();
    }

    /// <summary>
    /// Keys are offer indexes as strings, and values are the day of the year the offer was last
    /// shown.
    /// </summary>
    public class DictionaryIntInt
    {
        public Dictionary<string, int> dic = new Dictionary<string, int>();
    }

    /// <summary>
    /// Values are cast from the table's Start_Type column. Only some of them get extra checks in
    /// CheckStartValue.
    /// </summary>
    public enum START_TYPE
    {
        DATE_NONE = 0,
        DATE_ENERGY = 1,
        DATE_GOLD = 2,
        DATE_DIA = 3,
        DATE_LEVEL = 4,
        DATE_BUY = 5,
        DATE_VIP = 6,
        DATE_SHOP = 7,
        DATE_MONTLY = 8,
        DATE_FUND = 9,
        DATE_STAGE_FAIL = 10,
        DATE_SALE_SHOP = 99,        
    }

    public enum REPEAT_TYPE
    {
        NONE = 0,
        RESTART = 1,
        ONE_DAY = 2,
        REPEAT = 3
    }

    public enum END_TYPE
    {
        DATE = 0,
        ONCE = 1,
        ALL = 2,
        COUNT = 3
    }

    /// <summary>
    /// In-memory record of RESTART offers already shown. It lives only as long as this instance,
    /// and GameManager.Initialize creates a new instance.
    /// </summary>
    List<int> showList = new List<int>();

    public InductionPaymentManager()
    {
    }

    /// <summary>
    /// Returns false both when the gate blocks offers (a null list) and when no offer qualifies.
    /// Only the empty-list case sets InductionPaymentPanel.showMessage.
    /// </summary>
    public bool CheckStart(params START_TYPE[] args)
    {
        List<RowDataContainer.InductionPayment.DataSegment> inductionSegments = GetInductionPaymentList(args);
        if (inductionSegments == null)
            return false;

        if (inductionSegments.Count > 0)
        {
            Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.INDUCTION_PAYMENT_PANEL, inductionSegments);
            return true;
        }
        else
        {
            InductionPaymentPanel.showMessage = true;
            return false;
        }
    }

    public List<RowDataContainer.InductionPayment.DataSegment> GetInductionPaymentList(params START_TYPE[] args)
    {        
        // Returns null rather than an empty list when tutorial state or an open tutorial or quest
        // panel blocks offers, so callers can tell "blocked" apart from "none".
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.TRAINING_RESULT_PANEL, false) == false)       
            return null;

        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null || Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null)
            return null;
        
        List<RowDataContainer.InductionPayment.DataSegment> list = new List<RowDataContainer.InductionPayment.DataSegment>();

        // Each start type is queried separately, so passing the same type twice adds its offers
        // twice.
        for (int i = 0; i < args.Length; i++)
        {
            START_TYPE type = args[i];
            RowDataContainer.InductionPayment.DataSegment[] inductionPayments = TableManager.GetInductionPaymentByStartType((int)type);
            if (inductionPayments == null)
                continue;

            foreach (RowDataContainer.InductionPayment.DataSegment inductionPayment in inductionPayments)
            {
                // DateTime.Parse uses the current culture and throws on a date string it cannot
                // parse.
                DateTime beginTime = DateTime.Parse(inductionPayment.BeginDate);
                DateTime endTime = DateTime.Parse(inductionPayment.EndDate);
                // Both bounds are strict: an offer whose begin time equals the current local time
                // is not yet active.
                if (beginTime < Singleton<GameManager>.instance.NetdataManager.GetLocalTime() && endTime > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
                {
                    // The filters run in the order start value, end type, repeat type. A failure
                    // in any of them skips only this offer.
                    if (CheckStartValue(inductionPayment) == false)
                        continue;

                    if (CheckEndType(inductionPayment) == false)
                        continue;

                    if (CheckRepeatType(inductionPayment) == false)
                        continue;

                    list.Add(inductionPayment);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Start types without a case stay true, so energy, gold, dia, buy and shop offers pass on
    /// dates alone. For the level checks, End_Type_Value acts as the upper bound. Example:
    /// Start_Type_Value 10, End_Type_Value 20 and account level 25 gives false; level 15 gives
    /// true.
    /// </summary>
    bool CheckStartValue(RowDataContainer.InductionPayment.DataSegment inductionPayment)
    {
        bool isStart = true;
        switch (((START_TYPE)inductionPayment.Start_Type))
        {
            case START_TYPE.DATE_LEVEL:
                if(Singleton<GameManager>.instance.NetdataManager.GetAccount().level < inductionPayment.Start_Type_Value || Singleton<GameManager>.instance.NetdataManager.GetAccount().level > inductionPayment.End_Type_Value)
                    isStart = false;
                break;
            case START_TYPE.DATE_VIP:
                if (Singleton<GameManager>.instance.NetdataManager.GetVIP().grade < inductionPayment.Start_Type_Value || Singleton<GameManager>.instance.NetdataManager.GetVIP().grade > inductionPayment.End_Type_Value)
                    isStart = false;
                break;
            case START_TYPE.DATE_MONTLY:
                // Monthly offers also require the period purchase to be available from the main
                // panel.
                if (Singleton<GameManager>.instance.NetdataManager.IsAbleBuyDiaPeriodInMainPanel() == false || Singleton<GameManager>.instance.NetdataManager.GetAccount().level < inductionPayment.Start_Type_Value || Singleton<GameManager>.instance.NetdataManager.GetAccount().level > inductionPayment.End_Type_Value)
                    isStart = false;
                break;
            case START_TYPE.DATE_FUND:
                // Fund offers appear only to accounts whose funds list is empty.
                if (Singleton<GameManager>.instance.NetdataManager.GetAccount().funds.Count > 0 || Singleton<GameManager>.instance.NetdataManager.GetAccount().level < inductionPayment.Start_Type_Value || Singleton<GameManager>.instance.NetdataManager.GetAccount().level > inductionPayment.End_Type_Value)
                    isStart = false;
                break;
            case START_TYPE.DATE_STAGE_FAIL:
                // Inclusive range on the last selected stage ID. Example: a range of 100 to 120
                // passes stage 120 and rejects stage 121.
                if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID >= inductionPayment.Start_Type_Value && Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID <= inductionPayment.End_Type_Value)
                    isStart = true;
                else
                    isStart = false;
                break;
            case START_TYPE.DATE_SALE_SHOP:
                // Sale shop rows are always filtered out here.
                isStart = false;                
                break;
        }
        return isStart;
    }

    /// <summary>
    /// Returns false when the offer has already been shown under its repeat rule. REPEAT and
    /// unlisted types always pass.
    /// </summary>
    bool CheckRepeatType(RowDataContainer.InductionPayment.DataSegment inductionPayment)
    {
        bool isRepeat = true;

        switch (((REPEAT_TYPE)inductionPayment.Repeat_Type))
        {
            case REPEAT_TYPE.NONE:
                // The key is the account UID followed by a fixed suffix, so each account on the
                // device keeps its own list.
                IntList intList = NJson.Decode<IntList>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowInductionPayMentList"));
                if (intList != null)
                {
                    if (intList.list.Contains(inductionPayment.Index) == true)
                        isRepeat = false;
                }   
                break;
            case REPEAT_TYPE.RESTART:
                if (showList.Contains(inductionPayment.Index) == true)
                    isRepeat = false;
                break;
            case REPEAT_TYPE.ONE_DAY:
                DictionaryIntInt dictionaryIntInt = NJson.Decode<DictionaryIntInt>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowInductionPayMentOneDayDic"));

                if (dictionaryIntInt != null)
                {
                    if (dictionaryIntInt.dic.ContainsKey(inductionPayment.Index.ToString()))
                    {
                        // Only the day of the year is compared. Example: an offer shown on day 45
                        // is blocked again on day 45 and passes on day 46.
                        if(dictionaryIntInt.dic[inductionPayment.Index.ToString()] == Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear)
                            isRepeat = false;
                    }
                }
                break;
            case REPEAT_TYPE.REPEAT:
                isRepeat = true;
                break;
        }

        return isRepeat;
    }

    /// <summary>
    /// ONCE needs every set good to still be buyable, ALL needs at least one, and COUNT checks only
    /// GoodsID1. DATE and unlisted types pass. A good ID of 0 marks an unused slot, but a nonzero
    /// ID with no table row rejects the offer.
    /// </summary>
    bool CheckEndType(RowDataContainer.InductionPayment.DataSegment inductionPayment)
    {
        switch (((END_TYPE)inductionPayment.End_Type))
        {           
            case END_TYPE.ONCE:
                                
                if (inductionPayment.GoodsID1 != 0)
                {
                    RowDataContainer.Goods.DataSegment goods1 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1);
                    if (goods1 == null)
                        return false;


                    if(Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goods1) == 0)
                        return false;
                }

                if (inductionPayment.GoodsID2 != 0)
                {
                    RowDataContainer.Goods.DataSegment goods2 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID2);
                    if (goods2 == null)
                        return false;


                    if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goods2) == 0)
                        return false;
                }

                if (inductionPayment.GoodsID3 != 0)
                {
                    RowDataContainer.Goods.DataSegment goods3 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID3);
                    if (goods3 == null)
                        return false;


                    if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goods3) == 0)
                        return false;
                }

                break;
            case END_TYPE.ALL:

                // Returns true at the first buyable good, so the later slots are not looked up.
                if (inductionPayment.GoodsID1 != 0)
                {
                    RowDataContainer.Goods.DataSegment goods1 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1);
                    if (goods1 == null)
                        return false;


                    if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goods1) > 0)
                        return true;
                }

                if (inductionPayment.GoodsID2 != 0)
                {
                    RowDataContainer.Goods.DataSegment goods2 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID2);
                    if (goods2 == null)
                        return false;


                    if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goods2) > 0)
                        return true;
                }

                if (inductionPayment.GoodsID3 != 0)
                {
                    RowDataContainer.Goods.DataSegment goods3 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID3);
                    if (goods3 == null)
                        return false;


                    if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goods3) > 0)
                        return true;
                }
                // Reaching here means no set good was buyable.
                return false;

            case END_TYPE.COUNT:
                // GoodsID1 is looked up even when it is 0, and a missing row rejects the offer.
                RowDataContainer.Goods.DataSegment goods = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1);
                if (goods == null)
                    return false;


                if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(goods) <= 0)
                    return false;
                break;

        }

        return true;
    }

    /// <summary>
    /// Records a shown offer according to its repeat rule, so that CheckRepeatType will skip it.
    /// REPEAT offers are not recorded.
    /// </summary>
    public void ShowInductionPayment(RowDataContainer.InductionPayment.DataSegment inductionPayment)
    {
        switch (((REPEAT_TYPE)inductionPayment.Repeat_Type))
        {
            case REPEAT_TYPE.NONE:
                AddNonRepeatList(inductionPayment.Index);
                break;
            case REPEAT_TYPE.RESTART:
                AddShowList(inductionPayment.Index);
                break;
            case REPEAT_TYPE.ONE_DAY:
                AddOneDayDic(inductionPayment.Index);
                break;
            case REPEAT_TYPE.REPEAT:
                break;
        }
    }

    void AddShowList(int index)
    {
        if (showList.Contains(index) == false)
            showList.Add(index);
    }

    /// <summary>
    /// Reads the whole JSON list, adds the index without duplicates and writes the list back. A new
    /// list is started when nothing is stored yet.
    /// </summary>
    void AddNonRepeatList(int index)
    {
        IntList intList = NJson.Decode<IntList>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowInductionPayMentList"));

        if (intList == null)
            intList = new IntList();

        if (intList.list.Contains(index) == false)
            intList.list.Add(index);

        PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowInductionPayMentList", NJson.Encode(intList));
    }

    /// <summary>
    /// Overwrites the stored day for an index that is already present, so CheckRepeatType compares
    /// against the latest showing.
    /// </summary>
    void AddOneDayDic(int index)
    {
        DictionaryIntInt dictionaryIntInt = NJson.Decode<DictionaryIntInt>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowInductionPayMentOneDayDic"));

        if (dictionaryIntInt == null)
            dictionaryIntInt = new DictionaryIntInt();

        if (dictionaryIntInt.dic.ContainsKey(index.ToString()))
            dictionaryIntInt.dic[index.ToString()] = Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear;
        else
            dictionaryIntInt.dic.Add(index.ToString(), Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfYear);

        PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "ShowInductionPayMentOneDayDic", NJson.Encode(dictionaryIntInt));
    }

    /// <summary>
    /// Built from the CDN address, port, root and service type on each call. It ends in a slash so
    /// a file name can be appended.
    /// </summary>
    public string GetUrl()
    {
        return "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/" + NetworkMessenger.CDNServType + "/Image/";
    }

    /// <summary>
    /// Looks up the image row by file name and the current language. Returns an empty string when
    /// no row matches.
    /// </summary>
    public string GetImageURL(RowDataContainer.InductionPayment.DataSegment inductionPayment)
    {        
        RowDataContainer.InductionPayment_IMAGE_URL.DataSegment imageUrl = TableManager.GetInductionPayment_IMAGE_URLByImageFile(inductionPayment.ImageFile, Util.GetLanguageString());
        if (imageUrl != null)
        {
            return imageUrl.Image_URL;
        }
        return string.Empty;
    }

    /// <summary>
    /// Same lookup as GetImageURL, but for the small image file.
    /// </summary>
    public string GetSmallImageURL(RowDataContainer.InductionPayment.DataSegment inductionPayment)
    {
        RowDataContainer.InductionPayment_IMAGE_URL.DataSegment imageUrl = TableManager.GetInductionPayment_IMAGE_URLByImageFile(inductionPayment.ImageFile_Small, Util.GetLanguageString());
        if (imageUrl != null)
        {
            return imageUrl.Image_URL;
        }
        return string.Empty;
    }
}

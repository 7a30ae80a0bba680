/*
 * Lets the player reroll a jewel's stats, either from the inventory or from an equipped slot, and
 * then plays the result through the jewel direction panel. SetJewelCarveInInven or
 * SetJewelCarveInEquip must run first: each stores the jewel, rebuilds the info view and the
 * four-row stat grid, then refreshes the count label and the cost button. A click reads each row's
 * isAbleCarve flag, saves it in storeCarveAble and sends the matching request. The reply opens the
 * direction panel, whose end callback stores the new jewel and calls the same setup method again,
 * so the grid is rebuilt with the saved flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class JewelCarvePanel : BasePanel
{
    public GameObject JewelInfoRoot;
    public GameObject JewelInfoPref;
    /// <summary>
    /// Rebuilt by each SetJewelInfo call; the previous instance is removed along with the other
    /// children of JewelInfoRoot.
    /// </summary>
    Common_JewelInfo CommonJewelInfo;

    public UILabel ChangeCountLabel;

    public UIGrid JewelStatGrid;
    public GameObject CommonJewelCarveStatPref;

    public GameObject CarveButton;
    public UILabel CarveBtnLabel;
    public UISprite CarveBtnCostIcon;
    public UILabel CarveBtnCostLabel;


    LD.Jewel JewelInfo;
    RowDataContainer.ItemList.DataSegment ItemJewelData;

    List<long> UseJewelInfoGIDList = new List<long>();

    /// <summary>
    /// Carve cost entries from goods category 46, sorted by ID in Init. SetCarveButton indexes this
    /// list by the number of rows with isAbleCarve false, so it needs at least as many entries as
    /// the jewel has stats.
    /// </summary>
    List<RowDataContainer.Goods.DataSegment> carveGoodsList = new List<RowDataContainer.Goods.DataSegment>();

    /// <summary>
    /// -1 means no equip slot is set, and CarveClick then takes the inventory path. Only
    /// SetJewelCarveInEquip changes these two fields, and nothing sets them back to -1.
    /// </summary>
    int CharGrp = -1;
    int Parts = -1;

    /// <summary>
    /// Per-row carve flags kept between grid rebuilds, so after a carve each row comes back in the
    /// state the player chose. There is one flag per grid row, and all four start true.
    /// </summary>
    bool[] storeCarveAble = { true, true, true, true };
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        UIEventListener.Get(CarveButton).onClick = CarveClick;

        carveGoodsList.Clear();
        carveGoodsList.AddRange(TableManager.GetGoodsByCategory(46));
        carveGoodsList.Sort((x, y) => x.ID.CompareTo(y.ID));

        // The button is enabled here even before a jewel is set; SetCarveButton disables it
        // whenever it runs with no jewel.
        EnableCarveButton(true);
    }

    public override void Start()
    {
        base.Start();

        // UpdateCarveCount is registered here and removed in OnDestroy; each time the event fires,
        // it recounts the rows and resets the cost button.
        EventListener.RegistEvent(UpdateCarveCount);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        EventListener.RemoveEvent(UpdateCarveCount);
    }

    //인벤토리에서 조각할 때
    public void SetJewelCarveInInven(LD.Jewel _jewelInfo)
    {
        JewelInfo = _jewelInfo;

        ItemJewelData = TableManager.GetItemListByItemID(JewelInfo.idx);

        SetJewelInfo();
        // The grid must be built before UpdateCarveCount, because the count reads the grid's
        // children.
        SetGrid();
        UpdateCarveCount();
    }

    //장착 아이템창에서 조각할 때
    public void SetJewelCarveInEquip(LD.Jewel _jewelInfo, int charGrp, int parts)
    {
        JewelInfo = _jewelInfo;
        // The slot is kept so that CarveClick sends an equip request, and so the reply's charGrp
        // and parts can be written back.
        CharGrp = charGrp;
        Parts = parts;

        ItemJewelData = TableManager.GetItemListByItemID(JewelInfo.idx);

        SetJewelInfo();
        SetGrid();
        UpdateCarveCount();
    }

    void SetJewelInfo()
    {
        Util.RemoveAllChild(JewelInfoRoot);

        CommonJewelInfo = NGUITools.AddChild(JewelInfoRoot, JewelInfoPref).GetComponent<Common_JewelInfo>();
        CommonJewelInfo.InitCommonJewelInfo();
        // The info view's description panel is drawn one depth above this panel so that this panel
        // does not hide it.
        CommonJewelInfo.SetDescPanelDepth(gameObject.GetComponent<UIPanel>().depth + 1);

        CommonJewelInfo.BasicDesc.SetActive(true);
        CommonJewelInfo.LevelUpDesc.SetActive(false);

        CommonJewelInfo.BasicDefault.SetActive(true);
        CommonJewelInfo.BasicEvolution.SetActive(false);

        CommonJewelInfo.SetJewel(JewelInfo, ItemJewelData, UseJewelInfoGIDList);

        // Hides the info view's own carve button, since this panel provides the carve action.
        CommonJewelInfo.CarveButton.SetActive(false);
    }

    void SetGrid()
    {
        Util.RemoveAllChild(JewelStatGrid.gameObject);

        // There are always four rows, matching storeCarveAble. Rows past the jewel's stat count
        // are shown empty and get no flag; for example, a jewel with 3 stats fills rows 0 to 2 and
        // leaves row 3 empty.
        for (int i = 0; i < 4; i++)
        {
            Common_JewelCarveStat common_jewelcarvestat = NGUITools.AddChild(JewelStatGrid.gameObject, CommonJewelCarveStatPref).GetComponent<Common_JewelCarveStat>();

            if (i < JewelInfo.stats.Count)
            {
                common_jewelcarvestat.SetStat(JewelInfo.stats[i], JewelInfo.superGrade);

                // Restores the flag saved at the last click, so each row keeps its state after the
                // panel refreshes from a carve reply.
                if (storeCarveAble[i] == true)
                    common_jewelcarvestat.UseCarve();
                else
                    common_jewelcarvestat.UnuseCarve();
            }
            else
            {
                common_jewelcarvestat.Empty();
            }
        }

        JewelStatGrid.Reposition();
    }

    void CarveClick(GameObject go)
    {
        //인벤토리에서 조각 요청
        if (CharGrp == -1)
        {
            CarveInInvenReq();
        }
        //장착 아이템창에서 조각 요청
        else
        {
            CarveInEquipReq();
        }

    }

    //장착창에서 조각 요청
    void CarveInEquipReq()
    {
        int changeCount = 0;
        // There is one entry per stat: 1 if the row's isAbleCarve is set and 0 otherwise.
        // changeCount counts the zeros.
        List<int> statusAbility = new List<int>();

        // Every row's flag is saved before the early return below, so the next grid rebuild shows
        // it even if no request is sent.
        for (int i = 0; i < JewelInfo.stats.Count; i++)
        {
            if (JewelStatGrid.GetChild(i).GetComponent<Common_JewelCarveStat>().isAbleCarve == true)
            {
                statusAbility.Add(1);
            }
            else
            {
                statusAbility.Add(0);
                ++changeCount;
            }

            //변경 안한 제니스도 스탯 저장같이 함.
            storeCarveAble[i] = JewelStatGrid.GetChild(i).GetComponent<Common_JewelCarveStat>().isAbleCarve;
        }


        // When every row has isAbleCarve false, nothing would be rerolled, so no request is sent.
        // A jewel with no stats also stops here, because 0 equals 0.
        if (changeCount == JewelInfo.stats.Count)
            return;

        LD.EFJewelCarve.Req send_data = new LD.EFJewelCarve.Req();
        send_data.charGrp = CharGrp;
        send_data.parts = Parts;
        send_data.stats = statusAbility;

        send_data.SetCallBack(CarveInEquipCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, send_data);

        // The button stays disabled for one second after sending and is then re-enabled. The
        // bDestroy check keeps the timer from touching a panel that is already gone.
        EnableCarveButton(false);
        
        Singleton<GameManager>.instance.timeModulator.CreateTimer(delegate (string obj)
        {
            if (bDestroy)
                return;

            EnableCarveButton(true);

        }, "CarveInEquipReq", 1);
    }



    //장착 아이템창에서 조각을 한 경우
    void CarveInEquipCallback(string data)
    {
        LD.EFJewelCarve.Ack jewelcarveAck = NJson.Decode<LD.EFJewelCarve.Ack>(data);

        List<Vector2> destination = new List<Vector2>();
        List<Vector2> source = new List<Vector2>();
        List<int> carveData = new List<int>();

        // Only stats whose value differs between the old jewel and the reply get an effect. The
        // source sits at x -43, one grid cell lower per row from y 170. The destination steps by
        // -22 per row, so row 2 goes to (-290, -120).
        for (int i = 0; i < JewelInfo.stats.Count; i++)
        {
            if (JewelInfo.stats[i] != jewelcarveAck.jewel.stats[i])
            {
                carveData.Add(jewelcarveAck.jewel.stats[i]);
                source.Add(Variable.GetVector2(-43, 170 + -JewelStatGrid.cellHeight * i));
                destination.Add(Variable.GetVector2(-290, -76 + i * -22));
            }
        }

        // The array order must match the CARVE case in JewelDirectionPanel.Init: type, source
        // positions, new stat values, label positions, then the end callback.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_DIRECTION_PANEL, new object[] { JewelDirectionPanel.TYPE.CARVE, source.ToArray(), carveData.ToArray(), destination.ToArray(), (System.Action)delegate ()
        {
            Singleton<GameManager>.instance.NetdataManager.SetJewelEquip(jewelcarveAck.charGrp, jewelcarveAck.parts, jewelcarveAck.jewel);
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(jewelcarveAck.asset, true);

            // Running setup again with the reply's slot rebuilds the grid with the new stats and
            // the saved row flags.
            SetJewelCarveInEquip(jewelcarveAck.jewel, jewelcarveAck.charGrp, jewelcarveAck.parts);
        } });
    }

    //인벤토리에서 조각 요청
    void CarveInInvenReq()
    {
        int changeCount = 0;
        List<int> statusList = new List<int>();

        for (int i = 0; i < JewelInfo.stats.Count; i++)
        {
            if (JewelStatGrid.GetChild(i).GetComponent<Common_JewelCarveStat>().isAbleCarve == true)
            {
                statusList.Add(1);
            }
            else
            {
                statusList.Add(0);
                ++changeCount;
            }

             //변경 안한 제니스도 스탯 저장같이 함.
            storeCarveAble[i] = JewelStatGrid.GetChild(i).GetComponent<Common_JewelCarveStat>().isAbleCarve;
        }

        if (changeCount == JewelInfo.stats.Count)
            return;

        // Uses the same 1/0 encoding as the equip request, but the target is the jewel's gid
        // instead of a character slot.
        LD.EFJewelCarveInInven.Req data = new LD.EFJewelCarveInInven.Req();
        data.target = JewelInfo.gid;
        data.stats = statusList;

        data.SetCallBack(CarveInInvenCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, data);

        EnableCarveButton(false);

        Singleton<GameManager>.instance.timeModulator.CreateTimer(delegate (string obj)
        {
            if (bDestroy)
                return;

            EnableCarveButton(true);

        }, "CarveInInvenReq", 1);
    }



    //인벤토리에서 조각을 한 경우
    void CarveInInvenCallback(string data)
    {
        LD.EFJewelCarveInInven.Ack jewelcarveAck = NJson.Decode<LD.EFJewelCarveInInven.Ack>(data);


        List<Vector2> destination = new List<Vector2>();
        List<Vector2> source = new List<Vector2>();
        List<int> carveData = new List<int>();

        // Unlike the equip reply, effects here are chosen by the saved flags rather than by
        // comparing values. A row whose flag was set gets an effect even if its value came back
        // unchanged.
        for (int i = 0; i < JewelInfo.stats.Count; i++)
        {
            if (storeCarveAble[i] == true)
            {
                carveData.Add(jewelcarveAck.jewel.stats[i]);
                source.Add(Variable.GetVector2(-43, 170 + -JewelStatGrid.cellHeight * i));
                destination.Add(Variable.GetVector2(-290, -76 + i * -22));
            }
        }

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_DIRECTION_PANEL, new object[] { JewelDirectionPanel.TYPE.CARVE, source.ToArray(), carveData.ToArray(), destination.ToArray(), (System.Action)delegate ()
        {
            Singleton<GameManager>.instance.NetdataManager.SetAccJewel(jewelcarveAck.jewel);
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(jewelcarveAck.asset, true);

            SetJewelCarveInInven(jewelcarveAck.jewel);
        } });
    }

    void UpdateCarveCount()
    {
        if (JewelInfo != null)
        {
            int changeCount = 0;

            // Counts rows whose isAbleCarve is set and skips rows missing from the grid. For
            // example, 4 stats with one row unset shows 3 of 4.
            for (int i = 0; i < JewelInfo.stats.Count; i++)
            {
                if (JewelStatGrid.GetChild(i) == null)
                    continue;

                if (JewelStatGrid.GetChild(i).GetComponent<Common_JewelCarveStat>().isAbleCarve == true)
                {
                    ++changeCount;
                }
            }

            ChangeCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Craft_11"), changeCount.ToString(), JewelInfo.stats.Count.ToString());
        }
        else
        {
            // With no jewel set, the label shows 0 of 4.
            ChangeCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Craft_11"), "0", "4");
        }

        SetCarveButton();
    }

    void SetCarveButton()
    {
        if (JewelInfo != null)
        {
            int count = 0;

            // Counts rows with isAbleCarve false, and this count picks the cost entry; for
            // example, one such row uses carveGoodsList[1].
            for (int i = 0; i < JewelInfo.stats.Count; i++)
            {
                if (JewelStatGrid.GetChild(i) == null)
                    continue;

                if (JewelStatGrid.GetChild(i).GetComponent<Common_JewelCarveStat>().isAbleCarve == false)
                {
                    ++count;
                }
            }

            // 다 봉인일 때
            if (count == JewelInfo.stats.Count)
            {
                // When every row has the flag off, the cost shows 0 and the button is disabled,
                // which matches the early return in both request methods.
                Singleton<GameManager>.instance.UIManager.SetIcon(CarveBtnCostIcon, Util.GetCurrencyIconSpriteName(carveGoodsList[0].Currency));
                CarveBtnCostLabel.text = "0";
                Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(CarveBtnCostLabel);
                EnableCarveButton(false);
            }
            // 봉인 하나 풀어 줄 때
            else
            {
                // The price comes from the entry at the count index, while the icon and the
                // currency button use the currency of entry 0.
                int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(carveGoodsList[count]);
                Singleton<GameManager>.instance.UIManager.SetIcon(CarveBtnCostIcon, Util.GetCurrencyIconSpriteName(carveGoodsList[0].Currency));
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(CarveBtnCostLabel, carveGoodsList[count].Currency, price);
                // CarveClick is registered again through Util.RegistCurrencyButton with this
                // price.
                Util.RegistCurrencyButton(carveGoodsList[0].Currency, price, 0, CarveButton, CarveClick);
                EnableCarveButton(true);
            }
        }
        else
        {
            EnableCarveButton(false);
        }
    }

    void EnableCarveButton(bool isEnable)
    {
        // Turning off the collider is what stops clicks from reaching the button.
        CarveButton.collider.enabled = isEnable;
        CarveButton.GetComponent<UIButton>().EnableColor(isEnable);
    }


    public override void OnEscape()
    {
        base.OnEscape();

        // Escape closes the panel through CloseClick.
        CloseClick();
    }
}

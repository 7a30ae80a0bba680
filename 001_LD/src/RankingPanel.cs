/*
 * Shows a ranking list for the selected rank button. Each button's GameObject name is
 * "rankType,subKey". Selecting a button clears the list, sends one request for the player's own
 * rank and one for the top rankers, and sets the description text. Both replies are read using the
 * shared curRankType. Eight recycled rows in the wrap content are filled from rankList on demand,
 * and a single extra row under myRankRoot shows the player's own entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class RankingPanel : BasePanel 
{
    /// <summary>
    /// Scrolls through rankList using only the eight rows created in Init.
    /// </summary>
    public EFUIWrapContent rankWrapContent;
    public GameObject UserListItemPrefab;
    public GameObject myRankRoot;
    public UIGrid buttonGrid;
    public UILabel initDescLabel;
    public UILabel descLabel;
    public UILabel clanRankDescLabel;
    
    // 디폴트버튼
    public GameObject defultButton;
    // 선택한 버튼
    private GameObject choiceButton;

    /// <summary>
    /// Taken from the selected button's name when the requests are built, and read when the replies
    /// arrive and when rows are filled.
    /// </summary>
    private int curRankType;
    
    /// <summary>
    /// Cleared on every selection and appended to by TopRankerListAck.
    /// </summary>
    private List<LD.EFTopRankerList.RankBase> rankList = new List<LD.EFTopRankerList.RankBase>();

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        Util.RemoveAllChild(rankWrapContent.gameObject, false);
        // Only eight rows are created; the wrap content reuses them while scrolling.
        for (int i = 0; i < 8; ++i)
            NGUITools.AddChild(rankWrapContent.gameObject, UserListItemPrefab);

        Util.RemoveAllChild(myRankRoot, false);
        NGUITools.AddChild(myRankRoot, UserListItemPrefab);

        rankWrapContent.SortBasedOnScrollMovement();
        rankWrapContent.onInitializeItem = OnInitializeItem;


        // Stays hidden until the top-ranker reply arrives.
        rankWrapContent.gameObject.SetActive(false);
        SelectRankButton(defultButton);
    }

    /// <summary>
    /// Fills the recycled row go for list position realIndex.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // realIndex can be negative, and Mathf.Abs maps it to a list position. For example, with
        // five entries, realIndex -3 shows entry 3, while -7 hides the row.
        if (rankList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);

            var user = go.GetComponent<PVPUserListItem>();
            if (null != user)
            {
                // Each rank type needs its own entry class. A type not listed here leaves the row
                // active but unchanged.
                switch (curRankType)
                {
                    case (int)LD.EFTopRankerList.RankType.eIMMORTAL_ACCUM:
                        user.Set(rankList[Mathf.Abs(realIndex)] as LD.EFTopRankerList.ImmortalRank);
                        break;
                    case (int)LD.EFTopRankerList.RankType.eCLAN_EXP:
                        user.Set(rankList[Mathf.Abs(realIndex)] as LD.EFTopRankerList.ClanExpRank);
                        break;
                    case (int)LD.EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                    case (int)LD.EFTopRankerList.RankType.eRAID:
                    case (int)LD.EFTopRankerList.RankType.eRAID_DEAL:
                    case (int)LD.EFTopRankerList.RankType.eCLEAR_TOWER:
                    case (int)LD.EFTopRankerList.RankType.eTOWER_TIME:
                    case (int)LD.EFTopRankerList.RankType.eSOLO_RAID:
                    case (int)LD.EFTopRankerList.RankType.eSOLO_RAID_TIME:
					case (int)LD.EFTopRankerList.RankType.ePVP_MULTI_MODE:
                        user.Set(rankList[Mathf.Abs(realIndex)] as LD.EFTopRankerList.WeeklyRank, curRankType);
                        break;
                }
            }
        }
        else
        {
            go.SetActive(false);
        }
    }
	
    /// <summary>
    /// 타입에 맞게 "나"의 정보를 갱신한다.
    /// </summary>
    /// <param name="stageOrder"></param>
    private void UpdateUserRankData(string stageOrder)
    {
        // Expects "rankType,subKey". For example, "3,1" gives type 3 and subKey 1. Fewer than two
        // parts means no request is sent.
        string[] separated = stageOrder.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

        if (separated.Length < 2)
            return;

        // Clan experience has no personal rank request, so curRankType is not set here for it.
        // UpdateTopRankData sets it right after.
        if (int.Parse(separated[0]) == (int)LD.EFTopRankerList.RankType.eCLAN_EXP)
            return;

        LD.EFGameRankData.Req req = new LD.EFGameRankData.Req();
        req.rankType = int.Parse(separated[0]);
        curRankType = int.Parse(separated[0]);
        req.subKey = int.Parse(separated[1]);
        // The player's own entry is requested with the account UID as key.
        req.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();

        req.SetCallBack(GameRankDataAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    /// <summary>
    /// The reply is read using curRankType as it stands when the reply arrives.
    /// </summary>
    private void GameRankDataAck(string data)
    {
        LD.EFGameRankData.Ack ack = NJson.Decode<LD.EFGameRankData.Ack>(data);
        // The own-rank row is shown before the switch. The clan case hides myRankRoot again.
        myRankRoot.gameObject.SetActive(true);
        myRankRoot.transform.GetChild(0).gameObject.SetActive(true);

        switch (curRankType)
        {
            case (int)LD.EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
                break;
            case (int)LD.EFTopRankerList.RankType.eRAID:
                myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
                break;
            case (int)LD.EFTopRankerList.RankType.eRAID_DEAL:
                myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
                break;
            case (int)LD.EFTopRankerList.RankType.ePVP_MULTI_MODE:
                myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
                break;
            case (int)LD.EFTopRankerList.RankType.eIMMORTAL_ACCUM:
                myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetImmortalGameRankData(ack);
                break;
            case (int)LD.EFTopRankerList.RankType.eCLAN_EXP:
                myRankRoot.gameObject.SetActive(false);
                break;
            case (int)LD.EFTopRankerList.RankType.eCLEAR_TOWER:
                myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
                break;
            case (int)LD.EFTopRankerList.RankType.eTOWER_TIME:
                myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
                break;
            case (int)LD.EFTopRankerList.RankType.eSOLO_RAID:
                myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
                break;
            case (int)LD.EFTopRankerList.RankType.eSOLO_RAID_TIME:
                myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
                break;
        }
    }

    /// <summary>
    /// 타입에 맞는 랭킹의 상위 목록을 갱신한다.
    /// </summary>
    /// <param name="stageOrder"></param>
    private void UpdateTopRankData(string stageOrder)
    {
        // Uses the same "rankType,subKey" format and sets curRankType as well.
        string[] separated = stageOrder.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

        if (separated.Length < 2)
            return;

        LD.EFTopRankerList.Req req = new LD.EFTopRankerList.Req();
        req.rankType = int.Parse(separated[0]);
        curRankType = int.Parse(separated[0]);
        req.subKey = int.Parse(separated[1]);

        req.SetCallBack(TopRankerListAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    /// <summary>
    /// Adds the reply's entries to rankList, shows the list and sets its index range to the number
    /// of entries.
    /// </summary>
    private void TopRankerListAck(string data)
    {
        LD.EFTopRankerList.Ack ack = NJson.Decode<LD.EFTopRankerList.Ack>(data);

        // A null list leaves rankList unchanged. Entries are appended, so the list depends on
        // SelectRankButton having cleared it first.
        if (null != ack.list)
            rankList.AddRange(ack.list.ToArray());
        
        rankWrapContent.gameObject.SetActive(true);
        rankWrapContent.SetMinMaxIndex(rankList.Count);
        rankWrapContent.ResetClipping();
    }

    /// <summary>
    /// 타입에 맞는 설명 문구를 업데이트한다.
    /// </summary>
    /// <param name="stageOrder"></param>
    public void UpdateDescLabel(string stageOrder)
    {
        // Reads only the rank type from the button name.
        string[] separated = stageOrder.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

        if (separated.Length < 2)
            return;
        int rankType = int.Parse(separated[0]);

        // The defaults are reset before the switch, so each case only changes what differs from
        // them. PVP single mode keeps the defaults.
        descLabel.text = string.Empty;
        initDescLabel.gameObject.SetActive(true);
        clanRankDescLabel.gameObject.SetActive(false);

        switch (rankType)
        {
            case (int)LD.EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                {
                    break;
                }
            case (int)LD.EFTopRankerList.RankType.eRAID:
                {
                    descLabel.text = TableManager.ParseUICode("Rank_Page_UI_13");
                    break;
                }
            case (int)LD.EFTopRankerList.RankType.ePVP_MULTI_MODE:
                {
                    descLabel.text = TableManager.ParseUICode("Rank_Page_UI_23");
                    break;
                }
            case (int)LD.EFTopRankerList.RankType.eIMMORTAL_ACCUM:
                {
                    initDescLabel.gameObject.SetActive(false);
                    break;
                }
            case (int)LD.EFTopRankerList.RankType.eCLAN_EXP:
                {
                    initDescLabel.gameObject.SetActive(false);
                    clanRankDescLabel.gameObject.SetActive(true);
                    break;
                }
            case (int)LD.EFTopRankerList.RankType.eCLEAR_TOWER:
                {
                    descLabel.text = TableManager.ParseUICode("Rank_Page_UI_14");
                    break;
                }
            case (int)LD.EFTopRankerList.RankType.eTOWER_TIME:
                {
                    descLabel.text = TableManager.ParseUICode("Rank_Page_UI_15");
                    break;
                }
            case (int)LD.EFTopRankerList.RankType.eSOLO_RAID:
                {
                    descLabel.text = TableManager.ParseUICode("Rank_Page_UI_16");
                    break;
                }
            case (int)LD.EFTopRankerList.RankType.eSOLO_RAID_TIME:
                {
                    descLabel.text = TableManager.ParseUICode("Rank_Page_UI_17");
                    break;
                }
        }
    }

    /// <summary>
    /// Moves the outline highlight from the previously selected button to go.
    /// </summary>
    public void SelectRankButton(GameObject go)
    {
        if (choiceButton != null)
            choiceButton.transform.FindChild("OutLineGroup").gameObject.SetActive(false);
        choiceButton = go;
        choiceButton.transform.FindChild("OutLineGroup").gameObject.SetActive(true);

        // The own-rank row and the list are hidden, and rankList is cleared, before the new
        // requests go out. The replies then show them again.
        myRankRoot.transform.GetChild(0).gameObject.SetActive(false);
        rankWrapContent.gameObject.SetActive(false);
        rankList.Clear();
        UpdateUserRankData(go.name);    // 나의 정보를 갱신
        UpdateTopRankData(go.name);     // 랭킹에 표시될 유저 정보를 갱신
        UpdateDescLabel(go.name);       // 타입별 설명문구를 갱신
    }

    /// <summary>
    /// Toggles every object in the array based on the first one. If the first is active in the
    /// hierarchy, all are hidden; otherwise all are shown. The array must have at least one
    /// element.
    /// </summary>
    public void SelectGroup(ExtraObjectScript objectScript)
    {
        bool bActive = !objectScript.gameObjectArray[0].activeInHierarchy;
        foreach(GameObject go in objectScript.gameObjectArray)
            go.SetActive(bActive);
        
        buttonGrid.Reposition();
    }
}

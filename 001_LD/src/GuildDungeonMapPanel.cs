/*
 * Shows the guild dungeon map one dungeon at a time, with a tab for each difficulty. Init styles
 * each difficulty button, loads the guild dungeon table rows, adds one stage map child and
 * requests the clan dungeon list. That reply stores the clan stages, selects a dungeon, then
 * counts open and enterable stages per difficulty to set lock icons and count labels. It also
 * fetches the clan info when the stored clan differs from the joined clan. dungeonArrayIndex
 * tracks the shown dungeon and is moved by the difficulty, next and previous handlers, each of
 * which ends in SetStage.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildDungeonMapPanel : BasePanel
{
    public GameObject nextButton;
    public GameObject preButton;
    public GameObject[] difficultyButtonGroup;

    public GameObject stageRoot;
    public GameObject stageMapPref;    

    GameObject stageMap;

    /// <summary>
    /// Index into dungeonDataAarry of the dungeon now shown. SelectDifficulty and the next and
    /// previous handlers keep it in step with the dungeon recorded as selected.
    /// </summary>
    int dungeonArrayIndex;    

    RowDataContainer.DungeonInfo.DataSegment[] dungeonDataAarry;
    /// <summary>
    /// Static, so it is shared by all instances and survives the panel being rebuilt: reopening the
    /// map returns to the last chosen difficulty, starting from 1.
    /// </summary>
    static int diffidulty = 1;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);        

        // Button i stands for difficulty i + 1. That 1-based number is stored in the button's
        // ExtraObjectScript data and is the value SelectDifficulty expects.
        for (int i = 0; i < difficultyButtonGroup.Length; i++)
        {
            difficultyButtonGroup[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(i+1);
            difficultyButtonGroup[i].transform.FindChild("OpenCountLabel").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(i+1);
            difficultyButtonGroup[i].transform.FindChild("DiffidultyLabel").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(i+1);
            difficultyButtonGroup[i].transform.FindChild("DiffidultyLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Difficulty_" + (i+1).ToString(), true);
            difficultyButtonGroup[i].GetComponent<ExtraObjectScript>().data = i + 1;
        }

        dungeonDataAarry = TableManager.GetDungeonInfoByType(GAME_MODE.GUILD_DUNGEON);

        // The map child is created once per Init, and SetStage then re-points the same object at
        // each dungeon.
        stageMap = NGUITools.AddChild(stageRoot, stageMapPref);
        stageMap.transform.localScale = Vector3.one * 1.2f;

        LD.EFClanDungeonList.Req _req = new LD.EFClanDungeonList.Req();
        _req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
        _req.SetCallBack(ClanDungeonListCallBack);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, _req,false);        
       
    }


    public void ClanDungeonListCallBack(string data)
    {
        LD.EFClanDungeonList.Ack _ack = NJson.Decode<LD.EFClanDungeonList.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetClanStage(_ack);        

        // Shows the dungeon at the current index first, then SelectDifficulty moves to the first
        // dungeon of the stored difficulty.
        SetStage(dungeonDataAarry[dungeonArrayIndex].DungeonID, 1);

        SelectDifficulty(diffidulty);

        // One count per difficulty button, summed over the dungeons of that difficulty.
        List<int> openStageCounts = new List<int>(new int[difficultyButtonGroup.Length]);
        foreach (RowDataContainer.DungeonInfo.DataSegment seg in dungeonDataAarry)
        {
            RowDataContainer.StageInfo.DataSegment[] _StageData = TableManager.GetStageInfoByDungeonID(seg.DungeonID);
            int stageCount = 0;            
            foreach (RowDataContainer.StageInfo.DataSegment StageData in _StageData)
            {
                if (_ack.stages.ContainsKey(StageData.StageID))
                {
                    if (_ack.stages[StageData.StageID].state == 1)
                    {
                        stageCount++;
                    }
                }
            }
            int diffIndex = seg.Difficulty - 1;
            if (diffIndex >= 0 && diffIndex < openStageCounts.Count)
                openStageCounts[diffIndex] += stageCount;
        }

        // A positive count hides the lock and writes the count followed by the Guild_Dungeon_UI_24
        // text; a count of zero shows the lock.
        for (int i = 0; i < openStageCounts.Count; i++)
        {
            if (openStageCounts[i] > 0)
            {
                difficultyButtonGroup[i].transform.FindChild("LockIcon").gameObject.SetActive(false);
                difficultyButtonGroup[i].transform.FindChild("OpenCountLabel").GetComponent<UILabel>().text = openStageCounts[i].ToString();
                difficultyButtonGroup[i].transform.FindChild("OpenCountLabel").GetComponent<UILabel>().text += TableManager.ParseUICode("Guild_Dungeon_UI_24", true);
                
            }
            else
            {
                difficultyButtonGroup[i].transform.FindChild("LockIcon").gameObject.SetActive(true);
            }
        }

        // Second pass over the same dungeons, counting stages that pass EnterAbleClanStageCheck.
        // Because it runs after the first pass, it can hide a lock that the first pass showed, so
        // a difficulty stays locked only when both counts are zero.
        List<int> enterableStageCounts = new List<int>(new int[difficultyButtonGroup.Length]);
        foreach (RowDataContainer.DungeonInfo.DataSegment seg in dungeonDataAarry)
        {
            RowDataContainer.StageInfo.DataSegment[] _StageData = TableManager.GetStageInfoByDungeonID(seg.DungeonID);
            int stageCount = 0;
            foreach (RowDataContainer.StageInfo.DataSegment StageData in _StageData)
            {
                if (Util.EnterAbleClanStageCheck(StageData))
                {
                    stageCount++;
                }
            }
            int diffIndex = seg.Difficulty - 1;
            if (diffIndex >= 0 && diffIndex < enterableStageCounts.Count)
                enterableStageCounts[diffIndex] += stageCount;
        }
        for (int i = 0; i < enterableStageCounts.Count; i++)
        {
            if (enterableStageCounts[i] > 0)
            {
                difficultyButtonGroup[i].transform.FindChild("LockIcon").gameObject.SetActive(false);
            }
        }

        // The clan info is requested only when the stored clan is not the joined one; its reply
        // just stores the clan.
        if (Singleton<GameManager>.instance.NetdataManager.GetClan().gid != Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid)
        {
            LD.EFClanInfoGet.Req _req = new LD.EFClanInfoGet.Req();
            _req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            _req.SetCallBack(GetClanInfoAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, _req, false);
        }
        
        
    }

    void GetClanInfoAck(string data)
    {
        LD.EFClanInfoGet.Ack _ack = NJson.Decode<LD.EFClanInfoGet.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetClan(_ack.clan);

    }   

    /// <summary>
    /// Points the map at the dungeon, records that dungeon's table row as the selected guild
    /// dungeon, and updates the arrows and the title.
    /// </summary>
    public void SetStage(long dgID, int difficulty = 1)
    {
        stageMap.GetComponent<GuildMapPref>().Set(dgID);
        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(dgID));
        SetDungeonDirection();
    }

    /// <summary>
    /// Compares the selected dungeon's ID, not the index, with the first and last array entries:
    /// next is hidden on the last dungeon and previous on the first. The asset panel title is set
    /// only when that panel exists.
    /// </summary>
    void SetDungeonDirection()
    {
        nextButton.SetActive(!(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.GUILD_DUNGEON).DungeonID == dungeonDataAarry[dungeonDataAarry.Length - 1].DungeonID));
        preButton.SetActive(!(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.GUILD_DUNGEON).DungeonID == dungeonDataAarry[0].DungeonID));
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
        {
            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetTitle
                (Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.GUILD_DUNGEON).Name);
        }
    }

    public void SelectNextStage()
    {
        if (Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.GUILD_DUNGEON).DungeonID != dungeonDataAarry[dungeonDataAarry.Length - 1].DungeonID)
        {
            // The compound assignment moves the index before it is used, so dungeonArrayIndex
            // stays in step with the dungeon passed to SetStage.
            SetStage(dungeonDataAarry[dungeonArrayIndex += 1].DungeonID, 1);
        }
    }

    public void SelectPreStage()
    {
        if (Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.GUILD_DUNGEON).DungeonID != dungeonDataAarry[0].DungeonID)
        {
            SetStage(dungeonDataAarry[dungeonArrayIndex -= 1].DungeonID, 1);
        }
    }

    /// <summary>
    /// The difficulty arrives boxed as an object and is cast to int. The method switches that
    /// button's toggle on, then picks the first dungeon in the array with that difficulty and
    /// stores both the difficulty and the index. If no dungeon matches, only the toggle changes and
    /// the stored difficulty stays as it was.
    /// </summary>
    public void SelectDifficulty(object difficulty)
    {
        difficultyButtonGroup[(int)difficulty - 1].GetComponent<UIToggle>().value = true;
        for (int i = 0; i < dungeonDataAarry.Length; i++)
        {
            if (dungeonDataAarry[i].Difficulty == (int)difficulty)
            {
                diffidulty = (int)difficulty;
                dungeonArrayIndex = i;
                SetStage(dungeonDataAarry[i].DungeonID, dungeonDataAarry[i].Difficulty);
                return;
            }
        }
    }
}

/*
 * Sends achievement progress, leaderboard scores, quest event increments and milestone claims to a
 * game-service SDK, one request at a time. Most public methods first check the platform type and
 * sign-in state, pick rows from the StoreService table, and pass a function name, boxed arguments
 * and a callback to CallDradevoGameService. That call either starts the request through
 * CallDradevoFunction, which sets bRequestService, or appends it to ReserveList while a request is
 * pending. Every callback ends in DradevoCallBack, which clears the flag and starts the oldest
 * queued call. A callback that skipped it would leave all later calls waiting.
 */
using System.Collections.Generic;

using LD;
using FenriDor;

using RowDataContainer;
using UnityEngine;

using Welmeza.PlayGameService;

/// <summary>
/// 게임 서비스 담당 매니져.
/// </summary>
public class GameServiceManager
{
    /// <summary>
    /// 예약 리스트
    /// Dradevo 스레드 처리되는 Callback은 예약 리스트로 
    /// 예약 호출 하며 처리가 완료 되후 연속으로 호출 하여 
    /// 큐 같은 형태로 처리 가능.
    /// </summary>
    static List<object[]> ReserveList = new List<object[]>();
    /// <summary>
    /// Dradevo SDK 응답 대기 여부.
    /// Welmeza SDK는 쓰레드 사용하여 처리하는 함수는 
    /// 응답이 준비 상태 일때 내부 변수 처리하여 
    /// 중복 호출 방지.
    /// </summary>
    static bool bRequestService = false;
    
    /// <summary>
    /// Welmeza SDK Wrapper Method.
    /// </summary>
    /// <param name="FunctionName"></param>
    /// <param name="Params"></param>
    static void CallDradevoGameService(string FunctionName, params object[] Params)
    {
        // While one SDK request is waiting, later calls are queued in order and run one by one
        // from DradevoCallBack.
        if (bRequestService)
            ReserveList.Add(new object[] { FunctionName, Params });
        else
            CallDradevoFunction(FunctionName, Params);
    }

    /// <summary>
    /// Welmeza SDK Call Method.
    /// </summary>
    /// <param name="FunctionName"></param>
    /// <param name="Params"></param>
    static void CallDradevoFunction(string FunctionName, params object[] Params)
    {
        // Maps a name to one SDK call and unboxes Params by position. A name not listed here does
        // nothing and leaves bRequestService as it was.
        switch (FunctionName)
        {
            case "ReportScore":
                // The flag is set before the SDK call, so a callback that fires before the call
                // returns clears it afterwards instead of having its clear overwritten.
                bRequestService = true;
                DradevoPlayGameService.ReportScore((long)Params[0], (string)Params[1], (LDAction<bool, DradevoException>)Params[2]);
                break;
            case "ReportProgress":
                bRequestService = true;
                // Progress must arrive boxed as a double. Callers pass 100.0 or 1.0, because
                // unboxing a boxed int 100 as double throws InvalidCastException.
                DradevoPlayGameService.ReportProgress((string)Params[0], (double)Params[1], (LDAction<bool, DradevoException>)Params[2]);
                break;
            case "Fetch":
                {
                    bRequestService = true;
                    // Params holds the DataSource value the caller passed, then the quest id, then
                    // the quest callback.
                    DradevoPlayGameService.Fetch((DataSource)(int)Params[0], (string)Params[1], (LDAction<ResponseStatus, IQuest>)Params[2]);
                    break;
                }
            case "ClaimMilestone":
                {
                    bRequestService = true;
                    // Takes only the milestone object and the claim callback; no quest id is
                    // passed separately.
                    DradevoPlayGameService.ClaimMilestone((IQuestMilestone)Params[0], (LDAction<QuestClaimMilestoneStatus, IQuest, IQuestMilestone>)Params[1]);
                    break;
                }
        }
    }

    /// <summary>
    /// Welmeza SDK 응답 처리 완료 예약 처리 종료 메소드.
    /// </summary>
    static void DradevoCallBack()
    {
        // Clearing first lets the queued call below set the flag again; with an empty list nothing
        // runs until the next request.
        bRequestService = false;
        // Example: three calls made while one request is pending sit in ReserveList, and each
        // callback starts exactly one of them, oldest first, so they run in the order they were
        // made.
        if (ReserveList.Count > 0)
        {
            // Removes the oldest queued call and then runs it; the call sets the flag again, so the
            // next one waits.
            object[] reserved = ReserveList[0];
            ReserveList.RemoveAt(0);
            CallDradevoFunction((string)reserved[0], (object[])reserved[1]);
        }
    }

    /// <summary>
    /// 업적 갱신.
    /// </summary>
    public static void UpdateAchievement()
    {
        // Reports only when the current platform type matches and the player is signed in;
        // otherwise nothing is queued.
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA && DradevoPlayGameService.IsAuthenticated())
        {
            // Rows of store-service type 0 are loaded, and a null result sends nothing.
            StoreService.DataSegment[] ListAchievement = TableManager.GetStoreServiceByType(0);
            {
                if (ListAchievement != null)
                {
                    Debug.LogWarning("StoreService LeaderBoard");
                    foreach (StoreService.DataSegment storeAchievementInfo in ListAchievement)
                    {
                        // Only rows with GoogleType 3 and StoreType 0 are reported; every other
                        // row is skipped.
                        if (storeAchievementInfo.GoogleType != 3)
                            continue;
                        if (storeAchievementInfo.StoreType != 0)
                            continue;

                        // The row's Condition, cast to int, selects the player's achievement
                        // record; rows without a record send nothing.
                        LD.Achievement achievementInfo = Singleton<GameManager>.instance.NetdataManager.GetAchievement((int)storeAchievementInfo.Condition);
                        Debug.Log("PGS achievementInfo : " + achievementInfo);

                        // Each matching row queues its own ReportScore, so several rows make
                        // several requests that run one after another.
                        if (achievementInfo != null)
                        {
                            Debug.Log("PGS achievementInfo : idx=" + achievementInfo.idx + ", value=" + achievementInfo.value + ", level=" + achievementInfo.level);
                            // The score is sent as the achievement value boxed, and the cast in
                            // CallDradevoFunction needs that boxed value to be a long.
                            CallDradevoGameService("ReportScore", achievementInfo.value, storeAchievementInfo.GID,
                            new LDAction<bool, DradevoException>(
                                (success, exception) =>
                                {
                                    if (success)
                                        Debug.Log("ReportScore success!");
                                    else
                                        Debug.Log("ReportScore Failed ");

                                    if (exception != null)
                                        Debug.Log("exception.Message : " + exception.Message);

                                    // Called on success and on failure alike, which keeps the
                                    // queue moving.
                                    DradevoCallBack();
                                }
                            ));



                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports a cleared stage in two parts: the achievement row tied to StageID, then the quest
    /// row tied to DungeonType, each from its own table lookup. ClearCount is the amount added to
    /// the quest event.
    /// </summary>
    public static void UpdateGameData(long StageID, int DungeonType, int ClearCount = 1)
    {
        Debug.Log("======UpdateGameData ::: stageID : " + StageID + " , DungeonType : "+ DungeonType + " , clearCount : "+ ClearCount);
        // Without the matching platform type and a signed-in player, neither the achievement part
        // nor the quest part runs.
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA
            && DradevoPlayGameService.IsAuthenticated())
        {
            try
            {
                // Looks up the type 1 row whose condition is this stage id; with no row, the
                // method goes straight to the quest part.
                StoreService.DataSegment achievementInfo = TableManager.GetStoreServiceByTypeAndCondition(1, StageID);

                Debug.Log("Achieve Data : " + achievementInfo);
                if (achievementInfo != null)
                {
                    Debug.Log("SubType : " + achievementInfo.SubType + " , GoogleType : " + achievementInfo.GoogleType);
                    #region Achieve
                    //achievementInfo.SubType : 0 : 단발, 1 : 성장형;
                    //achievementInfo.GoogleType : 0 : leader 1: Achieve;                
                    if (achievementInfo.SubType == 0 && achievementInfo.GoogleType == 1)
                    {
                        // A row with SubType 0 is sent progress 100.0 in a single report.
                        Debug.Log("Android CallDradevoGameService");
                        CallDradevoGameService("ReportProgress", achievementInfo.GID, 100.0,
                        new LDAction<bool, DradevoException>(
                                (success, exception) =>
                                {
                                    if (success)
                                        Debug.Log("Social.ReportProgress success!");
                                    else
                                        Debug.Log("Social.ReportProgress Failed ");

                                    DradevoCallBack();
                                }
                            ));
                    }

                    //아래는 무조건 1씩증가시키자.
                    if (achievementInfo.SubType == 1 && achievementInfo.GoogleType == 1)
                    {
                        // Both branches need GoogleType 1 and test different SubType values, so at
                        // most one ReportProgress is queued per stage clear.
                        CallDradevoGameService("ReportProgress", achievementInfo.GID, 1.0,
                            new LDAction<bool, DradevoException>(
                            (success, exception) =>
                            {
                                if (success)
                                    Debug.Log("Social.ReportProgress success!");
                                else
                                    Debug.Log("Social.ReportProgress Failed ");

                                DradevoCallBack();

                            }
                        ));
                    }
                    #endregion
                }


            }
            catch (System.Exception e2)
            {
                // A failure in the lookup or the queueing is logged and written to the crash log,
                // and the quest part below still runs.
                Debug.Log("CheckGameEndPGS Exception : " + e2.Message);
                Util.AddCrashLog("CheckGameEndPGS Exception : " + e2.Message);
            }

            #region Quests
            Debug.Log("================= Dungeon Type : " + DungeonType + "=================");
            // The quest row is found by type 5 with the dungeon type as condition. The lookup sits
            // outside the try, so an exception there ends the method.
            StoreService.DataSegment StoreService_QuestData = TableManager.GetStoreServiceByTypeAndCondition(5, DungeonType);

            try
            {
                if (StoreService_QuestData != null)
                {
                    Debug.Log("Do Fetch : " + StoreService_QuestData.GID);
                    // If a report was just queued above, this fetch goes into ReserveList and
                    // waits until that report's callback releases the flag.
                    CallDradevoGameService("Fetch", DataSource.ReadNetworkOnly, StoreService_QuestData.GID,
                        new LDAction<ResponseStatus, IQuest>((status, quest) =>
                        {
                            Debug.Log("//////////////////////////////// End Fetch ////////////////////////////////");
                            Debug.Log("ResponseStatus : " + status);
                            Debug.Log("Fetch IQuest :: " + quest);

                            // && binds tighter than ||, so this reads as "neither success status,
                            // or no quest": Success with a null quest still takes the error path.
                            if (status != ResponseStatus.Success && status != ResponseStatus.SuccessWithStale || quest == null)
                            {
                                string error = "<PGS Error> : CheckGameEndPGS - QuestID : " + StoreService_QuestData.GID + ",(ResponseStatus : " + status + " , IQuest : " + quest;
                                Util.AddCrashLog(error);

                                // The error path also has to release the queue, or later calls
                                // would stay in ReserveList.
                                DradevoCallBack();
                                return;
                            }

                            if (quest != null)
                            {
                                Debug.Log("Fetch IQuest.id :: " + quest.Id);
                                Debug.Log("Fetch IQuest.Name :: " + quest.Name);
                                Debug.Log("Fetch IQuest.BannerUrl :: " + quest.BannerUrl);
                                Debug.Log("Fetch IQuest.IconUrl :: " + quest.IconUrl);
                                Debug.Log("Fetch IQuest.StartTime :: " + quest.StartTime);
                                Debug.Log("Fetch IQuest.ExpirationTime :: " + quest.ExpirationTime);
                                Debug.Log("Fetch IQuest.AcceptedTime :: " + quest.AcceptedTime);
                                Debug.Log("Fetch IQuest.Milestone :: " + quest.Milestone);
                                Debug.Log("Fetch IQuest.State :: " + quest.State);

                                if (quest.Milestone != null)
                                {
                                    Debug.Log("Fetch IQuest.IQuestMilestone.Id :: " + quest.Milestone.Id);
                                    Debug.Log("Fetch IQuest.IQuestMilestone.EventId :: " + quest.Milestone.EventId);
                                    Debug.Log("Fetch IQuest.IQuestMilestone.QuestId :: " + quest.Milestone.QuestId);
                                    Debug.Log("Fetch IQuest.IQuestMilestone.CurrentCount :: " + quest.Milestone.CurrentCount);
                                    Debug.Log("Fetch IQuest.IQuestMilestone.TargetCount :: " + quest.Milestone.TargetCount);
                                    Debug.Log("Fetch IQuest.IQuestMilestone.CompletionRewardData :: " + quest.Milestone.CompletionRewardData);
                                    Debug.Log("Fetch IQuest.IQuestMilestone.State :: " + quest.Milestone.State);
                                }
                            }

                            // Only a milestone still in NotCompleted gets its event increased, by
                            // ClearCount.
                            if (quest != null && quest.Milestone != null && quest.Milestone.State == MilestoneState.NotCompleted)
                            {
                                Debug.Log("Do IncrementEvent");
                                // IncrementEvent goes straight to the SDK, not through the queue,
                                // so it neither sets nor waits on bRequestService. The cast to
                                // uint wraps a negative count: -1 becomes 4294967295.
                                DradevoPlayGameService.IncrementEvent(quest.Milestone.EventId, (uint)ClearCount);
                            }

                            // Releases the flag set by the fetch, on the success path.
                            DradevoCallBack();
                            return;
                        })
                        );
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("CheckGameEndPGS Exception : " + e.Message);
                Util.AddCrashLog("CheckGameEndPGS Exception : " + e.Message);
                // This catch also calls DradevoCallBack, which clears the flag and starts the next
                // queued call.
                DradevoCallBack();
            }
            #endregion
        }
    }

    #region [Achive Methods... ]
    /// <summary>
    /// 캐릭터 Grade 달성 시 Achieve 갱신.
    /// </summary>
    /// <param name="Grade"></param>
    public static void UpdateCharacterGrade(int Grade)
    {
        if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA
            && DradevoPlayGameService.IsAuthenticated())
        {
            // Rows of store-service type 4 are scanned. A row applies only when its StoreType is 0
            // and its Condition equals the grade reached.
            StoreService.DataSegment[] ListAchievement = TableManager.GetStoreServiceByType(4);
            {
                if (ListAchievement != null)
                {
                    foreach (StoreService.DataSegment storeAchievementInfo in ListAchievement)
                    {
                        if (storeAchievementInfo.StoreType != 0)
                            continue;
                        if (storeAchievementInfo.Condition == Grade)
                        {
                            // Example: Grade 5 with a row whose Condition is 5 and SubType 0
                            // queues progress 100.0, and with SubType 1 it queues 1.0. Rows whose
                            // GoogleType isn't 1 send nothing, and several matching rows queue
                            // several reports.
                            if (storeAchievementInfo.SubType == 0 && storeAchievementInfo.GoogleType == 1)
                            {
                                CallDradevoGameService("ReportProgress", storeAchievementInfo.GID, 100.0,
                                new LDAction<bool, DradevoException>(
                                        (success, exception) =>
                                        {
                                            if (success)
                                                Debug.Log("Social.ReportProgress success!");
                                            else
                                                Debug.Log("Social.ReportProgress Failed ");

                                            DradevoCallBack();
                                        }
                                    ));
                            }
                            if (storeAchievementInfo.SubType == 1 && storeAchievementInfo.GoogleType == 1)
                            {
                                CallDradevoGameService("ReportProgress", storeAchievementInfo.GID, 1.0,
                                    new LDAction<bool, DradevoException>(
                                        (success, exception) =>
                                        {
                                            if (success)
                                                Debug.Log("Social.ReportProgress success!");
                                            else
                                                Debug.Log("Social.ReportProgress Failed ");

                                            DradevoCallBack();
                                        }
                                    ));
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region [Quest Methods...]
    /// <summary>
    /// Quest 보상 수령.
    /// </summary>
    /// <param name="QuestID"></param>
    public static void QuestRewardClaim(string QuestID)
    {
        // Claims a quest reward in two queued steps: fetch the quest by id from the network, then
        // queue ClaimMilestone if its milestone is completed but not claimed. This method runs
        // without the platform and sign-in check.
        Debug.Log("Do Fetch");
        CallDradevoGameService("Fetch", DataSource.ReadNetworkOnly, QuestID,
                    new LDAction<ResponseStatus, IQuest>((status, quest) =>
                    {
                        Debug.Log("End Fetch");
                        Debug.Log("ResponseStatus : " + status);
                        Debug.Log("Fetch IQuest :: " + quest);

                        // Same test as in UpdateGameData: a failed status or a null quest is
                        // logged, releases the queue and stops here.
                        if (status != ResponseStatus.Success && status != ResponseStatus.SuccessWithStale || quest == null)
                        {
                            string error = "<PGS Error> : PGSRewardAck - QuestID : " + QuestID + " , (ResponseStatus : " + status + " , IQuest : " + quest;
                            Util.AddCrashLog(error);

                            DradevoCallBack();
                            return;
                        }

                        if (quest != null)
                        {
                            Debug.Log("Fetch IQuest.id :: " + quest.Id);
                            Debug.Log("Fetch IQuest.Name :: " + quest.Name);
                            Debug.Log("Fetch IQuest.BannerUrl :: " + quest.BannerUrl);
                            Debug.Log("Fetch IQuest.IconUrl :: " + quest.IconUrl);
                            Debug.Log("Fetch IQuest.StartTime :: " + quest.StartTime);
                            Debug.Log("Fetch IQuest.ExpirationTime :: " + quest.ExpirationTime);
                            Debug.Log("Fetch IQuest.AcceptedTime :: " + quest.AcceptedTime);
                            Debug.Log("Fetch IQuest.Milestone :: " + quest.Milestone);
                            Debug.Log("Fetch IQuest.State :: " + quest.State);


                            if (quest.Milestone != null)
                            {
                                Debug.Log("Fetch IQuest.IQuestMilestone.Id :: " + quest.Milestone.Id);
                                Debug.Log("Fetch IQuest.IQuestMilestone.EventId :: " + quest.Milestone.EventId);
                                Debug.Log("Fetch IQuest.IQuestMilestone.QuestId :: " + quest.Milestone.QuestId);
                                Debug.Log("Fetch IQuest.IQuestMilestone.CurrentCount :: " + quest.Milestone.CurrentCount);
                                Debug.Log("Fetch IQuest.IQuestMilestone.TargetCount :: " + quest.Milestone.TargetCount);
                                Debug.Log("Fetch IQuest.IQuestMilestone.CompletionRewardData :: " + quest.Milestone.CompletionRewardData);
                                Debug.Log("Fetch IQuest.IQuestMilestone.State :: " + quest.Milestone.State);
                            }
                        }

                        // The fetch's hold on the queue is released before the claim is queued. If
                        // ReserveList was empty the claim starts at once; otherwise it waits
                        // behind the call that DradevoCallBack just started.
                        DradevoCallBack();

                        // Only a milestone in CompletedNotClaimed is claimed; any other state ends
                        // here without a claim.
                        if (quest != null && quest.Milestone != null && quest.Milestone.State == MilestoneState.CompletedNotClaimed)
                        {
                            Debug.Log("Do ClaimMilestone");
                            // The claim callback receives the status, the updated quest and the
                            // claimed milestone, and logs each one field by field when it is
                            // present.
                            CallDradevoGameService("ClaimMilestone", quest.Milestone,
                            new LDAction<QuestClaimMilestoneStatus, IQuest, IQuestMilestone>((claimStatus, claimedQuest, claimedMilestone) =>
                            {
                                Debug.Log("End ClaimMilestone");
                                Debug.Log("QuestClaimMilestoneStatus : " + claimStatus);
                                Debug.Log("ClaimMilestone IQuest :: " + claimedQuest);

                                // A claim counts only when the status is Success and both the
                                // quest and the milestone come back. Anything else is logged with
                                // the quest id and releases the queue.
                                if (claimStatus != QuestClaimMilestoneStatus.Success || claimedQuest == null || claimedMilestone == null)
                                {
                                    string error = "<PGS Error> : PGSRewardAck - QuestID : " + QuestID + " , (QuestClaimMilestoneStatus : " + claimStatus + " , IQuest : " + claimedQuest + " , IQuestMilestone : " + claimedMilestone;
                                    Util.AddCrashLog(error);

                                    DradevoCallBack();
                                    return;
                                }

                                if (claimedQuest != null)
                                {
                                    Debug.Log("ClaimMilestone IQuest.id :: " + claimedQuest.Id);
                                    Debug.Log("ClaimMilestone IQuest.Name :: " + claimedQuest.Name);
                                    Debug.Log("ClaimMilestone IQuest.BannerUrl :: " + claimedQuest.BannerUrl);
                                    Debug.Log("ClaimMilestone IQuest.IconUrl :: " + claimedQuest.IconUrl);
                                    Debug.Log("ClaimMilestone IQuest.StartTime :: " + claimedQuest.StartTime);
                                    Debug.Log("ClaimMilestone IQuest.ExpirationTime :: " + claimedQuest.ExpirationTime);
                                    Debug.Log("ClaimMilestone IQuest.AcceptedTime :: " + claimedQuest.AcceptedTime);
                                    Debug.Log("ClaimMilestone IQuest.Milestone :: " + claimedQuest.Milestone);
                                    Debug.Log("ClaimMilestone IQuest.State :: " + claimedQuest.State);


                                    if (claimedQuest.Milestone != null)
                                    {
                                        Debug.Log("ClaimMilestone IQuest.IQuestMilestone.Id :: " + claimedQuest.Milestone.Id);
                                        Debug.Log("ClaimMilestone IQuest.IQuestMilestone.EventId :: " + claimedQuest.Milestone.EventId);
                                        Debug.Log("ClaimMilestone IQuest.IQuestMilestone.QuestId :: " + claimedQuest.Milestone.QuestId);
                                        Debug.Log("ClaimMilestone IQuest.IQuestMilestone.CurrentCount :: " + claimedQuest.Milestone.CurrentCount);
                                        Debug.Log("ClaimMilestone IQuest.IQuestMilestone.TargetCount :: " + claimedQuest.Milestone.TargetCount);
                                        Debug.Log("ClaimMilestone IQuest.IQuestMilestone.CompletionRewardData :: " + claimedQuest.Milestone.CompletionRewardData);
                                        Debug.Log("ClaimMilestone IQuest.IQuestMilestone.State :: " + claimedQuest.Milestone.State);
                                    }
                                }

                                Debug.Log("ClaimMilestone IQuestMilestone : " + claimedMilestone);
                                if (claimedMilestone != null)
                                {
                                    Debug.Log("ClaimMilestone IQuestMilestone.Id :: " + claimedMilestone.Id);
                                    Debug.Log("ClaimMilestone IQuestMilestone.EventId :: " + claimedMilestone.EventId);
                                    Debug.Log("ClaimMilestone IQuestMilestone.QuestId :: " + claimedMilestone.QuestId);
                                    Debug.Log("ClaimMilestone IQuestMilestone.CurrentCount :: " + claimedMilestone.CurrentCount);
                                    Debug.Log("ClaimMilestone IQuestMilestone.TargetCount :: " + claimedMilestone.TargetCount);
                                    Debug.Log("ClaimMilestone IQuestMilestone.CompletionRewardData :: " + claimedMilestone.CompletionRewardData);
                                    Debug.Log("ClaimMilestone IQuestMilestone.State :: " + claimedMilestone.State);
                                }

                                // Releases the flag set by the claim so the next queued call can
                                // start.
                                DradevoCallBack();
                                return;
                            }));
                        }
                        return;
                    })
                    );
    }
    #endregion
}

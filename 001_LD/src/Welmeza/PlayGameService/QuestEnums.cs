namespace Welmeza.PlayGameService
{
   ///<summary>
   ///The possible states of a milestone.
   ///</summary>
   public enum MilestoneState
   {
      /// <summary>
       /// The milestone has not started.
       /// </summary>
       NotStarted = 1,
       /// <summary>
       /// The milestone has started, but has not be completed.
       /// </summary>
       NotCompleted = 2,
       /// <summary>
       /// The milestone is completed, but the completion has not yet been claimed.
       /// </summary>
       CompletedNotClaimed = 3,
       /// <summary>
       /// The milestone is completed, and the completion has been claimed.
       /// </summary>
       Claimed = 4,
   }

   /// <summary>
   /// The data source for data retrieval.
   /// </summary>
   public enum DataSource
   {
       /// <summary>
       /// Try loading from local cache first. If local cache missed, read from network.
       /// </summary>
       ReadCacheOrNetwork = 0,

       /// <summary>
       /// Only read from network.
       /// </summary>
       ReadNetworkOnly,
   }

   /// <summary>
   /// The possible states of a quest.
   /// </summary>
   public enum QuestState
   {
       /// <summary>
       /// The quest is upcoming.
       /// </summary>
       Upcoming = 1,

       /// <summary>
       /// The quest is open, but not yet accepted by the user.
       /// </summary>
       Open = 2,

       /// <summary>
       /// The quest has been accepted by the user, but is not yet completed.
       /// </summary>
       Accepted = 3,

       /// <summary>
       /// The user has completed the quest, but the last milestone has not yet been claimed.
       /// </summary>
       Completed = 4,

       /// <summary>
       /// The final milestone of the quest has been claimed, or the quest has expired and is claimable.
       /// </summary>
       Expired = 5,

       /// <summary>
       /// The user failed the quest.
       /// </summary>
       Failed = 6,
   }

   /// <summary>
   /// Unlike the state enums in this file, which start at 1, this status starts at 0, so every
   /// failure code is nonzero.
   /// </summary>
   public enum QuestClaimMilestoneStatus
   {
       /// <summary>
       /// Zero is also the default value, so a status that was never set reads as Success.
       /// </summary>
       Success = 0,
       BadInput = 1,
       InternalError = 2,
       NotAuthorized = 3,
       Timeout = 4,
       MilestoneAlreadyClaimed = 5,
       MilestoneClaimFailed = 6,
   }
}

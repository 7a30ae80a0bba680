namespace Welmeza.PlayGameService
{
   /// <summary>
   /// All three enums here start at 1, so a default or zero value matches no named member.
   /// </summary>
   public enum LeaderboardStart
   {
       /// <summary>
       /// Retrieve a page of top scores
       /// </summary>
       TopScores = 1,

       /// <summary>
       /// Retrieve a page of scores centered around the player
       /// </summary>
       PlayerCentered = 2,
   }

   public enum LeaderboardTimeSpan
   {
       /// <summary>
       /// Sort by daily score
       /// </summary>
       Daily = 1,

       /// <summary>
       /// Sort by weekly score
       /// </summary>
       Weekly = 2,

       /// <summary>
       /// Sort by all time score
       /// </summary>
       AllTime = 3,
   }

   public enum LeaderboardCollection
   {
       /// <summary>
       /// Public leaderboards
       /// </summary>
       Public = 1,

       /// <summary>
       /// Social leaderboar
       /// </summary>
       Social = 2,
   }
}

// Stands in for the publisher SDK's Google Play Games wrapper and the quest types it hands out (outside code).
// It names the game's quest enums and FenriDor delegates, so it is built with the game. No one is signed in:
// every request answers not authorized.
using FenriDor;
using UnityEngine;

namespace Welmeza.PlayGameService
{
	public interface IQuestMilestone
	{
		string Id { get; }
		string EventId { get; }
		string QuestId { get; }
		ulong CurrentCount { get; }
		ulong TargetCount { get; }
		byte[] CompletionRewardData { get; }
		MilestoneState State { get; }
	}

	public interface IQuest
	{
		string Id { get; }
		string Name { get; }
		string BannerUrl { get; }
		string IconUrl { get; }
		System.DateTime StartTime { get; }
		System.DateTime ExpirationTime { get; }
		System.DateTime? AcceptedTime { get; }
		IQuestMilestone Milestone { get; }
		QuestState State { get; }
	}

	public class DradevoPlayGameService
	{
		const int NOT_SIGNED_IN = 401;

		static DradevoException NotSignedIn(string request)
		{
			Debug.Log("[PlayGames] " + request + ": not signed in");
			return new DradevoException(NOT_SIGNED_IN, "not signed in");
		}

		public static bool IsAuthenticated() { return false; }
		public static void SignIn(LDAction<bool, DradevoException> callback) { callback(false, NotSignedIn("SignIn")); }
		public static void SignOut(LDAction<bool, DradevoException> callback) { callback(true, null); }
		public static void ReportProgress(string achievementId, double progress, LDAction<bool, DradevoException> callback) { callback(false, NotSignedIn("ReportProgress " + achievementId)); }
		public static void ReportScore(long score, string leaderboardId, LDAction<bool, DradevoException> callback) { callback(false, NotSignedIn("ReportScore " + leaderboardId)); }
		public static void IncrementEvent(string eventId, uint steps) { NotSignedIn("IncrementEvent " + eventId); }
		public static void Fetch(DataSource source, string questId, LDAction<ResponseStatus, IQuest> callback) { NotSignedIn("Fetch " + questId); callback(ResponseStatus.NotAuthorized, null); }
		public static void ClaimMilestone(IQuestMilestone milestone, LDAction<QuestClaimMilestoneStatus, IQuest, IQuestMilestone> callback) { NotSignedIn("ClaimMilestone"); callback(QuestClaimMilestoneStatus.NotAuthorized, null, milestone); }
		public static void ShowAchievementsUI(LDAction<bool, DradevoException> callback) { callback(false, NotSignedIn("ShowAchievementsUI")); }
		public static void ShowLeaderboardUI(string leaderboardId, LDAction<bool, DradevoException> callback) { callback(false, NotSignedIn("ShowLeaderboardUI")); }
		public static void ShowAllQuestsUI(LDAction<QuestUiResult, IQuest, IQuestMilestone> callback) { NotSignedIn("ShowAllQuestsUI"); callback(QuestUiResult.NotAuthorized, null, null); }
	}
}

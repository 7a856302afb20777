namespace UnityShared.LeaderboardsSystem
{
	// An online leaderboards service (e.g. Google Play Games, Game Center) as BackendServices uses it.
	public interface ILeaderboardsService
	{
		void LeaderboardService_Init(IMyGameSpecificLeaderboardTypes i_gameSpecificLeaderboardTypes);
		void LeaderboardService_ReportScoreToLeaderboard(LeaderboardTypeID i_leaderboardId, long i_scoreVal);
		void LeaderboardService_ShowLeaderboardsUI();
	}
}

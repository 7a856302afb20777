namespace UnityShared.LeaderboardsSystem
{
	// The leaderboards a game's code knows.
	public interface IMyGameSpecificLeaderboardTypes
	{
		bool DoesCodeSupportLeaderboard(LeaderboardTypeID i_leaderboardTypeId);
		LeaderboardTypeID[] GetAllLeaderboardTypes();
	}
}

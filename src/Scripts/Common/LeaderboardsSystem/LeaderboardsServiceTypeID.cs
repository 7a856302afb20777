/*
 * Members count 0 to 2 in order, so None is the default value.
 */
namespace UnityShared.LeaderboardsSystem
{
	public enum LeaderboardsServiceTypeID
	{
		None,
		GooglePlayGames,
		AppleGameCenter
	}
}

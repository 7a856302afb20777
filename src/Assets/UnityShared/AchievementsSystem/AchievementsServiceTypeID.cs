/*
 * Which online achievements service to use, or None.
 */
namespace UnityShared.AchievementsSystem
{
	public enum AchievementsServiceTypeID
	{
		None,
		GooglePlayGames,
		AppleGameCenter
	}
}

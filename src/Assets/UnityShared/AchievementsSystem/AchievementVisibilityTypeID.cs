/*
 * Achievement visibility; Hidden is the only value.
 */
namespace UnityShared.AchievementsSystem.Achievements
{
	public enum AchievementVisibilityTypeID
	{
		Hidden
	}
}

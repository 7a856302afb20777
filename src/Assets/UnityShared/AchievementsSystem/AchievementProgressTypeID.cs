/*
 * How far an achievement has got: not started, partway, or unlocked.
 */
namespace UnityShared.AchievementsSystem.Achievements
{
	public enum AchievementProgressTypeID
	{
		NotStarted,
		InProgress,
		Unlocked
	}
}

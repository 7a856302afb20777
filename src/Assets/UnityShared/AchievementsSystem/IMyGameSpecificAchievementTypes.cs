namespace UnityShared.AchievementsSystem
{
	// The achievements a game's code knows.
	public interface IMyGameSpecificAchievementTypes
	{
		bool DoesCodeSupportAchievement(AchievementTypeID i_achievementTypeID);
	}
}

// The game's achievements manager: the achievement set of MyGameAchievementsManager.
public class AchievementsManager : UnityShared.AchievementsSystem.MyGameAchievementsManager
{
}

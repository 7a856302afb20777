/*
 * Gets the online achievements data from an achievements service.
 */
namespace UnityShared.AchievementsSystem
{
	public interface IAchievementsServiceListener
	{
		void ReceivedAchievementsListFromOnline(OnlineAchievementsData i_onlineData);
	}
}

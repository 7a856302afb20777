/*
 * Contract each achievements service implements: lifecycle calls, progress and unlock reports, and
 * a two-way map between AchievementTypeID values and the service's own keys.
 */
using UnityShared.AchievementsSystem.Achievements;

namespace UnityShared.AchievementsSystem
{
	// An online achievements service (e.g. Google Play Games, Game Center) as BackendServices uses it.
	public interface IAchievementsService
	{
		void AchievementService_Init(IMyGameSpecificAchievementTypes i_gameSpecificAchievementTypes);
		void AchievementService_Update();
		void AchievementService_Shutdown();
		/// <summary>
		/// Pairs with IAchievementsServiceListener.ReceivedAchievementsListFromOnline, which takes
		/// the online data, for listeners given to RegisterListener.
		/// </summary>
		void AchievementService_RequestAchievementsListFromOnline();
		void AchievementService_ReportAchievementProgress(GenericAchievement i_achievementData);
		void AchievementService_ReportAchievementUnlocked(GenericAchievement i_achievementData);
		string AchievementService_GetServiceSpecificKeyForAchievementType(AchievementTypeID i_achievementType);
		AchievementTypeID AchievementService_GetAchievementTypeForServiceSpecificKey(string i_serviceKeyForAchievement);
		void RegisterListener(IAchievementsServiceListener i_listener);
		void AchievementsService_ShowAchievementsUI();
	}
}

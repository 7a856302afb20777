/*
 * Stands in for real backend services so the game can run when none are available, implementing
 * the analytics, push notification, achievements and leaderboard interfaces. Init, Update and
 * Shutdown methods do nothing, service type IDs report None, and reporting calls only write a
 * debug log. The one piece of state is the achievements listener list: RegisterListener fills it,
 * and NotifyListenersAbout_RequestAchievementsListFromOnline passes data to each registered
 * listener.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityShared.Analytics;
using UnityShared.PushNotifications;
using UnityShared.AchievementsSystem;
using UnityShared.AchievementsSystem.Achievements;
using UnityShared.LeaderboardsSystem;

/// @class   DummyBackendBase
/// @brief   Dummy Backend Service - Used to allow the game to run, when on device there are no Backend Services available.
public class DummyBackendBase : IAnalyticsService, IPushNotifService, IAchievementsService, ILeaderboardsService {

    /// <summary>
    /// Listeners added by RegisterListener; only
    /// NotifyListenersAbout_RequestAchievementsListFromOnline reads them.
    /// </summary>
    private List<IAchievementsServiceListener> m_achievementServiceListeners;

    // Constant Strings
    private const string m_analyticsServiceName = "DUMMY_ANALYTICS";

    public DummyBackendBase() {
        // The list is created here so that RegisterListener and the notify loop never meet a null
        // list.
        m_achievementServiceListeners = new List<IAchievementsServiceListener>();
    }

    // IAnalyticsService
    public AnalyticsServiceTypeID          GetAnalyticsServiceTypeID() { return AnalyticsServiceTypeID.None; }
    public string                          GetAnalyticsServiceName() { return m_analyticsServiceName; }

    public void                            Analytics_Init() { }
    public void                            Analytics_Update() { }
    public void                            Analytics_Shutdown() { }

    /// <summary>
    /// Returns false to tell the caller nothing was sent, and ignores the event type and data.
    /// </summary>
    public bool                            Analytics_SendEvent(string i_eventTypeStringID, AnalyticEvent i_eventData) {
        Debug.Log("Hey! You're trying to send Analytics Events with the Dummy Analytics Service (i.e. no service)!");
        return false;
    }


    // IPushNotifService
    public PushNotifServiceTypeID GetPushNotifServiceTypeID() { return PushNotifServiceTypeID.None; }

    public void                   PushNotifService_Init() { }
    public void                   PushNotifService_Update() { }
    public void                   PushNotifService_Shutdown() { }


    // IAchievementsService
    public AchievementsServiceTypeID GetAchievementServiceTypeID() { return AchievementsServiceTypeID.None; }

    public void                      AchievementService_Init(IMyGameSpecificAchievementTypes i_gameSpecificAchievementTypes) { }
    public void                      AchievementService_Update() { }
    public void                      AchievementService_Shutdown() { }

    /// <summary>
    /// Only logs, and no request is made, so listeners get no callback from this call.
    /// </summary>
    public void                      AchievementService_RequestAchievementsListFromOnline() {
        Debug.Log("Hey! You are trying to use Achievement Service with Dummy Achievements Service (i.e. no service)!");
    }
    public void                      AchievementService_ReportAchievementProgress(GenericAchievement i_achievementData) {
        Debug.Log("Hey! You are trying to use Achievement Service with Dummy Achievements Service (i.e. no service)!");
    }

    public void                      AchievementService_ReportAchievementUnlocked(GenericAchievement i_achievementData) {
        Debug.Log("Hey! You are trying to use Achievement Service with Dummy Achievements Service (i.e. no service)!");
    }

    /// <summary>
    /// Returns null for every achievement type, so callers must handle a missing key.
    /// </summary>
    public string                    AchievementService_GetServiceSpecificKeyForAchievementType(AchievementTypeID i_achievementType) { return null; }
    /// <summary>
    /// Returns null for every key, including keys that a real service would map.
    /// </summary>
    public AchievementTypeID         AchievementService_GetAchievementTypeForServiceSpecificKey(string i_serviceKeyForAchievement) { return null; }

    public void                      RegisterListener(IAchievementsServiceListener i_listener) {
        // Null listeners are dropped, but duplicates are not checked, so a listener registered
        // twice is notified twice.
        if (i_listener != null) {
            m_achievementServiceListeners.Add(i_listener);
        }
    }

    public void                      NotifyListenersAbout_RequestAchievementsListFromOnline(OnlineAchievementsData i_onlineData) {
        // Calls each listener in registration order with the same data object; with no listeners
        // it does nothing.
        for (int i = 0; i < m_achievementServiceListeners.Count; ++i) {
            m_achievementServiceListeners[i].ReceivedAchievementsListFromOnline(i_onlineData);
        }
    }

    public void                      AchievementsService_ShowAchievementsUI() { }

    // ILeaderboardsService
    public LeaderboardsServiceTypeID GetLeaderboardServiceTypeID() { return LeaderboardsServiceTypeID.None; }

    public void                      LeaderboardService_Init(IMyGameSpecificLeaderboardTypes i_gameSpecificLeaderboardTypes) { }
    public void                      LeaderboardService_Update() { }
    public void                      LeaderboardService_Shutdown() { }

    /// <summary>
    /// The leaderboard ID and score are discarded after logging.
    /// </summary>
    public void                      LeaderboardService_ReportScoreToLeaderboard(LeaderboardTypeID i_leaderboardId, long i_scoreVal) {
        Debug.Log("Hey! You are trying to use Leaderboard Service with Dummy Leaderboard Service (i.e. no service)!");
    }

    public void                      LeaderboardService_ShowLeaderboardsUI() { }
}

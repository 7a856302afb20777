using UnityEngine;
using System.Collections.Generic;

using UnityShared.Analytics;
using UnityShared.PushNotifications;
using UnityShared.AchievementsSystem;
using UnityShared.AchievementsSystem.Achievements;
using UnityShared.LeaderboardsSystem;

/// @class   BackendServices
/// @brief   BackendServices.
/// @details Provides an interface for interaction with the game's online Services (e.g. Analytics, Push Notifications, Achievements, Leaderboards)
///          The main purpose of the class is to provide a simple and cohesive way of dealing with online Services (backend). This
///          is done by having a similar interface for the individual Services rather than having the device/framework specific
///          naming conventions and calling methods. The class holds one service per service type ID, and delegates
///          the function calls to every initialised backend service.
public class BackendServices {
    // Services References
    private Dictionary<AnalyticsServiceTypeID, IAnalyticsService> m_analyticServices;
    private Dictionary<PushNotifServiceTypeID, IPushNotifService> m_pushNotifServices;
    private Dictionary<AchievementsServiceTypeID, IAchievementsService> m_achievementsServices;
    private Dictionary<LeaderboardsServiceTypeID, ILeaderboardsService> m_leaderboardServices;

    // Log Stuff
    private const bool m_showDebugLogs = false;

    // Singleton
    private static BackendServices s_instance = null;


    ////////////////////////////////////////////////

    private BackendServices() {
        // The maps start empty here. Each Init method also re-creates its map if it is null.
        m_analyticServices = new Dictionary<AnalyticsServiceTypeID, IAnalyticsService>();
        m_pushNotifServices = new Dictionary<PushNotifServiceTypeID, IPushNotifService>();
        m_achievementsServices = new Dictionary<AchievementsServiceTypeID, IAchievementsService>();
        m_leaderboardServices = new Dictionary<LeaderboardsServiceTypeID, ILeaderboardsService>();

        s_instance = null;
    }

    /// Use to interact with the BackendServices Singleton
    public static BackendServices GetInstance() {
        // Created lazily on the first call. Every later call returns the same instance.
        if (s_instance == null) {
            s_instance = new BackendServices();
        }

        return s_instance;
    }

    /// Initialise a Analytics Service
    public void InitAnalyticsService(AnalyticsServiceTypeID i_analyticsServiceType) {
        if (m_analyticServices == null) {
            m_analyticServices = new Dictionary<AnalyticsServiceTypeID, IAnalyticsService>();
        }

        IAnalyticsService analyticsServiceToInit = null;

        // Try to initialise an AnalyticsService of a certain type, as long as we don't already have a reference to one.
        if (m_analyticServices.ContainsKey(i_analyticsServiceType)) {
            // An already registered type is not rebuilt. The stored instance is reused and its
            // Analytics_Init runs again, while the map entry stays as it was.
            analyticsServiceToInit = m_analyticServices[i_analyticsServiceType];
        }

        if (analyticsServiceToInit == null) {
            switch (i_analyticsServiceType) {
            // Dummy/No Analytics Service. Using Dummy Service that may attempt to borrow a backend from other initialised services.
            case AnalyticsServiceTypeID.None: {

                    // Check other initialised services for one that is supported
                    if (m_pushNotifServices != null && m_pushNotifServices.ContainsKey(PushNotifServiceTypeID.None)) {
                        // The object registered under PushNotifServiceTypeID.None is reused, so
                        // one dummy instance can serve both maps. The explicit cast throws
                        // InvalidCastException unless that object also implements
                        // IAnalyticsService. Analytics_Init is then called on it below, after
                        // PushNotifService_Init has already run on the same object.
                        analyticsServiceToInit = (IAnalyticsService)m_pushNotifServices[PushNotifServiceTypeID.None];
                    }
                    else {
                        analyticsServiceToInit = new DummyBackendBase();
                    }

                    break;
                }

            // Unity Analytics
            case AnalyticsServiceTypeID.UnityAnalytics: {
                    analyticsServiceToInit = new UnityBackendBase();
                    break;
                }

            // Flurry.
            // NOTE: The API keys are read from the AnalyticsManager found in the scene.
            case AnalyticsServiceTypeID.Flurry: {
                    // An AnalyticsManager must exist in the scene before this call.
                    // FindObjectOfType returns null when none is found, and the key reads on the
                    // next line would then throw NullReferenceException.
                    UnityShared.Analytics.AnalyticsManager analyticsManager = GameObject.FindObjectOfType<UnityShared.Analytics.AnalyticsManager>();
                    // FlurryConnectionSettings keeps only the key for the build platform: Android
                    // or iOS. On other platforms the key stays empty.
                    analyticsServiceToInit = new FlurryBase(analyticsManager.m_FlurryAPIKeyIOS, analyticsManager.m_FlurryAPIKeyAndroid);
                    break;
                }

            default: {
                    // An unknown type leaves nothing to initialise, so the call does nothing and
                    // no key is added.
                    analyticsServiceToInit = null;
                    break;
                }
            }
        }

        // Initialise the Service
        if (analyticsServiceToInit != null) {
            // Init runs before the Add, so a service whose Init throws is never registered. On a
            // repeat call for a registered type, Init runs again on the same instance.
            analyticsServiceToInit.Analytics_Init();

            // Add the initialised service to the mapping
            if (m_analyticServices.ContainsKey(i_analyticsServiceType) == false) {
                // On the repeat path the key is already present, and Dictionary.Add would throw
                // ArgumentException. This guard skips the Add there.
                m_analyticServices.Add(i_analyticsServiceType, analyticsServiceToInit);
            }
        }
    }

    /// Returns all initialised AnalyticsServices
    public Dictionary<AnalyticsServiceTypeID, IAnalyticsService> GetAllAnalyticsServices() {
        // The live dictionary is returned, not a copy. Adding or removing entries changes what
        // Update, Shutdown and the broadcasts iterate over. Doing so while one of those loops runs
        // throws InvalidOperationException.
        return m_analyticServices;
    }

    /// Called each frame - all IAnalyticsService interfaces will receive the call
    public void Analytics_Update() {
        if (m_analyticServices != null) {
            foreach (KeyValuePair<AnalyticsServiceTypeID, IAnalyticsService> iAnalyticsPair in m_analyticServices) {
                // Init only adds non-null entries. This check covers entries placed through the
                // dictionary returned by GetAllAnalyticsServices.
                if (iAnalyticsPair.Value != null) {
                    iAnalyticsPair.Value.Analytics_Update();
                }
            }
        }
    }

    /// Sends the AnalyticsEvent to ALL initialised Analytics Service
    public bool Analytics_SendEvent(string i_eventTypeStringID, AnalyticEvent i_eventData) {
        // sent becomes true if at least one service accepted the event, with or without its data.
        // With no registered services it stays false.
        bool sent = false;
        if (m_analyticServices != null) {
            foreach (KeyValuePair<AnalyticsServiceTypeID, IAnalyticsService> iAnalyticsPair in m_analyticServices) {
                if (iAnalyticsPair.Value != null) {
                    Debug.Log("BackendServices - Analytics:" + iAnalyticsPair.Value.GetAnalyticsServiceName() + " - Attempting to Send: '" + i_eventTypeStringID + "'");
                    bool success = iAnalyticsPair.Value.Analytics_SendEvent(i_eventTypeStringID, i_eventData);

                    // Try again with no Event Data
                    if (success == false && i_eventData != null) {
                        Debug.Log("BackendServices - Analytics:" + iAnalyticsPair.Value.GetAnalyticsServiceName() + " - Failed initial Send Attempt - Attempting again with no event parameters: '" + i_eventTypeStringID + "'");
                        success = iAnalyticsPair.Value.Analytics_SendEvent(i_eventTypeStringID, null);
                    }

                    // A failure on one service does not stop the loop, so every registered service
                    // still receives the event.
                    if (success) {
                        sent = true;
                        Debug.Log("BackendServices - Analytics:" + iAnalyticsPair.Value.GetAnalyticsServiceName() + " - Success in Sending Event: '" + i_eventTypeStringID + "'");
                    }
                    else {
                        Debug.Log("BackendServices - Analytics:" + iAnalyticsPair.Value.GetAnalyticsServiceName() + " - Failed to Send Event: '" + i_eventTypeStringID + "'");
                    }
                }
            }
        }

        return sent;
    }

    /// Called when the Unity Application Quits - all IAnalyticsService interfaces will receive the call
    public void Analytics_Shutdown() {
        if (m_analyticServices != null) {
            foreach (KeyValuePair<AnalyticsServiceTypeID, IAnalyticsService> iAnalyticsPair in m_analyticServices) {
                if (iAnalyticsPair.Value != null) {
                    // A shared dummy receives Analytics_Shutdown here and
                    // PushNotifService_Shutdown from the push loop. That is one shutdown call per
                    // interface it is registered under.
                    iAnalyticsPair.Value.Analytics_Shutdown();
                }
            }
        }
    }

    /// Initialise a PushNotification Service
    public void InitPushNotificationService(PushNotifServiceTypeID i_pushNotificationServiceType) {
        if (m_pushNotifServices == null) {
            m_pushNotifServices = new Dictionary<PushNotifServiceTypeID, IPushNotifService>();
        }

        IPushNotifService pushNotifServiceToInit = null;

        // Try to initialise a PushNotifService of a certain type, as long as we don't already have a reference to one.
        if (m_pushNotifServices.ContainsKey(i_pushNotificationServiceType)) {
            pushNotifServiceToInit = m_pushNotifServices[i_pushNotificationServiceType];
        }

        if (pushNotifServiceToInit == null) {
            switch (i_pushNotificationServiceType) {
            // Dummy/No PushNotif Service. Using Dummy Service that may attempt to borrow a backend from other initialised services.
            case PushNotifServiceTypeID.None: {
                    // Check other initialised services for one that is supported
                    if (m_analyticServices != null && m_analyticServices.ContainsKey(AnalyticsServiceTypeID.None)) {
                        // This is the mirror of the analytics None case. The analytics dummy is
                        // reused if it exists, and the cast requires it to implement
                        // IPushNotifService. Initialising Analytics None and then PushNotif None
                        // leaves both maps holding one DummyBackendBase.
                        pushNotifServiceToInit = (IPushNotifService)m_analyticServices[AnalyticsServiceTypeID.None];
                    }
                    else {
                        pushNotifServiceToInit = new DummyBackendBase();
                    }

                    break;
                }

            case PushNotifServiceTypeID.OneSignal: {
                    pushNotifServiceToInit = new OneSignalBase("YOUR_ONESIGNAL_APP_ID", "YOUR_ONESIGNAL_REST_AUTH_KEY", "YOUR_GOOGLE_PROJECT_NUMBER");
                    break;
                }

            default: {
                    pushNotifServiceToInit = null;
                    break;
                }
            }
        }

        // Initialise the Service
        if (pushNotifServiceToInit != null) {
            pushNotifServiceToInit.PushNotifService_Init();

            // Add the initialised service to the mapping
            if (m_pushNotifServices.ContainsKey(i_pushNotificationServiceType) == false) {
                m_pushNotifServices.Add(i_pushNotificationServiceType, pushNotifServiceToInit);
            }
        }
    }

    /// Returns all initialised PushNotifServices
    public Dictionary<PushNotifServiceTypeID, IPushNotifService> GetAllPushNotifServices() {
        return m_pushNotifServices;
    }

    /// Called each frame - all IPushNotifService interfaces will receive the call
    public void PushNotifService_Update() {
        if (m_pushNotifServices != null) {
            foreach (KeyValuePair<PushNotifServiceTypeID, IPushNotifService> pushNotifPair in m_pushNotifServices) {
                if (pushNotifPair.Value != null) {
                    pushNotifPair.Value.PushNotifService_Update();
                }
            }
        }
    }

    /// Called when the Unity Application Quits - all IPushNotifService interfaces will receive the call
    public void PushNotifService_Shutdown() {
        if (m_pushNotifServices != null) {
            foreach (KeyValuePair<PushNotifServiceTypeID, IPushNotifService> pushNotifPair in m_pushNotifServices) {
                if (pushNotifPair.Value != null) {
                    pushNotifPair.Value.PushNotifService_Shutdown();
                }
            }
        }
    }

    /// Initialise an Achievement Service
    public void InitAchievementsService(AchievementsServiceTypeID i_achievementsServiceType, IMyGameSpecificAchievementTypes i_gameSpecificAchievementTypes) {
        if (m_achievementsServices == null) {
            m_achievementsServices = new Dictionary<AchievementsServiceTypeID, IAchievementsService>();
        }

        IAchievementsService achievementServiceToInit = null;

        // Try to initialise a AchievementsService of a certain type, as long as we don't already have a reference to one.
        if (m_achievementsServices.ContainsKey(i_achievementsServiceType)) {
            achievementServiceToInit = m_achievementsServices[i_achievementsServiceType];
        }

        if (achievementServiceToInit == null) {
            switch (i_achievementsServiceType) {
            // Dummy/No AchievementService Service. Using Dummy Service that may attempt to borrow a backend from other initialised services.
            case AchievementsServiceTypeID.None: {

                    // Check other initialised services for one that is supported
                    if (m_pushNotifServices != null && m_pushNotifServices.ContainsKey(PushNotifServiceTypeID.None)) {
                        // Achievements None borrows from PushNotif None, not from Analytics None.
                        // Initialising Analytics, PushNotif, Achievements and Leaderboards with
                        // None, in that order, puts the same DummyBackendBase in all four maps.
                        // With any other order, a None service may get its own instance.
                        achievementServiceToInit = (IAchievementsService)m_pushNotifServices[PushNotifServiceTypeID.None];
                    }
                    else {
                        achievementServiceToInit = new DummyBackendBase();
                    }

                    break;
                }

            // Google Play Games
            case AchievementsServiceTypeID.GooglePlayGames: {
                    // If we've already an initialise service, return it in preference to creating a new one
                    if (m_leaderboardServices.ContainsKey(LeaderboardsServiceTypeID.GooglePlayGames)) {
                        // One GooglePlayGames object can back both achievements and leaderboards.
                        // If the leaderboard service was initialised first,
                        // AchievementService_Init runs on an object that has already had
                        // LeaderboardService_Init. The cast requires it to implement
                        // IAchievementsService.
                        achievementServiceToInit = (IAchievementsService)m_leaderboardServices[LeaderboardsServiceTypeID.GooglePlayGames];
                    }
                    else {
                        achievementServiceToInit = new GooglePlayGamesBase();
                    }
                    break;
                }

            // Apple Game Center
            case AchievementsServiceTypeID.AppleGameCenter: {
                    // If we've already an initialise service, return it in preference to creating a new one
                    if (m_leaderboardServices.ContainsKey(LeaderboardsServiceTypeID.AppleGameCenter)) {
                        // Same sharing rule as Google Play Games: the Game Center object
                        // registered for leaderboards is reused here.
                        achievementServiceToInit = (IAchievementsService)m_leaderboardServices[LeaderboardsServiceTypeID.AppleGameCenter];
                    }
                    else {
                        achievementServiceToInit = new AppleGameCenterBase();
                    }
                    break;
                }

            default: {
                    achievementServiceToInit = null;
                    break;
                }
            }
        }

        // Initialise the Service
        if (achievementServiceToInit != null) {
            achievementServiceToInit.AchievementService_Init(i_gameSpecificAchievementTypes);

            // Add the initialised service to the mapping
            if (m_achievementsServices.ContainsKey(i_achievementsServiceType) == false) {
                m_achievementsServices.Add(i_achievementsServiceType, achievementServiceToInit);
            }
        }
    }

    /// Returns all initialised AchievementsServices
    public Dictionary<AchievementsServiceTypeID, IAchievementsService> GetAllAchievementsServices() {
        return m_achievementsServices;
    }

    /// Returns a IAchievementsService of the i_achievementServiceID type that has already been initialised - otherwise returns null.
    public IAchievementsService GetInitialisedAchievementService(AchievementsServiceTypeID i_achievementServiceID) {
        IAchievementsService achievementService = null;

        // Unlike the Init paths, this only reads. It never creates or initialises a service.
        if (m_achievementsServices != null && m_achievementsServices.ContainsKey(i_achievementServiceID)) {
            achievementService = m_achievementsServices[i_achievementServiceID];
        }

        return achievementService;
    }

    /// Returns the Service Specific Key for an Achievement Type, or null if the service has not been initialised
    public string AchievementService_GetServiceSpecificKeyForAchievementType(AchievementsServiceTypeID i_serviceType, AchievementTypeID i_achievementType) {
        string retKey = null;

        // Returns null when the type is not registered. The key lookup is delegated to the service
        // itself.
        if (m_achievementsServices.ContainsKey(i_serviceType)) {
            retKey = m_achievementsServices[i_serviceType].AchievementService_GetServiceSpecificKeyForAchievementType(i_achievementType);
        }

        return retKey;
    }

    /// Returns AchievementTypeID for the service-specific key, or null if the service has not been initialised
    public AchievementTypeID AchievementService_GetAchievementTypeForServiceSpecificKey(AchievementsServiceTypeID i_serviceType, string i_serviceKeyForAchievement) {
        // Returns null when the type is not registered, the same as the string overload.
        AchievementTypeID retKey = null;

        if (m_achievementsServices.ContainsKey(i_serviceType)) {
            retKey = m_achievementsServices[i_serviceType].AchievementService_GetAchievementTypeForServiceSpecificKey(i_serviceKeyForAchievement);
        }

        return retKey;
    }

    /// Called each frame - all IAchievementsService interfaces will receive the call
    public void AchievementsService_Update() {
        if (m_achievementsServices != null) {
            foreach (KeyValuePair<AchievementsServiceTypeID, IAchievementsService> iAchievementsPair in m_achievementsServices) {
                if (iAchievementsPair.Value != null) {
                    iAchievementsPair.Value.AchievementService_Update();
                }
            }
        }
    }

    /// Called when the Unity Application Quits - all IAchievementsService interfaces will receive the call
    public void AchievementsService_Shutdown() {
        if (m_achievementsServices != null) {
            foreach (KeyValuePair<AchievementsServiceTypeID, IAchievementsService> iAchievementsPair in m_achievementsServices) {
                if (iAchievementsPair.Value != null) {
                    iAchievementsPair.Value.AchievementService_Shutdown();
                }
            }
        }
    }

    /// Sends to the Achievement Progress to ALL Initialised services
    public void AchievementsService_ReportAchievementProgress(GenericAchievement i_achievementData) {
        if (m_achievementsServices != null) {
            foreach (KeyValuePair<AchievementsServiceTypeID, IAchievementsService> iAchievementsPair in m_achievementsServices) {
                if (iAchievementsPair.Value != null) {
                    // Broadcast to every registered achievements service. Progress is not filtered
                    // per service here.
                    iAchievementsPair.Value.AchievementService_ReportAchievementProgress(i_achievementData);
                }
            }
        }
    }

    /// Sends to the Achievement Unlock to ALL Initialised services
    public void AchievementsService_ReportAchievementUnlocked(GenericAchievement i_achievementData) {
        if (m_achievementsServices != null) {
            foreach (KeyValuePair<AchievementsServiceTypeID, IAchievementsService> iAchievementsPair in m_achievementsServices) {
                if (iAchievementsPair.Value != null) {
                    iAchievementsPair.Value.AchievementService_ReportAchievementUnlocked(i_achievementData);
                }
            }
        }
    }

    /// Requests the Achievement List from Online to all initialised AchievementsServices
    public void AchievementService_RequestAchievementsListFromOnline() {
        if (m_achievementsServices != null) {
            foreach (KeyValuePair<AchievementsServiceTypeID, IAchievementsService> iAchievementsPair in m_achievementsServices) {
                if (iAchievementsPair.Value != null) {
                    iAchievementsPair.Value.AchievementService_RequestAchievementsListFromOnline();
                }
            }
        }
    }

    /// Registers the IAchievementsServiceListener interface with all initialised AchievementsServices
    public void AchievementService_RegisterIAchievementsServiceListener(IAchievementsServiceListener i_achievementsServiceListener) {
        if (m_achievementsServices != null) {
            foreach (KeyValuePair<AchievementsServiceTypeID, IAchievementsService> iAchievementsPair in m_achievementsServices) {
                if (iAchievementsPair.Value != null) {
                    // Only services registered at the time of this call get the listener. A
                    // service initialised afterwards does not.
                    iAchievementsPair.Value.RegisterListener(i_achievementsServiceListener);
                }
            }
        }
    }

    // Displays the Achievements UI (if the service supports it) for the Achievement Service Type
    public void AchievementService_ShowAchievementsUI(AchievementsServiceTypeID i_achievementsServiceTypeID) {
        // Only the requested service type shows its UI. An unregistered type makes this a no-op.
        IAchievementsService achievementsService = GetInitialisedAchievementService(i_achievementsServiceTypeID);

        if (achievementsService != null) {
            achievementsService.AchievementsService_ShowAchievementsUI();
        }
    }

    /// Initialise a Leaderboard Service
    public void InitLeaderboardService(LeaderboardsServiceTypeID i_leaderboardsServiceType, IMyGameSpecificLeaderboardTypes i_gameSupportedLeaderboardTypes) {
        if (m_leaderboardServices == null) {
            m_leaderboardServices = new Dictionary<LeaderboardsServiceTypeID, ILeaderboardsService>();
        }

        ILeaderboardsService leaderboardServiceToInit = null;

        // Try to initialise a LeaderboardService of a certain type, as long as we don't already have a reference to one.
        if (m_leaderboardServices.ContainsKey(i_leaderboardsServiceType)) {
            leaderboardServiceToInit = m_leaderboardServices[i_leaderboardsServiceType];
        }

        if (leaderboardServiceToInit == null) {
            switch (i_leaderboardsServiceType) {
            // Dummy/No Leaderboard Service. Using Dummy Service that may attempt to borrow a backend from other initialised services.
            case LeaderboardsServiceTypeID.None: {

                    // Check other initialised services for one that is supported
                    if (m_achievementsServices != null && m_achievementsServices.ContainsKey(AchievementsServiceTypeID.None)) {
                        // Leaderboards None borrows from Achievements None. This is the last step
                        // of the None chain that starts with Analytics.
                        leaderboardServiceToInit = (ILeaderboardsService)m_achievementsServices[AchievementsServiceTypeID.None];
                    }
                    else {
                        leaderboardServiceToInit = new DummyBackendBase();
                    }

                    break;
                }

            // Google Play Games
            case LeaderboardsServiceTypeID.GooglePlayGames: {

                    // If we've already an initialise service, return it in preference to creating a new one
                    if (m_achievementsServices.ContainsKey(AchievementsServiceTypeID.GooglePlayGames)) {
                        // This is the reverse direction of the Google Play Games sharing in
                        // InitAchievementsService. Whichever service type is initialised second
                        // reuses the first's object. Each Init method still runs once on it.
                        leaderboardServiceToInit = (ILeaderboardsService)m_achievementsServices[AchievementsServiceTypeID.GooglePlayGames];
                    }
                    else {
                        leaderboardServiceToInit = new GooglePlayGamesBase();
                    }
                    break;
                }

            // Apple Game Center
            case LeaderboardsServiceTypeID.AppleGameCenter: {

                    // If we've already an initialise service, return it in preference to creating a new one
                    if (m_achievementsServices.ContainsKey(AchievementsServiceTypeID.AppleGameCenter)) {
                        // Mirror of the Google Play Games case for Apple Game Center.
                        leaderboardServiceToInit = (ILeaderboardsService)m_achievementsServices[AchievementsServiceTypeID.AppleGameCenter];
                    }
                    else {
                        leaderboardServiceToInit = new AppleGameCenterBase();
                    }
                    break;
                }

            default: {
                    leaderboardServiceToInit = null;
                    break;
                }
            }
        }

        // Initialise the Service
        if (leaderboardServiceToInit != null) {
            leaderboardServiceToInit.LeaderboardService_Init(i_gameSupportedLeaderboardTypes);

            // Add the initialised service to the mapping
            if (m_leaderboardServices.ContainsKey(i_leaderboardsServiceType) == false) {
                m_leaderboardServices.Add(i_leaderboardsServiceType, leaderboardServiceToInit);
            }
        }
    }

    /// Returns a ILeaderboardsService of the i_leaderboardServiceType type that has already been initialised - otherwise returns null.
    public ILeaderboardsService GetInitialisedLeaderboardService(LeaderboardsServiceTypeID i_leaderboardServiceType) {
        ILeaderboardsService leaderboardService = null;

        if (m_leaderboardServices != null && m_leaderboardServices.ContainsKey(i_leaderboardServiceType)) {
            leaderboardService = m_leaderboardServices[i_leaderboardServiceType];
        }

        return leaderboardService;
    }

    /// Reports score to leaderboard on ALL initialised LeaderboardServices
    public void LeaderboardService_ReportScoreToLeaderboard(LeaderboardTypeID i_leaderboardId, long i_scoreVal) {
        if (m_leaderboardServices != null) {
            foreach (KeyValuePair<LeaderboardsServiceTypeID, ILeaderboardsService> iLeaderboardsServicesPair in m_leaderboardServices) {
                if (iLeaderboardsServicesPair.Value != null) {
                    // Every registered leaderboard service receives the same leaderboard id and
                    // score. A shared Google Play Games or Game Center object gets one call,
                    // because it appears once in this map.
                    iLeaderboardsServicesPair.Value.LeaderboardService_ReportScoreToLeaderboard(i_leaderboardId, i_scoreVal);
                }
            }
        }
    }

    // Displays the Leaderboards UI (if the service supports it) for the Leaderboard Service Type
    public void LeaderboardService_ShowLeaderboardsUI(LeaderboardsServiceTypeID i_leaderboardServiceType) {
        // Only the requested service type shows its UI. An unregistered type makes this a no-op.
        ILeaderboardsService leaderboardsService = GetInitialisedLeaderboardService(i_leaderboardServiceType);
        if (leaderboardsService != null) {
            leaderboardsService.LeaderboardService_ShowLeaderboardsUI();
        }
    }
}

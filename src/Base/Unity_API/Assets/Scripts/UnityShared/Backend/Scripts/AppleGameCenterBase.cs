/*
 * Connects the game's achievement and leaderboard systems to Apple Game Center through Unity's
 * Social API. The two Init methods load XML configs from Resources that map hashed in-game names
 * to Game Center keys, keeping only ids the game's code reports as supported. The report methods
 * translate an id through these maps and do nothing when no mapping exists. A request for the
 * achievement list starts two asynchronous Social loads. Their static callbacks reach the object
 * through the static instance, fill one shared data object and clear their own waiting flags, and
 * listeners are notified once, by whichever callback finishes second.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityShared.AchievementsSystem;
using UnityShared.LeaderboardsSystem;

/// <summary>
/// One object serves both service interfaces; it must be constructed before any achievement list
/// request, because the static callbacks use the instance the constructor stores.
/// </summary>
public class AppleGameCenterBase : IAchievementsService,  ILeaderboardsService
{
// Data:
    private static AppleGameCenterBase m_instance = null;

    /// <summary>
    /// Listeners are appended without a duplicate check, and each registration is called for every
    /// completed list request.
    /// </summary>
    private List<IAchievementsServiceListener> m_registeredListeners = new List<IAchievementsServiceListener>();

    // In-Game enum for Achievement to AppleGameCenter string:
    private Dictionary<AchievementTypeID, string> m_achievementTypeToAppleGameCenterKey = new Dictionary<AchievementTypeID, string>();

    /// <summary>
    /// Stays null until AchievementService_Init; while it is null the config load leaves the key
    /// map empty, so every achievement report is skipped.
    /// </summary>
    private IMyGameSpecificAchievementTypes m_achievementsSupportedByGame = null;

    // In-Game enum for Leaderboard to AppleGameCenter string:
    private Dictionary<LeaderboardTypeID, string> m_leaderboardTypeToAppleGameCenterKey = new Dictionary<LeaderboardTypeID, string>();

    /// <summary>
    /// Set by LeaderboardService_Init; while it is null no leaderboard key is loaded and score
    /// reports do nothing.
    /// </summary>
    private IMyGameSpecificLeaderboardTypes m_leaderboardsSupportedByGame = null;


    // Debug:
    private bool m_showDebugLogs = true;

    // Members:
    private OnlineAchievementsData m_tmpOnlineData;

    /// <summary>
    /// Overall flag for a pending list request; the next two flags track its two halves, and
    /// listeners are notified only while this flag is still set and both halves are clear.
    /// </summary>
    private bool m_isWaitingForOnlineAchievementData = false;
    private bool m_isWaitingForOnlineData_AchievementDescriptions = false;
    private bool m_isWaitingForOnlineData_AchievementProgress = false;
// End Data

	public AppleGameCenterBase()
    {
        // Created once and reused for every request; each request resets it, so listeners hold the
        // same object that a later request clears and refills.
        m_tmpOnlineData = new OnlineAchievementsData(GetAchievementServiceTypeID());

        m_instance = this;
	}


// Interface Functions (For: IAchievementsService)

    public void AchievementService_Init(IMyGameSpecificAchievementTypes i_gameSpecificAchievementTypes)
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);    // This shows a completed achievement UI when you report 100% progress to it
        m_achievementsSupportedByGame = i_gameSpecificAchievementTypes;

        // Must come after the assignment above, because the loader reads the supported-types
        // object to filter config entries.
        LoadGameSpecificAchievementConfigFile();
    }

    public void AchievementService_Update()
    {
        // Right now we are relying on the callbacks being kicked off of our online requests.
        // If in the future we find situations where we don't want to be dependent on/rely on that then we can add logic here to do updated polling.
    }

    public void AchievementService_Shutdown()
    {
    }

    public AchievementsServiceTypeID GetAchievementServiceTypeID()
    {
        return AchievementsServiceTypeID.AppleGameCenter;
    }

    public bool IsWaitingForOnlineAchievementData()
    {
        return m_isWaitingForOnlineAchievementData;
    }

    public bool IsWaitingForOnlineData_AchievementDescriptions()
    {
        return m_isWaitingForOnlineData_AchievementDescriptions;
    }

    public bool IsWaitingForOnlineData_AchievementProgress()
    {
        return m_isWaitingForOnlineData_AchievementProgress;
    }

    public void SetWaitingForOnlineAchievementData(bool i_setting)
    {
        m_isWaitingForOnlineAchievementData = i_setting;
    }

    public void SetWaitingForOnlineData_AchievementDescriptions(bool i_setting)
    {
        m_isWaitingForOnlineData_AchievementDescriptions = i_setting;
    }

    public void SetWaitingForOnlineData_AchievementProgress(bool i_setting)
    {
        m_isWaitingForOnlineData_AchievementProgress = i_setting;
    }

    public bool GetShowDebugLogs()
    {
        return m_showDebugLogs;
    }

    public void AchievementService_RequestAchievementsListFromOnline()
    {
        // form the OnlineAchievementsList:
        m_tmpOnlineData.Reset();

        // All three flags are raised before either load starts, so a callback that returns
        // immediately still finds the other half's flag set and does not notify early.
        SetWaitingForOnlineAchievementData(true);
        SetWaitingForOnlineData_AchievementDescriptions(true);
        SetWaitingForOnlineData_AchievementProgress(true);

        // ~~ LoadAchievements: ~~
        // We need access to:
        //     - Whether an achievement has been completed:
        //     - If it's 'hidden' (whether you can see the description yet before completion)
        Social.LoadAchievements(LoadAchievementsCallback);

        // ~~ LoadAchievementDescription: ~~
        // We need access to:
        //     - the name of the achievement:
        //     - description:
        //     - "Completion Time" (ex: 30 mins)
        //     - achievement image (128x128 pixel PNG image, or N/A if Achievement is still hidden)
        Social.LoadAchievementDescriptions(LoadAchievementDescriptionsCallback);
    }

    //-------------------------------------------------------------------
    /// <summary>
    /// This delegate is called when we finish the LoadAchievements call
    /// </summary>
    /// <param name="onlineAchievementsWithProgress">List of achievements and the progress along the way of those achievements</param>
    //-------------------------------------------------------------------
    static void LoadAchievementsCallback(IAchievement[] onlineAchievementsWithProgress)
    {
        // Static because it is handed to Social.LoadAchievements; it works on the instance stored
        // by the constructor.
        OnlineAchievementsData tmpAchievementsData = m_instance.GetTmpOnlineData();

        // A null array is treated as an empty result; the flag below is still cleared, so the
        // request can still complete.
        if (onlineAchievementsWithProgress != null)
        {
            for (int achievementIndex = 0; achievementIndex < onlineAchievementsWithProgress.Length; ++achievementIndex)
            {
                if (onlineAchievementsWithProgress[achievementIndex] != null)
                {
                    string achievementIdStr = onlineAchievementsWithProgress[achievementIndex].id;
                    // percentCompleted is a double in the Social API and is narrowed to float
                    // here, on the 0 to 100 scale.
                    float achievementProgressPerc = (float)onlineAchievementsWithProgress[achievementIndex].percentCompleted;

                    // Both calls receive the same id and progress: one covers an id not yet
                    // present, the other an id already present, such as one the descriptions
                    // callback recorded at 0.
                    tmpAchievementsData.AddAchievementDataIfDoesNotExist(achievementIdStr, achievementProgressPerc);
                    tmpAchievementsData.SetAchievementDataIfExists(achievementIdStr, achievementProgressPerc);
                }
            }
        }

        // Clearing this half's flag before calling the update lets it check whether the
        // descriptions half has also finished.
        m_instance.SetWaitingForOnlineData_AchievementProgress(false);
        m_instance.UpdateAnyAchievementListeners();
    }

    //-------------------------------------------------------------------
    /// <summary>
    /// This delegate is called when we finish the LoadAchievementDescriptions call
    /// </summary>
    /// <param name="onlineAchievementDescriptions">List of all achievement names, descriptions and which are hidden</param>
    //-------------------------------------------------------------------
    static void LoadAchievementDescriptionsCallback(IAchievementDescription[] onlineAchievementDescriptions)
    {
        OnlineAchievementsData tmpAchievementsData = m_instance.GetTmpOnlineData();

        if (onlineAchievementDescriptions != null)
        {
            for (int achievementIndex = 0; achievementIndex < onlineAchievementDescriptions.Length; ++achievementIndex)
            {
                if (onlineAchievementDescriptions[achievementIndex] != null)
                {
                    // Descriptions carry no progress, so ids go in at 0 through the add-if-absent
                    // call, which leaves alone any entry the progress callback already recorded.
                    tmpAchievementsData.AddAchievementDataIfDoesNotExist(onlineAchievementDescriptions[achievementIndex].id, 0.0f);
                }
            }
        }

        // Same completion step as the progress callback; whichever of the two runs last triggers
        // the notification.
        m_instance.SetWaitingForOnlineData_AchievementDescriptions(false);
        m_instance.UpdateAnyAchievementListeners();
    }

    private OnlineAchievementsData GetTmpOnlineData()
    {
        return m_tmpOnlineData;
    }

    private void UpdateAnyAchievementListeners()
    {
        bool hasFinishedWaitingForOnlineAchievementData = false;

        // Check if we've requested for our Achievement list and have gotten a response for both:
        // a) achievement descriptions (and should get an ~instant response)
        // b) achievement progress (that could take a 5+ seconds to download because it requires going onto GameCenter and downloading the latest current saved progress).
        if (m_isWaitingForOnlineAchievementData && !IsWaitingForOnlineData_AchievementDescriptions() && !IsWaitingForOnlineData_AchievementProgress())
        {
            // Clearing the overall flag here means listeners are notified once per request, even
            // if another callback arrives later.
            m_isWaitingForOnlineAchievementData = false;
            hasFinishedWaitingForOnlineAchievementData = true;
        }

        // Notify any listeners that we have finished waiting for online data:
        if (hasFinishedWaitingForOnlineAchievementData) 
        {
            m_instance.NotifyListenersAbout_RequestAchievementsListFromOnline(m_tmpOnlineData);
        }
    }

    public void AchievementService_ReportAchievementProgress(UnityShared.AchievementsSystem.Achievements.GenericAchievement i_achievementData)
    {
        // Progress of zero or less is not sent; the value goes to Game Center on the 0 to 100
        // scale, so 50 means half complete.
        if (i_achievementData.GetProgressPerc_RangeZeroToHundred() > 0.0f)
        {
            Debug.Log("About to ReportAchievementProgress achievementTitle:'" + i_achievementData.GetTitleStr() + "' progressPerc (out of 100):'" + i_achievementData.GetProgressPerc_RangeZeroToHundred() + "'");

            string appleGameCenterKey = AchievementService_GetServiceSpecificKeyForAchievementType(i_achievementData.GetAchievementTypeID());
            // No config mapping exists for this achievement type, so nothing is reported.
            if (appleGameCenterKey == null)
            {
                return;
            }
            
            // The callback only logs the outcome; a failure is neither retried nor recorded.
            Social.ReportProgress(appleGameCenterKey,
                                  i_achievementData.GetProgressPerc_RangeZeroToHundred(),
                                  (bool success) =>
            {
                if (success)
                {
                    Debug.Log("Success in performing ReportAchievementProgress for Achievement: '" + i_achievementData.GetTitleStr() + "'");
                }
                else
                {
                    Debug.Log("Failed to ReportAchievementProgress for Achievement: '" + i_achievementData.GetTitleStr() + "'");
                }
            });
        }
    }

    public void AchievementService_ReportAchievementUnlocked(UnityShared.AchievementsSystem.Achievements.GenericAchievement i_achievementData)
    {
        // The null-conditional calls let a null argument still be logged before the check below
        // rejects it.
        Debug.Log("About to ReportAchievementUnlocked achievementTitle:'" + i_achievementData?.GetTitleStr() + "' progressPerc (out of 100):'" + i_achievementData?.GetProgressPerc_RangeZeroToHundred() + "'");

        // Only achievements whose state is Unlocked are sent, and always as 100 percent regardless
        // of their stored progress.
        if (i_achievementData != null && i_achievementData.GetProgressState() == UnityShared.AchievementsSystem.Achievements.AchievementProgressTypeID.Unlocked)
        {
            string appleGameCenterKey = AchievementService_GetServiceSpecificKeyForAchievementType(i_achievementData.GetAchievementTypeID());
            if (appleGameCenterKey == null)
            {
                return;
            }
            
            Social.ReportProgress(appleGameCenterKey,
                                  100,
                                  (bool success) =>
            {
                if (success)
                {
                    Debug.Log("Success in performing ReportAchievementUnlocked for Achievement: '" + i_achievementData.GetTitleStr() + "'");
                }
                else
                {
                    Debug.Log("Failed to ReportAchievementUnlocked for Achievement: '" + i_achievementData.GetTitleStr() + "'");
                }
            });
        }
    }

    public void AchievementsService_ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    private void LoadGameSpecificAchievementConfigFile()
    {
        // Rebuilds the map from scratch on each call, so calling Init again replaces earlier
        // mappings instead of adding to them.
        if (m_achievementTypeToAppleGameCenterKey == null)
        {
            m_achievementTypeToAppleGameCenterKey = new Dictionary<AchievementTypeID, string>();
        }

        m_achievementTypeToAppleGameCenterKey.Clear();

        if (m_achievementsSupportedByGame == null)
        {
            return;
        }

        // Load config file:
        TextAsset xmlAsset = Resources.Load<TextAsset>("Configs/AppleGameCenter/AppleGameCenter_AchievementsConfig");
        // A missing asset is logged as an error, not thrown; the map then stays empty and
        // achievement reports are skipped.
        if (xmlAsset == null)
        {
            Debug.LogError("You are missing your game's AppleGameCenterBase achievements config file (\"AppleGameCenter_AchievementsConfig.xml\") in Resources/Configs/AppleGameCenter");
        }

        if (xmlAsset != null)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver keeps the parser from fetching external resources, such as DTDs or
            // entities, that the document refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlAsset.text);

            XmlNodeList keyList = xmlDoc.GetElementsByTagName("AchievementKeys");
            if (keyList != null)
            {
                foreach (XmlElement keyListChild in keyList)
                {
                    // Achievement elements are matched at any depth below each AchievementKeys
                    // element.
                    XmlNodeList achievementList = keyListChild.GetElementsByTagName("Achievement");
                    if (achievementList != null)
                    {
                        foreach (XmlElement achievementListChild in achievementList)
                        {
                            // GetAttribute returns an empty string for a missing attribute, so
                            // entries lacking either attribute are dropped by the check below.
                            string achievementNameStr = achievementListChild.GetAttribute("inGameEnumKey");
                            string appleGameCenterKeyStr = achievementListChild.GetAttribute("serviceSpecificKey");

                            if (!string.IsNullOrEmpty(achievementNameStr) &&
                                !string.IsNullOrEmpty(appleGameCenterKeyStr))
                            {
                                    // The id is a hash of the in-game name string, so an entry
                                    // only matches a type whose id comes from the same string
                                    // through the same hash.
                                    AchievementTypeID achievementTypeId = new AchievementTypeID(UnityShared.Utils.HashUtils.Hash(achievementNameStr));
                                    
                                    // Ids the game code does not support are dropped, and when an
                                    // id repeats the first entry is kept.
                                    if (m_achievementsSupportedByGame.DoesCodeSupportAchievement(achievementTypeId) && 
                                        !m_achievementTypeToAppleGameCenterKey.ContainsKey(achievementTypeId))
                                    {
                                        m_achievementTypeToAppleGameCenterKey.Add(achievementTypeId, appleGameCenterKeyStr);
                                    }
                                }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null when the type has no mapping; the report methods treat null as a signal to send
    /// nothing.
    /// </summary>
    public string AchievementService_GetServiceSpecificKeyForAchievementType(AchievementTypeID i_achievementType)
    {
        string serviceKey = null;
        if ((m_achievementTypeToAppleGameCenterKey != null) && (m_achievementTypeToAppleGameCenterKey.ContainsKey(i_achievementType)))
        {
            serviceKey = m_achievementTypeToAppleGameCenterKey[i_achievementType];
        }

        return serviceKey;
    }

    public AchievementTypeID AchievementService_GetAchievementTypeForServiceSpecificKey(string i_serviceKeyForAchievement)
    {
        AchievementTypeID achievementType = null;

        if (m_achievementTypeToAppleGameCenterKey != null)
        {
            // Linear search over the values with no early exit, so if several types share one Game
            // Center key the last one enumerated is returned; the result is null when none match.
            foreach (KeyValuePair<AchievementTypeID, string> kvp in m_achievementTypeToAppleGameCenterKey)
            {
                if (kvp.Value == i_serviceKeyForAchievement)
                {
                    achievementType = kvp.Key;
                }
            }
        }

        return achievementType;
    }

    public void RegisterListener(IAchievementsServiceListener i_listener)
    {
        // With no duplicate check, registering the same listener twice makes it receive each
        // notification twice.
        m_registeredListeners.Add(i_listener);
    }

    public void NotifyListenersAbout_RequestAchievementsListFromOnline(OnlineAchievementsData i_onlineData)
    {
        // Called synchronously from inside the Social callbacks, in registration order.
        for (int listenerIndex = 0; listenerIndex < m_registeredListeners.Count; ++listenerIndex)
        {
            m_registeredListeners[listenerIndex].ReceivedAchievementsListFromOnline(i_onlineData);
        }
    }
// End Interface Functions (For: IAchievementsService)

// Interface Functions (For: ILeaderboardsService)

    public LeaderboardsServiceTypeID GetLeaderboardServiceTypeID()
    {
        return LeaderboardsServiceTypeID.AppleGameCenter;
    }

    public void LeaderboardService_Init(IMyGameSpecificLeaderboardTypes i_gameSpecificLeaderboardTypes)
    {
        m_leaderboardsSupportedByGame = i_gameSpecificLeaderboardTypes;

        LoadGameSpecificLeaderboardsConfigFile();
    }

    public void LeaderboardService_Update()
    {
    }

    public void LeaderboardService_Shutdown()
    {
    }

    public void LeaderboardService_ReportScoreToLeaderboard(LeaderboardTypeID i_leaderboardId, long i_scoreVal)
    {
        // Null ids and negative scores are ignored without any log.
        if (i_leaderboardId != null && i_scoreVal >= 0)
        {
            string appleGameCenterKey = LeaderboardService_GetServiceSpecificKeyForLeaderboardType(i_leaderboardId);

            // A null key means the leaderboard has no config mapping, so nothing is sent.
            if (appleGameCenterKey != null)
            {
                // Used when logged in, but don't want to show the UI
                Social.ReportScore(i_scoreVal,
                                   appleGameCenterKey,
                                   (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Success in performing ReportScore to Leaderboard: '" + i_leaderboardId + "'");
                    }
                    else
                    {
                        Debug.Log("Failed to ReportScore to Leaderboard: '" + i_leaderboardId + "'");
                    }
                });
            }
        }
    }

    public void LeaderboardService_ShowLeaderboardsUI()
    {
        // Show UI for leaderboard
        Social.ShowLeaderboardUI();
    }

    private void LoadGameSpecificLeaderboardsConfigFile()
    {
        // Same rebuild rules as the achievement loader: the map is cleared on each call,
        // unsupported ids are dropped and the first entry is kept for a repeated id.
        if (m_leaderboardTypeToAppleGameCenterKey == null)
        {
            m_leaderboardTypeToAppleGameCenterKey = new Dictionary<LeaderboardTypeID, string>();
        }

        m_leaderboardTypeToAppleGameCenterKey.Clear();

        if (m_leaderboardsSupportedByGame == null)
        {
            return;
        }

        // Load config file:
        TextAsset xmlAsset = Resources.Load<TextAsset>("Configs/AppleGameCenter/AppleGameCenter_LeaderboardsConfig");
        // A missing asset is only logged; the map stays empty and score reports do nothing.
        if (xmlAsset == null)
        {
            Debug.LogError("You are missing your game's AppleGameCenterBase leaderboards config file (\"AppleGameCenter_LeaderboardsConfig.xml\") in Resources/Configs/AppleGameCenter");
        }

        if (xmlAsset != null)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlAsset.text);

            XmlNodeList keyList = xmlDoc.GetElementsByTagName("LeaderboardKeys");
            if (keyList != null)
            {
                foreach (XmlElement keyListChild in keyList)
                {
                    // Leaderboard elements are matched at any depth below each LeaderboardKeys
                    // element.
                    XmlNodeList leaderboardList = keyListChild.GetElementsByTagName("Leaderboard");
                    if (leaderboardList != null)
                    {
                        foreach (XmlElement leaderboardListChild in leaderboardList)
                        {
                            string leaderboardNameStr = leaderboardListChild.GetAttribute("inGameEnumKey");
                            string appleGameCenterKeyStr = leaderboardListChild.GetAttribute("serviceSpecificKey");
                            
                            if (!string.IsNullOrEmpty(leaderboardNameStr) &&
                                !string.IsNullOrEmpty(appleGameCenterKeyStr))
                            {
                                // As with achievements, the id comes from hashing the in-game name
                                // string.
                                LeaderboardTypeID leaderboardTypeId = new LeaderboardTypeID(UnityShared.Utils.HashUtils.Hash(leaderboardNameStr));
                                
                                if (m_leaderboardsSupportedByGame.DoesCodeSupportLeaderboard(leaderboardTypeId) &&
                                    !m_leaderboardTypeToAppleGameCenterKey.ContainsKey(leaderboardTypeId))
                                {
                                    m_leaderboardTypeToAppleGameCenterKey.Add(leaderboardTypeId, appleGameCenterKeyStr);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null for an unmapped type, and the score report treats that as a signal to skip.
    /// </summary>
    public string LeaderboardService_GetServiceSpecificKeyForLeaderboardType(LeaderboardTypeID i_leaderboardType)
    {
        string serviceKey = null;
        if ((m_leaderboardTypeToAppleGameCenterKey != null) && (m_leaderboardTypeToAppleGameCenterKey.ContainsKey(i_leaderboardType)))
        {
            serviceKey = m_leaderboardTypeToAppleGameCenterKey[i_leaderboardType];
        }
        
        return serviceKey;
    }

    public LeaderboardTypeID LeaderboardService_GetLeaderboardTypeForServiceSpecificKey(string i_serviceKeyForLeaderboard)
    {
        LeaderboardTypeID leaderboardType = null;

        if (m_leaderboardTypeToAppleGameCenterKey != null)
        {
            // This reverse lookup stops at the first matching value; it returns null when no value
            // matches.
            foreach (KeyValuePair<LeaderboardTypeID, string> kvp in m_leaderboardTypeToAppleGameCenterKey)
            {
                if (kvp.Value == i_serviceKeyForLeaderboard)
                {
                    leaderboardType = kvp.Key;
                    break;
                }
            }
        }

        return leaderboardType;
    }
// End Interface Functions (For: ILeaderboardsService)
}

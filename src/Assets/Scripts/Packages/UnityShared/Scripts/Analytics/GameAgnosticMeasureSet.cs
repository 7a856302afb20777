/*
 * Collects device, session, user and settings readings into one analytics measure set and writes
 * them out under short string keys. The constructor first gives every property a sentinel value:
 * -1, null, '0' or true. LoadData then walks every MeasureIdCode value and calls UpdateData. Each
 * call refreshes one property from Unity, the .NET runtime, the shared analytics data or saved
 * settings. PushDataToDict copies all properties under their key constants into a caller's
 * dictionary, so LoadData must run first for the values to be current. The test dummy set wraps
 * one of these sets, refreshes only some codes on it and pushes only those keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using UnityEngine;

namespace UnityShared.Analytics
{
  #region Game Agnostic Measures
  /// <summary>
  /// Each key constant below is the dictionary key PushDataToDict uses for the matching property,
  /// and its trailing number matches the numbered comments in the constructor. The keys carry a
  /// group prefix such as d_, s_, g_ or u_, which keeps them apart from the single-letter keys the
  /// universal set adds when both fill one dictionary.
  /// </summary>
  [Serializable]
  public class GameAgnosticMeasureSet : MeasureSet
  {                                                               // Recommended doc order                                  
    // Device Info                                                
    public const String MeasureId_DEVICE_COUNTRY = "d_cty";       // 0. device country,device info data,current
    public const String MeasureId_DEVICE_LANGUAGE = "d_lng";      // 1. device language,device info data
    public const String MeasureId_DEVICE_OS_VERSION = "d_osv";    // 2. device os version,device info data                 *
    public const String MeasureId_DEVICE_AUDIO_VOLUME = "d_aud";  // 3. device audio volume,device info data,current
    public const String MeasureId_DEVICE_TYPE = "d_typ";          // 4. device type,device info data
    // Session                                                   
    public const String MeasureId_COUNT_OF_FEATURES_VISITED_THIS_SESSION = "s_ftr"; // 5. count of features visited this session,calculated,current
    public const String MeasureId_INTERNET_CONNECTION = "s_int";  // 6. internet connection,device info data,current
    public const String MeasureId_SESSION_LENGTH = "s_len";       // 7. session length,tracked field in game,current
    public const String MeasureId_TIME_SINCE_LAST_SESSION = "s_lst"; // 8. time since last session,Calculated and Saved field in Game Data,Current
    public const String MeasureId_SESSIONS_TODAY = "s_tdy";       // 9. sessions today,tracked field in game
    public const String MeasureId_RAM_USAGE = "s_ram";            // 10. ram usage,calculated
    // User General                                               
    public const String MeasureId_SESSIONS_SINCE_UPDATE = "g_sup";// 11. sessions since update,calculated,current
    public const String MeasureId_TOTAL_NUMBER_OF_ADVERTS_VIEWED = "g_avt"; // 12. total number of adverts viewed,tracked field in game,current
    public const String MeasureId_CONSECUTIVE_DAYS_PLAYED = "g_cdy"; // 13. consecutive days played,tracked field in game
    public const String MeasureId_OPT_IN_AD_COUNT = "g_oad";      // 14. opt-in ad count,C,current
    public const String MeasureId_TOTAL_DAYS_SINCE_LAST_REACTIVATION = "g_rdy"; // 15. total days played since last reactivation,calculated,current
    public const String MeasureId_GAME_LANGUAGE = "g_lng";        // 16. game language,game language
    public const String MeasureId_SESSION_COUNT_SINCE_LAST_REACTIVATION = "g_snr"; // 17. session count since last reactivation,calculated,current
    public const String MeasureId_SESSION_COUNT = "g_sns";        // 18. session count,Calculated and Saved field in Game Data,Current
    public const String MeasureId_SPEND_COUNT = "g_spd";          // 19. spend count,game data,current                    *
    public const String MeasureId_TOTAL_TIME_SPENT_INGAME = "g_tim"; // 20. total time spent ingame,calculated,current
    public const String MeasureId_LIFETIME_CRASH_COUNT = "g_xct"; // 21. lifetime crash count,calculated,current
    // User Payment and IP                                        
    public const String MeasureId_ATTRIBUTION = "u_atr";          // 22. attribution,Current
    public const String MeasureId_LOCAL_CURRENCY = "u_cny";       // 23. local currency,current
    public const String MeasureId_GEO_IP_COUNTRY = "u_cty";       // 24. geo ip country,current
    public const String MeasureId_TIME_ZONE = "u_tzn";            // 25. time zone,current                                *
    public const String MeasureId_NOTIFICATIONS = "u_ntf";        // 26. notifications
    public const String MeasureId_LIFETIME_SPEND = "u_ltv";       // 27. lifetime spend,calculated and saved by game,current
    public const String MeasureId_PLATFORM_OF_ORIGIN = "u_plt";   // 28. platform of origin,Constant
    public const String MeasureId_VERSION_OF_ORIGIN = "u_ovr";    // 29. version of origin,Saved field in Game Data,Constant
    public const String MeasureId_USER_TYPE = "u_typ";            // 30. user type,saved field in game data,constant
    // Settings                                                                                                            
    public const String MeasureId_GAME_MUSIC_ON = "u_mus";        // 31. game music,(custom setting)
    public const String MeasureId_GAME_SOUND_EFFECTS_ON = "u_eff";// 32. game sound effects,(custom setting)

    /// <summary>
    /// Selects which property UpdateData refreshes. It has 32 members for the 33 keys, because the
    /// features-visited count has no member. LoadData visits the members in numeric order, which is
    /// this declaration order, so DeviceCountry is refreshed before GeoIP, which copies it.
    /// </summary>
    public enum MeasureIdCode
    {
      DeviceCountry, DeviceLanguage, DeviceOSVersion, DeviceAudioVolume, DeviceTypeName, InternetConnection,
      SessionLength, TimeSinceLastSession, SessionsToday, RAM, SessionsSinceUpdate, TotalAdsViewed, ConsecutiveDaysPlayed,
      OptInAdCount, TotalDaysSinceReactivation, GameLanguage, SessionCountSinceReactivation, SessionCount, SpendCount,
      TotalGameTime, TotalCrashCount, Attribution, LocalCurrency, GeoIP, TimeZone, Notifications, LifetimeSpent,
      PlatformOrigin, VersionOrigin, UserType, GameMusic, GameSound
    };

    /// <summary>
    /// The name passed to the base constructor is what GetMeasureSetName returns. Numbers start at
    /// -1 and strings at null, so a property that is never refreshed is pushed as that sentinel.
    /// The features count and the four codes whose UpdateData case is empty keep these values.
    /// </summary>
    public GameAgnosticMeasureSet() : base("GameAgnostic_MeasureSet")
    {
      m_deviceCountry = null;                             // 0. string   
      m_deviceLanguage = null;                            // 1. string   
      m_deviceOSVersion = null;                           // 2. string   
      m_deviceAudioVolume = -1;                           // 3. float    
      m_deviceType = null;                                // 4. string
      m_countOfFeaturesVisitedThisSession = -1;           // 5. int 
      m_internetConnection = null;                        // 6. string                              
      m_sessionLength = -1;                               // 7. int 
      m_timeSinceLastSession = -1;                        // 8. int 
      m_sessionsToday = -1;                               // 9. int 
      m_ramUsage = -1;                                    // 10. float
      m_sessionsSinceUpdate = -1;                         // 11. int 
      m_totalNumberOfAdvertsViewed = -1;                  // 12. int
      m_consecutiveDaysPlayed = -1;                       // 13. int 
      m_optInAdCount = -1;                                // 14. int
      m_totalDaysPlayedSinceLastReactivation = -1;        // 15. int
      m_gameLanguage = null;                              // 16. string
      m_sessionCountSinceLastReactivation = -1;           // 17. int
      m_sessionCount = -1;                                // 18. int
      m_spendCount = -1;                                  // 19. int
      m_totalTimeSpentInGame = -1;                        // 20. int 
      m_lifetimeCrashCount = -1;                          // 21. int                               
      m_attribution = null;                               // 22. string
      m_localCurrency = null;                             // 23. string  
      m_geoIPCountry = null;                              // 24. string  
      m_timeZone = -1;                                    // 25. float                                
      m_notifications = -1;                               // 26. int                                  
      m_lifetimeSpend = -1;                               // 27. float    
      m_platformOfOrigin = null;                          // 28. string                              
      m_versionOfOrigin = null;                           // 29. string                              
      // The user type starts as the character '0', not the number zero. UpdateData(UserType)
      // replaces it with the stored type.
      m_userType = '0';                                   // 30. char                                
      // Both settings read as on until UpdateData loads the saved flags.
      m_gameMusicOn = true;                               // 31. bool                                
      m_gameSoundEffectsOn = true;                        // 32. bool

    }

    // data
    #region Device
    public string m_deviceCountry { get; set; }
    public string m_deviceLanguage { get; set; }
    public string m_deviceOSVersion { get; set; }
    /// <summary>
    /// Although this is a float, UpdateData sets it to the fixed value 100 rather than reading the
    /// device.
    /// </summary>
    public float m_deviceAudioVolume { get; set; }
    public string m_deviceType { get; set; }
    #endregion //device

    #region Session
    /// <summary>
    /// No MeasureIdCode refers to this count, so neither UpdateData nor LoadData ever assigns it.
    /// It stays at the constructor's -1 unless other code sets the property, yet PushDataToDict
    /// still sends it.
    /// </summary>
    public int m_countOfFeaturesVisitedThisSession { get; set; }
    public string m_internetConnection { get; set; }
    public int m_sessionLength { get; set; }
    public int m_timeSinceLastSession { get; set; }
    public int m_sessionsToday { get; set; }
    /// <summary>
    /// Holds the process's private memory in bytes, converted from a long to a float.
    /// </summary>
    public float m_ramUsage { get; set; }
    #endregion //session

    #region User General
    public int m_sessionsSinceUpdate { get; set; }
    public int m_totalNumberOfAdvertsViewed { get; set; }
    public int m_consecutiveDaysPlayed { get; set; }
    public int m_optInAdCount { get; set; }
    public int m_totalDaysPlayedSinceLastReactivation { get; set; }
    public string m_gameLanguage { get; set; }
    public int m_sessionCountSinceLastReactivation { get; set; }
    public int m_sessionCount { get; set; }
    public int m_spendCount { get; set; }
    public int m_totalTimeSpentInGame { get; set; }
    public int m_lifetimeCrashCount { get; set; }
    #endregion //user general

    #region User Payment and IP
    public string m_attribution { get; set; }
    public string m_localCurrency { get; set; }
    public string m_geoIPCountry { get; set; }
    /// <summary>
    /// Offset from UTC in hours, fractional for zones that are not on the hour, for example 5.5 for
    /// +05:30.
    /// </summary>
    public float m_timeZone { get; set; }
    public int m_notifications { get; set; }
    public float m_lifetimeSpend { get; set; }
    public string m_platformOfOrigin { get; set; }
    public string m_versionOfOrigin { get; set; }
    public char m_userType { get; set; }
    #endregion //user payment and id

    #region Settings
    public bool m_gameMusicOn { get; set; }
    public bool m_gameSoundEffectsOn { get; set; }
    #endregion //settings

    /// <summary>
    /// Refreshes every property that has a code by calling UpdateData once per MeasureIdCode.
    /// Properties whose case is empty are left untouched, so a value other code assigned to them
    /// survives a later LoadData.
    /// </summary>
    public override void LoadData()
    {
      foreach (MeasureIdCode eCode in Enum.GetValues(typeof(MeasureIdCode)))
      {
        UpdateData(eCode);
      }
    }

    /// <summary>
    /// Refreshes only the property named by eCode and leaves all others alone. A value outside the
    /// enum matches no case and changes nothing. Many cases read the shared analytics data through
    /// AnalyticsManager.Get(), so that object and its data must exist before those codes are
    /// refreshed.
    /// </summary>
    public void UpdateData(MeasureIdCode eCode)
    {
      switch (eCode)
      {
        case MeasureIdCode.DeviceCountry:
          {
            // The device country is always set to the fixed string "--". GeoIP later copies this
            // same value.
            m_deviceCountry = "--";
          }
          break;

        case MeasureIdCode.DeviceLanguage:
          {
            // Two-letter ISO 639 code of the current culture, for example "en" under en-GB.
            m_deviceLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
          }
          break;

        case MeasureIdCode.DeviceOSVersion:
          {
            // Unity's free-form description of the operating system and its version.
            m_deviceOSVersion = SystemInfo.operatingSystem;
          }
          break;

        case MeasureIdCode.DeviceAudioVolume:
          {
            m_deviceAudioVolume = 100f;
          }
          break;

        case MeasureIdCode.DeviceTypeName:
          {
            // Enum name of Unity's device type, for example "Handheld" or "Desktop".
            m_deviceType = SystemInfo.deviceType.ToString();
          }
          break;

        case MeasureIdCode.InternetConnection:
          {
            // Maps Unity's reachability onto "None", "Mobile" or "WiFi". With no default branch,
            // any other value leaves the previous string in place, which is null on a new set.
            switch (Application.internetReachability)
            {
              case NetworkReachability.NotReachable:
                {
                  m_internetConnection = "None";
                }
                break;

              case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                  m_internetConnection = "Mobile";
                }
                break;

              case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                  m_internetConnection = "WiFi";
                }
                break;
            }
          }
          break;

        case MeasureIdCode.SessionLength:
          {
            // Session length is the current timestamp minus the session start stored in the
            // analytics data. The int cast truncates, so 1000.9 - 400.2 = 600.7 becomes 600.
            double timeSeconds = HelperUtils.UnixTimeStamp();
            m_sessionLength = (int)(timeSeconds - AnalyticsManager.Get().m_analyticsData.timeSessionStart);
          }
          break;

        case MeasureIdCode.TimeSinceLastSession:
          {
            // The cast drops any fractional part of the stored interval, so 59.8 becomes 59.
            m_timeSinceLastSession = (int)AnalyticsManager.Get().m_analyticsData.timeSinceLastSession;
          }
          break;

        case MeasureIdCode.SessionsToday:
          {
            m_sessionsToday = AnalyticsManager.Get().m_analyticsData.sessionsToday;
          }
          break;

        case MeasureIdCode.RAM:
          {
            // The using block disposes the Process object as soon as the memory size has been
            // read.
            using (Process process = Process.GetCurrentProcess())
            {
              // PrivateMemorySize64 returns bytes as a long, and assigning it to the float
              // property converts it implicitly.
              m_ramUsage = process.PrivateMemorySize64;
            }
          }
          break;

        case MeasureIdCode.SessionsSinceUpdate:
          {
            m_sessionsSinceUpdate = AnalyticsManager.Get().m_analyticsData.sessionsSinceUpdate;
          }
          break;

        // This case, along with the OptInAdCount, GameLanguage and TotalCrashCount cases, assigns
        // nothing. Those properties keep the constructor's -1 or null and are pushed that way.
        case MeasureIdCode.TotalAdsViewed:
          {
          }
          break;

        case MeasureIdCode.ConsecutiveDaysPlayed:
          {
            m_consecutiveDaysPlayed = AnalyticsManager.Get().m_analyticsData.consecutiveDaysPlaying;
          }
          break;

        case MeasureIdCode.OptInAdCount:
          {
          }
          break;

        case MeasureIdCode.TotalDaysSinceReactivation:
          {
            m_totalDaysPlayedSinceLastReactivation = AnalyticsManager.Get().m_analyticsData.daysPlayedSinceReactivation;
          }
          break;

        case MeasureIdCode.GameLanguage:
          {
          }
          break;

        case MeasureIdCode.SessionCountSinceReactivation:
          {
            m_sessionCountSinceLastReactivation = AnalyticsManager.Get().m_analyticsData.sessionCountSinceRactivation;
          }
          break;

        case MeasureIdCode.SessionCount:
          {
            m_sessionCount = AnalyticsManager.Get().m_analyticsData.sessionCount;
          }
          break;

        case MeasureIdCode.SpendCount:
          {
            m_spendCount = AnalyticsManager.Get().m_analyticsData.spentCount;
          }
          break;

        case MeasureIdCode.TotalGameTime:
          {
            m_totalTimeSpentInGame = AnalyticsManager.Get().m_analyticsData.totalGameTime;
          }
          break;

        case MeasureIdCode.TotalCrashCount:
          {
          }
          break;

        case MeasureIdCode.Attribution:
          {
            // Attribution is always set to the fixed value "organic".
            m_attribution = "organic";
          }
          break;

        case MeasureIdCode.LocalCurrency:
          {
            // Three-letter ISO 4217 code of the current region's currency, for example "EUR".
            m_localCurrency = RegionInfo.CurrentRegion.ISOCurrencySymbol;
          }
          break;

        case MeasureIdCode.GeoIP:
          {
            // Copies the device country field instead of reading a separate source. It is "--"
            // once DeviceCountry has run, but null if GeoIP is refreshed on a new set before
            // DeviceCountry.
            m_geoIPCountry = m_deviceCountry;
          }
          break;

        case MeasureIdCode.TimeZone:
          {
            // Reads the offset in effect at this moment, so daylight saving shifts it. TotalHours
            // turns +05:30 into 5.5 and -03:00 into -3.
            DateTime dt = System.DateTime.Now;
            TimeZone tz = System.TimeZone.CurrentTimeZone;
            TimeSpan utcOffset = tz.GetUtcOffset(dt);
            m_timeZone = (float)utcOffset.TotalHours;
          }
          break;

        case MeasureIdCode.Notifications:
          {
            // Notifications become the fixed value 1 once this code runs, and stay at -1 until
            // then.
            m_notifications = 1;
          }
          break;

        case MeasureIdCode.LifetimeSpent:
          {
            // Lifetime spend is copied from the analytics data and stored as a float.
            m_lifetimeSpend = AnalyticsManager.Get().m_analyticsData.lifeTimeSpent;
          }
          break;

        case MeasureIdCode.PlatformOrigin:
          {
            // Platform name of the running build, for example "Android". The universal set reads
            // the same Application.platform into its own platform field.
            m_platformOfOrigin = Application.platform.ToString();
          }
          break;

        case MeasureIdCode.VersionOrigin:
          {
            m_versionOfOrigin = AnalyticsManager.Get().m_analyticsData.firstVersion;
          }
          break;

        case MeasureIdCode.UserType:
          {
            m_userType = AnalyticsManager.Get().m_analyticsData.userType;
          }
          break;

        case MeasureIdCode.GameMusic:
          {
            // The music and sound flags come from saved settings, not from the current audio
            // state.
            m_gameMusicOn = SaveData.Instance.GetBool(ESaveDataKeyBool.Music);
          }
          break;

        case MeasureIdCode.GameSound:
          {
            m_gameSoundEffectsOn = SaveData.Instance.GetBool(ESaveDataKeyBool.Sfx);
          }
          break;
      }
    }


    /// <summary>
    /// Adds all 33 properties under their key constants in constructor order, whether or not they
    /// were refreshed. Dictionary.Add throws ArgumentException when a key is already present, so
    /// the caller's dictionary must not hold any of these keys, and pushing one set twice into the
    /// same dictionary throws. Value-type properties are boxed, so a reader gets float, int, char
    /// or bool objects, and null strings stay null.
    /// </summary>
    public override void PushDataToDict(Dictionary<String, object> o_toFill)
    {
      o_toFill.Add(MeasureId_DEVICE_COUNTRY, m_deviceCountry);
      o_toFill.Add(MeasureId_DEVICE_LANGUAGE, m_deviceLanguage);
      o_toFill.Add(MeasureId_DEVICE_OS_VERSION, m_deviceOSVersion);
      o_toFill.Add(MeasureId_DEVICE_AUDIO_VOLUME, m_deviceAudioVolume);
      o_toFill.Add(MeasureId_DEVICE_TYPE, m_deviceType);
      o_toFill.Add(MeasureId_COUNT_OF_FEATURES_VISITED_THIS_SESSION, m_countOfFeaturesVisitedThisSession);
      o_toFill.Add(MeasureId_INTERNET_CONNECTION, m_internetConnection);
      o_toFill.Add(MeasureId_SESSION_LENGTH, m_sessionLength);
      o_toFill.Add(MeasureId_TIME_SINCE_LAST_SESSION, m_timeSinceLastSession);
      o_toFill.Add(MeasureId_SESSIONS_TODAY, m_sessionsToday);
      o_toFill.Add(MeasureId_RAM_USAGE, m_ramUsage);
      o_toFill.Add(MeasureId_SESSIONS_SINCE_UPDATE, m_sessionsSinceUpdate);
      o_toFill.Add(MeasureId_TOTAL_NUMBER_OF_ADVERTS_VIEWED, m_totalNumberOfAdvertsViewed);
      o_toFill.Add(MeasureId_CONSECUTIVE_DAYS_PLAYED, m_consecutiveDaysPlayed);
      o_toFill.Add(MeasureId_OPT_IN_AD_COUNT, m_optInAdCount);
      o_toFill.Add(MeasureId_TOTAL_DAYS_SINCE_LAST_REACTIVATION, m_totalDaysPlayedSinceLastReactivation);
      o_toFill.Add(MeasureId_GAME_LANGUAGE, m_gameLanguage);
      o_toFill.Add(MeasureId_SESSION_COUNT_SINCE_LAST_REACTIVATION, m_sessionCountSinceLastReactivation);
      o_toFill.Add(MeasureId_SESSION_COUNT, m_sessionCount);
      o_toFill.Add(MeasureId_SPEND_COUNT, m_spendCount);
      o_toFill.Add(MeasureId_TOTAL_TIME_SPENT_INGAME, m_totalTimeSpentInGame);
      o_toFill.Add(MeasureId_LIFETIME_CRASH_COUNT, m_lifetimeCrashCount);
      o_toFill.Add(MeasureId_ATTRIBUTION, m_attribution);
      o_toFill.Add(MeasureId_LOCAL_CURRENCY, m_localCurrency);
      o_toFill.Add(MeasureId_GEO_IP_COUNTRY, m_geoIPCountry);
      o_toFill.Add(MeasureId_TIME_ZONE, m_timeZone);
      o_toFill.Add(MeasureId_NOTIFICATIONS, m_notifications);
      o_toFill.Add(MeasureId_LIFETIME_SPEND, m_lifetimeSpend);
      o_toFill.Add(MeasureId_PLATFORM_OF_ORIGIN, m_platformOfOrigin);
      o_toFill.Add(MeasureId_VERSION_OF_ORIGIN, m_versionOfOrigin);
      // The user type goes in as a boxed char, not as a string or a number.
      o_toFill.Add(MeasureId_USER_TYPE, m_userType);
      o_toFill.Add(MeasureId_GAME_MUSIC_ON, m_gameMusicOn);
      o_toFill.Add(MeasureId_GAME_SOUND_EFFECTS_ON, m_gameSoundEffectsOn);
    }
  };

  // test dummy -----
  public class TestDummyGAMeasureSet : MeasureSet
  {
    /// <summary>
    /// The game-agnostic set this dummy refreshes and reads. It may be shared with the caller.
    /// </summary>
    GameAgnosticMeasureSet m_gameAgMSRef = null;

    /// <summary>
    /// Creates its own fresh set, so every pushed value stays at its sentinel until LoadData runs.
    /// </summary>
    public TestDummyGAMeasureSet() : base("TestDummy_GameAgnostic_MeasureSet")
    {
      m_gameAgMSRef = new GameAgnosticMeasureSet();
    }
    /// <summary>
    /// Wraps the caller's set by reference, so LoadData here also refreshes the caller's instance.
    /// A null argument makes LoadData and PushDataToDict throw NullReferenceException.
    /// </summary>
    public TestDummyGAMeasureSet(GameAgnosticMeasureSet i_gameAgMSRef) : base("TestDummy_GameAgnostic_MeasureSet")
    {
      m_gameAgMSRef = i_gameAgMSRef;
    }
    /// <summary>
    /// Refreshes only 20 of the codes on the wrapped set through its UpdateData. DeviceCountry
    /// comes before GeoIP, so GeoIP copies "--". TotalAdsViewed and OptInAdCount are listed, but
    /// their cases assign nothing, so they push -1.
    /// </summary>
    public override void LoadData()
    {
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.DeviceCountry);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.DeviceOSVersion);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.DeviceTypeName);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.InternetConnection);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.SessionLength);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.SessionsToday);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.SessionsSinceUpdate);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.TotalAdsViewed);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.ConsecutiveDaysPlayed);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.OptInAdCount);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.TotalDaysSinceReactivation);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.SessionCountSinceReactivation);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.SessionCount);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.SpendCount);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.TotalGameTime);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.Attribution);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.GeoIP);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.TimeZone);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.LifetimeSpent);
      m_gameAgMSRef.UpdateData(GameAgnosticMeasureSet.MeasureIdCode.UserType);
    }
    /// <summary>
    /// Pushes the same 20 keys whose codes LoadData refreshes, reading each value from the wrapped
    /// set. Keys such as device language, audio volume and RAM are never added here. As with any
    /// Dictionary.Add, a key already in the dictionary makes this throw.
    /// </summary>
    public override void PushDataToDict(Dictionary<String, object> o_toFill)
    {
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_DEVICE_COUNTRY, m_gameAgMSRef.m_deviceCountry);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_DEVICE_OS_VERSION, m_gameAgMSRef.m_deviceOSVersion);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_DEVICE_TYPE, m_gameAgMSRef.m_deviceType);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_INTERNET_CONNECTION, m_gameAgMSRef.m_internetConnection);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_SESSION_LENGTH, m_gameAgMSRef.m_sessionLength);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_SESSIONS_TODAY, m_gameAgMSRef.m_sessionsToday);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_SESSIONS_SINCE_UPDATE, m_gameAgMSRef.m_sessionsSinceUpdate);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_TOTAL_NUMBER_OF_ADVERTS_VIEWED, m_gameAgMSRef.m_totalNumberOfAdvertsViewed);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_CONSECUTIVE_DAYS_PLAYED, m_gameAgMSRef.m_consecutiveDaysPlayed);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_OPT_IN_AD_COUNT, m_gameAgMSRef.m_optInAdCount);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_TOTAL_DAYS_SINCE_LAST_REACTIVATION, m_gameAgMSRef.m_totalDaysPlayedSinceLastReactivation);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_SESSION_COUNT_SINCE_LAST_REACTIVATION, m_gameAgMSRef.m_sessionCountSinceLastReactivation);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_SESSION_COUNT, m_gameAgMSRef.m_sessionCount);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_SPEND_COUNT, m_gameAgMSRef.m_spendCount);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_TOTAL_TIME_SPENT_INGAME, m_gameAgMSRef.m_totalTimeSpentInGame);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_ATTRIBUTION, m_gameAgMSRef.m_attribution);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_GEO_IP_COUNTRY, m_gameAgMSRef.m_geoIPCountry);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_TIME_ZONE, m_gameAgMSRef.m_timeZone);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_LIFETIME_SPEND, m_gameAgMSRef.m_lifetimeSpend);
      o_toFill.Add(GameAgnosticMeasureSet.MeasureId_USER_TYPE, m_gameAgMSRef.m_userType);
    }
  };
  #endregion //Game Agnostic Measures
}

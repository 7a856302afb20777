using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityShared.Analytics
{
  #region Universal Measures
  // Uniquely defined measure set that contain the minimum required values for each event logged by the analytics manager
  // Recommended document ordering, if any of these changes - update doc
  // Event Category a,event type category,custom event,string
  // Event t,event name,c.
  // Cohort Date,c,cohort date,c,number
  // Game Version,v,game version,constant
  // Platform,p,platform,constant
  // User Flag,x,user flag ("qa" for internal testers; "gd" for normal users)
  // Device ID,i,hash of device id,constant
  // Session ID,s,device id plus first event timestamp in UTC,constant
  // AB Group,b,ab test,custom int value
  // Segment ID,g,segment id,custom int value

  [Serializable]
  public class UniversalMeasureSet : MeasureSet
  {
    #region Measure IDs
    /// <summary>
    /// These are the dictionary keys written by PushDataToDict. They must stay distinct, because
    /// Add rejects duplicates.
    /// </summary>
    public const String MeasureId_EVENT_TYPE_CATEGORY = "a";  // Event Type Category
    public const String MeasureId_EVENT_NAME = "t";           // Event Name
    public const String MeasureId_COHORT_DATE = "c";          // Cohort Date
    public const String MeasureId_GAME_VERSION = "v";         // Game Version
    public const String MeasureId_PLATFORM = "p";             // Platform
    public const String MeasureId_USER_FLAG = "x";            // User Flag
    public const String MeasureId_DEVICE_ID = "i";            // Device ID
    public const String MeasureId_SESSION_ID = "s";           // Session ID
    public const String MeasureId_AB_GROUP = "b";             // AB Group
    public const String MeasureID_SEGMENT_ID = "g";           // Segment ID
    public const String MeasureId_REACTIVATION_DATE = "r";    // reactivation date
    public const String MeasureId_LAST_SESSION_DATE = "l";    // last session date
    #endregion //measure ids

    /// <summary>
    /// Dates start at -1 and strings at null. They are pushed as they are if neither LoadData nor a
    /// caller sets them.
    /// </summary>
    public UniversalMeasureSet() : base("Universal")
    {
      m_eventTypeCategory = null;           // String
      m_eventName = null;                   // String
      m_cohortDate = -1;                    // Double
      m_gameVersion = null;                 // String
      m_platform = null;                    // String
      m_userFlag = null;                    // String
      m_deviceID = null;                    // String
      m_sessionID = null;                   // String
      m_abGroup = null;                     // String
      m_segmentID = null;                   // String
      m_reactivationDate = -1;              // Double
      m_lastSessionDate = -1;               // Double
    }

    // data
    public String m_eventTypeCategory { get; set; }
    public String m_eventName { get; set; }
    public Double m_cohortDate { get; set; }
    public String m_gameVersion { get; set; }
    public String m_platform { get; set; }
    public String m_userFlag { get; set; }
    public String m_deviceID { get; set; }
    public String m_sessionID { get; set; }
    public String m_abGroup { get; set; }
    public String m_segmentID { get; set; }
    public Double m_reactivationDate { get; set; }
    public Double m_lastSessionDate { get; set; }

    public override void LoadData()
    {
      base.LoadData();

      // load params we can fill already
      m_gameVersion = Application.version;
      m_platform = Application.platform.ToString();
      // Debug.isDebugBuild is also true in the editor and in development builds, so those builds
      // report "qa".
      m_userFlag = Debug.isDebugBuild ? "qa" : "gd";
      m_deviceID = HelperUtils.HashString_MD5(SystemInfo.deviceUniqueIdentifier);
      // The session ID is the hashed device ID followed directly by the UTC tick count in 100 ns
      // units, so every LoadData call starts a new session ID. Example: hash "3f2a…" plus ticks
      // 638000000000000000 gives "3f2a…638000000000000000".
      m_sessionID = m_deviceID + DateTime.UtcNow.Ticks;
      // The AB group and segment are reset to empty, not null, on every load.
      m_abGroup = string.Empty;
      m_segmentID = string.Empty;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a key already present, so o_toFill must not
    /// already hold any of these one-letter IDs, and no other measure set pushed into the same
    /// dictionary may reuse them.
    /// </summary>
    public override void PushDataToDict(Dictionary<String, object> o_toFill)
    {
      o_toFill.Add(MeasureId_EVENT_TYPE_CATEGORY, m_eventTypeCategory);
      o_toFill.Add(MeasureId_EVENT_NAME, m_eventName);
      o_toFill.Add(MeasureId_COHORT_DATE, m_cohortDate);
      o_toFill.Add(MeasureId_GAME_VERSION, m_gameVersion);
      o_toFill.Add(MeasureId_PLATFORM, m_platform);
      o_toFill.Add(MeasureId_USER_FLAG, m_userFlag);
      o_toFill.Add(MeasureId_DEVICE_ID, m_deviceID);
      o_toFill.Add(MeasureId_SESSION_ID, m_sessionID);
      o_toFill.Add(MeasureId_AB_GROUP, m_abGroup);
      o_toFill.Add(MeasureID_SEGMENT_ID, m_segmentID);
      o_toFill.Add(MeasureId_REACTIVATION_DATE, m_reactivationDate);
      o_toFill.Add(MeasureId_LAST_SESSION_DATE, m_lastSessionDate);
    }
  };

  /// <summary>
  /// Fills a UniversalMeasureSet with fixed test values and pushes its first ten measures. The
  /// reactivation and last-session dates are left out.
  /// </summary>
  public class TestDummyUniMeasureSet : MeasureSet
  {
    UniversalMeasureSet m_uniMSRef = null;

    public TestDummyUniMeasureSet() : base("TestDummy_Universal_MeasureSet")
    {
      // This set's own LoadData is never run from here, so everything except the two dummy fields
      // keeps its constructor value (null or -1).
      m_uniMSRef = new UniversalMeasureSet();
    }
    public TestDummyUniMeasureSet(UniversalMeasureSet i_uniMSRef) : base("TestDummy_Universal_MeasureSet")
    {
      m_uniMSRef = i_uniMSRef;
    }
    /// <summary>
    /// This writes into the referenced set, so a set passed to the second constructor is changed
    /// for everyone who holds it. base.LoadData is not called here.
    /// </summary>
    public override void LoadData()
    {
      // set to dummy data
      m_uniMSRef.m_eventTypeCategory = "test";
      m_uniMSRef.m_eventName = "dummy";
    }
    public override void PushDataToDict(Dictionary<String, object> o_toFill)
    {
      o_toFill.Add(UniversalMeasureSet.MeasureId_EVENT_TYPE_CATEGORY, m_uniMSRef.m_eventTypeCategory);
      o_toFill.Add(UniversalMeasureSet.MeasureId_EVENT_NAME, m_uniMSRef.m_eventName);
      o_toFill.Add(UniversalMeasureSet.MeasureId_COHORT_DATE, m_uniMSRef.m_cohortDate);
      o_toFill.Add(UniversalMeasureSet.MeasureId_GAME_VERSION, m_uniMSRef.m_gameVersion);
      o_toFill.Add(UniversalMeasureSet.MeasureId_PLATFORM, m_uniMSRef.m_platform);
      o_toFill.Add(UniversalMeasureSet.MeasureId_USER_FLAG, m_uniMSRef.m_userFlag);
      o_toFill.Add(UniversalMeasureSet.MeasureId_DEVICE_ID, m_uniMSRef.m_deviceID);
      o_toFill.Add(UniversalMeasureSet.MeasureId_SESSION_ID, m_uniMSRef.m_sessionID);
      o_toFill.Add(UniversalMeasureSet.MeasureId_AB_GROUP, m_uniMSRef.m_abGroup);
      o_toFill.Add(UniversalMeasureSet.MeasureID_SEGMENT_ID, m_uniMSRef.m_segmentID);
    }
  };
  #endregion //Universal Measures
}

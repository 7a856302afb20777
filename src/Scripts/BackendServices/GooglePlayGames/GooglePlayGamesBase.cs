/*
 * Bridges the game's achievement and leaderboard systems to Unity's Social API for Google Play
 * Games. It translates in-game type IDs into service key strings read from two XML resource files.
 * Each Init call stores the game's supported-type set and rebuilds the matching map, and report
 * and show calls then look keys up in that map and skip anything unmapped. Fetching the online
 * achievement list starts two asynchronous Social loads. Their static callbacks reach the object
 * through m_instance, fill one shared temporary data object and clear their own waiting flag, and
 * listeners are notified once both flags have cleared.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using UnityShared.AchievementsSystem;
using UnityShared.AchievementsSystem.Achievements;
using UnityShared.LeaderboardsSystem;
using UnityShared.Utils;

public class GooglePlayGamesBase : IAchievementsService, ILeaderboardsService
{
	// ---------------------------------
	// <ACHIEVEMENTS SETUP>
	// members and funcs that will be used by 'IAchievementsService' interface

	// members
	private List<IAchievementsServiceListener>		m_registeredListeners; 
	/// <summary>
	/// Maps an in-game achievement type to its Google key. Only
	/// LoadGameSpecificAchievementConfigFile fills it, and it stays empty until
	/// AchievementService_Init runs with a non-null type set.
	/// </summary>
	private Dictionary<AchievementTypeID, string>	m_achievementTypeToGoogleKey;
	/// <summary>
	/// Filter for the achievement config loader: only entries whose hashed type this set reports as
	/// supported are mapped.
	/// </summary>
	private IMyGameSpecificAchievementTypes			m_achievementsSupportedByGame;

	// for the 'ILeaderboardsService' interface
	private Dictionary<LeaderboardTypeID, string>	m_leaderboardTypeToGoogleKey; // maps from an InGame leaderboard type key to a Google Play Services key
	/// <summary>
	/// Filter for the leaderboard config loader, stored by LeaderboardService_Init.
	/// </summary>
	private IMyGameSpecificLeaderboardTypes			m_leaderboardsSupportedByGame;

	// misc members
	private bool m_showDebugLogs;

	// misc funcs
	public GooglePlayGamesBase()
	:	base()
	{
		m_registeredListeners = new List<IAchievementsServiceListener>();
		m_achievementTypeToGoogleKey = new Dictionary<AchievementTypeID, string>();
		m_leaderboardTypeToGoogleKey = new Dictionary<LeaderboardTypeID, string>();

		m_achievementsSupportedByGame = null;
		m_leaderboardsSupportedByGame = null;

		m_showDebugLogs = true;

		// The temporary online data is created once and reused; each online request calls Reset on
		// it rather than building a new one.
		m_tmpOnlineData = new OnlineAchievementsData( this.GetAchievementServiceTypeID() );

		m_isWaitingForOnlineAchievementData				= false;
		m_isWaitingForOnlineData_AchievementDescriptions= false;
		m_isWaitingForOnlineData_AchievementProgress	= false;

		// The static Social callbacks reach the object only through this static field, so if
		// several instances are constructed the callbacks feed whichever was constructed last.
		m_instance = this;
	}

	public void AchievementService_Init(IMyGameSpecificAchievementTypes i_gameSpecificAchievementTypes)
	{
		m_achievementsSupportedByGame = i_gameSpecificAchievementTypes;
		// The loader depends on the type set just stored; with a null set it leaves the
		// achievement map empty, so every later report is skipped.
		this.LoadGameSpecificAchievementConfigFile();
	}

	public void AchievementService_Update()
	{
	}

	public void AchievementService_Shutdown()
	{
	}

	public AchievementsServiceTypeID GetAchievementServiceTypeID()
	{
		return AchievementsServiceTypeID.GooglePlayGames;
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

	public void AchievementService_RequestAchievementsListFromOnline()
	{
		// reset temp data
		m_tmpOnlineData.Reset();

		// set callback waiting flag
		this.SetWaitingForOnlineAchievementData(true);
		// Both sub-flags are raised before either load starts. Otherwise a callback that completed
		// synchronously could find the other flag already clear and notify listeners with half the
		// data.
		this.SetWaitingForOnlineData_AchievementDescriptions(true);
		this.SetWaitingForOnlineData_AchievementProgress(true);

		// Load Achievements
		Social.LoadAchievements( LoadAchievementsCallback );

		// Load Achievement Descriptions
		Social.LoadAchievementDescriptions( LoadAchievementDescriptionsCallback );
	}

	/// <summary>
	/// Progress callback: records each non-null achievement's id and completion percentage,
	/// narrowed from double to float, into the shared temp data. A null array still clears the
	/// progress flag, so listeners then get whatever the descriptions callback gathered.
	/// </summary>
	private static void LoadAchievementsCallback(IAchievement[] onlineAchievementsWithProgress)
	{
		OnlineAchievementsData onlineDataTarget = m_instance.GetTmpOnlineData();
		if ( onlineAchievementsWithProgress != null )
		{
			for (int i = 0; i<onlineAchievementsWithProgress.Length; ++i)
			{
				if ( onlineAchievementsWithProgress[i] != null )
				{
					string achievementServiceKey	= onlineAchievementsWithProgress[i].id;
					float progressPerc				= (float)onlineAchievementsWithProgress[i].percentCompleted;

					// Both the add and the set are called with the same value, so the progress
					// lands whether or not the descriptions callback already created an entry for
					// this id.
					onlineDataTarget.AddAchievementDataIfDoesNotExist( achievementServiceKey, progressPerc );
					onlineDataTarget.SetAchievementDataIfExists( achievementServiceKey, progressPerc);
				}
			}
		}

		// flag that we all loaded and ready to send.
		m_instance.SetWaitingForOnlineData_AchievementProgress(false);
		// Each callback tries to notify; only the second of the two to finish actually does.
		m_instance.UpdateAnyAchievementListeners();
	}

	/// <summary>
	/// Descriptions callback: adds an entry at 0% for each described achievement, so achievements
	/// with no reported progress still appear in the list.
	/// </summary>
	private static void LoadAchievementDescriptionsCallback(IAchievementDescription[] onlineAchievementDescriptions)
	{
		OnlineAchievementsData onlineDataTarget = m_instance.GetTmpOnlineData();
		if ( onlineAchievementDescriptions != null )
		{
			for (int i = 0; i < onlineAchievementDescriptions.Length; ++i)
			{
				if ( onlineAchievementDescriptions[i] != null )
				{
					onlineDataTarget.AddAchievementDataIfDoesNotExist( onlineAchievementDescriptions[i].id, 0f);
				}
			}
		}

		// flag that we all loaded and ready to send.
		m_instance.SetWaitingForOnlineData_AchievementDescriptions(false);
		m_instance.UpdateAnyAchievementListeners();
	}

	private OnlineAchievementsData GetTmpOnlineData()
	{
		return m_tmpOnlineData;
	}

	/// <summary>
	/// Notifies only while a request is outstanding and both halves have arrived, then clears the
	/// overall flag. A later call with no new request sends nothing, so each request produces one
	/// notification.
	/// </summary>
	private void UpdateAnyAchievementListeners()
	{
		bool notifyListeners = false;
		if( m_isWaitingForOnlineAchievementData )
		{
			if( !this.IsWaitingForOnlineData_AchievementDescriptions() 
			 && !this.IsWaitingForOnlineData_AchievementProgress() )
			{
				m_isWaitingForOnlineAchievementData = false;
				notifyListeners = true;
			}
		}

		// do we need to notify listeners..
		if(notifyListeners)
		{
			m_instance.NotifyListenersAbout_RequestAchievementsListFromOnline( m_tmpOnlineData );
		}
	}

	public void AchievementService_ReportAchievementProgress(GenericAchievement i_achievementData)
	{
		// Zero or negative progress is not sent. For example, 0 returns here, while 25 is passed
		// on as 25 to Social.ReportProgress.
		if ( i_achievementData.GetProgressPerc_RangeZeroToHundred() <= 0 )
		{
			return;
		}

		string serviceKeyForAchievement = AchievementService_GetServiceSpecificKeyForAchievementType(i_achievementData.GetAchievementTypeID());
		// Achievements absent from the config map, including ones filtered out as unsupported, are
		// skipped without a log.
		if( serviceKeyForAchievement == null )
		{
			return;
		}

		// The 0-100 percentage goes straight to Social.ReportProgress; the result only produces a
		// log line and is not retried.
		Social.ReportProgress(serviceKeyForAchievement, i_achievementData.GetProgressPerc_RangeZeroToHundred(), (bool success) => {
			// handle success or failure
			if(success)
			{
				Debug.Log("Success in performing ReportAchievementProgress for Achievement: '" + i_achievementData.GetTitleStr() + "'");
			}
			else
			{
				Debug.Log("Failed to ReportAchievementProgress for Achievement: '" + i_achievementData.GetTitleStr() + "'");
			}
		});
	}

	public void AchievementService_ReportAchievementUnlocked(GenericAchievement i_achievementData)
	{
		// Only achievements in the Unlocked state are reported; a null achievement or any other
		// state does nothing.
		if( i_achievementData != null
		 && i_achievementData.GetProgressState() == AchievementProgressTypeID.Unlocked )
		{
			string serviceKeyForAchievement = AchievementService_GetServiceSpecificKeyForAchievementType(i_achievementData.GetAchievementTypeID());
			if( serviceKeyForAchievement == null )
			{
				return;
			}

			// An unlock is sent as 100% progress.
			Social.ReportProgress(serviceKeyForAchievement, 100.0f, (bool success) => {
				if(success)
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

	// like a 'constructor' that loads a config file specific to this songs' achievement set
	private void LoadGameSpecificAchievementConfigFile()
	{
		// init dictionary
		if( m_achievementTypeToGoogleKey == null )
		{
			m_achievementTypeToGoogleKey = new Dictionary<AchievementTypeID, string>();
		}

		// clear dictionary
		m_achievementTypeToGoogleKey.Clear();
		// Because the map is cleared before this check, a re-Init with a null set drops every
		// earlier mapping.
		if( m_achievementsSupportedByGame == null )
		{
			return; // <CHECK_RET>
		}

		// load config file
		TextAsset gameSpecificAchieveConfigFile = Resources.Load<TextAsset>("Configs/GooglePlayGames/GooglePlayGames_AchievementsConfig");
		// A missing resource is logged and leaves the map empty; the method still returns
		// normally.
		if( gameSpecificAchieveConfigFile == null )
		{
			Debug.LogError( "You are missing your game's GooglePlayGamesBase achievements config file (\"GooglePlayGames_AchievementsConfig.xml\") in Resources/Configs/GooglePlayGames" );
		}

		// build our dictionary
		if( gameSpecificAchieveConfigFile != null )
		{
			XmlDocument configDoc = new XmlDocument();
			// Malformed XML makes LoadXml throw an XmlException that is not caught here. It
			// propagates to the Init caller, with the map already cleared.
			configDoc.LoadXml( gameSpecificAchieveConfigFile.text );
		
			// <ACHIEVEMENTS>
			XmlNodeList achievementKeysList = configDoc.GetElementsByTagName("AchievementKeys");
			if( achievementKeysList != null )
			{
				foreach (XmlElement achievementListNode in achievementKeysList)
				{
					// <ACHIEVEMENTS>
					XmlNodeList achievementList = achievementListNode.GetElementsByTagName("Achievement");
					if( achievementList != null )
					{
						foreach (XmlElement achievementNode in achievementList)
						{
							string inGameEnumKey			= achievementNode.GetAttribute("inGameEnumKey");
							string serviceSpecificKeyStr	= achievementNode.GetAttribute("serviceSpecificKey");
							// GetAttribute returns an empty string for a missing attribute, so
							// entries lacking either key are skipped.
							if( string.IsNullOrEmpty(inGameEnumKey) == false
							 && string.IsNullOrEmpty(serviceSpecificKeyStr) == false)
							{
								// The attribute text is hashed into a ulong to form the type ID,
								// the same way MyGame_LeaderboardTypeIDs builds its leaderboard
								// IDs from names.
								ulong inGameAchieveID = UnityShared.Utils.HashUtils.Hash(inGameEnumKey);
								AchievementTypeID achieveType = new AchievementTypeID(inGameAchieveID);
								// Unsupported types are dropped. For a repeated in-game key the
								// first entry wins, which also keeps Dictionary.Add from throwing
								// on a duplicate.
								if( m_achievementsSupportedByGame.DoesCodeSupportAchievement(achieveType)
								 && !m_achievementTypeToGoogleKey.ContainsKey(achieveType) )
								{
									m_achievementTypeToGoogleKey.Add( achieveType, serviceSpecificKeyStr );
								}
							}
						}
					}
				}
			}
			// </ACHIEVEMENTS>
		}
	}

	/// <summary>
	/// Returns null when the type is unmapped; the report methods treat null as "do not report".
	/// </summary>
	public string AchievementService_GetServiceSpecificKeyForAchievementType(AchievementTypeID i_achievementType)
	{
		string foundKey = null;
		if( m_achievementTypeToGoogleKey != null )
		{
			if( m_achievementTypeToGoogleKey.ContainsKey(i_achievementType) )
			{
				foundKey = m_achievementTypeToGoogleKey[i_achievementType];
			}
		}
		return foundKey;
	}

	/// <summary>
	/// Reverse lookup by a linear scan over the values; returns null when nothing matches. If two
	/// in-game types were configured with the same service key, which one comes back depends on
	/// dictionary enumeration order.
	/// </summary>
	public AchievementTypeID AchievementService_GetAchievementTypeForServiceSpecificKey(string i_serviceKeyForAchievement)
	{
		AchievementTypeID achievementTypeFound = null;
		if( m_achievementTypeToGoogleKey != null )
		{
			foreach (KeyValuePair<AchievementTypeID, string> keyValPair in m_achievementTypeToGoogleKey)
			{
				if( keyValPair.Value == i_serviceKeyForAchievement )
				{
					achievementTypeFound = keyValPair.Key;
					break; // <BREAK>
				}
			}
		}
		return achievementTypeFound;
	}

	// observable stuffs
	public void RegisterListener(IAchievementsServiceListener i_listener)
	{
		// There is no duplicate check, so a listener registered twice receives each notification
		// twice.
		m_registeredListeners.Add(i_listener);
	}

	public void NotifyListenersAbout_RequestAchievementsListFromOnline(OnlineAchievementsData i_onlineData)
	{
		for (int i = 0; i < m_registeredListeners.Count; ++i)
		{
			m_registeredListeners[i].ReceivedAchievementsListFromOnline( i_onlineData );
		}
	}
	// </ACHIEVEMENTS_SETUP>
	// ---------------------------------

	// ---------------------------------
	// <LEADERBOARDS SETUP>
	// funcs that will be used by ILeaderboardsService interface
	public LeaderboardsServiceTypeID GetLeaderboardServiceTypeID()
	{
		return LeaderboardsServiceTypeID.GooglePlayGames;
	}

	public void LeaderboardService_Init(IMyGameSpecificLeaderboardTypes i_gameSpecificLeaderboardTypes)
	{
		m_leaderboardsSupportedByGame = i_gameSpecificLeaderboardTypes;
		this.LoadGameSpecificLeaderboardsConfigFile();
	}

	public void LeaderboardService_Update()
	{
	}

	public void LeaderboardService_Shutdown()
	{
	}

	public void LeaderboardService_ReportScoreToLeaderboard(LeaderboardTypeID i_leaderboardId, long i_scoreVal)
	{
		// A null ID or a negative score is ignored; a score of 0 is still reported.
		if( i_leaderboardId != null
		 && i_scoreVal >= 0 )
		{
			// The lookup relies on LeaderboardTypeID's value equality, so an ID built from the
			// same hash as the config entry finds it.
			string serviceKeyForLeaderboard = LeaderboardService_GetServiceSpecificKeyForLeaderboardType(i_leaderboardId);
			if( serviceKeyForLeaderboard != null )
			{
				// Social.ReportScore receives the score and the Google key; the outcome only
				// produces a log line.
				Social.ReportScore(i_scoreVal, serviceKeyForLeaderboard, (bool success) => {
					// handle success or failure
					if(success)
					{
						Debug.Log("Success in performing ReportScore to Leaderboard: '" + i_leaderboardId + "' with score value: '" + i_scoreVal + "'");
					}
					else
					{
						Debug.Log("Failed to ReportScore to Leaderboard: '" + i_leaderboardId + "' with score value: '" + i_scoreVal + "'");
					}
				});
			}
		}
	}

	public void LeaderboardService_ShowLeaderboardsUI()
	{
		Social.ShowLeaderboardUI();
	}

	// like a 'constructor' that loads a config file specific to this songs' leaderboards set
	private void LoadGameSpecificLeaderboardsConfigFile()
	{
		// init dictionary
		if( m_leaderboardTypeToGoogleKey == null )
		{
			m_leaderboardTypeToGoogleKey = new Dictionary<LeaderboardTypeID, string>();
		}

		// clear dictionary
		m_leaderboardTypeToGoogleKey.Clear();
		if( m_leaderboardsSupportedByGame == null )
		{
			return; // <CHECK_RET>
		}

		// load config file
		TextAsset gameSpecificAchieveConfigFile = Resources.Load<TextAsset>("Configs/GooglePlayGames/GooglePlayGames_LeaderboardsConfig");
		if( gameSpecificAchieveConfigFile == null )
		{
			Debug.LogError( "You are missing your game's GooglePlayGamesBase leaderboards config file (\"GooglePlayGames_LeaderboardsConfig.xml\") in Resources/Configs/GooglePlayGames" );
		}

		// build our dictionary
		if( gameSpecificAchieveConfigFile != null )
		{
			XmlDocument configDoc = new XmlDocument();
			// Same flow as the achievement loader, but it reads LeaderboardKeys and Leaderboard
			// elements from the leaderboards resource. Malformed XML likewise throws out of
			// LeaderboardService_Init.
			configDoc.LoadXml( gameSpecificAchieveConfigFile.text );
		
			// <LEADERBOARDS>
			XmlNodeList keysList = configDoc.GetElementsByTagName("LeaderboardKeys");
			if( keysList != null )
			{
				foreach (XmlElement leaderboardListNode in keysList)
				{
					// <LEADERBOARDS>
					XmlNodeList leaderboardList = leaderboardListNode.GetElementsByTagName("Leaderboard");
					if( leaderboardList != null )
					{
						foreach (XmlElement leaderboardNode in leaderboardList)
						{
							string inGameEnumKey			= leaderboardNode.GetAttribute("inGameEnumKey");
							string serviceSpecificKeyStr	= leaderboardNode.GetAttribute("serviceSpecificKey");
							if( string.IsNullOrEmpty(inGameEnumKey) == false
							 && string.IsNullOrEmpty(serviceSpecificKeyStr) == false)
							{
								// For example, an entry with inGameEnumKey "DummyLeaderboard"
								// hashes to the same value as
								// MyGame_LeaderboardTypeIDs.DummyLeaderboard, so it passes the
								// support check below when that type set is in use.
								ulong inGameLeaderboardId = UnityShared.Utils.HashUtils.Hash(inGameEnumKey);
								LeaderboardTypeID leaderboardType = new LeaderboardTypeID(inGameLeaderboardId);
								if( m_leaderboardsSupportedByGame.DoesCodeSupportLeaderboard(leaderboardType)
								 && !m_leaderboardTypeToGoogleKey.ContainsKey(leaderboardType) )
								{
									m_leaderboardTypeToGoogleKey.Add( leaderboardType, serviceSpecificKeyStr );
								}
							}
						}
					}
				}
			}
			// </LEADERBOARDS>
		}
	}

	public string LeaderboardService_GetServiceSpecificKeyForLeaderboardType(LeaderboardTypeID i_leaderboardType)
	{
		string foundKey = null;
		if( m_leaderboardTypeToGoogleKey != null )
		{
			if( m_leaderboardTypeToGoogleKey.ContainsKey(i_leaderboardType) )
			{
				foundKey = m_leaderboardTypeToGoogleKey[i_leaderboardType];
			}
		}
		return foundKey;
	}

	/// <summary>
	/// Linear reverse scan like the achievement version; returns null when no leaderboard uses the
	/// key.
	/// </summary>
	public LeaderboardTypeID LeaderboardService_GetLeaderboardTypeForServiceSpecificKey(string i_serviceKeyForLeaderboard)
	{
		LeaderboardTypeID leaderboardTypeFound = null;
		if( m_leaderboardTypeToGoogleKey != null )
		{
			foreach (KeyValuePair<LeaderboardTypeID, string> keyValPair in m_leaderboardTypeToGoogleKey)
			{
				if( keyValPair.Value == i_serviceKeyForLeaderboard )
				{
					leaderboardTypeFound = keyValPair.Key;
					break; // <BREAK>
				}
			}
		}
		return leaderboardTypeFound;
	}
	// </LEADERBOARDS SETUP>
	// ---------------------------------

	// statics
	private static GooglePlayGamesBase m_instance = null;
	/// <summary>
	/// Temp data, filled by both load callbacks and handed to listeners once both have finished.
	/// </summary>
	private OnlineAchievementsData  m_tmpOnlineData;
	/// <summary>
	/// Overall request flag; it stays set until UpdateAnyAchievementListeners sees both sub-flags
	/// clear.
	/// </summary>
	private bool					m_isWaitingForOnlineAchievementData;
	private bool					m_isWaitingForOnlineData_AchievementDescriptions;
	private bool					m_isWaitingForOnlineData_AchievementProgress;
}

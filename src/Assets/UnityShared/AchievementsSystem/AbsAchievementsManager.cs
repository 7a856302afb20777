using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityShared.AchievementsSystem.Achievements;
using UnityShared.Analytics;
using UnityShared.IO;
using UnityShared.SocialFeature;
using UnityShared.Utils;

namespace UnityShared.AchievementsSystem
{
	public abstract class AbsAchievementsManager : MonoBehaviour, IAnalyticEventBuildListener, IAchievementsServiceListener
	{
		public const string ACHIEVEMENTS_COLLECTION_DATA_LOCAL_FILE_RELATIVE_PATH = "AchievementsCol.ser";

#pragma warning disable 0649
		public bool Enable_GooglePlayGames;
		public bool Enable_AppleGameCenter;
		public SocialManager m_socialManagerRef;
#pragma warning restore 0649

		protected AchievementCollection m_localAchievementsCol;
		private AchievementCollection m_onlineAchievementsCol;

		private GenericTimer m_localSaveTimer;
		private bool m_saveToFileOnlyWhenTimerTick;

		private bool m_initialised;
		private bool m_hasStartedOnlineInitProcess;
		private bool m_waitingForOnlineServiceToInit;

		private bool m_connectedToOnlineAchievementsService;

		protected IMyGameSpecificAchievementTypes m_gameSpecificAchievementTypes;

		#region Abstract Methods
		protected abstract HashSet<AchievementTypeID> GetAvailableGameAchievementTypes();

		protected abstract GenericAchievement CreateAchievementStub(AchievementTypeID i_achievementType);

		protected abstract AchievementCollection GetAchievementsCollectionFromSaveFile();

		protected abstract void SetAchievementCollectionInSaveFileAndSave(AchievementCollection i_localAchievementsCol);
		#endregion

		#region MonoBehaviour Logic Callbacks
		public AbsAchievementsManager()
		{
			m_localAchievementsCol = null;
			m_onlineAchievementsCol = null;
			m_initialised = false;
			m_waitingForOnlineServiceToInit = false;
			m_localSaveTimer = new GenericTimer();
			m_connectedToOnlineAchievementsService = false;
			m_gameSpecificAchievementTypes = null;
			m_saveToFileOnlyWhenTimerTick = false;
		}

		public virtual void Init()
		{
			if (!m_initialised)
			{
				// Load from local save file
				LoadDataFromLocalSaveFile();

				if (m_localAchievementsCol == null)
				{
					m_localAchievementsCol = new AchievementCollection("LOCAL_DEVICE_USER");
				}
				if (m_onlineAchievementsCol == null)
				{
					m_onlineAchievementsCol = new AchievementCollection("UNKNOWN_USER");
				}

				VerifyGameSpecificAchievementsList(m_localAchievementsCol);
				VerifyGameSpecificAchievementsList(m_onlineAchievementsCol);

				// Register Analytics Tracking
				AnalyticsManager.Get().Register_AnalyticEventBuildListener("AchievementsManager", this);

				// Start timer for saving and save immediately
				m_localSaveTimer.StartTimer_WithTickDelay(60.0f, -1.0f, -1);
				SaveDataToLocalSaveFile(true);

				// Prevents duplicate runs
				m_initialised = true;
			}
		}

		private void Init_SpecifiedOnlineAchievementService()
		{
			if (!m_hasStartedOnlineInitProcess)
			{
				AchievementsServiceTypeID achServiceToUse = AchievementsServiceTypeID.None;
#if UNITY_ANDROID
				if (Enable_GooglePlayGames)
				{
					achServiceToUse = AchievementsServiceTypeID.GooglePlayGames;
				}
#elif UNITY_IOS
				if (Enable_AppleGameCenter)
				{
					achServiceToUse = AchievementsServiceTypeID.GooglePlayGames;
				}
#endif
				if (achServiceToUse != AchievementsServiceTypeID.None)
				{
					BackendServices.GetInstance().InitAchievementsService(achServiceToUse, m_gameSpecificAchievementTypes);
					m_waitingForOnlineServiceToInit = true;
				}

				m_hasStartedOnlineInitProcess = true;
			}
		}

		private void Update()
		{
			if (!m_initialised)
			{
				Init();
				m_initialised = true;
			}
			else
			{
				if (m_socialManagerRef != null && m_socialManagerRef.IsLoggedIn())
				{
					if (!m_hasStartedOnlineInitProcess)
					{
						Init_SpecifiedOnlineAchievementService();
						m_hasStartedOnlineInitProcess = true;
					}
					else if (m_waitingForOnlineServiceToInit)
					{
						m_onlineAchievementsCol.SetUsername(m_socialManagerRef.GetLoggedInLocalUsername());
						VerifyGameSpecificAchievementsList(m_onlineAchievementsCol);

						BackendServices.GetInstance().AchievementService_RegisterIAchievementsServiceListener(this);

						// Request list from google play services
						BackendServices.GetInstance().AchievementService_RequestAchievementsListFromOnline();

						Debug.Log("Logged into Online Achievements Service");

						m_connectedToOnlineAchievementsService = true;
						m_waitingForOnlineServiceToInit = false;
					}
				}

				m_localSaveTimer.Process(Time.deltaTime);
				if (m_localSaveTimer.IsTriggered())
				{
					ForceSaveLatest();
				}
			}
		}

		private void OnApplicationQuit()
		{
			if (IsManagerInitialised())
			{
				ForceSaveLatest();
			}
		}

		private void OnApplicationPause()
		{
			if (IsManagerInitialised())
			{
				ForceSaveLatest();
			}
		}

		private void OnEnable()
		{
			SceneManager.sceneLoaded += OnSceneFinishedLoading;
		}

		private void OnDisable()
		{
			SceneManager.sceneLoaded -= OnSceneFinishedLoading;
		}

		public void ForceSaveLatest()
		{
			bool isUnlockOccurred;
			UpdateStatusOfAllAchievements(out isUnlockOccurred);
			SaveDataToLocalSaveFile(true);
		}

		protected virtual void OnSceneFinishedLoading(Scene i_scene, LoadSceneMode i_mode)
		{
			if (IsManagerInitialised())
			{
				ForceSaveLatest();
			}
		}
		#endregion

		public void ShowAchievementsUI()
		{
			AchievementsServiceTypeID achievementsServiceToUse = AchievementsServiceTypeID.None;
			achievementsServiceToUse = AchievementsServiceTypeID.GooglePlayGames;

			BackendServices.GetInstance().AchievementService_ShowAchievementsUI(achievementsServiceToUse);
		}

		private void VerifyGameSpecificAchievementsList(AchievementCollection i_achievementCol)
		{
			HashSet<AchievementTypeID> gameAchievementSet = GetAvailableGameAchievementTypes();

			foreach (AchievementTypeID curAchievement in gameAchievementSet)
			{
				if (!i_achievementCol.ContainsAchievement(curAchievement))
				{
					GenericAchievement newEntryStub = CreateAchievementStub(curAchievement);
					if (newEntryStub != null)
					{
						i_achievementCol.AddAchievement(newEntryStub);
					}
				}
			}
		}

		protected virtual bool LoadDataFromLocalSaveFile()
		{
			bool isSuccess = true;

			m_localAchievementsCol = GetAchievementsCollectionFromSaveFile();

			return isSuccess;
		}

		protected virtual bool SaveDataToLocalSaveFile(bool i_triggeredByTimer)
		{
			if (m_saveToFileOnlyWhenTimerTick && !i_triggeredByTimer)
			{
				return false;
			}

			bool isSuccess = true;

			// Save to local file that contains all local user data
			SetAchievementCollectionInSaveFileAndSave(m_localAchievementsCol);

			// Save to local serialized achievements file for online social feature
			if (m_socialManagerRef != null && m_socialManagerRef.IsLogged)
			{
				string logedInUsername = m_socialManagerRef.GetLoggedInLocalUsername();
				if (logedInUsername != null)
				{
					m_onlineAchievementsCol.SetUsername(logedInUsername);

					// Write to file
					MyGameFileSystem fileSystemRef = MyGameFileSystem.Get();
					string achievementsNonSeasonalDirPath = fileSystemRef.GetFullPath_AchievementsDir();
					string userAchievementsDir = achievementsNonSeasonalDirPath + "/" + logedInUsername;

					System.IO.Directory.CreateDirectory(achievementsNonSeasonalDirPath);
					System.IO.Directory.CreateDirectory(userAchievementsDir);

					fileSystemRef.SerialiseToBinFile(userAchievementsDir + "/" + ACHIEVEMENTS_COLLECTION_DATA_LOCAL_FILE_RELATIVE_PATH, m_onlineAchievementsCol);
				}
			}

			return isSuccess;
		}

		private void UpdateStatusOfAllAchievements(out bool o_unlocksDetected)
		{
			o_unlocksDetected = false;
			if (m_initialised)
			{
				// Update local
				bool isUnlockOccurred = false;
				m_localAchievementsCol.UpdateStatusOfAllAchievements(out isUnlockOccurred);
				o_unlocksDetected = isUnlockOccurred;

				// Synch online
				m_onlineAchievementsCol.SynchFrom(m_localAchievementsCol);
				m_onlineAchievementsCol.UpdateStatusOfAllAchievements(out isUnlockOccurred);


				m_localAchievementsCol.ClearDirtyFlags();
				SaveDataToLocalSaveFile(false);

				// Push dirty flags
				PushUpdatesToOnlineAchievementService(m_onlineAchievementsCol);

				SaveDataToLocalSaveFile(false);
			}
		}

		private void PushUpdatesToOnlineAchievementService(AchievementCollection i_achCollecitonToUse)
		{
			if (i_achCollecitonToUse != null && m_connectedToOnlineAchievementsService)
			{
				List<AchievementTypeID> updatedAchievements = m_onlineAchievementsCol.GetAllAchievementsWithDirtyFlags();
				if (updatedAchievements != null)
				{
					foreach (AchievementTypeID curAchievementID in updatedAchievements)
					{
						GenericAchievement curAchievementRef = i_achCollecitonToUse.GetAchievement(curAchievementID);
						if (curAchievementRef != null)
						{
							if (curAchievementRef.AreConditionsSatisfied())
							{
								curAchievementRef.Unlock();
								BackendServices.GetInstance().AchievementsService_ReportAchievementUnlocked(curAchievementRef);
							}
							else if (curAchievementRef.GetProgressState() == AchievementProgressTypeID.InProgress)
							{
								BackendServices.GetInstance().AchievementsService_ReportAchievementProgress(curAchievementRef);
							}
						}
					}
				}

				i_achCollecitonToUse.ClearDirtyFlags();
				SaveDataToLocalSaveFile(false);
			}
		}

		#region Event Handling
		public virtual void AnalyticEventWasBuilt(AnalyticEvent i_eventData)
		{
			if (m_initialised)
			{
				if (i_eventData.GetName() == "SessionStarted")
				{
					InferLostAchievementDataFromSaveFile();
				}

				bool isLocalUpdate = m_localAchievementsCol.AnalyticsEventWasBuilt(i_eventData);
				bool isOnlineUpdate = m_onlineAchievementsCol.AnalyticsEventWasBuilt(i_eventData);
				bool isAchievementUpdated = isLocalUpdate || isOnlineUpdate;

				if (isAchievementUpdated)
				{
					bool isUnlockOccurred = false;
					UpdateStatusOfAllAchievements(out isUnlockOccurred);
					if (isUnlockOccurred)
					{
						ForceSaveLatest();
					}
					else
					{
						SaveDataToLocalSaveFile(false);
					}
				}
			}
		}

		public void ReceivedAchievementsListFromOnline(OnlineAchievementsData i_onlineData)
		{
			if (m_initialised && i_onlineData != null)
			{
				List<AchievementTypeID> outdatedAchievements = FindOutdatedOnlineAchievementData(i_onlineData);

				// We sync from our Local Achievements Col because we always want to make sure any progress we made offline, is used online
				m_onlineAchievementsCol.SynchFrom(m_localAchievementsCol);
				m_onlineAchievementsCol.InsertDirtyFlags(outdatedAchievements);

				bool updatesOccurred = false;
				m_onlineAchievementsCol.UpdateStatusOfAllAchievements(out updatesOccurred);

				PushUpdatesToOnlineAchievementService(m_onlineAchievementsCol);
			}
		}
		#endregion

		public bool IsManagerInitialised()
		{
			return m_initialised;
		}

		private List<AchievementTypeID> FindOutdatedOnlineAchievementData(OnlineAchievementsData i_onlineData)
		{
			List<AchievementTypeID> outdatedAches = new List<AchievementTypeID>();

			if (i_onlineData != null)
			{
				Dictionary<string, float> achievementDataDict = i_onlineData.GetAllData();
				if (achievementDataDict != null)
				{
					foreach (KeyValuePair<string, float> curEntry in achievementDataDict)
					{
						AchievementTypeID convertedID = BackendServices.GetInstance().AchievementService_GetAchievementTypeForServiceSpecificKey(i_onlineData.GetServiceUsed(), curEntry.Key);

						GenericAchievement localAchievementMapping = m_onlineAchievementsCol.GetAchievement(convertedID);
						if (localAchievementMapping != null)
						{
							float localProgressVal = localAchievementMapping.GetProgressPerc_RangeZeroToHundred();

							if (localProgressVal > curEntry.Value)
							{
								// Tag for update online
								if (!outdatedAches.Contains(convertedID))
								{
									outdatedAches.Add(convertedID);
								}
							}
							else if (curEntry.Value > localProgressVal)
							{
								// Automatically update internal data from online
								m_onlineAchievementsCol.SetAchievementProgress(convertedID, i_onlineData.GetProgressPerc_RangeZeroToHundred(curEntry.Key), false);
							}
						}
					}
				}
			}

			return outdatedAches;
		}

		private void PrintOnlineAchievementData(OnlineAchievementsData i_onlineData)
		{
			Debug.Log("Online Achievements Data is null: " + (i_onlineData == null));
			if (i_onlineData != null)
			{
				Dictionary<string, float> achievementDataDict = i_onlineData.GetAllData();
				if (achievementDataDict != null)
				{
					foreach (KeyValuePair<string, float> curEntry in achievementDataDict)
					{
						Debug.Log("Achievement id: '" + curEntry.Key + "' and Progress: '" + curEntry.Value + "'");
					}
				}
			}
		}

		#region Safety Net
		protected virtual void InferLostAchievementDataFromSaveFile()
		{
		}
		#endregion

		protected void SetSaveTimerTickDelay(float i_secondsBetweenTicks)
		{
			if (m_localSaveTimer == null)
			{
				m_localSaveTimer = new GenericTimer();
			}

			m_localSaveTimer.SwitchTimerOff();
			m_localSaveTimer.Reset();
			m_localSaveTimer.StartTimer_WithTickDelay(i_secondsBetweenTicks, -1.0f, -1);
		}

		protected void SetSavingImmediatelyOnChangesDetected()
		{
			m_saveToFileOnlyWhenTimerTick = false;
		}

		protected void SetSavingOnlyUsingSaveTimer()
		{
			m_saveToFileOnlyWhenTimerTick = true;
		}
	}
}

/*
 * Checks the Game scene's analytics, achievements, leaderboards, push notifications and translated
 * texts through GameHost and the Social and Analytics statics. The constructor and NextStart clear
 * the backend singleton and those statics, so each test begins, and each simulated second start
 * resumes, with only what was saved to disk. Private collections and fields are read by
 * reflection. Output captures the console lines to check what each service logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityShared.AchievementsSystem;
using UnityShared.AchievementsSystem.Achievements;
using UnityShared.Analytics;
using UnityShared.LeaderboardsSystem;
using UnityShared.PushNotifications;
using UnityShared.Utils;
using Xunit;

namespace Game.Tests
{
	// The Game scene's services: analytics (J25), achievements (J24), leaderboards (J23), push notifications (J27), localisation.
	public class ServicesTests : HostTest
	{
		/// <summary>
		/// Expected to be the key the service reports the test achievement under.
		/// </summary>
		private const string c_sAchievementKey = "myProj_ach_dummy";

		public ServicesTests()
		{
			FreshServices();
		}

		// a started program holds its services and the stand-ins' answers in statics: a new process has none
		private static void FreshServices()
		{
			typeof(BackendServices).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Social.m_tAchievements.Clear();
			Social.m_tScores.Clear();
			Analytics.m_tEvents.Clear();
		}

		/// <summary>
		/// Statics are cleared after Restart, so the next start begins without them and relies only
		/// on what was saved.
		/// </summary>
		private void NextStart()
		{
			Restart();
			FreshServices();
		}

		private static AnalyticsData Data() { return AnalyticsManager.Get().m_analyticsData; }

		private static GenericAchievement Achievement(string sCollection)
		{
			// Reads the named private collection from the scene's manager and picks the test
			// achievement from it.
			object tCollection = typeof(AbsAchievementsManager).GetField(sCollection, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameHost.Find("AchievementsManager"));
			return ((AchievementCollection)tCollection).GetAchievement(MyGame_AchievementTypeIDs.TestAchievement);
		}

		/// <summary>
		/// Ordinal sorting makes the comparison independent of the dictionary's key order.
		/// </summary>
		private static string Sorted(IEnumerable<string> tKeys) { return string.Join(",", tKeys.OrderBy(s => s, StringComparer.Ordinal)); }

		// a run's events (App Open twice on start, Game Start, Game End) and the events of the other jobs
		[Fact]
		public void EveryEventIsBuiltAndReachesEachServiceWithItsTrimmedPayload()
		{
			AnalyticEvent[] tEvents = { new FTUEFailDriftEvent(4, 1), new MissionRewardEvent("MISSION_DONUTS_HIT", 10, 50), new CarUnlockedEvent("Van", "Cns", 3), new ProgressedToRateUsScreenEvent(5), new GenericEvent("Sharing") };
			string[] tLines = Output(() =>
			{
				ARun();
				foreach (AnalyticEvent tEvent in tEvents)
				{
					AnalyticsManager.Get().SendEvent(tEvent);
				}
			}).Split('\n');
			// The four names from the run come first, then the five sent events in order.
			string[] tNames = new[] { "App Open", "App Open Part 2", "Game Start", "Game End" }.Concat(tEvents.Select(t => t.GetName())).ToArray();
			// Each entry matches tNames by position and lists that event's own keys, with empty
			// entries for events that have none.
			string[] tFields = { "", "", "Car", "CarvansSmashed,CoreLoopPlayTime,DonutsCollected,GameOverType,ScreenTouchedDuringGameplay", "Drift Retries,Seconds Done", "Mssn,Rwrd,Trgt", "car_id,collection_size,unlock_type", "Star Rating", "" };
			Assert.Equal(tNames, Analytics.m_tEvents.Select(t => t.Key));
			for (int i = 0; i < tNames.Length; i++)
			{
				Dictionary<string, object> tSent = Analytics.m_tEvents[i].Value;
				// Every event also carries d and i. RemoveEmptyEntries turns "d,i," into just d
				// and i.
				Assert.Equal(Sorted(("d,i," + tFields[i]).Split(',', StringSplitOptions.RemoveEmptyEntries)), Sorted(tSent.Keys));
				string sFlurry = tLines.Single(s => s.StartsWith("Flurry: event '" + tNames[i] + "'"));
				// The Flurry line shows one bracket per sent key.
				Assert.Equal(tSent.Count, sFlurry.Count(c => c == '['));
				Assert.Contains(tLines, s => s.StartsWith("BackendServices - Analytics:DUMMY_ANALYTICS - Failed to Send Event: '" + tNames[i] + "'"));
			}
			Dictionary<string, object> tEnd = Analytics.m_tEvents[3].Value;
			Assert.Equal(new object[] { "The Estate", 1, "Spin out", "Between 1 second and 10 seconds" }, new[] { Analytics.m_tEvents[2].Value["Car"], tEnd["CarvansSmashed"], tEnd["GameOverType"], tEnd["CoreLoopPlayTime"] });
			// Index 8 is the GenericEvent. Its i is the MD5 hash of the device id.
			Assert.Equal(HelperUtils.HashString_MD5(SystemInfo.deviceUniqueIdentifier), Analytics.m_tEvents[8].Value["i"]);
		}

		[Fact]
		public void TheSecondStartCountsASecondSessionFromTheSavedStatistics()
		{
			Run("seconds 3.5", "pause", "resume");
			Assert.Equal(1, Data().sessionCount);
			Assert.Equal(0, Data().totalGameTime);
			NextStart();
			Run("seconds 3.5");
			AnalyticsData tData = Data();
			// The record saved by the first start brings the session counts to 2 and the total
			// game time to 3.
			Assert.Equal(new[] { 2, 2, 2, 3, 0 }, new[] { tData.sessionCount, tData.sessionsToday, tData.sessionsSinceUpdate, tData.totalGameTime, tData.consecutiveDaysPlaying });
			// Turning music off shows in the measures pushed by a later event, while sound effects
			// stay on.
			Run("call SaveData.SetBool Music False");
			GenericEvent tEvent = new GenericEvent("Sharing");
			AnalyticsManager.Get().SendEvent(tEvent);
			Dictionary<string, object> tAll = new Dictionary<string, object>();
			tEvent.PushDataToDict(tAll);
			Assert.Equal(2, tAll[GameAgnosticMeasureSet.MeasureId_SESSION_COUNT]);
			Assert.Equal(false, tAll[GameAgnosticMeasureSet.MeasureId_GAME_MUSIC_ON]);
			Assert.Equal(true, tAll[GameAgnosticMeasureSet.MeasureId_GAME_SOUND_EFFECTS_ON]);
		}

		[Fact]
		public void AnUpdateFromMinorVersionNineToTenCountsTheSessionsSinceUpdateAnew()
		{
			// An update is expected to be detected here, which an ordinal comparison of "1.10"
			// with "1.9" would not give.
			Application.version = "1.9";
			try
			{
				Run("seconds 3.5");
				Application.version = "1.10";
				NextStart();
				Run("seconds 3.5");
				Assert.Equal(1, Data().sessionsSinceUpdate);
			}
			finally
			{
				// The version is restored for the other tests, which expect "1.0".
				Application.version = "1.0";
			}
		}

		[Fact]
		public void UnreadableStatisticsStartAFreshRecord()
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/Analytics");
			// A file that cannot be read as a record is replaced by a new one that starts at
			// session 1 with the current version.
			File.WriteAllText(Application.persistentDataPath + "/Analytics/analyticsData.dat", "not a record");
			Run("seconds 3.5");
			Assert.Equal(1, Data().sessionCount);
			Assert.Equal("1.0", Data().firstVersion);
		}

		[Fact]
		public void TheAchievementCountsItsEventUnlocksIsReportedAndComesBackOnTheNextStart()
		{
			Run("seconds 3.5");
			// The test event completes the achievement after one frame, and 100 percent is
			// reported under its key.
			AnalyticsManager.Get().SendEvent(new GenericEvent("TestDummyEvent"));
			Run("frames 1");
			Assert.True(Achievement("m_localAchievementsCol").IsUnlocked());
			Assert.Equal(100.0, Social.m_tAchievements[c_sAchievementKey]);
			// Pausing does not report the progress again.
			Assert.DoesNotContain("Social.ReportProgress", Output(() => Run("pause")));
			Assert.Contains("Social.ShowAchievementsUI: 1 achievements", Output(() => Run("call UI_Controller.ShowAchievements")));
			NextStart();
			Run("seconds 3.5");
			Assert.True(Achievement("m_localAchievementsCol").IsUnlocked());
			Assert.Equal(100.0, Social.m_tAchievements[c_sAchievementKey]);
		}

		[Fact]
		public void ProgressAlreadyOnlineIsTakenOnSignIn()
		{
			// Progress preset online before the start is taken into the online collection only.
			Social.m_tAchievements[c_sAchievementKey] = 100.0;
			Run("seconds 3.5");
			Assert.True(Achievement("m_onlineAchievementsCol").IsUnlocked());
			Assert.False(Achievement("m_localAchievementsCol").IsUnlocked());
		}

		[Theory]
		[InlineData("pause")]
		[InlineData("seconds 60")]
		[InlineData("quit")]
		public void TheCollectionIsSavedOnPauseOnItsTimerAndOnQuit(string sWhen)
		{
			Run("seconds 3.5");
			string sFile = Application.persistentDataPath + "/Achievements/" + AchievementsManager.ACHIEVEMENTS_COLLECTION_DATA_LOCAL_FILE_RELATIVE_PATH;
			// The file is deleted after the start, so each trigger must write it again.
			File.Delete(sFile);
			Run(sWhen);
			Assert.True(File.Exists(sFile));
		}

		[Fact]
		public void IdsHashTheSameOnEveryRunAndMapToTheShippedServiceKeys()
		{
			// The id is a fixed hash of the name, so it is the same on every run.
			Assert.Equal(0x6b62789bd6948098UL, HashUtils.Hash("TestAchievement"));
			Run("seconds 3.5");
			GooglePlayGamesBase tService = (GooglePlayGamesBase)BackendServices.GetInstance().GetInitialisedAchievementService(AchievementsServiceTypeID.GooglePlayGames);
			Assert.Equal(c_sAchievementKey, tService.AchievementService_GetServiceSpecificKeyForAchievementType(new AchievementTypeID(HashUtils.Hash("TestAchievement"))));
			Assert.Equal("leaderboard_general_score", tService.LeaderboardService_GetServiceSpecificKeyForLeaderboardType(TG_LeaderboardTypeIDs.GeneralScore));
		}

		[Fact]
		public void ARunsScoreIsPostedWhenItStartsAtGameOverAndOnTheTimerAndTheBoardShows()
		{
			ARun();
			List<long> tScores = Social.m_tScores["leaderboard_general_score"];
			Assert.Equal(new long[] { 0, 0, 1 }, tScores); // at sign-in, at the run's start, at game over
			Run("seconds 60");
			Assert.Equal(new long[] { 0, 0, 1, 1 }, tScores);
			// Showing the board also sends a "Leaderboards" analytics event.
			Assert.Contains("Social.ShowLeaderboardUI: 1 leaderboards", Output(() => Run("call UI_Controller.ShowLeaderboards")));
			Assert.Equal("Leaderboards", Analytics.m_tEvents.Last().Key);
			Assert.Equal(0, EngineLoop.ExceptionsLogged);
		}

		// a text with a key shows the key's text once shown
		[Fact]
		public void TheResultsShowTranslatedTexts()
		{
			ARun();
			Results();
			Assert.Equal("Next car unlock", ((ProgressBarGatcha)GameHost.Find("ProgressBarGatcha")).gatchaBarSubtitleObject.GetComponent<Text>().text);
		}

		// nothing in the game shows the popup (the game asks through its choice pop-up): it stays hidden until shown
		[Fact]
		public void PushNotificationsStartWithOneSignalAndTheHiddenInGamePopupIsHooked()
		{
			Run("seconds 3.5");
			Assert.IsType<OneSignalBase>(BackendServices.GetInstance().GetAllPushNotifServices()[PushNotifServiceTypeID.OneSignal]);
			GameObject tPopup = ((PushNotificationsManagerTG)GameHost.Find("PushNotificationsManagerTG")).GetAllowPushNotificationsPopup();
			Assert.False(tPopup.activeSelf);
			tPopup.SetActive(true);
			Assert.Equal("Notifications", tPopup.GetComponentInChildren<Text>().text);
			Run("call InGamePushNotifPermissionPopup.Answer true");
			// Answering hides the popup again.
			Assert.False(tPopup.activeSelf);
		}
	}
}

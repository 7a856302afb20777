/*
 * Covers missions, the options panel, settings downloaded from a server, the rate-us pop-ups and
 * sharing. Missions are read through UI_MissionManager's cache and SaveData. Settings come from a
 * local HttpListener; the Game scene's Settings object is pointed at its URL before the scene
 * runs, and the request count is kept across restarts. The Android share calls and some downloader
 * messages are read from the console output that Output captures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Host;
using UnityEngine;
using UnityEngine.UI;
using UnityShared.Analytics;
using Xunit;

namespace Game.Tests
{
	// Missions (J16), options (J17), remote settings (J18), rate us (J19), share (J20) and the rules under them.
	public class MissionsAndOptionsTests : HostTest
	{
		/// <summary>
		/// Follows the count in the mission's progress text.
		/// </summary>
		private const string c_sDonutsText = " / 5 donuts collected on this mission";
		private string m_sUrl;
		/// <summary>
		/// Raised on the server's task with Interlocked and read from the test thread.
		/// </summary>
		private int m_iRequests;

		private static UI_MissionManager Missions { get { return Ui.m_tMissionManager; } }
		private static PopUpRateUsController RateUs { get { return Ui.m_tCoinCounterManager.popUpRateUsCont; } }
		private static SaveData Save { get { return SaveData.Instance; } }

		private static int Progress(ESaveDataKeyMission eKey)
		{
			// Reads the run's mission progress by key from the cache that game over saves.
			return (int)GameHost.Read("UI_MissionManager.MissionCache[" + (int)eKey + "]");
		}

		private void StartTappedRun()
		{
			StartRun();
			Run("tap");
		}

		// the run spins out; the extra-chance offer, if made, is declined; the results' animation events fire
		private void EndRun()
		{
			Run("release", "seconds 3");
			// ShowGameOver is called directly, then half a second lets the screen change settle.
			if (Ui.m_eCurrentScreen == EScreenType.WatchAd)
			{
				Ui.ShowGameOver();
				Run("seconds 0.5");
			}

			Results();
			Run("seconds 2");
		}

		private static void Click(Component tParent, string sName)
		{
			// Invokes onClick directly, with no pointer event.
			tParent.transform.Find(sName).GetComponent<Button>().onClick.Invoke();
		}

		// the other missions' targets collected: the donuts mission is the one drawn
		[Fact]
		public void AMissionIsMadeAtGameOverCountedCompletedInTheRunItsCoinsBankedAndKeptOverARestart()
		{
			StartTappedRun();
			// Unlocking every target of every other mission leaves the 5-donut target of DonutsHit
			// as the only one that can be drawn.
			foreach (UI_MissionManager.TMission tMission in Missions.m_tMissions.FindAll(m => m.m_eKey != ESaveDataKeyMission.DonutsHit))
			{
				Array.ForEach(tMission.m_tMissionData, d => Save.Unlock(d.UnlockString));
			}
			Assert.Equal(1, Progress(ESaveDataKeyMission.Unlocks));
			EndRun();
			Assert.Equal("0" + c_sDonutsText, Missions.m_tProgressText.text);
			m_tHost.Start();
			StartTappedRun();
			Run("press", "seconds 1");
			Assert.Equal("0" + c_sDonutsText, Missions.missionProgressTextInGame.text);
			DriveInto(Logic.DonutPrefab);
			DriveInto(Logic.DonutPrefab);
			EndRun();
			Run("click PlayAgainButton", "seconds 0.5", "tap", "press", "seconds 1");
			// Two donuts from the previous run carry over, so this run opens at 2 of 5.
			Assert.Equal("2" + c_sDonutsText, Missions.missionProgressTextInGame.text);
			for (int i = 0; i < 3; i++)
			{
				DriveInto(Logic.DonutPrefab);
			}
			// The fifth donut shows the mission panel; 0.6 s later the mission is complete.
			Assert.True(Missions.coreLoopMission.gameObject.activeSelf);
			Assert.Equal("5" + c_sDonutsText, Missions.missionProgressTextInGame.text);
			Run("seconds 0.6");
			Assert.True(Missions.bMissionCompleted);
			// 13 is the 3 donuts of this run plus a 10-coin reward; banked onto the 2 coins of the
			// earlier run, it gives 15.
			Assert.Equal(13, Ui.m_tCoinCounterManager.inGameCurrentSoftCurrency);
			EndRun();
			Assert.Equal(15, Save.GetInt(ESaveDataKeyInt.Coins));
			// The next target of the same mission, 10, is drawn at this game over.
			Assert.Equal("0 / 10 donuts collected on this mission", Missions.m_tProgressText.text);
			Restart();
			Run("seconds 3.1");
			// After a quit and start, the total donut count and the unlock progress come back from
			// the save.
			Assert.Equal(5, Progress(ESaveDataKeyMission.TotalDonutsHit));
			Assert.Equal(1, Progress(ESaveDataKeyMission.Unlocks));
			// Runs the panel's refresh again so its text is read from the restarted state.
			Missions.DoOnEnable();
			Assert.Equal("0 / 10 donuts collected on this mission", Missions.m_tProgressText.text);
			Assert.Equal(0, EngineLoop.ExceptionsLogged);
		}

		// the saved mission is the hash of its key and data; a collected target is not picked again, the smallest left of the
		// mission drawn is (the draws here fall on the last mission of the table that has one)
		[Theory]
		[InlineData(0, ESaveDataKeyMission.DonutsHit, 5)]
		[InlineData(1, ESaveDataKeyMission.DonutsHit, 10)]
		[InlineData(3, ESaveDataKeyMission.TotalDonutsHit, 25)]
		public void ANewMissionIsTheSmallestTargetNotCollected(int iCollected, ESaveDataKeyMission eKey, int iTarget)
		{
			Run("seconds 3.1");
			// The DonutsHit targets in table order, smallest first as the rows show.
			UI_MissionManager.TMissionData[] tDonuts = Missions.m_tMissions.Find(m => m.m_eKey == ESaveDataKeyMission.DonutsHit).m_tMissionData;
			for (int i = 0; i < iCollected; i++)
			{
				Save.Unlock(tDonuts[i].UnlockString);
			}
			Missions.CreateNewMission();
			// The hash of "key-target-double target-0-0", such as "DonutsHit-5-10-0-0"; with three
			// collected, DonutsHit has none left and TotalDonutsHit's 25 is drawn.
			Assert.Equal(Animator.StringToHash(eKey + "-" + iTarget + "-" + iTarget * 2 + "-0-0"), Save.GetInt(ESaveDataKeyInt.Mission));
		}

		// each mission with a target left is drawn in turn
		[Fact]
		public void NewMissionsAreDrawnFromEveryMissionWithATargetLeft()
		{
			Run("seconds 3.1");
			HashSet<int> tDrawn = new HashSet<int>();
			for (int i = 0; i < 20; i++)
			{
				Missions.CreateNewMission();
				tDrawn.Add(Save.GetInt(ESaveDataKeyInt.Mission));
			}
			// With nothing collected, each mission has one hash, its smallest target, so one
			// distinct hash per mission means each was drawn at least once in 20 draws.
			Assert.Equal(Missions.m_tMissions.Count, tDrawn.Count);
		}

		// progress set and progress counted go to one store, which game over saves
		[Fact]
		public void ProgressSetAndCountedAddUpInWhatGameOverSaves()
		{
			StartTappedRun();
			Ui.SetMission(ESaveDataKeyMission.TotalDonutsHit, 20);
			DriveInto(Logic.DonutPrefab);
			EndRun();
			// 20 set plus 1 donut counted gives 21 saved.
			Assert.Equal(21, Save.GetMission(ESaveDataKeyMission.TotalDonutsHit));
		}

		[Fact]
		public void TheOptionsButtonsToggleAndSaveEachOptionSetTheVolumesAndOpenTheUrl()
		{
			Run("seconds 3.1");
			UI_OptionsManager tOptions = (UI_OptionsManager)GameHost.Find("UI_OptionsManager");
			Transform tPanel = tOptions.m_tMusic.m_tButton.transform.parent;
			// The panel opens from the tap-to-start screen and turns the raycaster on so its
			// buttons take input.
			Click(Ui.transform.Find("TapToStart"), "OptionsButton");
			Assert.True(tPanel.gameObject.activeSelf);
			Assert.True(Ui.GetComponent<GraphicRaycaster>().enabled);
			Assert.Equal("MusicOn", tOptions.m_tMusic.m_tImage.sprite.name);
			foreach (string sOption in new[] { "Music", "Sfx", "Vibrations", "Notifications" })
			{
				Click(tPanel, sOption + "Button");
			}
			// One click each turns all four flags off from their default of on.
			Assert.False(Save.GetBool(ESaveDataKeyBool.Music) || Save.GetBool(ESaveDataKeyBool.Sfx) || Save.GetBool(ESaveDataKeyBool.Vibrates) || Save.GetBool(ESaveDataKeyBool.Notifications));
			Assert.Equal("SfxOff", tOptions.m_tSfx.m_tImage.sprite.name);
			// Vibrations shows its off state by the disabled default sprite, notifications by an
			// Off child.
			Assert.Equal(tOptions.m_tDisabledDefault, tOptions.m_tVibrations.m_tButton.image.sprite);
			Assert.True(tOptions.m_tNotifications.m_tButton.transform.Find("Off").gameObject.activeSelf);
			Assert.Equal(-144f, Volume(AudioHandler.Instance.MusicMixer));
			Assert.Equal(-144f, Volume(AudioHandler.Instance.SfxMixer));
			Click(tPanel, "PrivacyButton");
			Assert.Equal("https://www.studio.example/privacy", Application.m_sLastOpenedUrl);
			Click(tPanel, "CloseButton");
			Assert.False(tPanel.gameObject.activeSelf);

			Restart();
			Run("seconds 3.1");
			// After a quit and start, the saved flags still mute the SFX mixer and show music as
			// off.
			Assert.Equal(-144f, Volume(AudioHandler.Instance.SfxMixer));
			tOptions = (UI_OptionsManager)GameHost.Find("UI_OptionsManager");
			Click(Ui.transform.Find("TapToStart"), "OptionsButton");
			Assert.Equal("MusicOff", tOptions.m_tMusic.m_tImage.sprite.name);
			Assert.True(tOptions.m_tNotifications.m_tButton.transform.Find("Off").gameObject.activeSelf);
			Click(tOptions.m_tMusic.m_tButton.transform.parent, "MusicButton");
			Click(tOptions.m_tMusic.m_tButton.transform.parent, "NotificationsButton");
			// Clicking again turns both back on and returns the music mixer to 0.
			Assert.True(Save.GetBool(ESaveDataKeyBool.Music) && Save.GetBool(ESaveDataKeyBool.Notifications));
			Assert.Equal(0f, Volume(AudioHandler.Instance.MusicMixer));
		}

		// a server on a free loopback port: answers each request with the status and body, or never (status 0)
		private HttpListener Serve(int iStatus, string sNodes)
		{
			// Port 0 lets the system choose a free port; it is released so HttpListener can take
			// it.
			TcpListener tPort = new TcpListener(IPAddress.Loopback, 0);
			tPort.Start();
			m_sUrl = "http://127.0.0.1:" + ((IPEndPoint)tPort.LocalEndpoint).Port + "/";
			tPort.Stop();
			HttpListener tServer = new HttpListener();
			tServer.Prefixes.Add(m_sUrl);
			tServer.Start();
			// The nodes are wrapped in a Settings root of an XML document, sent as the body of
			// every answer.
			byte[] tBody = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings>" + sNodes + "</Settings>");
			Task.Run(async () =>
			{
				while (tServer.IsListening)
				{
					HttpListenerContext tContext = await tServer.GetContextAsync();
					Interlocked.Increment(ref m_iRequests);
					// With status 0 the request is taken but never answered, so the game's
					// downloader has to time out.
					if (iStatus != 0)
					{
						tContext.Response.StatusCode = iStatus;
						tContext.Response.OutputStream.Write(tBody, 0, tBody.Length);
						tContext.Response.Close();
					}
				}
			});
			return tServer;
		}

		// the Game scene as built, its settings' download pointed at the server; downloads end on a background task
		private void StartWithSettingsFromTheServer(Func<bool> tDone)
		{
			string sUrl = m_sUrl + "Settings.xml";
			// Replaces the Game scene's build so that Settings has the server URL before the scene
			// runs.
			EngineLoop.RegisterScene("Game", () =>
			{
				GameScene.Build();
				UnityEngine.Object.FindObjectOfType<Settings>().m_sUrlDownloadString = sUrl;
			});
			Run("seconds 3.1");
			// Up to 3000 frames with a 1 ms sleep each, stopping early once tDone holds.
			for (int i = 0; i < 3000 && !tDone(); i++)
			{
				Run("frames 1");
				Thread.Sleep(1);
			}
		}

		private static bool DownloadTimeKept()
		{
			// A saved download time from the last minute marks a download that succeeded in this
			// test.
			return DateTime.Parse(Save.GetString(ESaveDataKeyString.XmlDownloaderTime)) > DateTime.Now.AddMinutes(-1);
		}

		[Fact]
		public void TheSettingsAreDownloadedTheTimeKeptAndNotDownloadedAgainBeforeTheRetryTime()
		{
			using (Serve(200, "<AndroidShareUrl> https://share.test/donuts </AndroidShareUrl><DailyRewardTime>42.5</DailyRewardTime><RateTimesToSkip>0</RateTimesToSkip>"))
			{
				StartWithSettingsFromTheServer(DownloadTimeKept);
				// The spaces around the share node's value are trimmed.
				Assert.Equal("https://share.test/donuts", Settings.Instance.GetSetting(EStringSetting.AndroidShareUrl));
				Assert.Equal(42.5f, Settings.Instance.GetSetting(EFloatSetting.DailyRewardTime));
				Assert.Equal(0, Settings.Instance.GetSetting(EIntSetting.RateTimesToSkip));
				// A setting the server does not send keeps its default.
				Assert.Equal("market://details?id=com.studio.donutdrift", Settings.Instance.GetSetting(EStringSetting.AndroidRateUrl));
				Restart();
				int iFrames = 0;
				// Within the retry time, a new start makes no request: 300 frames pass with the
				// count still at 1.
				StartWithSettingsFromTheServer(() => m_iRequests > 1 || ++iFrames > 300);
				Assert.Equal(1, m_iRequests);
				// A time 3601 s back is past the retry time, so the next start downloads again.
				Save.SetString(ESaveDataKeyString.XmlDownloaderTime, DateTime.Now.AddSeconds(-3601).ToString());
				Restart();
				StartWithSettingsFromTheServer(DownloadTimeKept);
				Assert.Equal(2, m_iRequests);
			}
		}

		// the downloaded settings write a point, whatever the device's culture
		[Fact]
		public void AFloatSettingIsReadWithItsPointOnADeviceThatWritesACommaForDecimals()
		{
			CultureInfo tCulture = CultureInfo.CurrentCulture;
			// de-DE writes a comma for decimals, so reading "42.5" by the current culture would
			// not give 42.5.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				using (Serve(200, "<DailyRewardTime>42.5</DailyRewardTime>"))
				{
					StartWithSettingsFromTheServer(DownloadTimeKept);
					Assert.Equal(42.5f, Settings.Instance.GetSetting(EFloatSetting.DailyRewardTime));
				}
			}
			finally
			{
				// Restored even if an assertion fails, since the culture stays set on the thread
				// for later tests.
				CultureInfo.CurrentCulture = tCulture;
			}
		}

		// each setting is read from its own node: T..., t... and 1 are true; a missing, doubled or unreadable node leaves the default
		[Theory]
		[InlineData("<AdvertGamesUntilFirstAd>7</AdvertGamesUntilFirstAd><AdvertsInterstitials>f</AdvertsInterstitials><DailyRewardResetIfMoreThanADay>1</DailyRewardResetIfMoreThanADay>", 7, false, true)]
		[InlineData("<AdvertGamesUntilFirstAd>seven</AdvertGamesUntilFirstAd><AdvertsInterstitials>True</AdvertsInterstitials><DailyRewardResetIfMoreThanADay>yes</DailyRewardResetIfMoreThanADay>", 3, true, false)]
		[InlineData("<AdvertsInterstitials>f</AdvertsInterstitials><AdvertsInterstitials>f</AdvertsInterstitials>", 3, true, false)]
		public void EachSettingIsParsedFromItsNode(string sNodes, int iGames, bool bInterstitials, bool bReset)
		{
			using (Serve(200, sNodes))
			{
				StartWithSettingsFromTheServer(DownloadTimeKept);
				// Row one: 7, "f" false, "1" true. Row two: "seven" and "yes" are unreadable,
				// leaving 3 and false, and "True" is true. Row three: the doubled node leaves the
				// default of true, and the missing reset node leaves false.
				Assert.Equal(iGames, Settings.Instance.GetSetting(EIntSetting.AdvertGamesUntilFirstAd));
				Assert.Equal(bInterstitials, Settings.Instance.GetSetting(EBoolSetting.AdvertsInterstitials));
				Assert.Equal(bReset, Settings.Instance.GetSetting(EBoolSetting.DailyRewardResetIfMoreThanADay));
			}
		}

		[Theory]
		[InlineData(404, "Xml downloader returned with error: 404")]
		[InlineData(0, "Xml downloader timed out")]
		public void ADownloadErrorOrATimeoutIsLoggedTheDefaultsStayAndTheNextStartTriesAgain(int iStatus, string sLog)
		{
			using (Serve(iStatus, "<RateTimesToSkip>0</RateTimesToSkip>"))
			{
				// The output is captured while the start runs, and the start stops once the
				// expected message has been logged.
				Assert.Contains(sLog, Output(() => StartWithSettingsFromTheServer(() => m_tLog.ToString().Contains(sLog))));
				// The body's 0 never arrives, so RateTimesToSkip keeps its default of 3, and no
				// time is kept, so the next start tries again.
				Assert.Equal(3, Settings.Instance.GetSetting(EIntSetting.RateTimesToSkip));
				Assert.False(DownloadTimeKept());
			}
		}

		// the rate us criteria: tutorial done, 15 min played, 2 runs this session, a rewarded video watched (an extra chance), a score of 15
		private void MeetTheRateCriteria(bool bVideo = true)
		{
			if (bVideo)
			{
				// An extra chance stands for the rewarded video; two frames let it take effect.
				Ui.m_tExtraChanceManager.DoExtraChance();
				Run("frames 2");
			}
			// False marks the tutorial as done.
			Save.SetBool(ESaveDataKeyBool.FTUEset, false);
			AnalyticsManager.Get().m_analyticsData.totalGameTime = 900;
			Ui.coreLoopsThisSession = 2;
			Logic.Score = 15;
		}

		[Theory]
		[InlineData(5)]
		[InlineData(3)]
		public void RateOpensTheStorePageAndTheStarsSendFiveToTheStoreAndFewerToFeedbackAndNotAgain(int iStars)
		{
			Run("seconds 3.1");
			// Rate opens the store page and counts the Rated mission, apart from the pop-up.
			Ui.Rate();
			string sRateUrl = Settings.Instance.GetSetting(EStringSetting.AndroidRateUrl);
			Assert.Equal(sRateUrl, Application.m_sLastOpenedUrl);
			Assert.Equal(1, Progress(ESaveDataKeyMission.Rated));
			Application.m_sLastOpenedUrl = null;
			MeetTheRateCriteria();
			Assert.True(RateUs.CheckToShowRateUsDialog());
			Transform tPopUp = RateUs.PopUpRateUsScreen.transform;
			UI_RateStar tStar = tPopUp.Find("Star" + iStars).GetComponent<UI_RateStar>();
			// Hovering a star colours it and those below it: Star1 always, Star5 only when the
			// fifth star is hovered.
			tStar.OnPointerEnter(null);
			Run("frames 1");
			Assert.Equal(RateUs.SelectedStarColour, tPopUp.Find("Star1").GetComponent<Image>().color);
			Assert.Equal(iStars == 5 ? RateUs.SelectedStarColour : RateUs.UnselectedStarColour, tPopUp.Find("Star5").GetComponent<Image>().color);
			Run("click Star" + iStars);
			Assert.False(tPopUp.gameObject.activeSelf);
			// Five stars lead to the store pop-up; fewer lead to the one-star feedback pop-up.
			Assert.True((iStars == 5 ? RateUs.PopUp5Screen : RateUs.PopUp1StarScreen).gameObject.activeSelf);
			if (iStars == 5)
			{
				Click(RateUs.PopUp5Screen, "RateButton");
				Assert.Equal(sRateUrl, Application.m_sLastOpenedUrl);
			}
			else
			{
				Click(RateUs.PopUp1StarScreen, "FeedbackButton");
				// The feedback button opens a mail link, and closing the thanks pop-up brings the
				// results buttons back.
				Assert.StartsWith("mailto:", Application.m_sLastOpenedUrl);
				Click(RateUs.PopUp1StarThanksScreen, "OkButton");
				Assert.True(Ui.m_tCoinCounterManager.resultsButtons.gameObject.activeSelf);
			}
			// The time stamp is cleared, so only the kept answer can stop the pop-up showing again
			// after the restart.
			Save.SetInt(ESaveDataKeyInt.RateUsTimeStamp, 0);
			Restart();
			Run("seconds 3.1");
			MeetTheRateCriteria();
			Assert.False(RateUs.CheckToShowRateUsDialog());
		}

		[Theory]
		[InlineData("", true)]
		[InlineData("tutorial", false)]
		[InlineData("playtime", false)]
		[InlineData("runs", false)]
		[InlineData("video", false)]
		[InlineData("score", false)]
		[InlineData("asked", false)]
		public void TheRatePopUpShowsOnlyWhenEachCriterionHolds(string sUnmet, bool bShown)
		{
			Run("seconds 3.1");
			// The video criterion is broken by not taking the extra chance; each other case breaks
			// its one criterion after all of them are met.
			MeetTheRateCriteria(sUnmet != "video");
			switch (sUnmet)
			{
				case "tutorial": Save.SetBool(ESaveDataKeyBool.FTUEset, true); break;
				case "playtime": AnalyticsManager.Get().m_analyticsData.totalGameTime = 0; break;
				case "runs": Ui.coreLoopsThisSession = 1; break;
				case "score": Logic.Score = 14; break;
				// A pop-up shown once and dismissed counts as already asked.
				case "asked": RateUs.CheckToShowRateUsDialog(); RateUs.DismissPopup(); break;
			}
			Assert.Equal(bShown, RateUs.CheckToShowRateUsDialog());
			// The pop-up is shown exactly when the check returns true.
			Assert.Equal(bShown, RateUs.PopUpRateUsScreen.gameObject.activeSelf);
		}

		[Fact]
		public void SharingCountsTheShareMissionAndHandsTheTitleAndShareUrlToTheAndroidShareIntent()
		{
			Run("seconds 3.1");
			// The expected share extra: the title, then the share URL setting.
			string sText = "putExtra(null, Donut Drift " + Settings.Instance.GetSetting(EStringSetting.AndroidShareUrl) + ")";
			string sLog = Output(Ui.ShareText);
			Assert.Contains(sText, sLog);
			Assert.Contains("setType(text/plain)", sLog);
			Assert.Contains("startActivity(android.content.Intent)", sLog);
			sLog = Output(Ui.ShareImageAndText);
			Assert.Contains(sText, sLog);
			Assert.Contains("setType(image/png)", sLog);
			// The image share writes the PNG under the save folder and hands that file to the
			// intent.
			Assert.Contains("new java.io.File(" + Application.persistentDataPath + ShareManager.m_sSharePath + ")", sLog);
			Assert.True(File.Exists(Application.persistentDataPath + ShareManager.m_sSharePath));
			// The share canvas is left hidden.
			Assert.False(ShareManager.Instance.shareCanvas.activeSelf);
			// Each of the two shares counts once.
			Assert.Equal(2, Progress(ESaveDataKeyMission.Shared));
		}
	}
}

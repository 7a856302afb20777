using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityShared.Ads;
using Xunit;

namespace Game.Tests
{
	// The tutorial (J05), the extra chance (J07), play again through the interstitial gate (J08) and ad routing (J26).
	public class TutorialAndAdsTests : HostTest
	{
		private static FTUEController Ftue { get { return UnityEngine.Object.FindObjectOfType<FTUEController>(); } }
		private static string Header { get { return Ftue.headerTextObject.GetComponent<Text>().text; } }

		private static int AdsShown()
		{
			// Every interstitial shown is logged as this analytics event, so the count before and
			// after a call gives the ads that call showed.
			return UnityEngine.Analytics.Analytics.m_tEvents.FindAll(e => e.Key == "Interstitial Ad Shown").Count;
		}

		// the game scene, its settings downloaded (the download would overwrite what a test sets)
		private void Load()
		{
			Run("seconds 3.1");
			// Up to 600 frames for the downloaded settings; the loop stops as soon as their key is
			// saved.
			for (int i = 0; i < 600 && !PlayerPrefs.HasKey("AdvertsInterstitials"); i++)
			{
				Run("frames 1");
			}
		}

		// the game scene and its play button
		private void Play(bool bTutorialSeen)
		{
			Load();
			// FTUEset true means the tutorial is still to be played.
			SaveData.Instance.SetBool(ESaveDataKeyBool.FTUEset, !bTutorialSeen);
			Run("seconds 0.5", "click PlayButton", "seconds 0.5");
		}

		// drift in and out until the drift segment is done, then hold in until the first caravan comes
		private void DriftThenWaitForACaravan()
		{
			Run("tap");
			// At most 8 rounds of a 1.5-second drift and 0.7 seconds straight; the assert below
			// fails if the drift segment is not done by then.
			for (int i = 0; i < 8 && Ftue.currentFTUEstate == FTUEController.FTUEstate.e_Drift; i++)
			{
				Run("press", "seconds 1.5", "release", "seconds 0.7");
			}
			Assert.Equal(FTUEController.FTUEstate.e_Intermission, Ftue.currentFTUEstate);
			Run("press", "seconds 0.5");
			Assert.Equal("Great job!", Header);
			Run("seconds 2");
			Assert.Equal(FTUEController.FTUEstate.e_Smash, Ftue.currentFTUEstate);
		}

		// the tutorial's caravan, moved onto the car or into the middle
		private void MoveCaravan(Vector3 vTo)
		{
			Assert.Single(Logic.caravanList);
			Logic.caravanList[0].transform.position = vTo;
			Run("frames 1");
		}

		[Fact]
		public void TheTutorialRunsOnTheFirstLaunchThenANormalRunAndTheNextLaunchSkipsIt()
		{
			Play(false);
			Assert.Equal(FTUEController.FTUEstate.e_Drift, Ftue.currentFTUEstate);
			Assert.True(Logic.bFtueActive);
			Assert.Equal(EScreenType.InteractiveFTUE, Ui.m_eCurrentScreen);
			// The tutorial drives the car at its own rotate speed, which goes back to the normal
			// one when the tutorial ends.
			Assert.Equal(Ftue.FtueRotateSpeed, Logic.actualRotateSpeedMultiplier);
			DriftThenWaitForACaravan();
			for (int i = 0; i < Ftue.FtueRequiredCaravansSmashed; i++)
			{
				// The header counts 3, 2, 1 with the singular at the last, so
				// FtueRequiredCaravansSmashed has to be 3 for it to match.
				Assert.Equal("Smash " + (3 - i) + (i == 2 ? " caravan" : " caravans"), Header);
				Assert.True(Ftue.currentLabel.activeSelf);
				Assert.Equal(1, Ftue.interactiveFtueTransform.childCount);
				Assert.Equal("Smash!", Ftue.currentLabel.GetComponentInChildren<Text>().text);
				// A caravan moved onto the car is smashed on the next frame, adding one to the
				// score.
				MoveCaravan(Logic.TheCar.transform.position);
				Assert.Equal(i + 1, Logic.Score);
				Run("frames 2");
			}
			Assert.Equal(FTUEController.FTUEstate.e_Finished, Ftue.currentFTUEstate);
			Assert.Empty(Logic.caravanList);
			Run("seconds 0.5");
			Assert.Equal("Tutorial complete!", Header);
			Run("seconds 2");
			Assert.False(SaveData.Instance.GetBool(ESaveDataKeyBool.FTUEset));
			Assert.False(Logic.bFtueActive);
			Assert.Equal(EScreenType.CoreGame, Ui.m_eCurrentScreen);
			// The tutorial's score and first touch are reset so the normal run starts fresh.
			Assert.Equal(0, Logic.Score);
			Assert.False(Logic.bDoneFirstTouch);
			Assert.Equal(Logic.rotateSpeedMultiplier, Logic.actualRotateSpeedMultiplier);
			Assert.Equal(0, EngineLoop.ExceptionsLogged);

			Restart();
			// 3.5 seconds: the splash's three and half a second for the tap-to-start screen.
			Run("seconds 3.5", "click PlayButton", "seconds 0.5");
			Assert.Equal(EScreenType.CoreGame, Ui.m_eCurrentScreen);
			Assert.False(Logic.bFtueActive);
			Assert.Equal(FTUEController.FTUEstate.e_Initial, Ftue.currentFTUEstate);
		}

		// a spin-out while drifting
		[Fact]
		public void ASpinOutRestartsItsSegmentAndNeverEndsTheTutorial()
		{
			Play(false);
			// A tap with no press lets the car spin out within 4 seconds; the segment restarts
			// once and the run does not end.
			Run("tap", "seconds 4");
			Assert.Equal(FTUEController.FTUEstate.e_Drift, Ftue.currentFTUEstate);
			Assert.Equal(1, GameHost.Read("FTUEController.driftRestarted"));
			Assert.Equal(0, GameHost.Read("FTUEController.FtueCurrCaravansSmashed"));
			Assert.Equal(EScreenType.InteractiveFTUE, Ui.m_eCurrentScreen);
			Assert.False(Logic.bGameOver);
			Assert.False(Logic.bDoneFirstTouch);
			Assert.Equal(0, Logic.Score);
			Assert.True(SaveData.Instance.GetBool(ESaveDataKeyBool.FTUEset));
			// No caravan comes while the drift segment is replayed.
			Run("release", "tap", "frames 2");
			Assert.Equal(0, Logic.caravanList.Count);
			Assert.Equal(0, EngineLoop.ExceptionsLogged);
		}

		[Theory]
		[InlineData(ShowResult.Finished)]
		[InlineData(ShowResult.Skipped)]
		[InlineData(ShowResult.Failed)]
		public void AFinishedExtraChanceVideoContinuesTheRunFromThePauseScreenAndAnyOtherEndsIt(ShowResult eResult)
		{
			Play(true);
			// The held press drives for 2.1 seconds; a caravan and the minimum donuts for the
			// offer are then added onto the car, one per frame, and the release ends the run on
			// the extra-chance screen.
			Run("tap", "press", "seconds 2.1");
			Logic.SpawnNew(TheLogic.ObjectType.e_Caravan);
			for (int i = 0; i < Logic.minDonutsToShowDobler; i++)
			{
				UnityEngine.Object.Instantiate(Logic.DonutPrefab, Logic.TheCar.transform.position, Quaternion.identity);
				Run("frames 1");
			}
			Run("release", "seconds 3");
			Assert.Equal(EScreenType.WatchAd, Ui.m_eCurrentScreen);
			Assert.NotEmpty(Logic.caravanList);
			Vector3 vStart = (Vector3)GameHost.Read("TheLogic.CarStartPosition");
			// The video result is static; finally puts back Finished even when the show throws, so
			// later tests see the usual result.
			Advertisement.m_eResult = eResult;
			try
			{
				Ui.m_tExtraChanceManager.DoExtraChance();
				Run("frames 2");
			}
			finally
			{
				Advertisement.m_eResult = ShowResult.Finished;
			}
			bool bFinished = eResult == ShowResult.Finished;
			Assert.Equal(bFinished ? EScreenType.CoreGame : EScreenType.WatchAd, Ui.m_eCurrentScreen);
			Assert.Equal(!bFinished, Logic.bGameOver);
			Assert.Equal(bFinished, Ui.m_tExtraChanceManager.IsExtraChance());
			if (bFinished)
			{
				// A continued run starts paused under a countdown, with the caravans cleared, the
				// ball back at its start and the coins collected so far kept.
				Assert.True(Ui.m_tPauseManager.m_tTimerText.gameObject.activeInHierarchy);
				Assert.True(Logic.bPaused);
				Assert.Empty(Logic.caravanList);
				Assert.Equal(vStart, Logic.Ball.transform.position);
				Assert.Equal(3, Ui.m_tCoinCounterManager.inGameCurrentSoftCurrency);
				// 3.5 seconds runs out the countdown and the ball moves again.
				Run("seconds 3.5");
				Assert.False(Logic.bPaused);
				Assert.NotEqual(vStart, Logic.Ball.transform.position);
			}
			else
			{
				Run("click NoThanksButton");
				Assert.Equal(EScreenType.GameOver, Ui.m_eCurrentScreen);
			}
		}

		[Fact]
		public void PlayAgainShowsTheInterstitialOnItsTurnThenRestartsAndTheRunPlaysAsTheFirst()
		{
			// the first ad after one game: the first play again shows it, the next one does not
			Load();
			// One game before the first ad.
			PlayerPrefs.SetInt("AdvertGamesUntilFirstAd", 1);
			SaveData.Instance.SetBool(ESaveDataKeyBool.FTUEset, false);
			Run("seconds 0.5", "click PlayButton", "seconds 0.5");
			float[] tFirst = null;
			for (int i = 0; i < 2; i++)
			{
				Run("tap", "press", "seconds 1.5");
				DriveIntoACaravan();
				Run("click PlayAgainButton");
				Assert.Equal(1, Logic.Score);
				// The ball's position, the bar's angle and the rotate multiplier right after play
				// again must match the first pass, so a restart leaves nothing from the run
				// before.
				float[] tRun = { Logic.Ball.transform.localPosition.x, Logic.RotatingBar.transform.eulerAngles.y, Logic.actualRotateSpeedMultiplier };
				Assert.Equal(tFirst ?? tRun, tRun);
				tFirst = tRun;
				Run("release", "seconds 3");
				Assert.True(Logic.bGameOver);
				Assert.Equal(EScreenType.GameOver, Ui.m_eCurrentScreen);
				int iAds = AdsShown();
				Results();
				Run("click PlayAgainButton");
				// The first pass shows one ad and stays on the results until it closes; the second
				// shows none and restarts at once.
				Assert.Equal(iAds + 1 - i, AdsShown());
				Assert.Equal(i == 0 ? EScreenType.GameOver : EScreenType.CoreGame, Ui.m_eCurrentScreen);
				Run("frames 2", "seconds 0.5");
				Assert.Equal(EScreenType.CoreGame, Ui.m_eCurrentScreen);
				Assert.False(Logic.bGameOver);
				Assert.Equal(0, Logic.Score);
				Assert.Empty(Logic.caravanList);
			}
		}

		private void DriveIntoACaravan()
		{
			DriveInto(Logic.caravanPrefab);
			Assert.Equal(1, Logic.Score);
		}

		// no ad in the first games, then one every (between + 1) games; NoAds still counts the games, the setting off does not
		[Theory]
		[InlineData(3, 2, false, true, "0001001001", 3)]
		[InlineData(1, 3, false, true, "0100010", 1)]
		[InlineData(3, 2, true, true, "0000000", 3)]
		[InlineData(3, 2, false, false, "000", 0)]
		public void TheInterstitialGateCountsTheGames(int iUntilFirst, int iBetween, bool bNoAds, bool bInterstitials, string sAds, int iCounted)
		{
			Load();
			PlayerPrefs.SetInt("AdvertGamesUntilFirstAd", iUntilFirst);
			PlayerPrefs.SetInt("AdvertGamesBetweenAd", iBetween);
			PlayerPrefs.SetInt("AdvertsInterstitials", bInterstitials ? 1 : 0);
			SaveData.Instance.SetBool(ESaveDataKeyBool.NoAds, bNoAds);
			SaveData.Instance.SetBool(ESaveDataKeyBool.FTUEset, false);
			string sShown = "";
			foreach (char c in sAds)
			{
				int iAds = AdsShown();
				// The gate is called directly, without the results screen, two frames apart.
				Ui.ShowInterstitialAdAndStartTheGame(false);
				sShown += AdsShown() - iAds;
				Run("frames 2");
			}
			Assert.Equal(sAds, sShown);
			Assert.Equal(iCounted, GameHost.Read("UI_Controller.m_iTotalCounter"));
		}

		[Fact]
		public void AdManagerRoutesToTheNamedServiceOrTheFirstAndCallsTheGameBackOncePerShow()
		{
			Run("seconds 3.1");
			AdManager tAds = AdManager.Instance;
			int iInterstitials = 0;
			List<RewardVideoEventArgs.RewardResult> tRewards = new List<RewardVideoEventArgs.RewardResult>();
			tAds.SetInterstitialCallback(e => iInterstitials++);
			tAds.SetRewardVideoCallback(e => tRewards.Add(e.Result));

			// The default service shows a banner without creating an AdMob banner view.
			Assert.True(tAds.ShowAd(EAdType.Banner));
			Assert.Null(GameHost.Read("AdServiceGoogleAdMob.m_tBannerView"));
			tAds.SetBannerPosition(EBannerPosition.Bottom);
			Assert.True(tAds.ShowAd(EAdType.Banner, EAdService.GoogleAdMob));
			Assert.NotNull(GameHost.Read("AdServiceGoogleAdMob.m_tBannerView"));
			// Showing an AdMob banner again destroys the previous view first.
			Assert.Contains("BannerView.Destroy", Output(() => tAds.ShowAd(EAdType.Banner, EAdService.GoogleAdMob)));
			tAds.HideBannerAd(EAdService.GoogleAdMob);
			Assert.Null(GameHost.Read("AdServiceGoogleAdMob.m_tBannerView"));

			Assert.True(tAds.isAdAvailable(EAdType.Interstital));
			// No AdMob interstitial is loaded, yet the named show still returns true and calls
			// back once.
			Assert.False(tAds.isAdAvailable(EAdType.Interstital, EAdService.GoogleAdMob));
			Assert.True(tAds.ShowAd(EAdType.Interstital));
			Run("frames 2");
			Assert.Equal(1, iInterstitials);
			Assert.Null(GameHost.Read("AdServiceGoogleAdMob.m_tInterstitialAd"));
			Assert.True(tAds.ShowAd(EAdType.Interstital, EAdService.GoogleAdMob));
			Run("frames 3");
			Assert.Equal(2, iInterstitials);

			Assert.True(tAds.isAdAvailable(EAdType.Reward));
			Assert.True(tAds.ShowAd(EAdType.Reward));
			Run("frames 2");
			// An AdMob reward video must be loaded before each show; a show uses it up, so the
			// second pass needs a new load.
			for (int i = 0; i < 2; i++)
			{
				Assert.False(tAds.isAdAvailable(EAdType.Reward, EAdService.GoogleAdMob));
				Assert.False(tAds.ShowAd(EAdType.Reward, EAdService.GoogleAdMob));
				tAds.LoadAd(EAdType.Reward, EAdService.GoogleAdMob);
				Assert.True(tAds.isAdAvailable(EAdType.Reward, EAdService.GoogleAdMob));
				Assert.True(tAds.ShowAd(EAdType.Reward, EAdService.GoogleAdMob));
				Run("frames 2");
			}
			// One Finished result per show, three in all; reward videos never reach the
			// interstitial callback.
			Assert.Equal(new[] { RewardVideoEventArgs.RewardResult.Finished, RewardVideoEventArgs.RewardResult.Finished, RewardVideoEventArgs.RewardResult.Finished }, tRewards);
			Assert.Equal(2, iInterstitials);
		}
	}
}

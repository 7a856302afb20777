/*
 * Drives the Game scene through the host's text commands and checks the state left on TheLogic,
 * UI_Controller, SaveData and the audio pools. Each test gets a fresh host and save folder from
 * HostTest. Most tests reach a run waiting for its first tap with StartRun, then step time and
 * place objects by hand. DriveInto puts a prefab on the car so that the next frame handles the
 * hit. Private state is read through GameHost.Read paths.
 */
using Host;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Game.Tests
{
	// The Game scene's core run (J02, J03, J04, J06, J09, J10, J22) and the rules it rests on.
	public class GameTests : HostTest
	{
		/// <summary>
		/// Reads the AudioSource at iIndex in the pool of the sound keyed sKey, through a path into
		/// AudioHandler's private dictionary.
		/// </summary>
		private static AudioSource Source(string sKey, int iIndex)
		{
			return (AudioSource)GameHost.Read("AudioHandler.m_tSourceDictionary[" + sKey + "].m_tSourcePool[" + iIndex + "]");
		}

		[Fact]
		public void ARunDriftsInAndOutSpeedsUpEndsOutOfTheAreaAndItsBestScoreIsThereOnTheNextStart()
		{
			StartRun();
			Assert.Equal(EScreenType.CoreGame, Ui.m_eCurrentScreen);
			// "tap" starts the run and "press" holds the car in; 1.5 s later the ball sits at
			// minMovementIn, compared to one decimal place.
			Run("tap", "press", "seconds 1.5");
			Assert.Equal(Logic.minMovementIn, Logic.Ball.transform.localPosition.x, 1);
			// Taken before the smash so that the rise the caravan gives can be checked after the
			// drift out.
			float fSpeed = Logic.actualRotateSpeedMultiplier;
			DriveInto(Logic.caravanPrefab);
			Run("release", "seconds 0.7");
			Assert.True(Logic.Ball.transform.localPosition.x > 0.25f);
			Assert.True(Logic.actualRotateSpeedMultiplier > fSpeed);
			// Three more seconds take the car over the edge; "Boundry" is the reason string as the
			// code spells it.
			Run("seconds 3");
			Assert.True(Logic.bGameOver);
			Assert.Equal("Boundry", Logic.GOreason);
			Assert.Equal(EScreenType.GameOver, Ui.m_eCurrentScreen);
			// A score of 1 against no saved best shows the new-record badge.
			Results();
			Assert.True(Ui.m_tScoreManager.m_tNewRecord.activeSelf);
			// A new start on the same save folder, once its 3.1 s start-up has passed, shows the
			// best score kept from the run.
			m_tHost.Start();
			Run("seconds 3.1");
			Assert.Equal(1, Logic.BestScore);
			Assert.Equal(0, EngineLoop.ExceptionsLogged);
		}

		/// <summary>
		/// One donut gives 1 coin without the doubler and 2 with it.
		/// </summary>
		[Theory]
		[InlineData(false, 1)]
		[InlineData(true, 2)]
		public void ADonutFallsSettlesAndDrivingIntoItAddsCoinsAndCountsTheDonutMissions(bool bDoubler, int iCoins)
		{
			StartRun();
			SaveData.Instance.SetBool(ESaveDataKeyBool.OwnsDoubler, bDoubler);
			Logic.SpawnNew(TheLogic.ObjectType.e_Donut);
			GameObject tDonut = Logic.donutList[0];
			// Moved to x -6 at its spawn height, off the car, so it falls and settles without
			// being collected.
			tDonut.transform.position = new Vector3(-6f, Logic.donutSpawnHeight, 0f);
			Run("seconds 1");
			// One second in it is still falling, at least 1 below its spawn height and above y 1;
			// by four seconds it rests at 0 with a kinematic Rigidbody.
			Assert.InRange(tDonut.transform.position.y, 1f, Logic.donutSpawnHeight - 1f);
			Run("seconds 3");
			Assert.Equal(0f, tDonut.transform.position.y);
			Assert.True(tDonut.GetComponent<Rigidbody>().isKinematic);
			// Put on the car it is collected on the next frame: the destroyed object compares
			// equal to null and donutList drops it.
			tDonut.transform.position = Logic.TheCar.transform.position;
			Run("frames 1");
			Assert.True(tDonut == null);
			Assert.Empty(Logic.donutList);
			Assert.Equal(iCoins, Ui.m_tCoinCounterManager.inGameCurrentSoftCurrency);
			// Only the total donut counter moves here; DonutsHit stays at 0.
			Assert.Equal(1, GameHost.Read("UI_MissionManager.MissionCache[" + (int)ESaveDataKeyMission.TotalDonutsHit + "]"));
			Assert.Equal(0, GameHost.Read("UI_MissionManager.MissionCache[" + (int)ESaveDataKeyMission.DonutsHit + "]"));
		}

		[Fact]
		public void SmashingACaravanScoresAndCountsTheCaravanMission()
		{
			StartRun();
			DriveInto(Logic.caravanPrefab);
			Assert.Equal(1, Logic.Score);
			Assert.Equal("1", Logic.ScoreText.text);
			Assert.Equal(1, GameHost.Read("UI_MissionManager.MissionCache[" + (int)ESaveDataKeyMission.CaravansHit + "]"));
			Assert.Single(Object.FindObjectsOfType<ExplosionPrefabs>());
		}

		// the caravan comes in from the far side, facing the centre; the robber walks in from its spawn point
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ACaravanOrARobberReachingThePodiumEndsTheRunOnce(bool bRobber)
		{
			StartRun();
			if (bRobber)
			{
				Object.Instantiate(Logic.BaddyPrefab, Logic.BaddySpawnPoint.transform.position, Quaternion.identity);
			}
			else
			{
				Object.Instantiate(Logic.caravanPrefab, new Vector3(0f, 0.75f, -8f), Quaternion.identity);
			}
			Run("seconds 8");
			Assert.True(Logic.bGameOver);
			Assert.False(Logic.bSkidding);
			// Both ways end with reason "Robber" and no spin-out; Contains checks that the shown
			// explanation is a part of GOrobber.
			Assert.Equal("Robber", Logic.GOreason);
			Assert.Contains(Logic.GOexplain.text, Logic.GOrobber);
			Assert.Equal(EScreenType.GameOver, Ui.m_eCurrentScreen);
		}

		[Fact]
		public void CaravansComeInWavesAndDriveTowardTheCentre()
		{
			StartRun();
			// No caravan comes on its own in 2.1 s, as the first spawn interval is 5 s, so the
			// list holds just the three of the first wave spawned here.
			Run("tap", "press", "seconds 2.1");
			for (int i = 0; i < Logic.waveSizeConfig[0]; i++)
			{
				Assert.False(Logic.bIntermissionTriggered);
				Logic.SpawnNew(TheLogic.ObjectType.e_Caravan);
			}
			Assert.Equal(3, Logic.caravanList.Count);
			// Ending wave 0 moves to wave 1 and takes that wave's caravan speed.
			Assert.Equal(1, Logic.currWave);
			Assert.True(Logic.bIntermissionTriggered);
			Assert.Equal(Logic.caravanSpeedPerWaveConfig[1], Logic.caravanSpeed);
			Run("seconds 5.1");
			Assert.False(Logic.bIntermissionTriggered);
			float[] tDistances = System.Array.ConvertAll(Logic.caravanList.ToArray(), c => new Vector2(c.transform.position.x, c.transform.position.z).magnitude);
			Run("seconds 2");
			for (int i = 0; i < tDistances.Length; i++)
			{
				Vector3 vPosition = Logic.caravanList[i].transform.position;
				// Over 2 s each caravan closes 3.5 to 4.5 units on the centre in the ground plane,
				// so all of them drive inward.
				Assert.InRange(tDistances[i] - new Vector2(vPosition.x, vPosition.z).magnitude, 3.5f, 4.5f);
			}
			// The last wave is set one caravan short of its size: finishing it triggers the
			// intermission, but currWave stays at the last index.
			Logic.currWave = Logic.waveSizeConfig.Length - 1;
			Logic.caravansSpawnedThisWave = Logic.waveSizeConfig[Logic.currWave] - 1;
			Logic.bIntermissionTriggered = false;
			Logic.SpawnNew(TheLogic.ObjectType.e_Caravan);
			Assert.Equal(Logic.waveSizeConfig.Length - 1, Logic.currWave);
			Assert.True(Logic.bIntermissionTriggered);
		}

		[Fact]
		public void PauseShowsThePauseScreenAndStopsTheRunAndResumeCountsDownBeforeItGoesOn()
		{
			// Pause and resume on TapToStart change neither the screen nor the pause screen, which
			// is found as the parent of the countdown text.
			Run("seconds 3.6", "pause", "resume", "frames 1");
			GameObject tPauseScreen = Ui.m_tPauseManager.m_tTimerText.transform.parent.gameObject;
			Assert.Equal(EScreenType.TapToStart, Ui.m_eCurrentScreen);
			Assert.False(tPauseScreen.activeSelf);
			StartRun();
			Run("tap", "press", "seconds 1", "pause", "frames 1");
			Assert.True(Logic.bPaused);
			Assert.True(tPauseScreen.activeSelf);
			float fAngle = Logic.RotatingBar.transform.eulerAngles.y;
			Run("seconds 2");
			Assert.Equal(fAngle, Logic.RotatingBar.transform.eulerAngles.y);
			Run("resume", "seconds 1.1");
			// 1.1 s into the resume countdown it reads "2" and the run is still paused; two more
			// seconds end it, hide the pause screen and show the score.
			Assert.Equal("2", Ui.m_tPauseManager.m_tTimerText.text);
			Assert.True(Logic.bPaused);
			Run("seconds 2");
			Assert.False(Logic.bPaused);
			Assert.False(tPauseScreen.activeSelf);
			Assert.True(Logic.ScoreText.gameObject.activeInHierarchy);
			Run("seconds 0.5");
			Assert.NotEqual(fAngle, Logic.RotatingBar.transform.eulerAngles.y);
			Assert.False(Logic.bGameOver);
			// Pausing on the game-over screen keeps that screen and does not open the pause
			// screen.
			Run("release", "seconds 4", "pause", "resume", "frames 1");
			Assert.Equal(EScreenType.GameOver, Ui.m_eCurrentScreen);
			Assert.False(tPauseScreen.activeSelf);
		}

		[Fact]
		public void TheSavedRivalShowsHidesOnTheFirstTapIsBeatenAndIsReplacedAfterGameOver()
		{
			StartRun();
			// An untouched first run scores 0; its results save a named rival who scores 1 to 3.
			Run("tap", "seconds 3");
			Results();
			string sRival = SaveData.Instance.GetString(ESaveDataKeyString.CurrentRivalName);
			int iRivalScore = SaveData.Instance.GetInt(ESaveDataKeyInt.CurrentRivalScore);
			Assert.NotEqual("", sRival);
			Assert.InRange(iRivalScore, 1, 3);

			m_tHost.Start();
			StartRun();
			RivalManager tRival = Object.FindObjectOfType<RivalManager>();
			Assert.True(tRival.coreLoopRival.gameObject.activeSelf);
			Assert.Equal(sRival, tRival.coreLoopRivalName.text);
			// The first tap and press hide the rival card that shows on the next start.
			Run("tap", "press");
			Assert.False(tRival.coreLoopRival.gameObject.activeSelf);
			// Matching the rival's score leaves the card hidden; the next caravan beats it and
			// shows the card for less than 3.1 s.
			for (int i = 0; i < iRivalScore; i++)
			{
				DriveInto(Logic.caravanPrefab);
			}
			Assert.False(tRival.coreLoopRival.gameObject.activeSelf);
			DriveInto(Logic.caravanPrefab);
			Assert.True(tRival.coreLoopRival.gameObject.activeSelf);
			Assert.Equal("Rival beaten!", tRival.coreLoopRivalHeader.text);
			Run("seconds 3.1");
			Assert.False(tRival.coreLoopRival.gameObject.activeSelf);
			Run("release", "seconds 3");
			Results();
			Assert.NotEqual(sRival, SaveData.Instance.GetString(ESaveDataKeyString.CurrentRivalName));
			// The run scored iRivalScore + 1, so the new rival's score is again the run's score
			// plus 1 to 3.
			Assert.InRange(SaveData.Instance.GetInt(ESaveDataKeyInt.CurrentRivalScore), iRivalScore + 2, iRivalScore + 4);
			Assert.Equal("New rival", tRival.resultsRivalHeader.text);
		}

		// with one name in the list, the beaten rival's, the new rival takes that name
		[Fact]
		public void ABeatenRivalWhoseNameIsTheOnlyOneIsReplacedByANewRivalOfThatName()
		{
			StartRun();
			Run("tap", "seconds 3");
			Results();
			string sRival = SaveData.Instance.GetString(ESaveDataKeyString.CurrentRivalName);
			m_tHost.Start();
			StartRun();
			RivalManager tRival = Object.FindObjectOfType<RivalManager>();
			// With one name to draw from, four caravans beat any saved score of 1 to 3.
			tRival.fakeRivalNames = new string[] { sRival };
			Run("tap", "press");
			for (int i = 0; i < 4; i++)
			{
				DriveInto(Logic.caravanPrefab);
			}
			Run("release", "seconds 3");
			Results();
			Assert.Equal(sRival, SaveData.Instance.GetString(ESaveDataKeyString.CurrentRivalName));
			Assert.Equal("New rival", tRival.resultsRivalHeader.text);
		}

		[Fact]
		public void TheResultsEventsShowTheScoresBankTheCoinsFillTheGatchaBarAndShowTheButtons()
		{
			StartRun();
			Run("tap", "press");
			DriveInto(Logic.DonutPrefab);
			DriveInto(Logic.DonutPrefab);
			DriveInto(Logic.caravanPrefab);
			Run("release", "seconds 3");
			Assert.Equal(EScreenType.GameOver, Ui.m_eCurrentScreen);
			Results();
			UI_CoinCounterManager tCoins = Ui.m_tCoinCounterManager;
			Assert.Equal("1", Ui.m_tScoreManager.m_tGameOverScoreText.text);
			Assert.Equal("1", Ui.m_tScoreManager.m_tGameOverBestScoreText.text);
			// The two donuts' coins are banked by the results events themselves, before the
			// buttons show.
			Assert.Equal(2, SaveData.Instance.GetInt(ESaveDataKeyInt.Coins));
			Assert.False(tCoins.resultsButtons.gameObject.activeSelf);
			Run("seconds 1.5");
			Assert.False(tCoins.coinCounter.gameObject.activeSelf);
			// After 1.5 s the gatcha bar reads the 2 banked coins out of 50, a fill of 0.04.
			Assert.Equal("2/50", tCoins.gatchaBarController.gatchaBarText.text);
			Assert.Equal(2f / 50f, tCoins.gatchaBarController.ProgressBar.fillAmount, 3);
			Assert.True(tCoins.resultsButtons.gameObject.activeSelf);
			Run("click PlayAgainButton", "seconds 0.5", "tap", "press");
			DriveInto(Logic.DonutPrefab);
			Run("release", "seconds 3");
			Results();
			Run("seconds 1.5");
			Assert.Equal("0", tCoins.m_tCounterText.text);
			// One more donut banks to 3 coins in all, and the run's counter reads 0 once its coins
			// have moved over.
			Assert.Equal(3, SaveData.Instance.GetInt(ESaveDataKeyInt.Coins));
			Assert.True(tCoins.resultsButtons.gameObject.activeSelf);
		}

		[Fact]
		public void TheRunsSoundsPlayOnPooledSourcesTheDriftPitchFollowsTheSpeedAndTheVolumesFollowTheFlags()
		{
			Run("seconds 3.1");
			Assert.True(Source("Music", 0).isPlaying);
			Assert.Equal(0f, Volume(AudioHandler.Instance.SfxMixer));
			StartRun();
			Assert.False(Source("Music", 0).isPlaying);
			Assert.True(Source("TG_Amb_01", 0).isPlaying);
			Run("tap", "press", "seconds 1");
			float fPitch = Source("TG_sfx_drift", 0).pitch;
			// Maps baseRotateSpeed from 60..130 onto 0.8..1.2: a speed of 95 gives t = 0.5 and a
			// pitch of 1.0.
			Assert.Equal(Mathf.Lerp(0.8f, 1.2f, (Logic.baseRotateSpeed - 60f) / 70f), fPitch, 2);
			Run("seconds 5");
			Assert.True(Source("TG_sfx_drift", 0).pitch > fPitch);
			// This donut and the one DriveInto adds are collected in one frame, so the pickup
			// sound takes two pooled sources.
			Object.Instantiate(Logic.DonutPrefab, Logic.TheCar.transform.position, Quaternion.identity);
			DriveInto(Logic.DonutPrefab);
			Assert.True(Source("TG_sfx_Collect_Donut", 0).isPlaying);
			Assert.True(Source("TG_sfx_Collect_Donut", 1).isPlaying);

			// With both flags off, the next start sets both mixers to -144.
			SaveData.Instance.SetBool(ESaveDataKeyBool.Music, false);
			SaveData.Instance.SetBool(ESaveDataKeyBool.Sfx, false);
			m_tHost.Start();
			Run("seconds 3.1");
			Assert.Equal(-144f, Volume(AudioHandler.Instance.MusicMixer));
			Assert.Equal(-144f, Volume(AudioHandler.Instance.SfxMixer));
		}

		// the music fading out as the run starts is played again at game over, before its fade ends
		[Fact]
		public void TheMusicPlayedAgainWhileItFadesOutKeepsPlaying()
		{
			Run("seconds 3.1");
			// A 6 s fade keeps the music fading when game over plays it again.
			AudioHandler.Instance.m_tAudioSources[0].m_fFadeOutTime = 6f;
			ARun();
			Run("seconds 7");
			Assert.True(Source("Music", 0).isPlaying);
		}

		// the area's edge is a circle of (DriveableArea scale + 2) / 2 = 11 about the centre
		[Theory]
		[InlineData(10.9f, 0f, false)]
		[InlineData(0f, 11.1f, true)]
		[InlineData(7.9f, 7.9f, true)]
		public void LeavingTheAreaSpinsTheCarOut(float fX, float fZ, bool bOut)
		{
			// (7.9, 7.9) lies √(7.9² + 7.9²) ≈ 11.17 from the centre, just past 11.
			StartRun();
			Run("tap", "press", "seconds 1.5");
			Logic.Ball.transform.position = new Vector3(fX, 0f, fZ);
			Run("frames 1");
			Assert.Equal(bOut, Logic.bSkidding);
		}

		// the spawn intervals go from 5 s to 1 s over the first 30 s (of the run, of the wave)
		[Theory]
		[InlineData(0f, 5f)]
		[InlineData(15f, 3f)]
		[InlineData(30f, 1f)]
		[InlineData(60f, 1f)]
		public void TheSpawnIntervalsShortenOverTime(float fTime, float fInterval)
		{
			StartRun();
			Run("tap", "press", "frames 1");
			// With both clocks set, the next frame recomputes both intervals: 15 s gives 3 s, and
			// from 30 s on they stay at 1.
			Logic.timePlaying = fTime;
			Logic.currWaveTime = fTime;
			Run("frames 1");
			Assert.Equal(fInterval, Logic.currDonutSpawnTime, 1);
			Assert.Equal(fInterval, Logic.currCaravanSpawnTime, 1);
		}

		[Theory]
		[InlineData(ESaveDataKeyInt.Coins, -5, 0)]
		[InlineData(ESaveDataKeyInt.Coins, 12, 12)]
		[InlineData(ESaveDataKeyInt.BestScore, -1, 7)]
		[InlineData(ESaveDataKeyInt.Mission, -1, -1)]
		public void SaveDataClampsOrRefusesValuesBelowTheMinimum(ESaveDataKeyInt eKey, int iValue, int iSaved)
		{
			Run("seconds 3.1");
			// Saving 7 first makes a refused value visible: coins clamp -5 to 0, the best score
			// refuses -1 and keeps 7, and the mission key takes -1.
			SaveData.Instance.SetInt(eKey, 7);
			SaveData.Instance.SetInt(eKey, iValue);
			Assert.Equal(iSaved, SaveData.Instance.GetInt(eKey));
		}
	}
}

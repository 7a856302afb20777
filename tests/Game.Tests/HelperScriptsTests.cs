/*
 * Checks the helper components the Game and Runner scenes use: the UI camera's scaling, donut
 * shadows, debris smoke, explosions that remove themselves, the results UI's draw order, forwarded
 * pause events, the horse's shadow, social services kept across a load, the debug button and
 * sprite-swap offsets. Components are found by type name through GameHost.Find. Near compares
 * vectors with == and reports both to four places.
 */
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The helper scripts where the Game and Runner scenes use them (J33), and their rules.
	public class HelperScriptsTests : HostTest
	{
		private static Transform Canvas { get { return UI_Controller.Instance.m_tCanvas.transform; } }

		private static T Find<T>() where T : Component { return (T)GameHost.Find(typeof(T).Name); }

		private static void Near(Vector3 vExpected, Vector3 vActual)
		{
			Assert.True(vExpected == vActual, vExpected.ToString("F4") + " != " + vActual.ToString("F4"));
		}

		[Fact]
		public void TheGameScenesHelpersScaleShadowSmokeDestroyClickOrderAndForwardThePause()
		{
			Run("seconds 3.1", "call SaveData.SetBool FTUEset False", "seconds 0.5");
			CameraScaler tScaler = Find<CameraScaler>();
			Assert.Same(tScaler.m_tCamera, Logic.UICamRef);
			// 9.6 is the size at the 1080 by 1920 screen that the other tests keep.
			Assert.Equal(9.6f, Logic.UICamRef.orthographicSize, 3);
			Canvas.Find("DebugNewMissionButton").GetComponent<Button>().onClick.Invoke();
			Assert.True(((AudioSource)GameHost.Read("AudioHandler.m_tSourceDictionary[TG_ui_Button_Click].m_tSourcePool[0]")).isPlaying);

			Run("click PlayButton", "seconds 0.5", "tap");
			GameObject tDonut = Object.Instantiate(Logic.DonutPrefab, new Vector3(0f, 1f, -14f), Quaternion.identity);
			Object.Instantiate(Logic.caravanPrefab, Logic.TheCar.transform.position, Quaternion.identity);
			Run("seconds 0.5");
			// Half a second in, the donut is above its start height while its dShadow child stays
			// under it at y 0.15.
			Assert.True(tDonut.transform.position.y > 1f);
			Near(new Vector3(0f, 0.15f, -14f), tDonut.transform.Find("dShadow").position);
			ExplosionDestroy tExplosion = Find<ExplosionDestroy>();
			Assert.Equal("Explosion(Clone)", tExplosion.name);
			DebrisItem[] tDebris = Object.FindObjectsOfType<DebrisItem>();
			Assert.NotEmpty(tDebris);
			ParticleSystem tSmoke = tDebris[0].GetComponentInChildren<ParticleSystem>();
			Assert.True(tSmoke.isPlaying);
			// The debris smoke plays with its rotation held at -90 about x.
			Assert.Equal(Quaternion.Euler(-90f, 0f, 0f), tSmoke.transform.rotation);
			Run("seconds 1.4");
			// Made just before the first half second, the explosion lasts past 1.9 s and is gone
			// by 2.1 s.
			Assert.False(tExplosion == null);
			Run("seconds 0.2");
			Assert.True(tExplosion == null);

			Run("seconds 8");
			Transform tCoinHud = Canvas.Find("CoinHUD"), tResults = Canvas.Find("Results");
			Assert.True(tResults.gameObject.activeSelf);
			// Later siblings draw on top, so the coin HUD sits over the results.
			Assert.True(tCoinHud.GetSiblingIndex() > tResults.GetSiblingIndex());
			Run("call UI_Controller.ShowInterstitialAdAndStartTheGame False", "seconds 0.5");
			Assert.False(tResults.gameObject.activeSelf);
			// Starting again hides the results and puts the coin HUD at sibling index 5.
			Assert.Equal(5, tCoinHud.GetSiblingIndex());

			List<bool> tPauses = new List<bool>();
			Find<ApplicationPauseManager>().m_tPauseEvent.AddListener(tPauses.Add);
			Run("pause", "resume");
			// The pause event carries true on pause and false on resume, in that order.
			Assert.Equal(new[] { true, false }, tPauses);
			Assert.Equal(0, EngineLoop.ExceptionsLogged);
		}

		[Theory]
		[InlineData(1536, 2048, 7.2f)]
		[InlineData(1080, 2340, 9.6f)]
		[InlineData(2400, 1080, 4.32f)]
		public void TheUiCameraFitsTheWorldSizeOfItsOrientationWhenTheAspectChanges(int iWidth, int iHeight, float fSize)
		{
			Run("seconds 3.1");
			try
			{
				Screen.width = iWidth;
				Screen.height = iHeight;
				// One frame after the size change, the camera has refitted.
				Run("frames 1");
				Assert.Equal(fSize, Logic.UICamRef.orthographicSize, 3);
			}
			finally
			{
				// Put back to the 1080 by 1920 that the other tests expect, even when an assertion
				// fails.
				Screen.width = 1080;
				Screen.height = 1920;
			}
		}

		// the horse's shadow: under its cell's centre, on the ground below it (or at its floor point with no ground), flat
		[Fact]
		public void TheRunnersShadowFollowsTheHorseCastsOntoTheGroundAndStaysFlat()
		{
			Run("load Runner", "frames 2", "call LocalPlayerController.AddLocalPlayer Red Horse", "click SinglePlayerButton", "frames 2");
			Player tPlayer = Find<Player>();
			Transform tShadow = tPlayer.m_tHorseShadowRenderer.transform;
			// At the origin the shadow sits 0.55 along x, under the cell's centre.
			Near(new Vector3(0.55f, 0f, 0f), tShadow.position);
			tPlayer.transform.position = new Vector3(2f, 1f, 0f);
			tPlayer.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
			Run("frames 1");
			// Raised to y 1 and tilted 30°, the shadow keeps its 0.55 offset, drops to the ground
			// at 0 and stays flat.
			Assert.Equal(1.55f, tShadow.position.x, 4);
			Assert.Equal(0f, tShadow.position.y, 4);
			Assert.Equal(0f, Mathf.DeltaAngle(0f, tShadow.eulerAngles.z), 3);
			tPlayer.transform.rotation = Quaternion.identity;
			tPlayer.transform.position = new Vector3(100f, 0f, 0f);
			Run("frames 1");
			// At x 100 there is no ground below, so the shadow goes to the floor point at y -3.
			Near(new Vector3(99.55f, -3f, 0f), tShadow.position);
		}

		// the sign-in and achievements outlive the scene, and the achievements save once the next one has loaded
		[Fact]
		public void TheSocialServicesAreKeptAcrossALoadAndTheAchievementsSaveOnIt()
		{
			Run("seconds 3.5");
			string sFile = Application.persistentDataPath + "/Achievements/" + AchievementsManager.ACHIEVEMENTS_COLLECTION_DATA_LOCAL_FILE_RELATIVE_PATH;
			// The file is removed first, so finding it after the load shows the save happened on
			// the load.
			File.Delete(sFile);
			AchievementsManager tAchievements = Find<AchievementsManager>();
			Run("load Runner", "frames 1");
			// The Game scene's logic is gone, while the same AchievementsManager and a
			// SocialManager remain.
			Assert.True(Logic == null);
			Assert.Same(tAchievements, Find<AchievementsManager>());
			Assert.NotNull(Find<UnityShared.SocialFeature.SocialManager>());
			Assert.True(File.Exists(sFile));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheDebugButtonShowsInDevelopmentBuildsOnly(bool bDebug)
		{
			try
			{
				// Set before the 3.1 s start-up that builds the scene.
				Debug.isDebugBuild = bDebug;
				Run("seconds 3.1");
				Assert.Equal(bDebug, Canvas.Find("DebugNewMissionButton").gameObject.activeSelf);
			}
			finally
			{
				// Put back to true, the value the other tests run with.
				Debug.isDebugBuild = true;
			}
		}

		// a sprite-swap button's content moves with its state's offset, the old state's offset taken back first
		[Fact]
		public void TheGatchaButtonsPriceMovesDownWhileTheButtonIsDisabled()
		{
			Run("seconds 3.1");
			Button tButton = UI_Controller.Instance.m_tCoinCounterManager.gatchaBarController.GatchaButton;
			Transform tCost = tButton.transform.Find("Cost");
			Canvas.Find("Results").gameObject.SetActive(true);
			tButton.interactable = false;
			Run("frames 1");
			Assert.Equal(new Vector3(0f, -8f, 0f), tCost.localPosition);
			// Overriding with the pressed sprite while disabled keeps -8 rather than adding a
			// second offset.
			tButton.image.overrideSprite = tButton.spriteState.pressedSprite;
			Run("frames 1");
			Assert.Equal(new Vector3(0f, -8f, 0f), tCost.localPosition);
			tButton.interactable = true;
			Run("frames 1");
			// Once the button is enabled again, the offset is taken back to zero.
			Assert.Equal(Vector3.zero, tCost.localPosition);
		}
	}
}

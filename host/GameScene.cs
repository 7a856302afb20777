/*
 * Builds the Game scene entirely in code: every object, component and cross-reference the game's
 * scripts expect, with blank meshes, sprites, clips and mixers in place of art. Build runs the Add
 * steps in a fixed order, and later steps reach what earlier ones made through the static fields
 * and through Find by item name, so a step must run after every step that made what it uses. The
 * partial steps declared here run after the core steps, and the scene-helpers step runs last.
 * Small factories at the end (Place, Make, Ui, Label, Translated, Press, Art, Burst, Trigger) make
 * each object with the components it needs.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityShared.Ads;
using UnityShared.Localisation;

namespace Host
{
	// The scene `Game`: the core loop, its UI and the services it uses. Components are added in the order
	// their Awake must run (SaveData first, UI_Controller before the store); blank placeholders stand for art.
	public static partial class GameScene
	{
		/// <summary>
		/// The default car's prefab name. It is also the default of the saved Player string
		/// (AddSaveData) and the name of the car that starts owned (AddStore), so a first run's
		/// selected car exists in the store.
		/// </summary>
		public const string c_sDefaultCar = "Car_Default";

		/// <summary>
		/// AddArena sets the logic, tutorial and UI camera fields, AddPrefabs sets the prefab
		/// container, and AddUi sets the canvas and UI controller. A step that reads one of these
		/// before its setter has run gets null.
		/// </summary>
		private static TheLogic s_tLogic;
		private static FTUEController s_tFtue;
		private static UI_Controller s_tUi;
		private static Camera s_tUiCamera;
		/// <summary>
		/// The inactive container that every prefab and template is made under.
		/// </summary>
		private static Transform s_tPrefabs;
		private static Transform s_tCanvas;

		// the parts of the scene that the later jobs' files add (GameScene.*.cs)
		static partial void AddTutorialAndAds();
		static partial void AddStoreAndRewards();
		static partial void AddMissionsAndOptions();
		static partial void AddAccountServices();
		static partial void AddSceneHelpers();

		public static void Build()
		{
			AddSaveData();
			AddSettings();
			GameSceneServices.Build();
			// The audio handler is returned rather than stored because AddArena hands it to
			// TheLogic.
			AudioHandler tAudio = AddAudio();
			AddServices();
			AddArena(tAudio);
			AddPrefabs();
			// AddUi needs TheLogic from AddArena and the GameController from AddServices.
			AddUi();
			// AddResults finds the Results, MissionBar and pop-up items that AddUi made. It also
			// sets the gatcha bar and the promo controller, which AddStore reads next.
			AddResults();
			AddRival();
			AddStore();
			AddTutorial();
			// The partial steps find items, cars and controllers made above. AddSceneHelpers comes
			// last because it gives a click sound to every button under the canvas, including the
			// buttons the other partial steps add.
			AddTutorialAndAds();
			AddStoreAndRewards();
			AddMissionsAndOptions();
			AddAccountServices();
			AddSceneHelpers();

			// the app going to the background and back pauses the run (the pause countdown hears it here)
			new GameObject("ApplicationPauseManager", typeof(ApplicationPauseManager)).GetComponent<ApplicationPauseManager>().m_tPauseEvent.AddListener(s_tUi.m_tPauseManager.ApplicationPause);
		}

		// the singletons the UI code reaches for. The network game controller (asked by the pause countdown whether a
		// round plays) is switched off, as its Update asks for a discovery controller this scene has no use for; a run's
		// start starts its round (UI_Controller.StartGame), and the run's HUD hiding ends it: the round then waits for a start (see AddUi)
		private static void AddServices()
		{
			// AddUi looks this controller up with FindObjectOfType to hook RestartGame, so it must
			// exist first.
			new GameObject("GameController", typeof(GameController));
			GameObject tNetwork = new GameObject("NetworkGameController", typeof(NetworkGameController), typeof(NetworkPlayerController));
			NetworkGameController tNetworkGame = tNetwork.GetComponent<NetworkGameController>();
			tNetworkGame.m_tNetworkPlayerController = tNetwork.GetComponent<NetworkPlayerController>();
			// The two controllers share one object and are wired to each other in both directions.
			tNetworkGame.m_tNetworkPlayerController.m_tNetworkGameController = tNetworkGame;
			tNetworkGame.enabled = false;
			tNetworkGame.m_bWaitForPlayerStart = true;
			// The Unity Ads service is the first enabled service. AddTutorialAndAds later adds a
			// second service to the same manager.
			GameObject tAds = new GameObject("AdManager", typeof(AdServiceUnityAds), typeof(AdManager));
			tAds.GetComponent<AdManager>().m_tEnabledServices.Add(tAds.GetComponent<AdServiceUnityAds>());
			// AddStore and AddStoreProducts find this manager by type.
			new GameObject("StoreManager", typeof(StoreManager));
		}

		// the arena: the bar turns about the centre, the ball (the car's place on it) slides along it; the cameras
		private static void AddArena(AudioHandler tAudio)
		{
			// This object also becomes HitSomething.logic_object, so the car's collision script
			// reaches TheLogic and the debris manager through it.
			GameObject tLogicObject = new GameObject("TheLogic_Hi", typeof(TheLogic), typeof(ParticleDebrisManager));
			s_tLogic = tLogicObject.GetComponent<TheLogic>();
			s_tFtue = new GameObject("FTUE", typeof(FTUEController)).GetComponent<FTUEController>();
			TheLogic tLogic = s_tLogic;
			tLogic.AudioStuff = tAudio;
			tLogic.ftueCont = s_tFtue;
			tLogic.DriveableArea = Art("DriveableArea", null, new Vector3(20f, 1f, 20f));
			tLogic.CentrePoint = new GameObject("CentrePoint");
			tLogic.productionOffice = Art("ProductionOffice", null, Vector3.one);
			Trigger(new GameObject("Podium"), "Podium", new Vector3(4f, 2f, 4f));
			tLogic.RotatingBar = Art("RotatingBar", null, new Vector3(20f, 1f, 20f));
			// The ball is a child of the bar, so it turns with it. Its local x of 0.35 on a bar
			// scaled 20 puts it 7 world units from the centre, and its local scale of 0.05 cancels
			// the 20, leaving 1 unit in x and z.
			tLogic.Ball = Make("Ball", tLogic.RotatingBar.transform);
			tLogic.Ball.transform.localPosition = new Vector3(0.35f, 0f, 0f);
			tLogic.Ball.transform.localScale = new Vector3(0.05f, 1f, 0.05f);
			// The ball's world scale is 1 on every axis, so the car's 1.5 by 1 by 3 trigger box
			// keeps that size in the world.
			tLogic.TheCar = Trigger(Make("TheCar", tLogic.Ball.transform, typeof(CarDriftSound), typeof(HitSomething)), "Player", new Vector3(1.5f, 1f, 3f));
			tLogic.TheCar.transform.localPosition = new Vector3(0.85f, 0f, -0.65f);
			tLogic.TheCar.transform.localRotation = Quaternion.Euler(0f, 300f, 0f);
			// Unity sends trigger messages only when one of the two colliders has a Rigidbody. A
			// kinematic body without gravity does that while the car is still moved through its
			// transform.
			Rigidbody tCarBody = tLogic.TheCar.AddComponent<Rigidbody>();
			tCarBody.isKinematic = true;
			tCarBody.useGravity = false;
			tLogic.TheCar.GetComponent<HitSomething>().logic_object = tLogicObject;
			tLogic.LeftWheel = Make("LeftWheel", tLogic.TheCar.transform);
			tLogic.LeftWheel.transform.localPosition = new Vector3(-0.6f, 0f, -1f);
			tLogic.RightWheel = Make("RightWheel", tLogic.TheCar.transform);
			tLogic.RightWheel.transform.localPosition = new Vector3(0.6f, 0f, -1f);
			tLogic.CrosserBar = new GameObject("CrosserBar");
			// An 11-long box centred at x 5.5 spans from the crosser bar's origin to x 11, so it
			// covers one side only.
			Trigger(Make("DonutsDoneBar", tLogic.CrosserBar.transform), "DonutsDoneBar", new Vector3(11f, 2f, 0.2f)).GetComponent<BoxCollider>().center = new Vector3(5.5f, 0f, 0f);
			tLogic.GrannySpawnPoint = Place("GrannySpawnPoint", new Vector3(-15f, 0f, 0f));
			tLogic.BaddySpawnPoint = Place("BaddySpawnPoint", new Vector3(15f, 0f, 0f));
			// The shop car's spot is 100 units below the arena, out of the game camera's view. The
			// shop camera below sits 2 units above it and 6 behind.
			tLogic.shopCarPosition = Place("ShopCarPosition", new Vector3(0f, -100f, 0f));
			tLogic.shopCarPosition.layer = 8;

			// the game's camera, the UI's (scaled to the screen) and the store's, shown while a shop car is
			tLogic.TheCamera = Place("GameCamera", new Vector3(0f, 28f, -22f), typeof(Camera));
			// The MainCamera tag is what Camera.main returns.
			tLogic.TheCamera.tag = "MainCamera";
			// From 28 up and 22 back, the angle down to the origin is atan(28/22), about 51.8
			// degrees, so a 52 degree pitch centres the view on the arena.
			tLogic.TheCamera.transform.rotation = Quaternion.Euler(52f, 0f, 0f);
			s_tUiCamera = Place("UICamera", new Vector3(0f, 0f, -10f), typeof(Camera), typeof(CameraScaler)).GetComponent<Camera>();
			s_tUiCamera.orthographic = true;
			CameraScaler tScaler = s_tUiCamera.GetComponent<CameraScaler>();
			tScaler.m_tCamera = s_tUiCamera;
			tScaler.logicRef = tLogic;
			// Both sizes have a 9 to 16 ratio, the canvas's 1080 by 1920 at one hundredth, with
			// the sides swapped for landscape.
			tScaler.m_fPortraitWidth = 10.8f;
			tScaler.m_fPortraitHeight = 19.2f;
			tScaler.m_fLandscapeWidth = 19.2f;
			tScaler.m_fLandscapeHeight = 10.8f;
			tLogic.shopCarCamera = Place("ShopCarCamera", new Vector3(0f, -98f, -6f), typeof(Camera));
			tLogic.shopCarCamera.SetActive(false);
		}

		// the prefabs, children of an inactive container (they never awake themselves), and the core loop's tuning as shipped
		private static void AddPrefabs()
		{
			TheLogic tLogic = s_tLogic;
			s_tPrefabs = new GameObject("Prefabs").transform;
			// The container is made inactive before any child is added, so components added to the
			// prefabs below do not wake up now.
			s_tPrefabs.gameObject.SetActive(false);
			// The mesh is scaled 1.5, and the unit trigger box is in local units, so the box is
			// 1.5 world units across.
			tLogic.DonutPrefab = Trigger(Art("Donut", s_tPrefabs, Vector3.one * 1.5f, typeof(Rigidbody), typeof(DonutFire)), "Donut", Vector3.one);
			Make("dShadow", tLogic.DonutPrefab.transform);
			tLogic.caravanPrefab = Trigger(Art("Caravan", s_tPrefabs, new Vector3(1.5f, 1.5f, 3f), typeof(Rigidbody), typeof(CaravanController)), "Caravan", Vector3.one);
			tLogic.explosionPrefab = Burst("Explosion", 2f);
			DebrisItem tPiece = Art("DebrisPiece", s_tPrefabs, Vector3.one * 0.3f, typeof(Rigidbody), typeof(DebrisItem)).GetComponent<DebrisItem>();
			tPiece.minNumber = 2;
			tPiece.maxNumber = 4;
			tPiece.WeightVariation = 0.5f;
			tPiece.ScaleVariation = Vector3.one * 0.1f;
			tPiece.itemTransform = tPiece.transform;
			// The explosion prefab carries a Debris child that holds the piece list.
			Make("Debris", tLogic.explosionPrefab.transform, typeof(ExplosionPrefabs)).GetComponent<ExplosionPrefabs>().m_tDebrisItems = new DebrisItem[] { tPiece };
			tLogic.DonutExplosionPrefab = Burst("DonutExplosion", 1f);
			tLogic.GameOverExplosionPrefab = Make("GameOverExplosion", s_tPrefabs, typeof(ParticleSystem));
			tLogic.SkidMarksPrefab = Make("SkidMarks", s_tPrefabs, typeof(TrailRenderer));
			tLogic.ChalkOutlinePrefab = Art("ChalkOutline", s_tPrefabs, Vector3.one);
			tLogic.GrannyPrefab = Trigger(Art("Granny", s_tPrefabs, Vector3.one, typeof(Rigidbody), typeof(GrannyWalk)), "Granny", Vector3.one);
			tLogic.GrannyPrefab.GetComponent<GrannyWalk>().logicRef = tLogic;
			tLogic.BaddyPrefab = Trigger(Art("Baddy", s_tPrefabs, Vector3.one, typeof(Rigidbody), typeof(BaddyWalk)), "Baddy", Vector3.one);
			tLogic.BaddyPrefab.GetComponent<BaddyWalk>().logicRef = tLogic;
			tLogic.BaddyPrefab.GetComponent<BaddyWalk>().Speed = 3f;

			tLogic.bSpawnCaravans = true;
			tLogic.bCollideCaravans = true;
			tLogic.maxRotateSpeedMultiplier = 200f;
			// The wave sizes and the per-wave caravan speeds both have four entries.
			tLogic.waveSizeConfig = new int[] { 3, 5, 8, 12 };
			tLogic.caravanSpeedPerWaveConfig = new float[] { 2f, 2.5f, 3f, 3.5f };
			tLogic.GOboundry = new string[] { "You spun out!", "Too fast, too wide!" };
			tLogic.GOrobber = new string[] { "The caravans got to the donuts!", "Robbed!" };
			tLogic.GOgranny = new string[] { "Mind the granny!" };
		}

		// the UI: one canvas; UI_Controller and its managers sit on it (UI_Controller first: the store's Awake uses it);
		// the screens are made of items, each shown and hidden by its screens, ticking its managers while shown
		private static void AddUi()
		{
			// Every UI manager shares the canvas object, and the components are added in the order
			// they are listed.
			GameObject tCanvasObject = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(UI_Controller), typeof(UI_ScreenManager),
				typeof(UI_ScoreManager), typeof(UI_CoinCounterManager), typeof(UI_MissionManager), typeof(UI_PauseManager), typeof(UI_ExtraChanceManager), typeof(UI_CharacterStoreManager));
			s_tCanvas = tCanvasObject.transform;
			((RectTransform)s_tCanvas).sizeDelta = new Vector2(1080f, 1920f);
			// The controller is kept both in the static field for later steps and in a local for
			// this method.
			UI_Controller tUi = s_tUi = tCanvasObject.GetComponent<UI_Controller>();
			tUi.m_tCanvas = tCanvasObject.GetComponent<Canvas>();
			tUi.m_tScreenManager = tCanvasObject.GetComponent<UI_ScreenManager>();
			tUi.m_tScoreManager = tCanvasObject.GetComponent<UI_ScoreManager>();
			tUi.m_tCoinCounterManager = tCanvasObject.GetComponent<UI_CoinCounterManager>();
			tUi.m_tMissionManager = tCanvasObject.GetComponent<UI_MissionManager>();
			tUi.m_tPauseManager = tCanvasObject.GetComponent<UI_PauseManager>();
			tUi.m_tExtraChanceManager = tCanvasObject.GetComponent<UI_ExtraChanceManager>();
			tUi.m_tCharacterStoreManager = tCanvasObject.GetComponent<UI_CharacterStoreManager>();
			tUi.FEBlurLayout = Ui("FEBlur", s_tCanvas);
			tUi.GeneralBlurLayout = Ui("GeneralBlur", s_tCanvas);
			tUi.m_tScreenManager.m_tDebugCanvas = Ui("DebugCanvas", s_tCanvas, typeof(Canvas)).GetComponent<Canvas>();
			s_tLogic.UICon = tUi;
			s_tLogic.CharacterStoreManager = tUi.m_tCharacterStoreManager;

			UI_ActivateBaseScreen tTapToStart = Item("TapToStart");
			Press("PlayButton", tTapToStart.transform, () => tUi.ShowInterstitialAdAndStartTheGame(false));
			UI_ScoreManager tScore = tUi.m_tScoreManager;
			// the run's HUD ticks the score and the coins; on the results the coin counter ticks the coins, so the count stops as it hides
			UI_ActivateBaseScreen tHud = Item("HUD", tScore, tUi.m_tCoinCounterManager);
			// Hiding the HUD calls the GameController's RestartGame.
			tHud.m_tSetInactiveEvent.AddListener(UnityEngine.Object.FindObjectOfType<GameController>().RestartGame);
			// One Text object is shared, so TheLogic and the score manager write to the same
			// label.
			s_tLogic.ScoreText = tScore.m_tScoreText = Label("ScoreText", tHud.transform, "0");
			s_tLogic.tapToStartAnim = Ui("TapToStartAnim", tHud.transform);
			s_tLogic.BestScoreStar = Ui("BestScoreStar", tHud.transform);
			s_tLogic.BestScoreStar.SetActive(false);
			s_tLogic.UI_GlowImages.Add(Ui("Glow", tHud.transform, typeof(Image)).GetComponent<Image>());
			GameObject tBest = Ui("BestScore", tHud.transform);
			tScore.m_tBestScoreObjects = new GameObject[] { tBest };
			tScore.m_tBestScoreText = Label("BestScoreText", tBest.transform, "0");
			UI_CoinCounterManager tCoins = tUi.m_tCoinCounterManager;
			UI_ActivateBaseScreen tCoinHud = Item("CoinHUD");
			tCoins.m_tCoinTarget = (RectTransform)Ui("CoinTarget", tCoinHud.transform).transform;
			tCoins.inGameCurrentSoftCurrencyText = Label("InGameCoins", tCoins.m_tCoinTarget, "0");
			tCoins.inGameTotalSoftCurrencyText = Label("TotalCoins", tCoins.m_tCoinTarget, "0");
			UI_ActivateBaseScreen tPause = Item("Pause", tUi.m_tPauseManager);
			tUi.m_tPauseManager.m_tTimerText = Label("Timer", tPause.transform);
			tUi.m_tPauseManager.m_fTime = 3f;
			UI_ActivateBaseScreen tWatchAd = Item("WatchAd", tUi.m_tExtraChanceManager);
			Press("ExtraChanceButton", tWatchAd.transform, tUi.m_tExtraChanceManager.DoExtraChance);
			Press("NoThanksButton", tWatchAd.transform, tUi.ShowGameOver);
			UI_ActivateBaseScreen tCoinCounter = Item("CoinCounter", tCoins);
			tCoins.m_tCounterText = Label("Counter", tCoinCounter.transform, "0");

			// An item can belong to several screens: the HUD and the coin HUD appear in the
			// core-game, watch-ad, game-over and tutorial screens.
			tCoins.inGameScreen = Screens("CoreGameScreen", tHud, tCoinHud);
			tCoins.gameOverScreen = Screens("GameOverScreen", tCoinHud, Item("Results", tUi.m_tMissionManager), tCoinCounter);
			// Maps each screen type to the screen that shows it, and each screen is made here as a
			// child of the canvas.
			tUi.m_tScreens = new UI_Controller.TScreen[]
			{
				Screen(EScreenType.FrontEnd, Screens("FrontEndScreen", Item("FrontEnd"))),
				Screen(EScreenType.TapToStart, Screens("TapToStartScreen", tTapToStart)),
				Screen(EScreenType.CoreGame, tCoins.inGameScreen),
				Screen(EScreenType.PauseScreen, Screens("PauseScreen", tPause)),
				Screen(EScreenType.WatchAd, Screens("WatchAdScreen", tCoinHud, tWatchAd)),
				Screen(EScreenType.GameOver, tCoins.gameOverScreen),
				Screen(EScreenType.GameOver_ExtraChance, Screens("GameOverExtraChanceScreen", Item("GameOver_ExtraChance"))),
				Screen(EScreenType.GameOver_Gatcha, Screens("GameOverGatchaScreen", Item("GameOver_Gatcha"))),
				Screen(EScreenType.CharacterStore, Screens("CharacterStoreScreen", Item("CharacterStore", tUi.m_tCharacterStoreManager))),
				Screen(EScreenType.DailyReward, Screens("DailyRewardScreen", Item("DailyReward"))),
				Screen(EScreenType.InteractiveFTUE, Screens("InteractiveFTUEScreen", tHud, tCoinHud, Item("InteractiveFTUE")))
			};
			// overlays that code shows and hides one by one (listed in a screen of their own that is never switched to);
			// the results' buttons sit in the results panel, so they are seen only with it
			Screens("Overlays", Item("RivalBar"), Item("MissionBar"), Item("ResultsButtons"), Item("PopUpChoice"), Item("PopUpGeneric"), Item("PopUpRateUs"), Item("PopUp1Star"), Item("PopUp1StarThanks"), Item("PopUp5Star"));
			// The buttons are moved under Results after their screen holds them. Find still
			// reaches them because it searches the canvas at any depth.
			Find("ResultsButtons").transform.SetParent(Find("Results").transform, false);
			Press("PlayAgainButton", Find("ResultsButtons").transform, () => tUi.ShowInterstitialAdAndStartTheGame(false));
			// A snapshot of all items, inactive ones included. Steps that add items later must
			// take it again, as AddStoreAndRewards and AddMissionsAndOptions do.
			tUi.m_tCanvasScreens = s_tCanvas.GetComponentsInChildren<UI_ActivateBaseScreen>(true);
		}

		// the results: the reason, scores, mission, gatcha bar, free-gift state, promos, and the dialogs before the buttons
		private static void AddResults()
		{
			Transform tPanel = Find("Results").transform;
			GameOverScoreEvent tScoreEvent = tPanel.gameObject.AddComponent<GameOverScoreEvent>();
			UI_ScoreManager tScore = s_tUi.m_tScoreManager;
			UI_CoinCounterManager tCoins = s_tUi.m_tCoinCounterManager;
			UI_MissionManager tMissions = s_tUi.m_tMissionManager;
			s_tLogic.GOexplain = Label("GameOverReason", tPanel);
			tScore.m_tGameOverScoreText = Label("GameOverScore", tPanel, "0");
			tScore.m_tGameOverBestScoreText = Label("GameOverBest", tPanel, "0");
			tScore.m_tNewRecord = Ui("NewRecord", tPanel);
			tCoins.resultsScreenTarget = (RectTransform)Ui("ResultsCoinTarget", tPanel).transform;

			tMissions.m_tMissionProgress = Ui("MissionProgress", tPanel);
			tMissions.m_tProgressText = Label("MissionProgressText", tMissions.m_tMissionProgress.transform);
			tMissions.m_tDefaultProgressObject = Ui("MissionIcon", tMissions.m_tMissionProgress.transform);
			tMissions.m_tMissionComplete = Ui("MissionComplete", tPanel);
			tMissions.m_tCompleteText = Label("MissionCompleteText", tMissions.m_tMissionComplete.transform);
			tMissions.missionRewardTextResults = Label("MissionReward", tPanel);
			tMissions.coreLoopMission = Find("MissionBar");
			tMissions.missionRewardTextInGame = Label("MissionReward", tMissions.coreLoopMission.transform);
			tMissions.missionProgressTextInGame = Label("MissionProgress", tMissions.coreLoopMission.transform);
			tMissions.logicRef = s_tLogic;
			tMissions.m_iCoins = 10;
			// Mission turns each target into a stage whose reward is twice the target, so 5, 15
			// and 30 give rewards of 10, 30 and 60.
			tMissions.m_tMissions.Add(Mission(ESaveDataKeyMission.CaravansHit, "MISSION_CARAVANS_HIT", false, 5, 15, 30));
			tMissions.m_tMissions.Add(Mission(ESaveDataKeyMission.TotalDonutsHit, "MISSION_TOTAL_DONUTS_HIT", false, 25, 100, 250));
			tMissions.m_tMissions.Add(Mission(ESaveDataKeyMission.DonutsHit, "MISSION_DONUTS_HIT", true, 5, 10, 20));

			ProgressBarGatcha tGatchaBar = Ui("GatchaBar", tPanel, typeof(ProgressBarGatcha)).GetComponent<ProgressBarGatcha>();
			tGatchaBar.ProgressBar = Ui("Fill", tGatchaBar.transform, typeof(Image)).GetComponent<Image>();
			// The gatcha bar starts empty.
			tGatchaBar.ProgressBar.fillAmount = 0f;
			tGatchaBar.gatchaBarText = Label("Amount", tGatchaBar.transform);
			tGatchaBar.gatchaBarSubtitleObject = Translated("Subtitle", tGatchaBar.transform, tGatchaBar.gatchaBarSubtitleStringNotUnlockedAll);
			tGatchaBar.allCarsUnlockedImageObject = Ui("AllCarsUnlocked", tGatchaBar.transform);
			tGatchaBar.buttonShine = Ui("Shine", tGatchaBar.transform);
			// No click is given, so Press adds no listener.
			tGatchaBar.GatchaButton = Press("GatchaButton", tGatchaBar.transform, null);
			tCoins.gatchaBarController = tGatchaBar;

			// The reward controller lives on its own object outside the canvas.
			RewardScreenController tReward = new GameObject("RewardScreen", typeof(RewardScreenController)).GetComponent<RewardScreenController>();
			tReward.waitObject = Ui("FreeGiftWait", tPanel);
			tReward.timerText = Label("Timer", tReward.waitObject.transform);
			tReward.readyObject = Ui("FreeGiftReady", tPanel);
			// The reward caravan is made under the inactive container, so it stays dormant.
			tReward.caravanPrefab = Art("RewardCaravan", s_tPrefabs, new Vector3(1.5f, 1.5f, 3f));
			tReward.explosionPrefab = s_tLogic.explosionPrefab;
			tReward.rewards = new int[] { 10, 20, 50 };
			// The reward caravan's spot is 200 units below the arena, with its camera at the same
			// 2 up and 6 back offset as the shop's.
			tReward.caravanSpawnPoint = Place("RewardCaravanSpawnPoint", new Vector3(0f, -200f, 0f));
			tReward.caravanCamera = Place("RewardCaravanCamera", new Vector3(0f, -198f, -6f), typeof(Camera));
			tReward.caravanCamera.SetActive(false);
			ResultsPromoController tPromo = tCoins.resultsPromoCont = Ui("Promos", tPanel, typeof(ResultsPromoController)).GetComponent<ResultsPromoController>();
			tPromo.rewardScreenCont = tReward;
			tPromo.charStoreMan = s_tUi.m_tCharacterStoreManager;
			tPromo.donutDoublerPromoObject = Ui("DoublerPromo", tPromo.transform);
			tPromo.regularPromoObject = Ui("CarPromo", tPromo.transform);
			tPromo.regularCarIcon = Ui("Icon", tPromo.regularPromoObject.transform, typeof(Image)).GetComponent<Image>();
			tPromo.regularCarName = Label("Name", tPromo.regularPromoObject.transform);
			tPromo.regularCarPrice = Label("Price", tPromo.regularPromoObject.transform);
			// The store screen is a direct child of the canvas (Screens parents it there), so
			// Transform.Find reaches it by name.
			tPromo.characterStoreRef = s_tCanvas.Find("CharacterStoreScreen").GetComponent<UI_ActivateScreens>();

			UI_ActivateBaseScreen tChoicePopUp = Find("PopUpChoice");
			// The chained assignment gives one controller to both the coin counter and the score
			// event.
			PopUpChoiceController tChoice = tCoins.popUpChoiceCont = tScoreEvent.popUpChoiceCont = new GameObject("PopUpChoiceController", typeof(PopUpChoiceController)).GetComponent<PopUpChoiceController>();
			tChoice.PopUpChoiceScreen = tChoicePopUp;
			// The pop-up texts start with empty keys.
			tChoice.headerObject = Translated("Header", tChoicePopUp.transform, "");
			tChoice.bodyObject = Translated("Body", tChoicePopUp.transform, "");
			tChoice.yesButtonObject = Translated("Yes", tChoicePopUp.transform, "");
			tChoice.noButtonObject = Translated("No", tChoicePopUp.transform, "");
			tChoice.coinCounterMan = tCoins;
			PopUpRateUsController tRate = tCoins.popUpRateUsCont = new GameObject("PopUpRateUsController", typeof(PopUpRateUsController)).GetComponent<PopUpRateUsController>();
			tRate.PopUpRateUsScreen = Find("PopUpRateUs");
			tRate.PopUp1StarScreen = Find("PopUp1Star");
			tRate.PopUp1StarThanksScreen = Find("PopUp1StarThanks");
			tRate.PopUp5Screen = Find("PopUp5Star");
			tRate.coinCounterMan = tCoins;
			// The generic pop-up controller is hung on the store manager, where AddStoreAndRewards
			// later sets its strings.
			PopUpGenericController tGeneric = s_tUi.m_tCharacterStoreManager.popUpCont = new GameObject("PopUpGenericController", typeof(PopUpGenericController)).GetComponent<PopUpGenericController>();
			tGeneric.PopUpScreen = Find("PopUpGeneric");
			tGeneric.header = Label("Header", tGeneric.PopUpScreen.transform);
			tGeneric.body = Label("Body", tGeneric.PopUpScreen.transform);
			tGeneric.charStoreMan = s_tUi.m_tCharacterStoreManager;
			tGeneric.ftueCont = s_tFtue;

			// The homing coin is a template under the inactive container.
			tCoins.m_tHomingCoin = Ui("HomingCoin", s_tPrefabs, typeof(Image), typeof(UI_HomingCoin)).GetComponent<UI_HomingCoin>();
			tCoins.m_iStartingCoins = 10;
			tCoins.m_fDelay = 0.05f;
			tCoins.m_fTime = 0.5f;
			tCoins.coinCounter = Find("CoinCounter");
			tCoins.resultsButtons = Find("ResultsButtons");
			tCoins.screenManager = s_tUi.m_tScreenManager;
		}

		// the rival: shown in the run and on the results
		private static void AddRival()
		{
			// One rival manager is shared by TheLogic and the score manager.
			RivalManager tRival = s_tLogic.rivalMan = s_tUi.m_tScoreManager.rivalMan = new GameObject("RivalManager", typeof(RivalManager)).GetComponent<RivalManager>();
			tRival.logicRef = s_tLogic;
			tRival.scoreMan = s_tUi.m_tScoreManager;
			tRival.fakeRivalNames = new string[] { "Jezza", "Hamster", "Captain Slow", "The Stig", "Burt" };
			tRival.coreLoopRival = Find("RivalBar");
			tRival.coreLoopRivalHeader = Label("Header", tRival.coreLoopRival.transform);
			tRival.coreLoopRivalName = Label("Name", tRival.coreLoopRival.transform);
			tRival.coreLoopRivalScore = Label("Score", tRival.coreLoopRival.transform);
			tRival.resultsRival = Ui("ResultsRival", Find("Results").transform);
			// The results rival starts hidden.
			tRival.resultsRival.SetActive(false);
			tRival.resultsRivalHeader = Label("Header", tRival.resultsRival.transform);
			tRival.resultsRivalName = Label("Name", tRival.resultsRival.transform);
			tRival.resultsRivalScore = Label("Score", tRival.resultsRival.transform);
		}

		// the tutorial's screen and its wiring
		private static void AddTutorial()
		{
			FTUEController tFtue = s_tFtue;
			Transform tPanel = Find("InteractiveFTUE").transform;
			tFtue.logicRef = s_tLogic;
			tFtue.uiCon = s_tUi;
			tFtue.screenManager = s_tUi.m_tScreenManager;
			tFtue.scoreManager = s_tUi.m_tScoreManager;
			// The tutorial screen was made by AddUi as a direct child of the canvas.
			tFtue.FTUEscreen = s_tCanvas.Find("InteractiveFTUEScreen").GetComponent<UI_ActivateScreens>();
			tFtue.coreGameScreen = s_tUi.m_tCoinCounterManager.inGameScreen;
			tFtue.headerTextObject = Label("Header", tPanel).gameObject;
			tFtue.subText1Object = Translated("SubText1", tPanel, tFtue.pressInString);
			tFtue.subText2Object = Translated("SubText2", tPanel, tFtue.pressOutString);
			tFtue.officeLabel = Ui("OfficeLabel", tPanel);
			tFtue.interactiveFtueTransform = (RectTransform)Ui("CaravanLabels", tPanel).transform;
			tFtue.caravanLabelPrefab = Ui("CaravanLabel", s_tPrefabs, typeof(Image));
			// The caravan label template gets a translated text child with an empty key.
			Translated("Text", tFtue.caravanLabelPrefab.transform, "");
			tFtue.FtueAcceptableCaravanSpawnPoints = new int[] { 1, 3, 5, 7 };
			tFtue.caravanLabelColor = Color.white;
		}

		private static void AddSaveData()
		{
			SaveData tSave = new GameObject("SaveData", typeof(SaveData)).GetComponent<SaveData>();
			// Thirteen mission entries, one for each key value from 0 to 12. Saved keys are built
			// from the enum names, for example "Mission_" followed by the name of value 0, so
			// renaming a member changes its saved key, and a value with no member gives its number
			// instead.
			tSave.m_tSaveDataInfoMission = new SaveData.TSaveDataInfoMission[13];
			for (int i = 0; i < 13; i++)
			{
				tSave.m_tSaveDataInfoMission[i] = new SaveData.TSaveDataInfoMission { m_eKey = (ESaveDataKeyMission)i, m_sKey = "Mission_" + (ESaveDataKeyMission)i };
			}
			// Unlike the missions, these entries are one per enum value. Player defaults to the
			// default car, Offer to "None", and every other string to empty.
			tSave.m_tSaveDataInfoString = Array.ConvertAll((ESaveDataKeyString[])Enum.GetValues(typeof(ESaveDataKeyString)), e => new SaveData.TSaveDataInfoString
			{
				m_eKey = e, m_sKey = e.ToString(), m_sDefault = e == ESaveDataKeyString.Player ? c_sDefaultCar : (e == ESaveDataKeyString.Offer ? "None" : "")
			});
			// Mission defaults to -1 and every other int to 0. Coins and BestScore use a minimum,
			// and Coins is also set to it.
			tSave.m_tSaveDataInfoInt = Array.ConvertAll((ESaveDataKeyInt[])Enum.GetValues(typeof(ESaveDataKeyInt)), e => new SaveData.TSaveDataInfoInt
			{
				m_eKey = e, m_sKey = e.ToString(), m_iDefault = e == ESaveDataKeyInt.Mission ? -1 : 0,
				m_bUseMin = e == ESaveDataKeyInt.Coins || e == ESaveDataKeyInt.BestScore, m_bSetToMin = e == ESaveDataKeyInt.Coins
			});
			// Every key at or below Notifications in enum order defaults to true, as does FTUEset,
			// so reordering the enum changes these defaults.
			tSave.m_tSaveDataInfoBool = Array.ConvertAll((ESaveDataKeyBool[])Enum.GetValues(typeof(ESaveDataKeyBool)), e => new SaveData.TSaveDataInfoBool
			{
				m_eKey = e, m_sKey = e.ToString(), m_bDefault = e <= ESaveDataKeyBool.Notifications || e == ESaveDataKeyBool.FTUEset
			});
		}

		// the settings' defaults, and the settings XML shipped beside the program as the download
		private static void AddSettings()
		{
			Settings tSettings = new GameObject("Settings", typeof(Settings)).GetComponent<Settings>();
			tSettings.m_tStringSettingsInfo.Add(new Settings.TStringSetting { m_sSettingName = "AndroidShareUrl", m_eSetting = EStringSetting.AndroidShareUrl, m_sDefault = "https://play.google.com/store/apps/details?id=com.studio.donutdrift" });
			tSettings.m_tStringSettingsInfo.Add(new Settings.TStringSetting { m_sSettingName = "AndroidRateUrl", m_eSetting = EStringSetting.AndroidRateUrl, m_sDefault = "market://details?id=com.studio.donutdrift" });
			// 86400 seconds is 24 hours.
			tSettings.m_tFloatSettingsInfo.Add(new Settings.TFloatSetting { m_sSettingName = "DailyRewardTime", m_eSetting = EFloatSetting.DailyRewardTime, m_fDefault = 86400f });
			tSettings.m_tIntSettingsInfo.Add(new Settings.TIntSetting { m_sSettingName = "AdvertGamesUntilFirstAd", m_eSetting = EIntSetting.AdvertGamesUntilFirstAd, m_iDefault = 3 });
			tSettings.m_tIntSettingsInfo.Add(new Settings.TIntSetting { m_sSettingName = "AdvertGamesBetweenAd", m_eSetting = EIntSetting.AdvertGamesBetweenAd, m_iDefault = 2 });
			tSettings.m_tIntSettingsInfo.Add(new Settings.TIntSetting { m_sSettingName = "RateTimesToSkip", m_eSetting = EIntSetting.RateTimesToSkip, m_iDefault = 3 });
			tSettings.m_tBoolSettingsInfo.Add(new Settings.TBoolSetting { m_sSettingName = "AdvertsInterstitials", m_eSetting = EBoolSetting.AdvertsInterstitials, m_bDefault = true });
			tSettings.m_tBoolSettingsInfo.Add(new Settings.TBoolSetting { m_sSettingName = "DailyRewardRewardFirstDay", m_eSetting = EBoolSetting.DailyRewardRewardFirstDay, m_bDefault = true });
			tSettings.m_tBoolSettingsInfo.Add(new Settings.TBoolSetting { m_sSettingName = "DailyRewardResetIfMoreThanADay", m_eSetting = EBoolSetting.DailyRewardResetIfMoreThanADay, m_bDefault = false });
			tSettings.m_sUrlDownloadString = new Uri(System.IO.Path.Combine(Application.dataPath, "Settings.xml")).AbsoluteUri;
			// A retry time of 3600 seconds is one hour. The timeout is 10 seconds.
			tSettings.m_fRetryTime = 3600f;
			tSettings.m_fTimeout = 10f;
		}

		// the keyed sounds: the music and ambience loop, the car's two loops have a pool of one (CarDriftSound
		// tunes source 0), the sounds that may overlap have larger pools
		private static AudioHandler AddAudio()
		{
			AudioHandler tAudio = new GameObject("AudioHandler", typeof(AudioHandler)).GetComponent<AudioHandler>();
			tAudio.MusicMixer = new AudioMixer { name = "Music" };
			tAudio.SfxMixer = new AudioMixer { name = "Sfx" };
			AudioMixerGroup tMusic = new AudioMixerGroup { name = "Music" };
			AudioMixerGroup tSfx = new AudioMixerGroup { name = "Sfx" };
			// The music, ambience and two car loops each have one source. The donut collect and
			// caravan explosion have three, the single-donut count has ten, and the button click
			// has two.
			tAudio.m_tAudioSources = new AudioHandler.LocalAudioSource[]
			{
				Sound("Music", tMusic, 1, true, true), Sound("TG_Amb_01", tSfx, 1, true), Sound("TG_sfx_drift", tSfx, 1, true), Sound("TG_Car_Engine", tSfx, 1, true),
				Sound("TG_sfx_Collect_Donut", tSfx, 3), Sound("TG_CaravanExplosion", tSfx, 3), Sound("Bell", tSfx), Sound("TG_GameOver_Explosion", tSfx), Sound("TG_ui_Game_Over", tSfx),
				Sound("TG_ui_Count_Single_Donut", tSfx, 10), Sound("TG_ui_Randomise_Click", tSfx), Sound("TG_ui_Caravan_Appear", tSfx), Sound("TG_ui_Caravan_Explode", tSfx),
				Sound("TG_ui_Gift_Selected", tSfx), Sound("TG_ui_Button_Click", tSfx, 2)
			};
			return tAudio;
		}

		private static AudioHandler.LocalAudioSource Sound(string sKey, AudioMixerGroup tGroup, int iPool = 1, bool bLoop = false, bool bMusic = false)
		{
			// Only music plays on awake. Each key gets a single blank clip named after it, 0.5
			// seconds long.
			return new AudioHandler.LocalAudioSource
			{
				m_sKey = sKey, m_tMixerGroup = tGroup, m_iSourcePoolSize = iPool, m_bLoop = bLoop, m_bMusic = bMusic, m_bPlayOnAwake = bMusic,
				m_tAudioClips = new AudioClip[] { new AudioClip { name = sKey, length = 0.5f } }
			};
		}

		// the car store: the cars' store items (prefabs) with the car each drives (the default car is owned), the
		// store screen, the gatcha that picks a car, and the in-app store's prices handed to the store screen
		private static void AddStore()
		{
			UI_CharacterStoreManager tStore = s_tUi.m_tCharacterStoreManager;
			Transform tPanel = Find("CharacterStore").transform;
			// The default car starts owned and free, and the hatchback costs 150 coins.
			tStore.m_tAllHorseProperties.Add(Car(c_sDefaultCar, "The Estate", 0, true));
			tStore.m_tAllHorseProperties.Add(Car("Car_Hatchback", "The Hatchback", 150, false));
			tStore.m_tContentPanel = (RectTransform)Ui("Content", tPanel).transform;
			tStore.m_tArrows = new RectTransform[] { (RectTransform)Press("LeftArrow", tPanel, tStore.FakeLeftInput).transform, (RectTransform)Press("RightArrow", tPanel, tStore.FakeRightInput).transform };
			// The play button has no click here. AddStoreCars adds it once the shop car and game
			// start are in reach.
			tStore.m_tPlayButton = Press("PlayButton", tPanel, null).gameObject;
			tStore.m_tBuyButton = Press("BuyButton", tPanel, tStore.BuyCharacterForCoins).gameObject;
			tStore.m_tBuyButtonText = Label("Price", tStore.m_tBuyButton.transform);
			tStore.buttonSubtitleObject = Translated("Subtitle", tPanel, "STORE_BUY");
			tStore.buySubtitleString = "STORE_BUY";
			tStore.ownedSubtitleString = "STORE_OWNED";
			tStore.m_tItemName = Label("Name", tPanel);
			tStore.m_tItemDescription = Label("Description", tPanel);
			tStore.progressText = Label("Progress", tPanel);
			tStore.progressTextLocalisation = "STORE_CARS_OWNED";
			tStore.spinnyShine = Ui("SpinnyShine", tPanel);
			tStore.m_tCamera = s_tUiCamera;
			tStore.m_tCanvas = s_tCanvas.GetComponent<Canvas>();
			tStore.m_fScaleModifier = 0.7f;
			tStore.m_fSpacing = 0.2f;
			tStore.resultsPromoCont = s_tUi.m_tCoinCounterManager.resultsPromoCont;
			// The StoreManager comes from AddServices.
			UnityEngine.Object.FindObjectOfType<StoreManager>().m_tStoreEvent.AddListener(tStore.StoreEventCallback);

			GatchaManager tGatcha = new GameObject("GatchaManager", typeof(GatchaManager)).GetComponent<GatchaManager>();
			// Each spin price is double the one before it.
			tGatcha.SpinPrices.AddRange(new int[] { 50, 100, 200, 400 });
			tGatcha.StoreManager = tStore;
			tGatcha.m_tGatchaButton = s_tUi.m_tCoinCounterManager.gatchaBarController.GatchaButton.gameObject;
			tGatcha.m_tPlayButton = tStore.m_tPlayButton;
			// The back button returns to the game-over screen.
			tGatcha.backButton = Press("BackButton", tPanel, () => s_tUi.SwitchScreens(EScreenType.GameOver)).gameObject;
			// A linear curve from (0, 0) to (1, 1).
			tGatcha.Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		}

		/// <summary>
		/// Makes both the car's driving prefab and its store item, each under the inactive
		/// container, and links the item to the prefab. The in-app name defaults to the prefab name
		/// in lower case, and CashCar overrides it.
		/// </summary>
		private static UI_HorseProperties Car(string sName, string sTitle, int iCoinCost, bool bOwned)
		{
			GameObject tCar = Art(sName, s_tPrefabs, Vector3.one);
			// Art has added the MeshRenderer this call relies on.
			tCar.GetComponent<MeshRenderer>().sharedMaterial = new Material();
			UI_HorseProperties tItem = Ui("Store" + sName, s_tPrefabs, typeof(Image), typeof(UI_HorseProperties)).GetComponent<UI_HorseProperties>();
			((RectTransform)tItem.transform).sizeDelta = new Vector2(300f, 400f);
			tItem.m_sPrefabName = sName;
			tItem.m_sIapName = sName.ToLower();
			tItem.m_sName = sTitle;
			tItem.m_iCoinCost = iCoinCost;
			tItem.m_fGatchaProbability = 1f;
			tItem.m_iRarity = 1;
			tItem.m_bUnlocked = bOwned;
			tItem.m_tImages = new Image[] { tItem.GetComponent<Image>() };
			tItem.carPrefab = tCar;
			return tItem;
		}

		private static UI_MissionManager.TMission Mission(ESaveDataKeyMission eKey, string sText, bool bOnlyWhenActive, params int[] tTargets)
		{
			return new UI_MissionManager.TMission
			{
				m_eKey = eKey, m_sProgressText = sText, m_sCompleteText = "MISSION_COMPLETE", m_bShowProgress = true, m_bOnlyWhenActive = bOnlyWhenActive,
				m_tMissionData = Array.ConvertAll(tTargets, i => new UI_MissionManager.TMissionData { m_iTarget = i, m_iReward = i * 2 })
			};
		}

		private static UI_Controller.TScreen Screen(EScreenType eType, UI_ActivateScreens tScreen)
		{
			return new UI_Controller.TScreen { m_eType = eType, m_tScreen = tScreen };
		}

		private static UI_ActivateScreens Screens(string sName, params UI_ActivateBaseScreen[] tItems)
		{
			// Screens, like items, are children of the canvas.
			UI_ActivateScreens tScreens = Ui(sName, s_tCanvas, typeof(UI_ActivateScreens)).GetComponent<UI_ActivateScreens>();
			tScreens.m_tItems = tItems;
			return tScreens;
		}

		// a screen item: saved inactive, shown and hidden by its screens; it ticks its managers while shown
		private static UI_ActivateBaseScreen Item(string sName, params UI_BaseManager[] tManagers)
		{
			UI_ActivateBaseScreen tItem = Ui(sName, s_tCanvas, typeof(UI_ActivateBaseScreen)).GetComponent<UI_ActivateBaseScreen>();
			// Items start inactive, and their screens show them.
			tItem.gameObject.SetActive(false);
			tItem.m_tManagers = tManagers;
			return tItem;
		}

		// a screen item made before, by its name (at any depth under the canvas)
		private static UI_ActivateBaseScreen Find(string sName)
		{
			// The true flag includes inactive objects, which is how items still hidden are found.
			// When names repeat, the first in hierarchy order wins, and null comes back when none
			// matches.
			return Array.Find(s_tCanvas.GetComponentsInChildren<UI_ActivateBaseScreen>(true), s => s.name == sName);
		}

		// a scene object at a place
		private static GameObject Place(string sName, Vector3 vPosition, params Type[] tTypes)
		{
			GameObject tObject = new GameObject(sName, tTypes);
			// The position is in world space because the object has no parent.
			tObject.transform.position = vPosition;
			return tObject;
		}

		private static GameObject Make(string sName, Transform tParent, params Type[] tTypes)
		{
			GameObject tObject = new GameObject(sName, tTypes);
			// With worldPositionStays false, the object keeps its default local values, so it sits
			// at the parent's origin under the parent's scale. A null parent leaves it at the
			// scene root.
			tObject.transform.SetParent(tParent, false);
			return tObject;
		}

		private static GameObject Ui(string sName, Transform tParent, params Type[] tTypes)
		{
			// The RectTransform goes first so the object is made with it instead of a plain
			// Transform.
			Type[] tAll = new Type[tTypes.Length + 1];
			tAll[0] = typeof(RectTransform);
			tTypes.CopyTo(tAll, 1);
			return Make(sName, tParent, tAll);
		}

		private static Text Label(string sName, Transform tParent, string sText = "")
		{
			Text tText = Ui(sName, tParent, typeof(Text)).GetComponent<Text>();
			tText.text = sText;
			return tText;
		}

		private static GameObject Translated(string sName, Transform tParent, string sKey)
		{
			GameObject tObject = Ui(sName, tParent, typeof(Text), typeof(TranslatedText));
			tObject.GetComponent<TranslatedText>().text = sKey;
			return tObject;
		}

		internal static Button Press(string sName, Transform tParent, UnityAction tClick)
		{
			Button tButton = Ui(sName, tParent, typeof(Image), typeof(Button)).GetComponent<Button>();
			// The image is the graphic the button's transitions act on.
			tButton.targetGraphic = tButton.GetComponent<Image>();
			if (tClick != null)
			{
				tButton.onClick.AddListener(tClick);
			}
			return tButton;
		}

		// a blank mesh standing for the art
		private static GameObject Art(string sName, Transform tParent, Vector3 vScale, params Type[] tTypes)
		{
			GameObject tObject = Make(sName, tParent, tTypes);
			// The renderer is added after the requested components, and the scale is local.
			tObject.AddComponent<MeshRenderer>();
			tObject.transform.localScale = vScale;
			return tObject;
		}

		// an explosion's particles, gone once they have played
		private static GameObject Burst(string sName, float fDuration)
		{
			GameObject tObject = Make(sName, s_tPrefabs, typeof(ParticleSystem), typeof(ExplosionDestroy));
			ParticleSystem tParticles = tObject.GetComponent<ParticleSystem>();
			// The main module is a handle whose setters write through to the particle system, so
			// setting the duration on this copy takes effect.
			ParticleSystem.MainModule tMain = tParticles.main;
			tMain.duration = fDuration;
			tObject.GetComponent<ExplosionDestroy>().debrisParticles = tParticles;
			return tObject;
		}

		// a tagged trigger box, in the object's own units
		private static GameObject Trigger(GameObject tObject, string sTag, Vector3 vSize)
		{
			tObject.tag = sTag;
			BoxCollider tBox = tObject.AddComponent<BoxCollider>();
			tBox.isTrigger = true;
			// The size is in the object's local units, so the object's scale multiplies it.
			tBox.size = vSize;
			return tObject;
		}
	}
}

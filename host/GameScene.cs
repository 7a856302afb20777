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
	public static class GameScene
	{
		public const string c_sDefaultCar = "Car_Default";

		private static Transform s_tPrefabs;
		private static Transform s_tCanvas;

		public static void Build()
		{
			AddSaveData();
			AddSettings();
			AudioHandler tAudio = AddAudio();

			// the singletons the UI code reaches for
			new GameObject("GameController", typeof(GameController));
			GameObject tNetwork = new GameObject("NetworkGameController", typeof(NetworkGameController), typeof(NetworkPlayerController));
			NetworkGameController tNetworkGame = tNetwork.GetComponent<NetworkGameController>();
			tNetworkGame.m_tNetworkPlayerController = tNetwork.GetComponent<NetworkPlayerController>();
			tNetworkGame.m_tNetworkPlayerController.m_tNetworkGameController = tNetworkGame;
			tNetworkGame.enabled = false;
			GameObject tAds = new GameObject("AdManager", typeof(AdServiceUnityAds), typeof(AdManager));
			tAds.GetComponent<AdManager>().m_tEnabledServices.Add(tAds.GetComponent<AdServiceUnityAds>());
			new GameObject("LeaderboardsManager", typeof(LeaderboardsManager));
			StoreManager tStore = new GameObject("StoreManager", typeof(StoreManager)).GetComponent<StoreManager>();

			// the arena: the bar turns about the centre, the ball (the car's place on it) slides along it
			GameObject tLogicObject = new GameObject("TheLogic_Hi", typeof(TheLogic), typeof(ParticleDebrisManager));
			TheLogic tLogic = tLogicObject.GetComponent<TheLogic>();
			FTUEController tFtue = new GameObject("FTUE", typeof(FTUEController)).GetComponent<FTUEController>();
			tLogic.DriveableArea = Art("DriveableArea", null, new Vector3(20f, 1f, 20f));
			tLogic.CentrePoint = new GameObject("CentrePoint");
			tLogic.productionOffice = Art("ProductionOffice", null, Vector3.one);
			GameObject tPodium = Trigger(new GameObject("Podium"), "Podium", new Vector3(4f, 2f, 4f));
			tLogic.RotatingBar = Art("RotatingBar", null, new Vector3(20f, 1f, 20f));
			tLogic.Ball = Make("Ball", tLogic.RotatingBar.transform);
			tLogic.Ball.transform.localPosition = new Vector3(0.35f, 0f, 0f);
			tLogic.Ball.transform.localScale = new Vector3(0.05f, 1f, 0.05f);
			tLogic.TheCar = Trigger(Make("TheCar", tLogic.Ball.transform, typeof(CarDriftSound), typeof(HitSomething)), "Player", new Vector3(1.5f, 1f, 3f));
			tLogic.TheCar.transform.localPosition = new Vector3(0.85f, 0f, -0.65f);
			tLogic.TheCar.transform.localRotation = Quaternion.Euler(0f, 300f, 0f);
			Rigidbody tCarBody = tLogic.TheCar.AddComponent<Rigidbody>();
			tCarBody.isKinematic = true;
			tCarBody.useGravity = false;
			tLogic.TheCar.GetComponent<HitSomething>().logic_object = tLogicObject;
			tLogic.LeftWheel = Make("LeftWheel", tLogic.TheCar.transform);
			tLogic.LeftWheel.transform.localPosition = new Vector3(-0.6f, 0f, -1f);
			tLogic.RightWheel = Make("RightWheel", tLogic.TheCar.transform);
			tLogic.RightWheel.transform.localPosition = new Vector3(0.6f, 0f, -1f);
			tLogic.CrosserBar = new GameObject("CrosserBar");
			Trigger(Make("DonutsDoneBar", tLogic.CrosserBar.transform), "DonutsDoneBar", new Vector3(11f, 2f, 0.2f)).GetComponent<BoxCollider>().center = new Vector3(5.5f, 0f, 0f);
			tLogic.GrannySpawnPoint = new GameObject("GrannySpawnPoint");
			tLogic.GrannySpawnPoint.transform.position = new Vector3(-15f, 0f, 0f);
			tLogic.BaddySpawnPoint = new GameObject("BaddySpawnPoint");
			tLogic.BaddySpawnPoint.transform.position = new Vector3(15f, 0f, 0f);
			tLogic.shopCarPosition = new GameObject("ShopCarPosition");
			tLogic.shopCarPosition.transform.position = new Vector3(0f, -100f, 0f);
			tLogic.shopCarPosition.layer = 8;

			// cameras: the game's, the UI's (scaled to the screen) and the store's, shown while a shop car is
			tLogic.TheCamera = new GameObject("GameCamera", typeof(Camera));
			tLogic.TheCamera.tag = "MainCamera";
			tLogic.TheCamera.transform.position = new Vector3(0f, 28f, -22f);
			tLogic.TheCamera.transform.rotation = Quaternion.Euler(52f, 0f, 0f);
			GameObject tUiCamera = new GameObject("UICamera", typeof(Camera), typeof(CameraScaler));
			tUiCamera.transform.position = new Vector3(0f, 0f, -10f);
			tUiCamera.GetComponent<Camera>().orthographic = true;
			CameraScaler tScaler = tUiCamera.GetComponent<CameraScaler>();
			tScaler.m_tCamera = tUiCamera.GetComponent<Camera>();
			tScaler.logicRef = tLogic;
			tScaler.m_fPortraitWidth = 10.8f;
			tScaler.m_fPortraitHeight = 19.2f;
			tScaler.m_fLandscapeWidth = 19.2f;
			tScaler.m_fLandscapeHeight = 10.8f;
			tLogic.shopCarCamera = new GameObject("ShopCarCamera", typeof(Camera));
			tLogic.shopCarCamera.transform.position = new Vector3(0f, -98f, -6f);
			tLogic.shopCarCamera.SetActive(false);

			// prefabs: children of an inactive container, never awake themselves
			s_tPrefabs = new GameObject("Prefabs").transform;
			s_tPrefabs.gameObject.SetActive(false);
			GameObject tDonut = Trigger(Art("Donut", s_tPrefabs, Vector3.one * 1.5f, typeof(Rigidbody), typeof(DonutFire)), "Donut", Vector3.one);
			Make("dShadow", tDonut.transform);
			GameObject tCaravan = Trigger(Art("Caravan", s_tPrefabs, new Vector3(1.5f, 1.5f, 3f), typeof(Rigidbody), typeof(CaravanController)), "Caravan", Vector3.one);
			GameObject tExplosion = Burst("Explosion", 2f);
			ExplosionPrefabs tDebris = Make("Debris", tExplosion.transform, typeof(ExplosionPrefabs)).GetComponent<ExplosionPrefabs>();
			DebrisItem tPiece = Art("DebrisPiece", s_tPrefabs, Vector3.one * 0.3f, typeof(Rigidbody), typeof(DebrisItem)).GetComponent<DebrisItem>();
			tPiece.minNumber = 2;
			tPiece.maxNumber = 4;
			tPiece.WeightVariation = 0.5f;
			tPiece.ScaleVariation = Vector3.one * 0.1f;
			tPiece.itemTransform = tPiece.transform;
			tDebris.m_tDebrisItems = new DebrisItem[] { tPiece };
			tLogic.DonutPrefab = tDonut;
			tLogic.caravanPrefab = tCaravan;
			tLogic.explosionPrefab = tExplosion;
			tLogic.DonutExplosionPrefab = Burst("DonutExplosion", 1f);
			tLogic.GameOverExplosionPrefab = Make("GameOverExplosion", s_tPrefabs, typeof(ParticleSystem));
			tLogic.SkidMarksPrefab = Make("SkidMarks", s_tPrefabs, typeof(TrailRenderer));
			tLogic.ChalkOutlinePrefab = Art("ChalkOutline", s_tPrefabs, Vector3.one);
			tLogic.GrannyPrefab = Trigger(Art("Granny", s_tPrefabs, Vector3.one, typeof(Rigidbody), typeof(GrannyWalk)), "Granny", Vector3.one);
			tLogic.GrannyPrefab.GetComponent<GrannyWalk>().logicRef = tLogic;
			tLogic.BaddyPrefab = Trigger(Art("Baddy", s_tPrefabs, Vector3.one, typeof(Rigidbody), typeof(BaddyWalk)), "Baddy", Vector3.one);
			tLogic.BaddyPrefab.GetComponent<BaddyWalk>().logicRef = tLogic;
			tLogic.BaddyPrefab.GetComponent<BaddyWalk>().Speed = 3f;

			// the core loop's tuning, as shipped
			tLogic.bSpawnCaravans = true;
			tLogic.bCollideCaravans = true;
			tLogic.maxRotateSpeedMultiplier = 200f;
			tLogic.waveSizeConfig = new int[] { 3, 5, 8, 12 };
			tLogic.caravanSpeedPerWaveConfig = new float[] { 2f, 2.5f, 3f, 3.5f };
			tLogic.GOboundry = new string[] { "You spun out!", "Too fast, too wide!" };
			tLogic.GOrobber = new string[] { "The caravans got to the donuts!", "Robbed!" };
			tLogic.GOgranny = new string[] { "Mind the granny!" };
			tLogic.AudioStuff = tAudio;
			tLogic.ftueCont = tFtue;

			// the UI: one canvas; UI_Controller and its managers sit on it
			GameObject tCanvasObject = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(UI_Controller), typeof(UI_ScreenManager),
				typeof(UI_ScoreManager), typeof(UI_CoinCounterManager), typeof(UI_MissionManager), typeof(UI_PauseManager), typeof(UI_ExtraChanceManager), typeof(UI_CharacterStoreManager));
			s_tCanvas = tCanvasObject.transform;
			((RectTransform)s_tCanvas).sizeDelta = new Vector2(1080f, 1920f);
			UI_Controller tUi = tCanvasObject.GetComponent<UI_Controller>();
			UI_ScreenManager tScreenManager = tCanvasObject.GetComponent<UI_ScreenManager>();
			UI_ScoreManager tScore = tCanvasObject.GetComponent<UI_ScoreManager>();
			UI_CoinCounterManager tCoins = tCanvasObject.GetComponent<UI_CoinCounterManager>();
			UI_MissionManager tMissions = tCanvasObject.GetComponent<UI_MissionManager>();
			UI_PauseManager tPause = tCanvasObject.GetComponent<UI_PauseManager>();
			UI_ExtraChanceManager tExtraChance = tCanvasObject.GetComponent<UI_ExtraChanceManager>();
			UI_CharacterStoreManager tCarStore = tCanvasObject.GetComponent<UI_CharacterStoreManager>();
			tUi.m_tCanvas = tCanvasObject.GetComponent<Canvas>();
			tUi.m_tScreenManager = tScreenManager;
			tUi.m_tScoreManager = tScore;
			tUi.m_tCoinCounterManager = tCoins;
			tUi.m_tMissionManager = tMissions;
			tUi.m_tPauseManager = tPause;
			tUi.m_tExtraChanceManager = tExtraChance;
			tUi.m_tCharacterStoreManager = tCarStore;
			tUi.FEBlurLayout = Ui("FEBlur", s_tCanvas);
			tUi.GeneralBlurLayout = Ui("GeneralBlur", s_tCanvas);
			tScreenManager.m_tDebugCanvas = Ui("DebugCanvas", s_tCanvas, typeof(Canvas)).GetComponent<Canvas>();
			tLogic.UICon = tUi;
			tLogic.CharacterStoreManager = tCarStore;

			// the items screens are made of, hidden until a screen shows them
			UI_ActivateBaseScreen tFrontEnd = Item("FrontEnd");
			UI_ActivateBaseScreen tTapToStart = Item("TapToStart");
			Press("PlayButton", tTapToStart.transform, () => tUi.ShowInterstitialAdAndStartTheGame(false));
			tTapToStart.m_tSetActiveEvent.AddListener(tNetworkGame.StartGame);
			UI_ActivateBaseScreen tHud = Item("HUD", tScore);
			tLogic.ScoreText = Label("ScoreText", tHud.transform, "0");
			tLogic.tapToStartAnim = Ui("TapToStartAnim", tHud.transform);
			tLogic.BestScoreStar = Ui("BestScoreStar", tHud.transform);
			tLogic.BestScoreStar.SetActive(false);
			tLogic.UI_GlowImages.Add(Ui("Glow", tHud.transform, typeof(Image)).GetComponent<Image>());
			GameObject tBest = Ui("BestScore", tHud.transform);
			tScore.m_tBestScoreObjects = new GameObject[] { tBest };
			tScore.m_tBestScoreText = Label("BestScoreText", tBest.transform, "0");
			tScore.m_tScoreText = tLogic.ScoreText;
			UI_ActivateBaseScreen tCoinHud = Item("CoinHUD", tCoins);
			tCoins.m_tCoinTarget = (RectTransform)Ui("CoinTarget", tCoinHud.transform).transform;
			tCoins.inGameCurrentSoftCurrencyText = Label("InGameCoins", tCoins.m_tCoinTarget, "0");
			tCoins.inGameTotalSoftCurrencyText = Label("TotalCoins", tCoins.m_tCoinTarget, "0");
			UI_ActivateBaseScreen tPauseItem = Item("Pause", tPause);
			tPause.m_tTimerText = Label("Timer", tPauseItem.transform);
			tPause.m_fTime = 3f;
			UI_ActivateBaseScreen tWatchAd = Item("WatchAd", tExtraChance);
			Press("ExtraChanceButton", tWatchAd.transform, tExtraChance.DoExtraChance);
			Press("NoThanksButton", tWatchAd.transform, tUi.ShowGameOver);
			UI_ActivateBaseScreen tResults = Item("Results", tMissions);
			UI_ActivateBaseScreen tCoinCounter = Item("CoinCounter");
			tCoins.m_tCounterText = Label("Counter", tCoinCounter.transform, "0");
			UI_ActivateBaseScreen tStoreItem = Item("CharacterStore", tCarStore);
			UI_ActivateBaseScreen tDailyReward = Item("DailyReward");
			UI_ActivateBaseScreen tFtueItem = Item("InteractiveFTUE");
			UI_ActivateBaseScreen tExtraChanceItem = Item("GameOver_ExtraChance");
			UI_ActivateBaseScreen tGatchaItem = Item("GameOver_Gatcha");
			// overlays that code shows and hides one by one
			UI_ActivateBaseScreen tRivalBar = Item("RivalBar");
			UI_ActivateBaseScreen tMissionBar = Item("MissionBar");
			UI_ActivateBaseScreen tResultsButtons = Item("ResultsButtons");
			Press("PlayAgainButton", tResultsButtons.transform, () => tUi.ShowInterstitialAdAndStartTheGame(false));
			UI_ActivateBaseScreen tChoicePopUp = Item("PopUpChoice");
			UI_ActivateBaseScreen tGenericPopUp = Item("PopUpGeneric");
			UI_ActivateBaseScreen[] tRatePopUps = { Item("PopUpRateUs"), Item("PopUp1Star"), Item("PopUp1StarThanks"), Item("PopUp5Star") };

			UI_ActivateScreens tCoreGame = Screens("CoreGameScreen", tHud, tCoinHud);
			UI_ActivateScreens tGameOver = Screens("GameOverScreen", tCoinHud, tResults, tCoinCounter);
			UI_ActivateScreens tStoreScreen = Screens("CharacterStoreScreen", tStoreItem);
			UI_ActivateScreens tFtueScreen = Screens("InteractiveFTUEScreen", tHud, tCoinHud, tFtueItem);
			tUi.m_tScreens = new UI_Controller.TScreen[]
			{
				Screen(EScreenType.FrontEnd, Screens("FrontEndScreen", tFrontEnd)),
				Screen(EScreenType.TapToStart, Screens("TapToStartScreen", tTapToStart)),
				Screen(EScreenType.CoreGame, tCoreGame),
				Screen(EScreenType.PauseScreen, Screens("PauseScreen", tPauseItem)),
				Screen(EScreenType.WatchAd, Screens("WatchAdScreen", tCoinHud, tWatchAd)),
				Screen(EScreenType.GameOver, tGameOver),
				Screen(EScreenType.GameOver_ExtraChance, Screens("GameOverExtraChanceScreen", tExtraChanceItem)),
				Screen(EScreenType.GameOver_Gatcha, Screens("GameOverGatchaScreen", tGatchaItem)),
				Screen(EScreenType.CharacterStore, tStoreScreen),
				Screen(EScreenType.DailyReward, Screens("DailyRewardScreen", tDailyReward)),
				Screen(EScreenType.InteractiveFTUE, tFtueScreen)
			};
			Screens("Overlays", tRivalBar, tMissionBar, tResultsButtons, tChoicePopUp, tGenericPopUp, tRatePopUps[0], tRatePopUps[1], tRatePopUps[2], tRatePopUps[3]);
			tUi.m_tCanvasScreens = s_tCanvas.GetComponentsInChildren<UI_ActivateBaseScreen>(true);

			// the results: scores, rival, mission, gatcha bar, free-gift state and promos
			Transform tPanel = tResults.transform;
			GameOverScoreEvent tScoreEvent = tResults.gameObject.AddComponent<GameOverScoreEvent>();
			tLogic.GOexplain = Label("GameOverReason", tPanel);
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
			tMissions.missionRewardTextInGame = Label("MissionReward", tMissionBar.transform);
			tMissions.missionProgressTextInGame = Label("MissionProgress", tMissionBar.transform);
			tMissions.coreLoopMission = tMissionBar;
			tMissions.logicRef = tLogic;
			tMissions.m_iCoins = 10;
			tMissions.m_tMissions.Add(Mission(ESaveDataKeyMission.CaravansHit, "MISSION_CARAVANS_HIT", false, 5, 15, 30));
			tMissions.m_tMissions.Add(Mission(ESaveDataKeyMission.TotalDonutsHit, "MISSION_TOTAL_DONUTS_HIT", false, 25, 100, 250));
			tMissions.m_tMissions.Add(Mission(ESaveDataKeyMission.DonutsHit, "MISSION_DONUTS_HIT", true, 5, 10, 20));

			ProgressBarGatcha tGatchaBar = Ui("GatchaBar", tPanel, typeof(ProgressBarGatcha)).GetComponent<ProgressBarGatcha>();
			tGatchaBar.ProgressBar = Ui("Fill", tGatchaBar.transform, typeof(Image)).GetComponent<Image>();
			tGatchaBar.ProgressBar.fillAmount = 0f;
			tGatchaBar.gatchaBarText = Label("Amount", tGatchaBar.transform);
			tGatchaBar.gatchaBarSubtitleObject = Translated("Subtitle", tGatchaBar.transform, tGatchaBar.gatchaBarSubtitleStringNotUnlockedAll);
			tGatchaBar.allCarsUnlockedImageObject = Ui("AllCarsUnlocked", tGatchaBar.transform);
			tGatchaBar.buttonShine = Ui("Shine", tGatchaBar.transform);
			tGatchaBar.GatchaButton = Press("GatchaButton", tGatchaBar.transform, null);
			tCoins.gatchaBarController = tGatchaBar;

			RewardScreenController tReward = new GameObject("RewardScreen", typeof(RewardScreenController)).GetComponent<RewardScreenController>();
			tReward.waitObject = Ui("FreeGiftWait", tPanel);
			tReward.timerText = Label("Timer", tReward.waitObject.transform);
			tReward.readyObject = Ui("FreeGiftReady", tPanel);
			tReward.caravanPrefab = Art("RewardCaravan", s_tPrefabs, new Vector3(1.5f, 1.5f, 3f));
			tReward.explosionPrefab = tExplosion;
			tReward.rewards = new int[] { 10, 20, 50 };
			tReward.caravanSpawnPoint = new GameObject("RewardCaravanSpawnPoint");
			tReward.caravanSpawnPoint.transform.position = new Vector3(0f, -200f, 0f);
			tReward.caravanCamera = new GameObject("RewardCaravanCamera", typeof(Camera));
			tReward.caravanCamera.SetActive(false);
			ResultsPromoController tPromo = Ui("Promos", tPanel, typeof(ResultsPromoController)).GetComponent<ResultsPromoController>();
			tPromo.rewardScreenCont = tReward;
			tPromo.charStoreMan = tCarStore;
			tPromo.donutDoublerPromoObject = Ui("DoublerPromo", tPromo.transform);
			tPromo.regularPromoObject = Ui("CarPromo", tPromo.transform);
			tPromo.regularCarIcon = Ui("Icon", tPromo.regularPromoObject.transform, typeof(Image)).GetComponent<Image>();
			tPromo.regularCarName = Label("Name", tPromo.regularPromoObject.transform);
			tPromo.regularCarPrice = Label("Price", tPromo.regularPromoObject.transform);
			tPromo.characterStoreRef = tStoreScreen;
			tCoins.resultsPromoCont = tPromo;

			PopUpChoiceController tChoice = tChoicePopUp.gameObject.AddComponent<PopUpChoiceController>();
			tChoice.PopUpChoiceScreen = tChoicePopUp;
			tChoice.headerObject = Translated("Header", tChoicePopUp.transform, "");
			tChoice.bodyObject = Translated("Body", tChoicePopUp.transform, "");
			tChoice.yesButtonObject = Translated("Yes", tChoicePopUp.transform, "");
			tChoice.noButtonObject = Translated("No", tChoicePopUp.transform, "");
			tChoice.coinCounterMan = tCoins;
			PopUpRateUsController tRate = new GameObject("PopUpRateUs", typeof(PopUpRateUsController)).GetComponent<PopUpRateUsController>();
			tRate.PopUpRateUsScreen = tRatePopUps[0];
			tRate.PopUp1StarScreen = tRatePopUps[1];
			tRate.PopUp1StarThanksScreen = tRatePopUps[2];
			tRate.PopUp5Screen = tRatePopUps[3];
			tRate.coinCounterMan = tCoins;
			PopUpGenericController tGeneric = new GameObject("PopUpGeneric", typeof(PopUpGenericController)).GetComponent<PopUpGenericController>();
			tGeneric.PopUpScreen = tGenericPopUp;
			tGeneric.header = Label("Header", tGenericPopUp.transform);
			tGeneric.body = Label("Body", tGenericPopUp.transform);
			tGeneric.charStoreMan = tCarStore;
			tGeneric.ftueCont = tFtue;

			tCoins.m_tHomingCoin = Ui("HomingCoin", s_tPrefabs, typeof(Image), typeof(UI_HomingCoin)).GetComponent<UI_HomingCoin>();
			tCoins.m_iStartingCoins = 10;
			tCoins.m_fDelay = 0.05f;
			tCoins.m_fTime = 0.5f;
			tCoins.inGameScreen = tCoreGame;
			tCoins.gameOverScreen = tGameOver;
			tCoins.coinCounter = tCoinCounter;
			tCoins.resultsButtons = tResultsButtons;
			tCoins.screenManager = tScreenManager;
			tCoins.popUpChoiceCont = tChoice;
			tCoins.popUpRateUsCont = tRate;
			tScoreEvent.popUpChoiceCont = tChoice;

			// the rival: shown in the run and on the results
			RivalManager tRival = new GameObject("RivalManager", typeof(RivalManager)).GetComponent<RivalManager>();
			tRival.logicRef = tLogic;
			tRival.scoreMan = tScore;
			tRival.fakeRivalNames = new string[] { "Jezza", "Hamster", "Captain Slow", "The Stig", "Burt" };
			tRival.coreLoopRival = tRivalBar;
			tRival.coreLoopRivalHeader = Label("Header", tRivalBar.transform);
			tRival.coreLoopRivalName = Label("Name", tRivalBar.transform);
			tRival.coreLoopRivalScore = Label("Score", tRivalBar.transform);
			tRival.resultsRival = Ui("ResultsRival", tPanel);
			tRival.resultsRival.SetActive(false);
			tRival.resultsRivalHeader = Label("Header", tRival.resultsRival.transform);
			tRival.resultsRivalName = Label("Name", tRival.resultsRival.transform);
			tRival.resultsRivalScore = Label("Score", tRival.resultsRival.transform);
			tScore.rivalMan = tRival;
			tLogic.rivalMan = tRival;

			BuildStore(tCarStore, tStoreItem.transform, tUiCamera.GetComponent<Camera>(), tPromo, tGeneric);
			tStore.m_tStoreEvent.AddListener(tCarStore.StoreEventCallback);
			GatchaManager tGatcha = new GameObject("GatchaManager", typeof(GatchaManager)).GetComponent<GatchaManager>();
			tGatcha.SpinPrices.AddRange(new int[] { 50, 100, 200, 400 });
			tGatcha.StoreManager = tCarStore;
			tGatcha.m_tGatchaButton = tGatchaBar.GatchaButton.gameObject;
			tGatcha.m_tPlayButton = tCarStore.m_tPlayButton;
			tGatcha.backButton = Press("BackButton", tStoreItem.transform, () => tUi.SwitchScreens(EScreenType.GameOver)).gameObject;
			tGatcha.Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

			// the tutorial's screen and its wiring
			tFtue.logicRef = tLogic;
			tFtue.uiCon = tUi;
			tFtue.screenManager = tScreenManager;
			tFtue.scoreManager = tScore;
			tFtue.FTUEscreen = tFtueScreen;
			tFtue.coreGameScreen = tCoreGame;
			tFtue.headerTextObject = Label("Header", tFtueItem.transform).gameObject;
			tFtue.subText1Object = Translated("SubText1", tFtueItem.transform, tFtue.pressInString);
			tFtue.subText2Object = Translated("SubText2", tFtueItem.transform, tFtue.pressOutString);
			tFtue.officeLabel = Ui("OfficeLabel", tFtueItem.transform);
			tFtue.interactiveFtueTransform = (RectTransform)Ui("CaravanLabels", tFtueItem.transform).transform;
			GameObject tLabel = Ui("CaravanLabel", s_tPrefabs, typeof(Image));
			Translated("Text", tLabel.transform, "");
			tFtue.caravanLabelPrefab = tLabel;
			tFtue.FtueAcceptableCaravanSpawnPoints = new int[] { 1, 3, 5, 7 };
			tFtue.caravanLabelColor = Color.white;

			// the app going to the background and back pauses the run (the pause countdown hears it here)
			ApplicationPauseManager tAppPause = new GameObject("ApplicationPauseManager", typeof(ApplicationPauseManager)).GetComponent<ApplicationPauseManager>();
			tAppPause.m_tPauseEvent.AddListener(tPause.ApplicationPause);
		}

		private static void AddSaveData()
		{
			SaveData tSave = new GameObject("SaveData", typeof(SaveData)).GetComponent<SaveData>();
			tSave.m_tSaveDataInfoMission = new SaveData.TSaveDataInfoMission[13];
			for (int i = 0; i < 13; i++)
			{
				tSave.m_tSaveDataInfoMission[i] = new SaveData.TSaveDataInfoMission { m_eKey = (ESaveDataKeyMission)i, m_sKey = "Mission_" + (ESaveDataKeyMission)i };
			}
			tSave.m_tSaveDataInfoString = Array.ConvertAll((ESaveDataKeyString[])Enum.GetValues(typeof(ESaveDataKeyString)), e => new SaveData.TSaveDataInfoString
			{
				m_eKey = e, m_sKey = e.ToString(), m_sDefault = e == ESaveDataKeyString.Player ? c_sDefaultCar : (e == ESaveDataKeyString.Offer ? "None" : "")
			});
			tSave.m_tSaveDataInfoInt = Array.ConvertAll((ESaveDataKeyInt[])Enum.GetValues(typeof(ESaveDataKeyInt)), e => new SaveData.TSaveDataInfoInt
			{
				m_eKey = e, m_sKey = e.ToString(), m_iDefault = e == ESaveDataKeyInt.Mission ? -1 : 0,
				m_bUseMin = e == ESaveDataKeyInt.Coins || e == ESaveDataKeyInt.BestScore, m_bSetToMin = e == ESaveDataKeyInt.Coins
			});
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
			tSettings.m_tFloatSettingsInfo.Add(new Settings.TFloatSetting { m_sSettingName = "DailyRewardTime", m_eSetting = EFloatSetting.DailyRewardTime, m_fDefault = 86400f });
			tSettings.m_tIntSettingsInfo.Add(new Settings.TIntSetting { m_sSettingName = "AdvertGamesUntilFirstAd", m_eSetting = EIntSetting.AdvertGamesUntilFirstAd, m_iDefault = 3 });
			tSettings.m_tIntSettingsInfo.Add(new Settings.TIntSetting { m_sSettingName = "AdvertGamesBetweenAd", m_eSetting = EIntSetting.AdvertGamesBetweenAd, m_iDefault = 2 });
			tSettings.m_tIntSettingsInfo.Add(new Settings.TIntSetting { m_sSettingName = "RateTimesToSkip", m_eSetting = EIntSetting.RateTimesToSkip, m_iDefault = 3 });
			tSettings.m_tBoolSettingsInfo.Add(new Settings.TBoolSetting { m_sSettingName = "AdvertsInterstitials", m_eSetting = EBoolSetting.AdvertsInterstitials, m_bDefault = true });
			tSettings.m_tBoolSettingsInfo.Add(new Settings.TBoolSetting { m_sSettingName = "DailyRewardRewardFirstDay", m_eSetting = EBoolSetting.DailyRewardRewardFirstDay, m_bDefault = true });
			tSettings.m_tBoolSettingsInfo.Add(new Settings.TBoolSetting { m_sSettingName = "DailyRewardResetIfMoreThanADay", m_eSetting = EBoolSetting.DailyRewardResetIfMoreThanADay, m_bDefault = false });
			tSettings.m_sUrlDownloadString = new Uri(System.IO.Path.Combine(Application.dataPath, "Settings.xml")).AbsoluteUri;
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
			return new AudioHandler.LocalAudioSource
			{
				m_sKey = sKey, m_tMixerGroup = tGroup, m_iSourcePoolSize = iPool, m_bLoop = bLoop, m_bMusic = bMusic, m_bPlayOnAwake = bMusic,
				m_tAudioClips = new AudioClip[] { new AudioClip { name = sKey, length = 0.5f } }
			};
		}

		// the car store: the cars' store items (prefabs), with the car each drives; the default car is owned
		private static void BuildStore(UI_CharacterStoreManager tStore, Transform tPanel, Camera tCamera, ResultsPromoController tPromo, PopUpGenericController tPopUp)
		{
			tStore.m_tAllHorseProperties.Add(Car(c_sDefaultCar, "The Estate", 0, true));
			tStore.m_tAllHorseProperties.Add(Car("Car_Hatchback", "The Hatchback", 150, false));
			tStore.m_tContentPanel = (RectTransform)Ui("Content", tPanel).transform;
			tStore.m_tArrows = new RectTransform[] { (RectTransform)Press("LeftArrow", tPanel, tStore.FakeLeftInput).transform, (RectTransform)Press("RightArrow", tPanel, tStore.FakeRightInput).transform };
			tStore.m_tPlayButton = Press("PlayButton", tPanel, null).gameObject;
			tStore.m_tBuyButton = Press("BuyButton", tPanel, tStore.BuyCharacterForCoins).gameObject;
			tStore.m_tBuyButtonText = Label("Price", tStore.m_tBuyButton.transform);
			tStore.buttonSubtitleObject = Translated("Subtitle", tPanel, "STORE_BUY");
			tStore.buySubtitleString = "STORE_BUY";
			tStore.ownedSubtitleString = "STORE_OWNED";
			tStore.m_tItemName = Label("Name", tPanel);
			tStore.m_tItemDescription = Label("Description", tPanel);
			tStore.progressText = Label("Progress", tPanel);
			tStore.progressTextLinguam = "STORE_CARS_OWNED";
			tStore.spinnyShine = Ui("SpinnyShine", tPanel);
			tStore.m_tCamera = tCamera;
			tStore.m_tCanvas = s_tCanvas.GetComponent<Canvas>();
			tStore.m_fScaleModifier = 0.7f;
			tStore.m_fSpacing = 0.2f;
			tStore.resultsPromoCont = tPromo;
			tStore.popUpCont = tPopUp;
		}

		private static UI_HorseProperties Car(string sName, string sTitle, int iCoinCost, bool bOwned)
		{
			GameObject tCar = Art(sName, s_tPrefabs, Vector3.one);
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
			UI_ActivateScreens tScreens = Ui(sName, s_tCanvas, typeof(UI_ActivateScreens)).GetComponent<UI_ActivateScreens>();
			tScreens.m_tItems = tItems;
			return tScreens;
		}

		// a screen item: saved inactive, shown and hidden by its screens; it ticks its managers while shown
		private static UI_ActivateBaseScreen Item(string sName, params UI_BaseManager[] tManagers)
		{
			UI_ActivateBaseScreen tItem = Ui(sName, s_tCanvas, typeof(UI_ActivateBaseScreen)).GetComponent<UI_ActivateBaseScreen>();
			tItem.gameObject.SetActive(false);
			tItem.m_tManagers = tManagers;
			return tItem;
		}

		private static GameObject Make(string sName, Transform tParent, params Type[] tTypes)
		{
			GameObject tObject = new GameObject(sName, tTypes);
			tObject.transform.SetParent(tParent, false);
			return tObject;
		}

		private static GameObject Ui(string sName, Transform tParent, params Type[] tTypes)
		{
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

		private static Button Press(string sName, Transform tParent, UnityAction tClick)
		{
			Button tButton = Ui(sName, tParent, typeof(Image), typeof(Button)).GetComponent<Button>();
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
			tObject.AddComponent<MeshRenderer>();
			tObject.transform.localScale = vScale;
			return tObject;
		}

		// an explosion's particles, gone once they have played
		private static GameObject Burst(string sName, float fDuration)
		{
			GameObject tObject = Make(sName, s_tPrefabs, typeof(ParticleSystem), typeof(ExplosionDestroy));
			ParticleSystem tParticles = tObject.GetComponent<ParticleSystem>();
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
			tBox.size = vSize;
			return tObject;
		}
	}
}

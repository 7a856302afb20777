using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	// The Game scene's missions that count unlocks, shares and rates, the options screen, rate us with its star
	// pop-ups, and share.
	public static partial class GameScene
	{
		static partial void AddMissionsAndOptions()
		{
			// drawn with the run's missions from those with a target left; the in-run bar sets its texts when shown
			s_tUi.m_tMissionManager.m_tMissions.InsertRange(0, new[]
			{
				Mission(ESaveDataKeyMission.Unlocks, "MISSION_UNLOCKS", false, 2), Mission(ESaveDataKeyMission.Shared, "MISSION_SHARED", false, 1),
				Mission(ESaveDataKeyMission.Rated, "MISSION_RATED", false, 1)
			});
			// The mission bar was made by Item with no managers; this gives it the mission
			// manager.
			Find("MissionBar").m_tManagers = new UI_BaseManager[] { s_tUi.m_tMissionManager };
			AddOptions();
			AddRateUs();
			AddShare();
			// Collected again because this method added screens and items after AddUi collected
			// them.
			s_tUi.m_tCanvasScreens = s_tCanvas.GetComponentsInChildren<UI_ActivateBaseScreen>(true);
		}

		// the options screen, opened from the tap-to-start screen; its manager sits on the canvas
		private static void AddOptions()
		{
			UI_OptionsManager tOptions = s_tCanvas.gameObject.AddComponent<UI_OptionsManager>();
			Transform tPanel = Item("Options", tOptions).transform;
			// AddOptions runs after AddUi, so the TapToStart item it wires below already exists.
			UI_ActivateScreens tScreen = Screens("OptionsScreen", tPanel.GetComponent<UI_ActivateBaseScreen>());
			tOptions.m_tEnabledDefault = new Sprite { name = "EnabledDefault" };
			tOptions.m_tEnabledPressed = new Sprite { name = "EnabledPressed" };
			tOptions.m_tDisabledDefault = new Sprite { name = "DisabledDefault" };
			tOptions.m_tDisabledPressed = new Sprite { name = "DisabledPressed" };
			tOptions.m_tMusic = Option("Music", tPanel, tOptions.ToggleMusic);
			tOptions.m_tSfx = Option("Sfx", tPanel, tOptions.ToggleSfx);
			tOptions.m_tVibrations = Option("Vibrations", tPanel, tOptions.ToggleVibrations);
			tOptions.m_tNotifications = Option("Notifications", tPanel, tOptions.ToggleNotifications);
			// The notifications button gets an extra "Off" child beside its icon.
			Ui("Off", tOptions.m_tNotifications.m_tButton.transform);
			tOptions.m_tVersionText = Label("Version", tPanel);
			Press("RateButton", tPanel, s_tUi.Rate);
			Press("RestoreButton", tPanel, tOptions.RestorePurchases);
			Press("PrivacyButton", tPanel, () => tOptions.OpenURL("https://www.studio.example/privacy"));
			Press("CloseButton", tPanel, () => tScreen.HideScreens(false));
			Press("OptionsButton", Find("TapToStart").transform, () => tScreen.ShowScreens(false));
		}

		// an option's button, with its icon as the first child
		private static UI_OptionsManager.TOption Option(string sName, Transform tParent, UnityAction tClick)
		{
			Button tButton = Press(sName + "Button", tParent, tClick);
			return new UI_OptionsManager.TOption
			{
				m_tButton = tButton, m_tImage = Ui("Icon", tButton.transform, typeof(Image)).GetComponent<Image>(), m_bBackground = true,
				m_tEnabledSprite = new Sprite { name = sName + "On" }, m_tDisabledSprite = new Sprite { name = sName + "Off" }
			};
		}

		// rate us: the store link, and the star pop-ups (made with the results) with their stars and buttons
		private static void AddRateUs()
		{
			new GameObject("RateManager", typeof(RateManager));
			PopUpRateUsController tRate = s_tUi.m_tCoinCounterManager.popUpRateUsCont;
			tRate.SelectedStarColour = new Color(1f, 0.8f, 0f, 1f);
			tRate.UnselectedStarColour = Color.white;
			// Stars are numbered 1 to 5 in creation order.
			for (int i = 1; i <= 5; i++)
			{
				UI_RateStar tStar = Ui("Star" + i, tRate.PopUpRateUsScreen.transform, typeof(Image), typeof(UI_RateStar)).GetComponent<UI_RateStar>();
				tStar.RateUsController = tRate;
				tStar.StarNumber = i;
			}
			// Listeners run in the order they are added: dismissing the pop-up comes before the
			// results buttons are shown again.
			Press("NotNowButton", tRate.PopUpRateUsScreen.transform, tRate.DismissPopup).onClick.AddListener(() => tRate.coinCounterMan.ChangeResultsButtonDisplay(true));
			Press("RateButton", tRate.PopUp5Screen.transform, tRate.OpenAppStoreReviewPage).onClick.AddListener(tRate.Dismiss5StarPopup);
			Press("NoThanksButton", tRate.PopUp5Screen.transform, tRate.Dismiss5StarPopup);
			Button tFeedback = Press("FeedbackButton", tRate.PopUp1StarScreen.transform, tRate.SendFeedback);
			// Feedback sends first, then dismisses the pop-up, then shows the thanks pop-up.
			tFeedback.onClick.AddListener(tRate.Dismiss1StarPopup);
			tFeedback.onClick.AddListener(tRate.Show1StarThanksPopUp);
			Press("OkButton", tRate.PopUp1StarThanksScreen.transform, tRate.Dismiss1StarThanksPopup);
		}

		// share: the results' share buttons (image and text, text only); the screenshot is taken by its own camera of its own canvas
		private static void AddShare()
		{
			ShareManager tShare = new GameObject("ShareManager", typeof(ShareManager)).GetComponent<ShareManager>();
			tShare.screenShotCamera = Place("ShareCamera", new Vector3(0f, 0f, -10f), typeof(Camera)).GetComponent<Camera>();
			// Inactive from the start, so this camera does not render with the game.
			tShare.screenShotCamera.gameObject.SetActive(false);
			tShare.shareCanvas = new GameObject("ShareCanvas", typeof(RectTransform), typeof(Canvas));
			// Inactive too, so the share canvas never shows over the game's UI.
			tShare.shareCanvas.SetActive(false);
			tShare.score = Label("Score", tShare.shareCanvas.transform);
			tShare.carName = Label("CarName", tShare.shareCanvas.transform);
			tShare.CarImage = Ui("CarImage", tShare.shareCanvas.transform, typeof(Image)).GetComponent<Image>();
			Press("ShareButton", Find("ResultsButtons").transform, s_tUi.ShareImageAndText);
			Press("ShareTextButton", Find("ResultsButtons").transform, s_tUi.ShareText);
		}
	}
}

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Host
{
	// The Game scene's store and rewards: the cars for coins, cash and gatcha, the in-app products, the gatcha
	// button, the daily wheel on the tap-to-start screen, the free-gift caravan's screen, the results promos and popups.
	public static partial class GameScene
	{
		static partial void AddStoreAndRewards()
		{
			UI_CharacterStoreManager tStore = s_tUi.m_tCharacterStoreManager;
			AddStoreCars(tStore);
			AddStoreProducts(tStore);
			AddGatchaButton();
			AddDailyWheel(tStore);
			AddFreeGift();
			AddIapPopUps();
			s_tUi.m_tCanvasScreens = s_tCanvas.GetComponentsInChildren<UI_ActivateBaseScreen>(true);
		}

		// the cars after the first two: one more for coins, one for cash (both in the gatcha), the donut doubler for cash only;
		// the store's carousel settings, its buttons (select and play, buy for coins or for cash, back) and the way in from the results
		private static void AddStoreCars(UI_CharacterStoreManager tStore)
		{
			UI_HorseProperties tCamper = Car("Car_Camper", "The Camper", 300, false);
			tCamper.m_iRarity = 2;
			tCamper.m_fGatchaProbability = 0.5f;
			UI_HorseProperties tLimo = CashCar("Car_Limo", "The Limo", "Car_Limo", false);
			tLimo.m_iRarity = 3;
			tLimo.m_fGatchaProbability = 0.25f;
			tStore.m_tAllHorseProperties.AddRange(new UI_HorseProperties[] { tCamper, tLimo, CashCar("Car_DonutVan", "The Donut Van", "Car_DonutDoubler", true) });
			tStore.m_fSnapThreshold = 50f;
			tStore.m_fFriction = 1000f;
			tStore.m_fSnapSpeed = 2f;
			tStore.m_fMomentum = 1f;
			tStore.m_fMoveThreshold = 20f;
			tStore.m_tPlayButton.GetComponent<Button>().onClick.AddListener(() =>
			{
				tStore.SwitchToCharacter();
				s_tLogic.DestroyShopCar();
				s_tUi.ShowInterstitialAdAndStartTheGame(false);
			});
			Button tCash = Press("CashButton", tStore.m_tBuyButton.transform, tStore.BuyCharacterForCash);
			tStore.m_tBuyButtonText.transform.SetParent(tCash.transform, false);
			Object.FindObjectOfType<GatchaManager>().backButton.GetComponent<Button>().onClick.AddListener(s_tLogic.DestroyShopCar);
			Press("StoreButton", Find("ResultsButtons").transform, () => s_tUi.SwitchScreens(EScreenType.CharacterStore));
		}

		// a car for cash: its in-app product's name, in the case the store's data keeps it; unlocked for coins only at a price out of reach
		private static UI_HorseProperties CashCar(string sName, string sTitle, string sIapName, bool bDoubler)
		{
			UI_HorseProperties tCar = Car(sName, sTitle, 5000, false);
			tCar.m_sIapName = sIapName;
			tCar.m_bInAppPurchase = true;
			tCar.m_eProductType = ProductType.NonConsumable;
			tCar.m_sCashCost = "$1.99";
			tCar.m_bDonutDoubler = bDoubler;
			tCar.m_fGatchaProbability = bDoubler ? 0f : 1f;
			return tCar;
		}

		// the in-app products are the cash cars; restoring them is the options screen's
		private static void AddStoreProducts(UI_CharacterStoreManager tStore)
		{
			Object.FindObjectOfType<StoreManager>().m_tIapProducts = tStore.m_tAllHorseProperties.FindAll(c => c.m_bInAppPurchase).ConvertAll(c => new StoreManager.TIapProduct { m_eProductType = c.m_eProductType, m_sIapName = c.m_sIapName }).ToArray();
		}

		// the results' gatcha button: its price, pressable when it can be paid. It has no click of its own: the bar is full
		// whenever it can be paid, and the bar's own count then goes to the gatcha (ProgressBarGatcha.Update)
		private static void AddGatchaButton()
		{
			ProgressBarGatcha tBar = s_tUi.m_tCoinCounterManager.gatchaBarController;
			GatchaButton tButton = tBar.GatchaButton.gameObject.AddComponent<GatchaButton>();
			tButton.GatchCostText = Label("Cost", tButton.transform);
		}

		// the daily wheel: its button and timer on the tap-to-start screen (whose item ticks the wheel), the wheel on the
		// daily-reward screen, six segments with their rewards, the cars it may give
		private static void AddDailyWheel(UI_CharacterStoreManager tStore)
		{
			UI_DailyRewardManager tWheel = new GameObject("DailyRewardManager", typeof(UI_DailyRewardManager)).GetComponent<UI_DailyRewardManager>();
			UI_ActivateBaseScreen tTapToStart = Find("TapToStart");
			tTapToStart.m_tManagers = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(tTapToStart.m_tManagers, tWheel));
			tWheel.m_tDailyRewardScreen = Ui("DailyRewardPanel", tTapToStart.transform);
			tWheel.m_tDailyRewardObjects = new GameObject[] { Press("DailyRewardButton", tWheel.m_tDailyRewardScreen.transform, tWheel.TriggerScreen).gameObject };
			tWheel.m_tTimerObjects = new GameObject[] { Ui("DailyRewardTimer", tWheel.m_tDailyRewardScreen.transform) };
			tWheel.m_tTimerText = Label("Timer", tWheel.m_tTimerObjects[0].transform);
			tWheel.m_eState = UI_DailyRewardManager.EDailyRewardState.Timer;

			UI_ActivateBaseScreen tScreen = Find("DailyReward");
			tScreen.m_tSetActiveEvent.AddListener(tWheel.SetActive);
			tScreen.m_tSetInactiveEvent.AddListener(tWheel.SetInactive);
			tWheel.m_tBackground = tScreen.gameObject.AddComponent<Image>();
			tWheel.m_tSpinner = (RectTransform)Ui("Spinner", tScreen.transform).transform;
			EDailyRewardItem[] tSegments = { EDailyRewardItem.Coins10, EDailyRewardItem.Coins25, EDailyRewardItem.Car, EDailyRewardItem.Coins50, EDailyRewardItem.FreeSpin, EDailyRewardItem.Coins100 };
			tWheel.m_tDailyRewardItems = new UI_DailyRewardItem[tSegments.Length];
			for (int i = 0; i < tSegments.Length; i++)
			{
				UI_DailyRewardItem tItem = tWheel.m_tDailyRewardItems[i] = Ui("Segment" + i, tWheel.m_tSpinner, typeof(Image), typeof(UI_DailyRewardItem)).GetComponent<UI_DailyRewardItem>();
				tItem.m_eDailyRewardItem = tSegments[i];
				tItem.transform.localEulerAngles = new Vector3(0f, 0f, i * 360f / tSegments.Length);
			}
			tWheel.m_tDailyRewards = new UI_DailyRewardManager.TDailyReward[]
			{
				WheelReward(EDailyRewardItem.Coins10, 10), WheelReward(EDailyRewardItem.Coins25, 25), WheelReward(EDailyRewardItem.Coins50, 50), WheelReward(EDailyRewardItem.Coins100, 100),
				new UI_DailyRewardManager.TDailyReward { m_eItem = EDailyRewardItem.Car, m_sRewardText = "You won {0}!", m_sBackupText = "{0} is yours already: {1} coins!", m_sButtonText = "Claim", m_iReward = 50, m_bGatcha = true },
				new UI_DailyRewardManager.TDailyReward { m_eItem = EDailyRewardItem.FreeSpin, m_sRewardText = "Free spin!", m_sButtonText = "Spin again", m_bFreeSpin = true }
			};
			tWheel.m_tSpinObjects = new GameObject[] { Press("SpinButton", tScreen.transform, tWheel.Spin).gameObject };
			tWheel.m_tClaimObjects = new GameObject[] { Press("ClaimButton", tScreen.transform, tWheel.Claim).gameObject };
			tWheel.m_tButtonText = Label("Text", tWheel.m_tClaimObjects[0].transform);
			tWheel.m_tRewardText = Label("RewardText", tScreen.transform);
			tWheel.m_tAllHorseProperties = new System.Collections.Generic.List<UI_HorseProperties>(tStore.m_tAllHorseProperties);
			tWheel.m_fSpinStartVelocity = 20f;
			tWheel.m_fSpinRandom = 5f;
			tWheel.m_fSpinDecay = 0.005f;
			tWheel.m_fThreshold = 0.1f;
			tWheel.m_iCoins = 10;
			s_tUi.m_tParticles = Ui("Particles", s_tCanvas, typeof(ParticleSystem), typeof(UI_Particles)).GetComponent<UI_Particles>();
			s_tUi.m_iNumParticles = 20;
		}

		private static UI_DailyRewardManager.TDailyReward WheelReward(EDailyRewardItem eItem, int iCoins)
		{
			return new UI_DailyRewardManager.TDailyReward { m_eItem = eItem, m_sRewardText = "{0} coins!", m_sButtonText = "Collect", m_iReward = iCoins };
		}

		// the free gift: the ready sign on the results opens its screen, where the caravan drops in, is smashed and gives coins
		private static void AddFreeGift()
		{
			ResultsPromoController tPromo = s_tUi.m_tCoinCounterManager.resultsPromoCont;
			RewardScreenController tReward = tPromo.rewardScreenCont;
			UI_ActivateBaseScreen tGift = Item("FreeGift");
			UI_ActivateScreens tScreen = Screens("FreeGiftScreen", tGift);
			tReward.triggerButton = Press("SmashButton", tGift.transform, tReward.TriggerButton);
			tReward.backButton = Press("CollectButton", tGift.transform, tReward.ExitButton);
			tReward.rewardParent = Ui("Reward", tGift.transform);
			tReward.rewardParent.SetActive(false);
			tReward.rewardText = Label("Amount", tReward.rewardParent.transform, "X");
			Press("FreeGiftButton", tReward.readyObject.transform, () =>
			{
				tPromo.SetJustCollectedReward(true);
				s_tUi.m_tScreenManager.SwitchScreens(tScreen);
				tReward.EnterRewardScreen();
			});

			Press("DoublerPromoButton", tPromo.donutDoublerPromoObject.transform, () =>
			{
				tPromo.SetJustViewedDoubler(true);
				s_tUi.SwitchScreens(EScreenType.CharacterStore);
			});
			Press("CarPromoButton", tPromo.regularPromoObject.transform, tPromo.RegularPromoClick);
			foreach (GameObject tHidden in new GameObject[] { tReward.readyObject, tReward.waitObject, tPromo.donutDoublerPromoObject, tPromo.regularPromoObject })
			{
				tHidden.SetActive(false);
			}
			tPromo.CarsToPromote.AddRange(s_tUi.m_tCharacterStoreManager.m_tAllHorseProperties.FindAll(c => c.m_bInAppPurchase && !c.m_bDonutDoubler));
		}

		// the info popups: the in-app warning on the first tap-to-start, the remove-ads info from its button; the push ask's answers
		private static void AddIapPopUps()
		{
			PopUpGenericController tGeneric = s_tUi.m_tCharacterStoreManager.popUpCont;
			tGeneric.IAPWarningHeaderString = "In-app purchases";
			tGeneric.IAPWarningBodyString = "Some cars can be bought with real money.";
			tGeneric.RemoveAdsInfoHeaderString = "No more ads";
			tGeneric.RemoveAdsInfoBodyString = "Buy any car and the ads are gone for good.";
			tGeneric.CoinDoublerBoughtHeaderString = "Donut doubler!";
			tGeneric.CoinDoublerBoughtBodyString = "Every donut now counts twice, and the ads are gone.";
			tGeneric.OtherIAPBoughtHeaderString = "Thank you!";
			tGeneric.OtherIAPBoughtBodyString = "Your new car is ready, and the ads are gone.";
			Press("PopUpOkButton", tGeneric.PopUpScreen.transform, tGeneric.DismissPopup);
			UI_ActivateBaseScreen tTapToStart = Find("TapToStart");
			tTapToStart.m_tSetActiveEvent.AddListener(tGeneric.CheckToShowIAPWarningPopup);
			Press("NoAdsButton", tTapToStart.transform, tGeneric.CheckToShowRemoveAdsPopup).gameObject.AddComponent<UI_NoAdButton>();

			PopUpChoiceController tChoice = s_tUi.m_tCoinCounterManager.popUpChoiceCont;
			foreach (GameObject tAnswer in new GameObject[] { tChoice.yesButtonObject, tChoice.noButtonObject })
			{
				tAnswer.AddComponent<Button>().onClick.AddListener(tChoice.DismissPopup);
			}
		}
	}
}

using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

using UnityShared.Analytics;

// Handles switching what to promote in reward screen (donut boost, car IAP or wait for timer) 
public class ResultsPromoController : MonoBehaviour {

	/// <summary>
	/// Chooses what the results screen shows: the daily reward when it is ready, otherwise the
	/// doubler promo, a locked car IAP promo, or a countdown.
	/// </summary>
	[Header("Manager and controller references")]
	public RewardScreenController rewardScreenCont;
    public UI_CharacterStoreManager charStoreMan;

    [Header("UI references")]
    public GameObject donutDoublerPromoObject;
	public GameObject regularPromoObject;
	public Image regularCarIcon;
	public Text regularCarName;
	public Text regularCarPrice;
	public UI_ActivateScreens characterStoreRef;
	public bool bJustViewedDoubler = false;
	public bool bJustCollectedReward = false;

	[Header("Regular IAP promo tweakables")]
	public List<UI_HorseProperties> CarsToPromote;
	private List<UI_HorseProperties> CarsAlreadyPromoted = new List<UI_HorseProperties>();
	private UI_HorseProperties SelectedPromoCar;
    public string sCarToShow = string.Empty;
	private bool bOwnsDonutDoubler = false;
	private int timesShownDoublerPromo = 0;

    [Header("Donut doubler promo tweakables")]
    public int maxConsecutiveShows = 4; 
	public float alwaysShowRewardTimeSeconds = 300.0f; // Seconds
	public bool bJustStartedGame = true; //Should only play once in a game, and not after playing gatcha

    void Start() {

            // Restored so the consecutive doubler-show count carries across sessions.
            timesShownDoublerPromo = SaveData.Instance.GetInt(ESaveDataKeyInt.ConsecutiveResultsDoublerPromoShows);
    }

    public void SetJustViewedDoubler(bool bActive)
	{
		if (bActive)
		{
			AnalyticsManager.Get().SendEvent(new GenericEvent("Clicked Results Doubler Promo"));
        }

		bJustViewedDoubler = bActive;
	}

	public void SetJustCollectedReward(bool bActive)
	{
		bJustCollectedReward = bActive;
	}

    public void CheckToShowRewardBar()
	{
		// If there's an actual daily reward ready, than show that
		if (rewardScreenCont.IsRewardReady())
		{
			// Hide promos
			donutDoublerPromoObject.SetActive(false);
			regularPromoObject.SetActive(false);
			rewardScreenCont.SetRewardState(RewardScreenController.ERewardState.Ready);
		}
		else 
		{
			// Get whether player owns donut doubler IAP and for how long until daily reward is ready
			bOwnsDonutDoubler = SaveData.Instance.GetBool(ESaveDataKeyBool.OwnsDoubler);
			// DateTime.Parse throws if the saved day string is null or not a date.
			System.DateTime parsedDay = System.DateTime.Parse(SaveData.Instance.GetString(ESaveDataKeyString.DailyRewardDay), CultureInfo.InvariantCulture);
			System.TimeSpan timeSpanSinceDay = System.DateTime.UtcNow.Subtract(parsedDay);
			// Seconds left until the next daily reward. For example, 86400 - 86100 elapsed = 300,
			// which is not above the default 300, so only the timer shows.
			float seconds = rewardScreenCont.GetDailyRewardTime() - (float)timeSpanSinceDay.TotalSeconds;

            // If player already owns donut doubler, show promo for regular car IAPs
            if (bOwnsDonutDoubler == true)
			{
                // If a car was found to promote, present that
                if (seconds > alwaysShowRewardTimeSeconds && GetCarToPromote())
				{
					rewardScreenCont.SetRewardState(RewardScreenController.ERewardState.Hidden);
					donutDoublerPromoObject.SetActive(false);
					regularPromoObject.SetActive(true);
				}
				// Otherwise just show a non-clickable countdown for the next daily reward
				else
				{
                    donutDoublerPromoObject.SetActive(false);
					regularPromoObject.SetActive(false);
					rewardScreenCont.SetRewardState(RewardScreenController.ERewardState.Timer);
                }
				
				// Clears the one-shot flags after every result in this branch.
				SetJustViewedDoubler(false);
				SetJustCollectedReward(false);
				bJustStartedGame = false;
			}
			// Else if not, show donut doubler promo unless player has already watched/bought it or have already collected a daily reward
			else 
			{
                // The doubler promo shows at most maxConsecutiveShows times in a row. It is
                // skipped right after viewing the doubler or collecting a reward, and when the
                // reward is close.
                if ((timesShownDoublerPromo < maxConsecutiveShows) && bJustViewedDoubler == false && bJustCollectedReward == false && seconds > alwaysShowRewardTimeSeconds) // CRM
                {
                    rewardScreenCont.SetRewardState(RewardScreenController.ERewardState.Hidden);
                    donutDoublerPromoObject.SetActive(true);

                    // This logic will show the doubler screen a few times, then go on to the normal IAP cars
                    timesShownDoublerPromo += 1;
                    // Saved on each show so the streak survives restarts.
                    SaveData.Instance.SetInt(ESaveDataKeyInt.ConsecutiveResultsDoublerPromoShows, timesShownDoublerPromo);


                }
                else
				{
                    // If a car was found to promote, present that
                    if (seconds > alwaysShowRewardTimeSeconds && GetCarToPromote())
					{
						rewardScreenCont.SetRewardState(RewardScreenController.ERewardState.Hidden);
						donutDoublerPromoObject.SetActive(false);
						regularPromoObject.SetActive(true);
					}
					// Otherwise just show countdown until player can claim the next daily reward
					else
					{
                        donutDoublerPromoObject.SetActive(false);
						regularPromoObject.SetActive(false);
						rewardScreenCont.SetRewardState(RewardScreenController.ERewardState.Timer);
					}

                    // Set/reset values
                    SetJustViewedDoubler(false);
					SetJustCollectedReward(false);
					bJustStartedGame = false;

                    // Once the cap is reached, the next call lands here, shows a car or the timer,
                    // and restarts the count. With the defaults this gives four doubler shows,
                    // then one other result.
                    if (timesShownDoublerPromo >= maxConsecutiveShows)
                    {
                        timesShownDoublerPromo = 0;
                        SaveData.Instance.SetInt(ESaveDataKeyInt.ConsecutiveResultsDoublerPromoShows, timesShownDoublerPromo);
                    }
                }

			}
		}
	}

	bool GetCarToPromote()
	{
		// First find if any cars are LOCKED, so it has something to promote
		bool bLockedCars = false;
		bool bFoundCarToPromote = false;
		List<UI_HorseProperties> LockedCars = new List<UI_HorseProperties>();
		foreach (var car in CarsToPromote)
		{
			if (charStoreMan.CheckIfCarIsUnlocked(car) == false)
			{
				LockedCars.Add(car);
				bLockedCars = true;
			}
		}

		// If there are locked cars, find one to promote
		if (bLockedCars == true)
		{
            // First find out how many locked cars there are in the first place for control-naught-check case
            int totalAvailableCars = LockedCars.Count;
			// Only enter loop until either all cars shown or a valid car that has not been shown yet is found
			int protectStop = 0;
			// Each pass either picks an unpromoted car or removes an already-promoted one. The
			// loop therefore ends within the initial locked count.
			while (bFoundCarToPromote == false && protectStop < totalAvailableCars)
			{
				// The integer Random.Range excludes its upper bound, so the index stays inside
				// LockedCars even as it shrinks.
				int randomCar = Random.Range(0, LockedCars.Count);
				if (CarsAlreadyPromoted.Contains(LockedCars[randomCar]) == false)
				{
					SelectRegularIAPCar(LockedCars[randomCar]);
					CarsAlreadyPromoted.Add(LockedCars[randomCar]);
					bFoundCarToPromote = true;
				}
				else
				{
					LockedCars.Remove(LockedCars[randomCar]);
				}

				protectStop++;
			}

			// If protectStop breaks the loop without having found a valid car to promote, reset CarsAlreadyPromoted
			if (protectStop >= totalAvailableCars && bFoundCarToPromote == false)
			{
				// Every locked car has already been promoted, so the history restarts for the next
				// call. This call still returns false and shows the timer.
				CarsAlreadyPromoted.Clear();
			}
		}

		return bFoundCarToPromote;
	}

    void SelectRegularIAPCar(UI_HorseProperties carToSelect)
    {
        // Uses the first image. A null sprite leaves the previously shown icon in place.
        Sprite icon = carToSelect.m_tImages[0].sprite;
        if (icon != null)
        {
            regularCarIcon.sprite = icon;
        }
        regularCarName.text = carToSelect.m_sName;
        regularCarPrice.text = StoreManager.Instance.GetPriceStringForIAP(carToSelect.m_sIapName);
        SelectedPromoCar = carToSelect;
    }

	public void RegularPromoClick()
	{
		AnalyticsManager.Get().SendEvent(new GenericEvent("Clicked Results IAP Promo"));
        // The prefab name is copied before the selection is cleared and the store screen is
        // opened.
        sCarToShow = SelectedPromoCar.m_sPrefabName; 
		SelectedPromoCar = null;
		UI_Controller.Instance.m_tScreenManager.SwitchScreens(characterStoreRef);
	}

	public void HideAllPromos()
	{
		rewardScreenCont.SetRewardState(RewardScreenController.ERewardState.Hidden);
		donutDoublerPromoObject.SetActive(false);
		regularPromoObject.SetActive(false);
	}
}

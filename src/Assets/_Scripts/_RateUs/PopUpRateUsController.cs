/*
 * Decides when to show the rate-us flow and moves the player between its screens. Awake resets the
 * saved rating state whenever Application.version differs from the stored version, then caches
 * that state. CheckToShowRateUsDialog applies the gates, records each ask in save data and sends
 * an analytics event. The star screens and dismiss methods are called from outside. A low-rating
 * dismissal or opening the store page sets a flag that blocks further asks until the version
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityShared.Analytics;

// This code controls the rate us pop-ups
public class PopUpRateUsController : MonoBehaviour
{
    [Header("General")]
    public UI_ActivateBaseScreen PopUpRateUsScreen;
    public UI_ActivateBaseScreen PopUp1StarScreen;
    public UI_ActivateBaseScreen PopUp1StarThanksScreen;
    public UI_ActivateBaseScreen PopUp5Screen;
    public UI_CoinCounterManager coinCounterMan;
    public Color SelectedStarColour;
    public Color UnselectedStarColour;
    public bool bDebugOn = false;
    
    [Header("Rate US ask criteria")]
    public int requiredPlaytimeSeconds = 900;
    public int requiredCoreLoopsPlayedThisSession = 2;
    public int requiredIncentivisedAdsWatchedTotal = 1;
    public int requiredMinScore = 15;
    
    private bool bRatedThisVersion = false;
    private bool bRated3StarsOrLess = false;
    private int iAttempts;
    private int iLastTimeAskedTimestamp;

    void Awake ()
    {
        string sCurrentVersion = Application.version;

        // Never asked since a new version has been released
        if (sCurrentVersion.CompareTo(SaveData.Instance.GetString(ESaveDataKeyString.RateUsVersion, string.Empty)) != 0) 
        {
            // The attempt count and both rating flags are reset, but RateUsTimeStamp is kept, so
            // the 24-hour gap still applies across an update.
            SaveData.Instance.SetString(ESaveDataKeyString.RateUsVersion, sCurrentVersion);
            SaveData.Instance.SetBool(ESaveDataKeyBool.RatedThisVersion, false);
            SaveData.Instance.SetBool(ESaveDataKeyBool.Rated3StarsOrLess, false);
            SaveData.Instance.SetInt(ESaveDataKeyInt.RateUsAttempts, 0);
        }
        
        bRatedThisVersion = SaveData.Instance.GetBool(ESaveDataKeyBool.RatedThisVersion);
        bRated3StarsOrLess = SaveData.Instance.GetBool(ESaveDataKeyBool.Rated3StarsOrLess);
        iAttempts = SaveData.Instance.GetInt(ESaveDataKeyInt.RateUsAttempts);
        iLastTimeAskedTimestamp = SaveData.Instance.GetInt(ESaveDataKeyInt.RateUsTimeStamp);
    }
    
    public bool CheckToShowRateUsDialog()
    {
        if (bDebugOn == true)
        {
            ShowRateUsPopup();
            return true;
        }
        
        // Playtime combines the stored analytics total with the seconds since this launch.
        int iTotalGameTime = AnalyticsManager.Get().m_analyticsData.totalGameTime;
        int iIncentivisedAdsWatched = SaveData.Instance.GetInt(ESaveDataKeyInt.IncentivisedAdsWatched);

        int iCurrentGameTime = (int)Time.realtimeSinceStartup;
        int iNumCoreLoopsPlayedThisSession = UI_Controller.Instance.coreLoopsThisSession;
        int curScore = UI_Controller.Instance.m_tScoreManager.GetScore();

        // This is compared with 24*60*60 = 86400 below, so a second ask needs more than a day
        // since the first.
        int iSecondsSinceLastTimeAsked = (int)HelperUtils.UnixTimeStamp() - iLastTimeAskedTimestamp;
		// FTUEset is inverted here, so the gate passes only while that saved flag is false.
		bool bFTUECompleted = !SaveData.Instance.GetBool(ESaveDataKeyBool.FTUEset);

        if  (bRatedThisVersion == false                                     //Playeer has not rated the game yet
            && bRated3StarsOrLess == false                                  //Player has not rated the game 3 stars or less
			
			&& (iAttempts < 2 && iSecondsSinceLastTimeAsked > 24 * 60 * 60) // Has been asked less than 2 times AND it's been more thab 24 hours since last ask 
			
			&& bFTUECompleted == true										// The player has completed the first time experience

			&& iCurrentGameTime + iTotalGameTime >= requiredPlaytimeSeconds //Player has been actively into the app for enough time...
            && iNumCoreLoopsPlayedThisSession >= requiredCoreLoopsPlayedThisSession //... and has Completed enough play
            && iIncentivisedAdsWatched >= requiredIncentivisedAdsWatchedTotal //... and has Watehd enough incentivised Ads 
            && curScore >= requiredMinScore)                                //... and Has achieved a minimum specific score (can be zero= just get to the end of the game)
        {
            // The timestamp and attempt count are saved before the pop-up shows, so the ask counts
            // even if no button on it is pressed.
            iLastTimeAskedTimestamp = (int)HelperUtils.UnixTimeStamp();
            SaveData.Instance.IncrementInt(ESaveDataKeyInt.RateUsAttempts, 1); 
            SaveData.Instance.SetInt(ESaveDataKeyInt.RateUsTimeStamp, iLastTimeAskedTimestamp);
            ShowRateUsPopup();

            // iAttempts still holds the count from before this ask, and the gate allows only 0 or
            // 1, so 0 picks the first-time event and 1 picks the second.
            if( iAttempts == 0 )
            {
                AnalyticsManager.Get().SendEvent(new GenericEvent("CRM Flow triggered first time"));
            }
            else
            {
                AnalyticsManager.Get().SendEvent(new GenericEvent("CRM Flow triggered second time"));
            }
            // Keeps the cached count in step with the saved increment, so the two-ask limit also
            // holds within this session.
            ++iAttempts;

            return true;
        }

        return false;
    }

    public void ShowRateUsPopup()
    {
        PopUpRateUsScreen.ShowScreen();
    }

    public void Show5StarPopUp(int iStars)
    {
        // iStars is only passed on to analytics; the caller decides which star counts lead to this
        // screen.
        AnalyticsManager.Get().SendEvent(new ProgressedToRateUsScreenEvent(iStars));
        PopUp5Screen.ShowScreen();
    }

    public void Show1StarPopUp(int iStars)
    {
        AnalyticsManager.Get().SendEvent(new ProgressedToFeedbackScreenEvent(iStars));
        PopUp1StarScreen.ShowScreen();
    }

    public void Show1StarThanksPopUp()
    {
        PopUp1StarThanksScreen.ShowScreen();
    }

    public void Dismiss5StarPopup()
    {
        PopUp5Screen.HideScreen();
        coinCounterMan.ChangeResultsButtonDisplay(true);
    }

    public void Dismiss1StarPopup()
    {
        PopUp1StarScreen.HideScreen();
        // Stops all further asks for this version, just as opening the store page does.
        bRated3StarsOrLess = true;
        SaveData.Instance.SetBool(ESaveDataKeyBool.Rated3StarsOrLess, true);
    }

    public void Dismiss1StarThanksPopup()
    {
        PopUp1StarThanksScreen.HideScreen();
        bRated3StarsOrLess = true;
        SaveData.Instance.SetBool(ESaveDataKeyBool.Rated3StarsOrLess, true);
		coinCounterMan.ChangeResultsButtonDisplay(true);
	}

    public void DismissPopup()
    {
        PopUpRateUsScreen.HideScreen();
    }

    public void SendFeedback()
    {
        string email = "games.support@studio.example";
        string subject = "Top Gear: Donut Dash - Player feedback";

        string mailto = "mailto:" + email + "?subject=" + WWW.EscapeURL(subject).Replace("+", "%20");
        Application.OpenURL(mailto);

        AnalyticsManager.Get().SendEvent(new GenericEvent("CRM Feedback Sent"));
    }

    public void OpenAppStoreReviewPage()
    {
        // The flag is saved before the URL opens, so the player is not asked again this version
        // whether or not a review is left.
        bRatedThisVersion = true;
        SaveData.Instance.SetBool(ESaveDataKeyBool.RatedThisVersion, true);

        Application.OpenURL(Settings.Instance.GetSetting(EStringSetting.AndroidRateUrl));

        AnalyticsManager.Get().SendEvent(new GenericEvent("CRM Review Page Opened"));
    }
}

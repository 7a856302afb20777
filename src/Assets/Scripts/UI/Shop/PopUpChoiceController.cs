/*
 * Decides when to ask the player about push notifications, and shows the shared choice pop-up
 * filled with the notification texts. Awake loads a saved asked flag. CheckToShowPushNotifsAsk
 * shows the pop-up only while that flag is false and all four play criteria hold. DismissPopup
 * sets and saves the flag, so the ask does not come back except in debug mode.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityShared;
using UnityShared.Analytics;
using UnityShared.Localisation;

// This code controls the push notifications ask pop-up
public class PopUpChoiceController : MonoBehaviour
{
    [Header("General")]
    public UI_ActivateBaseScreen PopUpChoiceScreen;
    public GameObject headerObject;
    public GameObject bodyObject;
    public GameObject yesButtonObject;
    public GameObject noButtonObject;
    public UI_CoinCounterManager coinCounterMan;

    private bool bAskedPushNotifsOnce = false;
    public bool bDebugOn = false;

    [Header("Push notifications ask dialog")]
    public string pushNotifsAskHeaderString = "NOTIFICATIONS_POPUP_HEADER";
    public string pushNotifsAskBodyString = "NOTIFICATIONS_POPUP_BODY";
    public string pushNotifsAskYesButtonString = "YES";
    public string pushNotifsAskNoButtonString = "NOT_NOW";

    [Header("Push notifications ask criteria")]
    public int requiredPlaytimeSeconds = 600;
    public int requiredCoreLoopsPlayedThisSession = 2;
    public int requiredIncentivisedAdsWatchedTotal = 1;
    public int requiredMinScore = 15;
    
    void Awake ()
    {
        bAskedPushNotifsOnce = SaveData.Instance.GetBool(ESaveDataKeyBool.AskedForPushNotifications);
    }

    public bool CheckToShowPushNotifsAsk()
    {
        if (bDebugOn == true)
        {
            ShowPushNotificationPopup();
            return true;
        }

        // Apart from debug mode, the saved flag makes this a one-time ask across sessions.
        if (bAskedPushNotifsOnce == false && CheckPushNotifsAskCriteria() == true)
        {
            ShowPushNotificationPopup();
            return true;
        }

        return false;
    }

    private bool CheckPushNotifsAskCriteria ()
    {
        // Playtime adds this session's seconds to the stored analytics total. For example, 120 s
        // now plus 500 s stored gives 620, which passes the default of 600.
        return (int)Time.realtimeSinceStartup + AnalyticsManager.Get().m_analyticsData.totalGameTime >= requiredPlaytimeSeconds
            && UI_Controller.Instance.coreLoopsThisSession >= requiredCoreLoopsPlayedThisSession
            && SaveData.Instance.GetInt(ESaveDataKeyInt.IncentivisedAdsWatched) >= requiredIncentivisedAdsWatchedTotal
            && UI_Controller.Instance.m_tScoreManager.GetScore() >= requiredMinScore;
    }

    private void ShowPushNotificationPopup()
    {
        // The fields hold keys such as NOTIFICATIONS_POPUP_HEADER, and each key is set on a
        // TranslatedText before the screen is shown.
        headerObject.GetComponent<TranslatedText>().text = pushNotifsAskHeaderString;
        bodyObject.GetComponent<TranslatedText>().text = pushNotifsAskBodyString;
        yesButtonObject.GetComponent<TranslatedText>().text = pushNotifsAskYesButtonString;
        noButtonObject.GetComponent<TranslatedText>().text = pushNotifsAskNoButtonString;
        PopUpChoiceScreen.ShowScreen();
    }
    
    public void DismissPopup()
    {
        PopUpChoiceScreen.HideScreen();

        bAskedPushNotifsOnce = true;
        SaveData.Instance.SetBool(ESaveDataKeyBool.AskedForPushNotifications, bAskedPushNotifsOnce);

        // Switches the coin counter's results button display back on once the pop-up has been
        // hidden.
        coinCounterMan.ChangeResultsButtonDisplay(true);
    }

}

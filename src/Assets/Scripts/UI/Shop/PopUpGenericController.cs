/*
 * Shows one shared header-and-body pop-up for four cases: an IAP warning, remove-ads info, a coin
 * doubler purchase and other IAP purchases. Each CheckToShow method sets currentPopUpType and
 * calls ShowPopup, which fills in the text for that type. DismissPopup reads the same field to
 * decide what to save and which follow-up to run, so the type must stay the same between showing
 * and dismissing. The IAP warning and other-IAP pop-ups are gated by flags that Awake loads and
 * dismissal saves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityShared;

// This code controls the generic info pop-ups
public class PopUpGenericController : MonoBehaviour
{
    [Header("General")]
    public UI_ActivateBaseScreen PopUpScreen;
    public Text header;
    public Text body;
    public UI_CharacterStoreManager charStoreMan;
    public FTUEController ftueCont; // Just making sure after IAP warning popup it goes to FTUE

    [Header("IAP Warning")]
    public string IAPWarningHeaderString;
    public string IAPWarningBodyString;
    private bool bSeenIAPWarning;

    [Header("Remove ads info")]
    public string RemoveAdsInfoHeaderString;
    public string RemoveAdsInfoBodyString;

    [Header("Coin doubler bought")]
    public string CoinDoublerBoughtHeaderString;
    public string CoinDoublerBoughtBodyString;

    [Header("Other IAP bought")]
    public string OtherIAPBoughtHeaderString;
    public string OtherIAPBoughtBodyString;
    private bool bSeenOtherIAPPopup;

    /// <summary>
    /// Shared by ShowPopup and DismissPopup, it holds the type of the last pop-up shown.
    /// </summary>
    private PopUpType currentPopUpType;

    public enum PopUpType
    {
        e_IAPWarning, e_RemoveAdsInfo, e_CoinDoublerBought, e_OtherIAPBought
    }

    void Awake()
    {
        bSeenIAPWarning = SaveData.Instance.GetBool(ESaveDataKeyBool.IAPWarningDisplayed);
		bSeenOtherIAPPopup = SaveData.Instance.GetBool(ESaveDataKeyBool.OtherIAPPopupDisplayed);
	}

    public void CheckToShowIAPWarningPopup ()
    {
        // This is shown only until the first dismissal saves IAPWarningDisplayed.
        if (bSeenIAPWarning == false)
        {
            currentPopUpType = PopUpType.e_IAPWarning;
            ShowPopup();
        }
	}

    public void CheckToShowRemoveAdsPopup()
    {
        // No seen flag is checked, so this pop-up shows on every call.
        currentPopUpType = PopUpType.e_RemoveAdsInfo;
        ShowPopup();
	}

    public void CheckToShowCoinDoublerPopup()
    {
        currentPopUpType = PopUpType.e_CoinDoublerBought;
        ShowPopup();
    }

    public void CheckToShowOtherIAPPopup()
    {
        // OtherIAPPopupDisplayed is also set when the coin doubler pop-up is dismissed, so after
        // either pop-up this path goes straight to the shine effect.
        if (bSeenOtherIAPPopup == false)
        {
            currentPopUpType = PopUpType.e_OtherIAPBought;
            ShowPopup();
        }
        else // Though if not show it just activate the spinny bit anyway
        { 
            charStoreMan.DoSpinnyShine(true);
        }
    }

    public void ShowPopup()
    {
        switch(currentPopUpType)
        {
            case PopUpType.e_IAPWarning:
                header.text = IAPWarningHeaderString;
                body.text = IAPWarningBodyString; 
                break;
            case PopUpType.e_RemoveAdsInfo:
                header.text = RemoveAdsInfoHeaderString;
                body.text = RemoveAdsInfoBodyString;
                break;
            case PopUpType.e_CoinDoublerBought:
                header.text = CoinDoublerBoughtHeaderString;
                body.text = CoinDoublerBoughtBodyString;
                break;
            case PopUpType.e_OtherIAPBought:
                header.text = OtherIAPBoughtHeaderString;
                body.text = OtherIAPBoughtBodyString;
                break;
        }

        PopUpScreen.ShowScreen();
    }

    public void DismissPopup()
    {
        switch (currentPopUpType)
        {
            case PopUpType.e_IAPWarning:
                bSeenIAPWarning = true;
                SaveData.Instance.SetBool(ESaveDataKeyBool.IAPWarningDisplayed, bSeenIAPWarning);
                // Only the IAP warning leads on to the FTUE check.
                ftueCont.CheckToShowFTUE();
                break;
            case PopUpType.e_RemoveAdsInfo:
                // Nothing to record
                break;
            // Records the same flag as the other-IAP case and also starts the store shine.
            case PopUpType.e_CoinDoublerBought:
                bSeenOtherIAPPopup = true;
                SaveData.Instance.SetBool(ESaveDataKeyBool.OtherIAPPopupDisplayed, bSeenOtherIAPPopup);
                charStoreMan.DoSpinnyShine(true);
                break;
            case PopUpType.e_OtherIAPBought:
                bSeenOtherIAPPopup = true;
                SaveData.Instance.SetBool(ESaveDataKeyBool.OtherIAPPopupDisplayed, bSeenOtherIAPPopup);
                charStoreMan.DoSpinnyShine(true);
                break;
        }

        // This gets called lastly (in case they get FTUE)
        PopUpScreen.HideScreen();
    }
}

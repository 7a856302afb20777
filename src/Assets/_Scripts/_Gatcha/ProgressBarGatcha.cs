/*
 * Drives the results-screen bar towards the next gacha purchase, and starts the gacha once the bar
 * has been full for a set time. OnEnable caches the current price from GatchaManager.
 * CalculateBarPercentage turns a coin count into a fill and a label, and SetBarPercentage switches
 * bGatchaTriggered and the button shine when the bar is full. Once bGatchaCounting is set, Update
 * waits gatchaTriggerTime seconds, then GoToGatcha restarts the game, opens the character store,
 * deducts the price and runs the draw.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityShared.Localisation; 

public class ProgressBarGatcha : MonoBehaviour
{
    public Button GatchaButton;
    public Image ProgressBar;
    private TheLogic gameLogic;

    private GatchaManager GManager;
    
    private int currentTotalSoftCurrency = -1;
    /// <summary>
    /// Cached on enable, this price is used both for the bar ratio and for the coin deduction.
    /// </summary>
    private int currentNextGatchaAmount = -1;

    public Text gatchaBarText;

    public GameObject gatchaBarSubtitleObject;
    public string gatchaBarSubtitleStringUnlockedAll = "RESULTS_ALL_CARS_UNLOCKED";
    public string gatchaBarSubtitleStringNotUnlockedAll = "RESULTS_NEXT_CAR_UNLOCK";

    public GameObject allCarsUnlockedImageObject;
    public GameObject buttonShine;

    public bool bGatchaTriggered = false;
    public bool bGatchaCounting = false;
    public float gatchaTriggerTime = 1.0f; // Seconds
    private float currTriggerTime = 0.0f;

    private void Start()
    {
        gameLogic = FindObjectOfType<TheLogic>();
    }

    private void OnEnable()
    {
        Debug.Log("Activating gatcha progress bar");
        if(GManager == null)
        {
            GManager = FindObjectOfType<GatchaManager>();
        }

        currentTotalSoftCurrency = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins);
        currentNextGatchaAmount = GManager.GetCurrentGatchaPrice();
               
    }

    public void CalculateBarPercentage(int current)
    {
        // A price of 0 counts as full. For example, 150 coins against a price of 100 gives 1.5,
        // which still counts as full.
        float percentage = currentNextGatchaAmount == 0 ? 1 : ((float)current / currentNextGatchaAmount);

        // The label is capped at the price, so that case shows 100/100.
        if (current > currentNextGatchaAmount)
        {
            gatchaBarText.text = currentNextGatchaAmount.ToString() + "/" + currentNextGatchaAmount.ToString();
        }
        else
        {
            gatchaBarText.text = current.ToString() + "/" + currentNextGatchaAmount.ToString();
        }

        SetBarPercentage(percentage);
    }

    public void SetBarPercentage(float percentage)
    {
        ProgressBar.fillAmount = percentage;

        if (percentage >= 1.0d)
        {
            buttonShine.SetActive(true);
            bGatchaTriggered = true;
        }
        else
        {
            buttonShine.SetActive(false);
            bGatchaTriggered = false;
        }
    }

    /// <summary>
    /// Used when all cars are unlocked: it shows a full bar, a 100% label and the all-unlocked
    /// subtitle, with the shine hidden and bGatchaTriggered left as it was.
    /// </summary>
    public void SetFakeBarPercentage()
    {
        ProgressBar.fillAmount = 1.0f;
        gatchaBarText.text = "100%";
        buttonShine.SetActive(false);
        allCarsUnlockedImageObject.SetActive(true);

        gatchaBarSubtitleObject.GetComponent<TranslatedText>().enabled = false; 
        gatchaBarSubtitleObject.GetComponent<TranslatedText>().text = gatchaBarSubtitleStringUnlockedAll;
        gatchaBarSubtitleObject.GetComponent<TranslatedText>().enabled = true; 
    }

    public void AddBarPercentage(float percentage)
    {
        // Adds to the bar's current fill, so repeated calls build up until the full check in
        // SetBarPercentage passes.
        SetBarPercentage(ProgressBar.fillAmount + percentage);
    }

    public void GoToGatcha()
    {
        Debug.Log("GO TO GATCHAAAAA!!!!");
        gameLogic.Restart();
        UI_Controller.Instance.SwitchScreens(EScreenType.CharacterStore);
        // Deducts the price cached in OnEnable rather than one read at this moment.
        SaveData.Instance.DecrementInt(ESaveDataKeyInt.Coins, currentNextGatchaAmount);
        GManager.DoGatcha();
    }

    private void Update()
    {
        if (bGatchaCounting == true)
        {
            currTriggerTime += Time.deltaTime;

            // The flags are cleared before GoToGatcha so the draw runs only once per countdown.
            if(currTriggerTime > gatchaTriggerTime)
            {
                bGatchaCounting = false;
                bGatchaTriggered = false;
                currTriggerTime = 0.0f;
                GoToGatcha();
            }
        }
    }
}

/*
 * Runs the tutorial as a small state machine. CheckToShowFTUE reads a saved flag and either enters
 * the drift stage or starts the normal game. Calls to CheckFTUEDriftTime and
 * CheckFTUECaravansSmashed then move it from Drift to Intermission, Smash and Finished. Update
 * times the Intermission and Finished stages with one shared timer, then moves on to Smash or
 * clears the saved flag and starts the normal game. RestartFTUE resets whichever stage was failed
 * and restarts TheLogic with tutorial movement settings. SpawnCaravanLabel creates the caravan
 * label hidden, UpdateCaravanLabelPos places it over the caravan on the UI, and
 * DestroyCaravanLabel removes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FTUEController : MonoBehaviour {
    /// <summary>
    /// Stages in order of play; e_Initial is both the value before the tutorial runs and the one
    /// set again once it has ended.
    /// </summary>
    public enum FTUEstate {
        e_Initial,
        e_Drift,
        e_Intermission,
        e_Smash,
        e_Finished
    }

    [Header ("FTUE tweakables")]
    public float FtueRotateSpeed = 80.00f;
    //how long the buffer time is between force application to ensure the player doesn't accidentally speed through an instruction
    public float FtueInBufferSpeed = 0.35f;
    public float FtueOutBufferSpeed = 0.35f;
    //general goal is 10sec
    public float FtueRequiredDriftTime = 10;

    public int FtueRequiredCaravansSmashed = 3;
    public float FtueCaravanSpeed = 2;

    // 1 caravan at a time (both currently and ever)
    public int FtueMaxCaravans = 1;

    /// <summary>
    /// Seconds of drift added up across CheckFTUEDriftTime calls; reset to zero when the drift
    /// stage completes and on restart.
    /// </summary>
    float currFtueDriftTime = 0.00f;
    int FtueCurrCaravansSmashed = 0;
    /// <summary>
    /// Caravans currently present; nothing here raises it, it is lowered in
    /// CheckFTUECaravansSmashed and zeroed in RestartFTUE, and CheckFTUECaravanSpawn compares it
    /// with FtueMaxCaravans.
    /// </summary>
    public int FtueCurrCaravans = 0;
    public int[] FtueAcceptableCaravanSpawnPoints;
    /// <summary>
    /// Shared by the Intermission and Finished waits in Update; each transition zeroes it so the
    /// next wait starts from nothing.
    /// </summary>
    float FtueCurrIntermissionTime = 0.00f;
    public float FtueDesiredIntermissionTime = 2; //how long do the messages before a 'great job' stay up

    public FTUEstate currentFTUEstate;

    [Header ("Script references")]
    public TheLogic logicRef;
    public UI_Controller uiCon;
    public UI_ScreenManager screenManager;
    public UI_ScoreManager scoreManager;

    [Header ("Screen references")]
    public UI_ActivateScreens FTUEscreen;
    public UI_ActivateScreens coreGameScreen;

    [Header ("UI references")]
    public GameObject headerTextObject; //the 1st string of text
    public GameObject subText1Object; //2 strings for drifting to tell the player in 2 lines
    public GameObject subText2Object; //
    public GameObject officeLabel; //prefab of the label to use 'return to core gameplay'

    public GameObject caravanLabelPrefab; //prefab of the label to use for guidining player towards caravan
    public RectTransform interactiveFtueTransform;
    public GameObject currentLabel; //current label active - used primarily for deleting
    public float currentLabelXoffset;
    public float currentLabelYoffset;

    public Color caravanLabelColor;

    bool bShouldShowFTUE = false;

    //UI string keys
    [Header ("FTUE tweakables")]
    public string caravanLabelString    = "FTUE_SMASH_HEADER";
    public string pressInString         = "FTUE_DRIFT_ALTERNATE_HEADER";
    public string pressOutString        = "FTUE_DRIFT_ALTERNATE_BODY";
    public string intermissionString    = "FTUE_GREAT_JOB";
    public string ftueCompleteString    = "FTUE_COMPLETE";
    public string driftAllInOneString = "NEW_FTUE_DRIFT_INSTRUCTION";
    public string driftSingularString = "NEW_FTUE_DRIFT_INSTRUCTION_SINGULAR";
    public string smashAllInOneString = "NEW_FTUE_SMASH_INSTRUCTION";
    public string smashSingularString = "NEW_FTUE_SMASH_INSTRUCTION_SINGULAR";


    /// <summary>
    /// Failed attempts per stage, sent with each fail event before being incremented and sent again
    /// with the finish event.
    /// </summary>
    int driftRestarted = 0;
    int smashRestarted = 0;

    private void Update()
    {
        // After FtueDesiredIntermissionTime seconds of intermission the stage becomes e_Smash and
        // the office label is shown again.
        if (currentFTUEstate == FTUEstate.e_Intermission)
        {
            FtueCurrIntermissionTime += Time.deltaTime;
            if (FtueCurrIntermissionTime >= FtueDesiredIntermissionTime)
            {
                FtueCurrIntermissionTime = 0;
                currentFTUEstate = FTUEstate.e_Smash;
                officeLabel.SetActive(true);
                UI_Controller.Instance.SwitchScreens(EScreenType.InteractiveFTUE);
            }
        }
        else if (currentFTUEstate == FTUEstate.e_Finished)
        {
            FtueCurrIntermissionTime += Time.deltaTime;
            if (FtueCurrIntermissionTime >= FtueDesiredIntermissionTime)
            {
                //Finished FTUE 

                FtueCurrIntermissionTime = 0;
                // Going back to e_Initial stops this branch from running again on later frames.
                currentFTUEstate = FTUEstate.e_Initial;

                //Turn off Ftue and restart TheLogic
                SaveData.Instance.SetBool(ESaveDataKeyBool.FTUEset, false);

                // Send FTUE events
                UnityShared.Analytics.AnalyticsManager.Get().SendEvent(new FTUEFinishedEvent(driftRestarted, smashRestarted));

                logicRef.Restart();

                UI_Controller.Instance.SwitchScreens(EScreenType.CoreGame);

                //start ncg
                logicRef.SetInitialMovementParameters(false);
                uiCon.SetScore(0);
                uiCon.ResetStuff();

                scoreManager.SetBestScoreText();

                uiCon.StartGame();
                logicRef.StartGameNow(true);
            }
        }
    }

    public void SpawnCaravanLabel() {
        // The label is created hidden and placed at the origin of the interactive FTUE transform;
        // only UpdateCaravanLabelPos makes it visible, after it has been moved over a caravan.
        currentLabel = Instantiate(caravanLabelPrefab.gameObject);
      
        RectTransform rt = currentLabel.GetComponent<RectTransform>();

        // Set correct caravan-smash message
        UnityShared.Localisation.TranslatedText text = currentLabel.GetComponentInChildren<UnityShared.Localisation.TranslatedText>();
        text.text = caravanLabelString;

        var allImages = currentLabel.GetComponentsInChildren<Image>();
        foreach( var img in allImages ) {
            img.color = caravanLabelColor;
        }
        currentLabel.SetActive(false);

        // Passing false keeps the prefab's local layout rather than its world position while
        // reparenting.
        rt.SetParent(interactiveFtueTransform, false);
        rt.localPosition = Vector3.zero;
    }

    public void UpdateCaravanLabelPos(Vector3 caravanPos) {
        if(currentLabel != null) {
            // Maps the caravan's world position to viewport coordinates of the game camera, then
            // back into world space of the UI camera, so the label sits over the caravan on screen
            // before the fixed offsets shift it.
            Vector3 viewportCaravan = logicRef.GameCamRef.WorldToViewportPoint(caravanPos);
            Vector3 targetPos = logicRef.UICamRef.ViewportToWorldPoint(viewportCaravan);

            targetPos = new Vector3(targetPos.x + currentLabelXoffset, targetPos.y + currentLabelYoffset, targetPos.z);

            currentLabel.transform.position = targetPos;

            if(!currentLabel.activeSelf)
                currentLabel.SetActive(true);
        }
              
    }
    
    public void DestroyCaravanLabel() {
        if (currentLabel != null)
            Destroy(currentLabel);
    }

    /// <summary>
    /// TheLogic is restarted first, then the saved flag picks the branch: true enters e_Drift with
    /// tutorial movement settings and the FTUE screen, false goes to the core game screen; both
    /// branches then reset score and UI and start the game.
    /// </summary>
    public void CheckToShowFTUE() {
        logicRef.Restart();
        bShouldShowFTUE = SaveData.Instance.GetBool(ESaveDataKeyBool.FTUEset);

        if (bShouldShowFTUE)
        {
            logicRef.SetInitialMovementParameters(true);
            currentFTUEstate = FTUEstate.e_Drift;
            
            UI_Controller.Instance.SwitchScreens(EScreenType.InteractiveFTUE);

            UnityShared.Analytics.AnalyticsManager.Get().SendEvent(new UnityShared.Analytics.GenericEvent("FTUE Started"));

            uiCon.SetScore(0);
            uiCon.ResetStuff();

            scoreManager.SetBestScoreText();

            uiCon.StartGame();
            logicRef.StartGameNow(true);
        }
        else
        {
            UI_Controller.Instance.SwitchScreens(EScreenType.CoreGame);//return to cgn

            logicRef.SetInitialMovementParameters(false);
            uiCon.SetScore(0);
            uiCon.ResetStuff();

            scoreManager.SetBestScoreText();

            uiCon.StartGame();
            logicRef.StartGameNow(true);
        }
    }

    //in charge of resetting everything when the player fails either the drifting segment or the smashing
    public void RestartFTUE(){

        // The event gets the whole seconds drifted and the restart count from before this failure
        // is added.
        if (currentFTUEstate == FTUEstate.e_Drift)
        {
            //Analyitcs: Failed drift restart
            UnityShared.Analytics.AnalyticsManager.Get().SendEvent(new FTUEFailDriftEvent((int)currFtueDriftTime, driftRestarted));
            driftRestarted++;

            //restart drifting FTUE segment
            currFtueDriftTime = 0.00f;
            // Called to redraw the countdown after the reset; it also adds one frame's deltaTime,
            // so the timer restarts slightly above zero.
            CheckFTUEDriftTime();

            UI_Controller.Instance.SwitchScreens(EScreenType.InteractiveFTUE);//and reinit ftue screen
        }
        else if(currentFTUEstate == FTUEstate.e_Smash)
        { 
            //Analyitcs: Failed smash restart
            UnityShared.Analytics.AnalyticsManager.Get().SendEvent(new FTUEFailSmashEvent(FtueCurrCaravansSmashed, smashRestarted));
            smashRestarted++;

            //restart smashing segment
            FtueCurrCaravans = 0;
            FtueCurrCaravansSmashed = 0;
            officeLabel.SetActive(true);
            DestroyCaravanLabel();

            UI_Controller.Instance.SwitchScreens(EScreenType.InteractiveFTUE);//and reinit ftue screen
        }

        //restart ncvg

        logicRef.Restart();

        logicRef.SetInitialMovementParameters(true);
        uiCon.SetScore(0);
        uiCon.ResetStuff();
        scoreManager.SetBestScoreText();
        
        uiCon.StartGame();
        logicRef.StartGameNow(true);
    }

    #region ftue functions
    
    /// <summary>
    /// The increment moves from present caravans to smashed ones. The text is refreshed while still
    /// in e_Smash, so it shows the remaining count. With 3 required, the third smash switches to
    /// e_Finished and hides the office label.
    /// </summary>
    public void CheckFTUECaravansSmashed(int increment){
        FtueCurrCaravansSmashed += increment;
        FtueCurrCaravans -= increment;
        UpdateFTUEText();
        
        if(FtueCurrCaravansSmashed >= FtueRequiredCaravansSmashed){
            FtueCurrCaravansSmashed = 0;
            currentFTUEstate = FTUEstate.e_Finished;
            officeLabel.SetActive(false);
            UI_Controller.Instance.SwitchScreens(EScreenType.InteractiveFTUE);
        }
    }

    //checks if we can spawn a caravan clientside
    public bool CheckFTUECaravanSpawn(){
        
        // Spawning is allowed only while smashes remain and fewer than FtueMaxCaravans caravans
        // are present; with a maximum of 1, a new caravan waits until the current one is smashed
        // or the stage restarts.
        if(FtueCurrCaravansSmashed < FtueRequiredCaravansSmashed){
            return FtueCurrCaravans < FtueMaxCaravans;
        } else
            return false;
    }

    /// <summary>
    /// Fills the header for the current state; e_Initial leaves the text as it was.
    /// </summary>
    public void UpdateFTUEText(){

        switch(currentFTUEstate){

            case FTUEstate.e_Drift:

            string driftTextInstructions  = UnityShared.Localisation.LocalisationManager.Get().GetTranslation(driftAllInOneString);

            // The drift header shows the full required time, not the time left; CheckFTUEDriftTime
            // replaces it with a live countdown.
            string titleDrift = string.Format(driftTextInstructions, FtueRequiredDriftTime);
            headerTextObject.GetComponent<Text>().text = titleDrift;

            //add in alt text
            subText1Object.SetActive(false);
            subText2Object.SetActive(false);

            subText1Object.GetComponent<UnityShared.Localisation.TranslatedText>().text = pressInString;
            subText2Object.GetComponent<UnityShared.Localisation.TranslatedText>().text = pressOutString;

            subText1Object.SetActive(true);
            subText2Object.SetActive(true);
            break;

            case FTUEstate.e_Intermission:
            string intermissionText = UnityShared.Localisation.LocalisationManager.Get().GetTranslation(intermissionString);
            headerTextObject.GetComponent<Text>().text = intermissionText;
            break;

            case FTUEstate.e_Smash:
            string smashTextInstructions = ""; 

            int remainingSmashes = FtueRequiredCaravansSmashed - FtueCurrCaravansSmashed;

            // The plural template is used when more than one smash remains, and the singular one
            // for 1, 0 or less; with 3 required and 2 done, remaining is 1 and the singular text
            // gets 1.
            if (remainingSmashes > 1)
            {
                smashTextInstructions = UnityShared.Localisation.LocalisationManager.Get().GetTranslation(smashAllInOneString);
            } else
            {
                smashTextInstructions = UnityShared.Localisation.LocalisationManager.Get().GetTranslation(smashSingularString); 
            }
 
            string titleSmash = string.Format(smashTextInstructions, remainingSmashes);
            headerTextObject.GetComponent<Text>().text = titleSmash;
            break;

            case FTUEstate.e_Finished:
            string ftueCompleteText = UnityShared.Localisation.LocalisationManager.Get().GetTranslation(ftueCompleteString);
            headerTextObject.GetComponent<Text>().text = ftueCompleteText;
            break;
        }
    }

    /// <summary>
    /// Adds Time.deltaTime on every call, so the total matches real time only if it is called once
    /// per frame; each call also redraws the countdown.
    /// </summary>
    public void CheckFTUEDriftTime(){

        currFtueDriftTime += Time.deltaTime;

        // Rounds the time left up to whole seconds: with 10 required and 9.5 elapsed, (int)0.5 + 1
        // = 1 selects the singular text; at 0.02 elapsed, (int)9.98 + 1 = 10.
        int fullSeconds = (int)(FtueRequiredDriftTime - currFtueDriftTime) + 1;

        string driftTextInstructions = string.Empty;

        if (fullSeconds > 1)
        {
            driftTextInstructions = UnityShared.Localisation.LocalisationManager.Get().GetTranslation(driftAllInOneString);
        }
        else
        {
            driftTextInstructions = UnityShared.Localisation.LocalisationManager.Get().GetTranslation(driftSingularString);
        }

        string title = string.Format(driftTextInstructions, fullSeconds);
        
        headerTextObject.GetComponent<Text>().text = title;

        // Reaching the required time sends an event, zeroes the timer and starts the intermission,
        // which Update later turns into e_Smash.
        if(currFtueDriftTime >= FtueRequiredDriftTime){

            UnityShared.Analytics.AnalyticsManager.Get().SendEvent(new UnityShared.Analytics.GenericEvent("FTUE Drift Complete"));

            currFtueDriftTime = 0.00f;
            currentFTUEstate = FTUEstate.e_Intermission;
            UI_Controller.Instance.SwitchScreens(EScreenType.InteractiveFTUE);
            
                
        }
    }
    #endregion 
}

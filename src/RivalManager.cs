/*
 * Keeps a persistent fake rival whose score sits just above the player's best, shows it during
 * play and on the results screen, and replaces it once beaten. Start restores the rival from saved
 * data. During a run, CheckBeatenRival flags a beat the first time the score passes the rival's,
 * which shows a banner that Update hides after coreLoopRivalShowTime. On the results screen,
 * CheckForGetNewRival either rolls a new name and score through GetNewRival or shows the current
 * rival, and each new rival is written back to saved data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityShared.Localisation;

public class RivalManager : MonoBehaviour
{
    [Header("References")]
    public TheLogic logicRef;
    public UI_ScoreManager scoreMan;

    [Header("Potential rival names")]
    public string[] fakeRivalNames;

    int currentRivalScore = 0;
    /// <summary>
    /// bRivalAssigned becomes true once a name is loaded or picked. bRivalBeaten is set during a
    /// run and consumed by CheckForGetNewRival.
    /// </summary>
    bool bRivalAssigned = false, bRivalBeaten = false;

    [Header("UI references")]
    public UI_ActivateBaseScreen coreLoopRival;
    public GameObject resultsRival;
    public Text coreLoopRivalName;
    public Text coreLoopRivalScore;
    public Text resultsRivalName;
    public Text resultsRivalScore;

    public Text resultsRivalHeader;
    public Text coreLoopRivalHeader;

    float currCoreLoopRivalShowTime;
    bool bBarShowing = false;
    /// <summary>
    /// Limits the beaten banner to once per run; CheckForGetNewRival clears it.
    /// </summary>
    bool bShownCoreLoopRivalUi;

    string lastRivalName = "null";
    string currentRivalName = "null";

    [Header("New score tweakables")]
    public float percentMoreMin = 0.15f;
    public float percentMoreMax = 0.25f;
    /// <summary>
    /// High scores at or below this get a small random integer added instead of a percentage. The
    /// test is strict, so a score of exactly 11 still uses the integer range.
    /// </summary>
    public int minScoreToUsePercent = 11;
    public int subMinScoreMinToAdd = 1;
    public int subMinScoreMaxToAdd = 3;
    public string currentRivalString = "CURRENT_RIVAL";
    public string newRivalString = "NEW_RIVAL";
    public string rivalBeatenString = "RIVAL_BEATEN";

    [Header("Core loop UI tweakables")]
    public float coreLoopRivalShowTime = 3;

    void Start ()
    {
        // A non-empty saved name means a rival survives from an earlier session, so its texts are
        // filled in at once.
        currentRivalName = SaveData.Instance.GetString(ESaveDataKeyString.CurrentRivalName);
        currentRivalScore = SaveData.Instance.GetInt(ESaveDataKeyInt.CurrentRivalScore);

        //If there is a current rival we want to set the core loop rival name and score
        if (currentRivalName != "")
        {
            bRivalAssigned = true;
            SetRivalTexts(currentRivalName, currentRivalScore);
        }

    }

    private void Update()
    {
        if (bBarShowing)
        {
            // Counts up only while the beaten banner is showing, then hides it after
            // coreLoopRivalShowTime seconds.
            currCoreLoopRivalShowTime += Time.deltaTime;
            if (currCoreLoopRivalShowTime >= coreLoopRivalShowTime)
            {
                currCoreLoopRivalShowTime = 0;
                SetCoreLoopRivalShowing(false);
            }
        }
    }

    public void SetCoreLoopRivalShowing(bool bShowing)
    {
        if (bShowing)
        {
            // If logicRef's first-touch flag is set, the banner shows the beaten header and starts
            // the timed auto-hide. Otherwise, with a rival assigned, it shows the current-rival
            // header and stays until this method is called with false.
            if (logicRef.bDoneFirstTouch)
            {
                coreLoopRivalHeader.text = LocalisationManager.Get().GetTranslation(rivalBeatenString);
                bBarShowing = true;
                bShownCoreLoopRivalUi = true;
                coreLoopRival.ShowScreen(false);
            }
            else if (bRivalAssigned)
            {
                coreLoopRivalHeader.text = LocalisationManager.Get().GetTranslation(currentRivalString);

                coreLoopRival.ShowScreen(false);
            }
        }
        else
        {
            bBarShowing = false;
            coreLoopRival.HideScreen(false);
        }
    }

    public void CheckBeatenRival(int scoreToCheck)
    {
        //If we havent shown the core loop rival ui and the player has beaten the rival then make them feel good
        if (bRivalAssigned && !bShownCoreLoopRivalUi)
        {
            // Strictly greater, so tying the rival's score does not count as beating it.
            if (scoreToCheck > currentRivalScore)
            {
                bRivalBeaten = true;
                SetCoreLoopRivalShowing(true);
            }
        }
    }

    public void CheckForGetNewRival()
    {
        // A beaten rival, or no rival at all, rolls a new one; otherwise the existing rival is
        // shown unchanged.
        if (bRivalBeaten || !bRivalAssigned)
        {
            GetNewRival();
        }
        else if (bRivalAssigned)
        {
            resultsRivalHeader.text = LocalisationManager.Get().GetTranslation(currentRivalString);
            resultsRival.SetActive(true);
        }

        bShownCoreLoopRivalUi = false;
    }

    void GetNewRival()
    {
        bool bFoundValidRival = false;

        int randomNewNumber = -1;

        // The previous name is kept so the loop can pick a different one. Each try draws uniformly
        // over all entries, so a name repeated in the array is picked more often.
        lastRivalName = currentRivalName;

        //Select a random fake rival name (with no other name, the last rival's stays)
        while (!bFoundValidRival && System.Array.Exists(fakeRivalNames, sName => sName != lastRivalName))
        {
            randomNewNumber = UnityEngine.Random.Range(0, fakeRivalNames.Length);
            if (fakeRivalNames[randomNewNumber] != lastRivalName)
            {
                currentRivalName = fakeRivalNames[randomNewNumber];
                bFoundValidRival = true;
            }
        }

        SaveData.Instance.SetString(ESaveDataKeyString.CurrentRivalName, currentRivalName);

        // The new score is based on the saved best score, not on the score of the run that just
        // ended.
        currentRivalScore = GetRivalScore(SaveData.Instance.GetInt(ESaveDataKeyInt.BestScore));


        SaveData.Instance.SetInt(ESaveDataKeyInt.CurrentRivalScore, currentRivalScore);

        SetRivalTexts(currentRivalName, currentRivalScore);
        bRivalAssigned = true;
        bRivalBeaten = false;

        resultsRivalHeader.text = LocalisationManager.Get().GetTranslation(newRivalString);
        resultsRival.SetActive(true);
    }

    void SetRivalTexts(string rivalName, int rivalScore)
    {
        coreLoopRivalName.text = rivalName;
        coreLoopRivalScore.text = rivalScore.ToString();

        resultsRivalName.text = rivalName;
        resultsRivalScore.text = rivalScore.ToString();
    }

    /// <summary>
    /// For a high score of 40 with a draw of 0.2, (int)8 is added, giving 48. For a high score of 5
    /// with the default tweakables, 1 to 3 is added, giving 6 to 8. Float Random.Range includes
    /// both ends; the integer one excludes its maximum, hence the +1.
    /// </summary>
    int GetRivalScore(int highScore)
    {
        int scoreMoreThanHigh = -1;

        if (highScore > minScoreToUsePercent)
        {
            float randomMore = UnityEngine.Random.Range(percentMoreMin, percentMoreMax);

            // The cast truncates: a high score of 12 with 0.15 gives 1.8, which becomes 1, so the
            // rival's score is 13.
            scoreMoreThanHigh = (int)(highScore * randomMore);
        }
        else
        {
            scoreMoreThanHigh = UnityEngine.Random.Range(subMinScoreMinToAdd, subMinScoreMaxToAdd + 1);
        }

        return highScore + scoreMoreThanHigh;
    }
}

/*
 * Runs a timed daily gift. It reads and writes the last claim time in saved data, shows either a
 * countdown panel or a ready panel, and on entry plays a drop-and-explode sequence that ends by
 * revealing a random soft-currency amount. Control passes from EnterRewardScreen to Update, which
 * spawns the caravan after a delay and tracks its fall. TriggerButton then explodes it and starts
 * ExplosionSequence, and ExitScreen hands the amount to the coin counter and restamps the claim
 * time. The flags bJustEntered, bJustSpawned and bSequenceComplete and the shared currTime carry
 * state between these steps, and ExitScreen resets them for the next visit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class RewardScreenController : MonoBehaviour
{
    /// <summary>
    /// Ready shows readyObject, Timer shows waitObject with a countdown, and Hidden shows neither;
    /// SetRewardState keeps the panels and this state in step.
    /// </summary>
    public enum ERewardState
    {
        Ready,
        Timer,
        Hidden,
    };

    public GameObject caravanPrefab;

    /// <summary>
    /// ExplosionSequence and TriggerButton test this against null. Unity reports a destroyed object
    /// as null, which is how the sequence learns that the destroy step has happened.
    /// </summary>
    GameObject currentCaravan;
    
    Rigidbody rigidbodyRef;


    public GameObject explosionPrefab;
    public GameObject rewardParent;
    public int[] rewards;

    /// <summary>
    /// This is the fraction of the picked reward used as a half-width for randomising it. At 1 or
    /// more, randomising is off and the exact table value is paid.
    /// </summary>
    public float rewardVariancePercent;

    /// <summary>
    /// GetReward sets this and ExitScreen hands it over; it stays 0 if the player exits before the
    /// reveal.
    /// </summary>
    int softCurrencyToAdd;

    public float additionalSpawnHeight = 20;
    public float additionalDownwardForce = 100;

    public float caravanSpawnTime = 1;

    public float caravanDestroyTime = 1;

    public float rewardRevealTime = 2;

    public Text rewardText;

    public Button triggerButton;
    public Button backButton;
    public Text timerText;

    public GameObject waitObject;

    public GameObject readyObject;

    public GameObject caravanSpawnPoint;

    /// <summary>
    /// The spawn point raised by additionalSpawnHeight, so the caravan drops in from above. It is
    /// only set in Start, and only when caravanSpawnPoint was assigned.
    /// </summary>
    Vector3 adjustedCaravanSpawnPoint;

    ERewardState rewardScreenState = ERewardState.Hidden;

    bool bJustSpawned = false;

    float currCaravanSpawnTime = 0;
    /// <summary>
    /// Seconds since the explosion started. It is not reset when the caravan is destroyed, so
    /// rewardRevealTime counts from the explosion, not from the destroy.
    /// </summary>
    float currTime = 0;

    bool bSequenceComplete = false;

    ParticleDebrisManager DebrisManager;

    AudioHandler AudioStuff;

    public GameObject caravanCamera;

    void Start()
    {
        AudioStuff = FindObjectOfType<AudioHandler>();

        if (caravanSpawnPoint != null)
        {
            adjustedCaravanSpawnPoint = caravanSpawnPoint.transform.position;
            adjustedCaravanSpawnPoint.y += additionalSpawnHeight;
        }
        else
        {
            Debug.Log("caravanSpawnPoint not assigned! " + this);
        }

        DebrisManager = FindObjectOfType<ParticleDebrisManager>();
    }

    /// <summary>
    /// In debug builds only, makes IsRewardReady report ready whatever the saved time is.
    /// </summary>
    public bool m_bForce;
    /// <summary>
    /// When set, GetDailyRewardTime uses a fixed 15 second interval instead of the setting.
    /// </summary>
    public bool m_bDebug;

    bool bJustEntered = false;

    void Update()
    {
        // Waits caravanSpawnTime seconds after EnterRewardScreen before spawning, then clears the
        // flag, so each entry spawns one caravan.
        if (bJustEntered)
        {
            currCaravanSpawnTime += Time.deltaTime;

            if (currCaravanSpawnTime > caravanSpawnTime)
            {
                SpawnCaravan();
                currCaravanSpawnTime = 0;
                bJustEntered = false;
            }
        }

        if (bJustSpawned)
        {
            TrackFall();
        }

        //Update the timer
        if(rewardScreenState == ERewardState.Timer && waitObject.activeSelf)
        {
            // This block runs only while the state is Timer and the wait panel is showing. Once
            // SetRewardState(Ready) hides that panel, it stops until something sets Timer again.
            if (timerText != null)
            {
                string sDay = SaveData.Instance.GetString(ESaveDataKeyString.DailyRewardDay);
                if (!string.IsNullOrEmpty(sDay))
                {
                    // SetDay writes the saved time with invariant culture, so it is parsed with
                    // the same culture to round-trip.
                    System.DateTime parsedDay = System.DateTime.Parse(sDay, CultureInfo.InvariantCulture);
                    float fDailyRewardTime = GetDailyRewardTime();
                    System.DateTime offsetDateTime = parsedDay.AddSeconds(fDailyRewardTime);
                    System.DateTime currentDateTime = System.DateTime.UtcNow;
                    System.TimeSpan timeSpanBetweenNowAndReward = offsetDateTime.Subtract(currentDateTime);
                    // Shows only the Hours, Minutes and Seconds parts of the remaining span; for
                    // example, 3725 seconds left shows 01:02:05.
                    string sTimer = string.Format("{0:00}:{1:00}:{2:00}", timeSpanBetweenNowAndReward.Hours, timeSpanBetweenNowAndReward.Minutes, timeSpanBetweenNowAndReward.Seconds);
                    timerText.text = sTimer;
                }
            }

            // Checked every frame, so the panel flips to Ready on the frame the interval elapses.
            if (IsRewardReady())
            {
                SetRewardState(ERewardState.Ready);
            }
            else
            {
                SetRewardState(ERewardState.Timer);
            }
        }
    }

    public void EnterRewardScreen()
    {
        backButton.gameObject.SetActive(false);
        triggerButton.gameObject.SetActive(true);
        triggerButton.interactable = true;

        UnityShared.Analytics.AnalyticsManager.Get().SendEvent(
            new UnityShared.Analytics.GenericEvent("Claimed free gift"));

        if (!caravanCamera.activeSelf)
        {
            caravanCamera.SetActive(true);
        }

        bJustEntered = true;
    }

    public void SpawnCaravan()
    {
        currentCaravan = Instantiate(caravanPrefab, adjustedCaravanSpawnPoint, caravanSpawnPoint.transform.rotation);
        // The Rigidbody is added at spawn so the caravan falls under physics until TrackFall
        // freezes it.
        rigidbodyRef = currentCaravan.AddComponent<Rigidbody>();

        currentCaravan.gameObject.layer = caravanSpawnPoint.layer;

        // A single call with the default force mode, so this push acts only for the physics step
        // that follows, on top of gravity.
        rigidbodyRef.AddForce(new Vector3(0, -additionalDownwardForce, 0));

        bJustSpawned = true;

        AudioStuff.Play("TG_ui_Caravan_Appear");
    }

    public void ExplodeCaravan()
    {
        // The explosion is placed at the spawn point itself, with the caravan's rotation.
        GameObject explosionParticles = Instantiate(explosionPrefab, caravanSpawnPoint.transform.position, currentCaravan.transform.rotation);
        explosionParticles.gameObject.layer = caravanSpawnPoint.layer;

        ExplosionPrefabs explosiveScript = explosionParticles.GetComponentInChildren<ExplosionPrefabs>();
        // Hands the debris manager found in Start to the explosion's script.
        explosiveScript.Init(DebrisManager);

        StartCoroutine(ExplosionSequence());
        AudioStuff.Play("TG_ui_Caravan_Explode");
    }

    void GetReward()
    {
        int i = UnityEngine.Random.Range(0, rewards.Length);
        
        if(rewardVariancePercent < 1)
        {
            int halfRangeVal = Mathf.RoundToInt(rewards[i] * rewardVariancePercent);
            int lower = rewards[i] - halfRangeVal;
            // The +1 is needed because integer Random.Range excludes its maximum. With rewards[i]
            // = 100 and a variance of 0.2, halfRangeVal is 20 and the result runs from 80 to 120
            // inclusive.
            int higher = rewards[i] + halfRangeVal + 1;
            softCurrencyToAdd = UnityEngine.Random.Range(lower, higher);
        }
        else
        {
            softCurrencyToAdd = rewards[i];
        }

        rewardText.text = softCurrencyToAdd.ToString();

        rewardParent.SetActive(true);
    }

    public void TriggerButton()
    {
        // Presses before the caravan exists or after the reveal do nothing, and disabling the
        // button stops a second explosion.
        if (!bSequenceComplete && currentCaravan != null)
        {
            ExplodeCaravan();
            triggerButton.interactable = false;
        }
    }

    public void ExitButton()
    {
        ExitScreen();
    }

    /// <summary>
    /// Runs once per frame until the reveal. It destroys the caravan once currTime passes
    /// caravanDestroyTime. On a later frame, when the caravan reads as null and currTime passes
    /// rewardRevealTime, it rolls the reward and swaps the trigger button for the back button.
    /// </summary>
    IEnumerator ExplosionSequence()
    {
        while (!bSequenceComplete)
        {
            currTime += Time.deltaTime;
            if (currentCaravan != null)
            {
                if (currTime > caravanDestroyTime)
                {
                    Destroy(currentCaravan);
                }
            }
            else
            {
                if(currTime > rewardRevealTime)
                {
                    GetReward();
                    bSequenceComplete = true;
                    triggerButton.gameObject.SetActive(false);
                    backButton.gameObject.SetActive(true);
                }
            }

            yield return null;
        }

        // Reset so that the next visit's timings start from zero.
        currTime = 0;
    }

    public void ExitScreen()
    {
        bJustEntered = false;

        // The revealed amount replaces the coin counter's in-game soft currency before the
        // game-over screen is shown.
        UI_Controller.Instance.m_tCoinCounterManager.ClearTimer();

        UI_Controller.Instance.m_tCoinCounterManager.inGameCurrentSoftCurrency = softCurrencyToAdd;

        // After the screen switch, the claim time is restamped even if no reward was revealed, so
        // the next countdown starts from this exit.
        UI_Controller.Instance.SwitchScreens(EScreenType.GameOver);

        //Set the day saved in playerprefs to now
        SetDay(System.DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
        SetRewardState(ERewardState.Hidden);

        bJustSpawned = false;
        currTime = 0;
        bSequenceComplete = false;
        softCurrencyToAdd = 0;
        rewardText.text = "X";
        rewardParent.SetActive(false);
        caravanCamera.SetActive(false);

        if (currentCaravan != null)
        {
            Destroy(currentCaravan);
        }
    }

    void TrackFall()
    {
        // Once the caravan falls below the spawn point's height, it is frozen and snapped exactly
        // onto the point, whatever frame it crossed on.
        if(currentCaravan.transform.position.y < caravanSpawnPoint.transform.position.y)
        {
            rigidbodyRef.velocity = Vector3.zero;
            rigidbodyRef.isKinematic = true;
            rigidbodyRef.useGravity = false;

            currentCaravan.transform.position = caravanSpawnPoint.transform.position;

            bJustSpawned = false;
        }
    }

    /// <summary>
    /// Ready and Timer only toggle the panels when the target panel is not already active, which
    /// keeps the per-frame calls from Update cheap. Hidden always turns both off.
    /// </summary>
    public void SetRewardState(ERewardState newState)
    {
        switch (newState)
        {
            case ERewardState.Ready:
                if (!readyObject.activeSelf)
                {
                    waitObject.SetActive(false);
                    readyObject.SetActive(true);
                }

                rewardScreenState = ERewardState.Ready;
                break;
            case ERewardState.Timer:
                if (!waitObject.activeSelf)
                {
                    readyObject.SetActive(false);
                    waitObject.SetActive(true);
                }

                rewardScreenState = ERewardState.Timer;
                break;
            case ERewardState.Hidden:
                readyObject.SetActive(false);
                waitObject.SetActive(false);
                rewardScreenState = ERewardState.Hidden;
                break;
        }
    }

    /// <summary>
    /// Returns whether at least one interval has passed since the saved claim time, seeding that
    /// time on first use. With an interval of 86400 seconds, 100000 seconds elapsed is ready. At
    /// 200000 seconds, more than twice the interval has passed, so with the reset setting on, the
    /// time is restamped to now and the method returns false.
    /// </summary>
    public bool IsRewardReady()
    {
        string sDay = SaveData.Instance.GetString(ESaveDataKeyString.DailyRewardDay);

        //Sets first day
        if (string.IsNullOrEmpty(sDay))
        {
            System.DateTime currentDateTime = System.DateTime.UtcNow;

            // When this setting is on, the first stored time is backdated by one interval, so the
            // very first check already finds a reward ready.
            bool bRewardFirstDay = Settings.Instance.GetSetting(EBoolSetting.DailyRewardRewardFirstDay);
            if (bRewardFirstDay)
            {
                float fDailyRewardTime = GetDailyRewardTime();
                currentDateTime = currentDateTime.AddSeconds(-fDailyRewardTime);
            }
            sDay = currentDateTime.ToString(CultureInfo.InvariantCulture);
            SetDay(sDay);
        }

        bool bRewardReady = false;

        if (!string.IsNullOrEmpty(sDay))
        {
            System.DateTime parsedDay = System.DateTime.Parse(sDay, CultureInfo.InvariantCulture);
            System.DateTime currentDateTime = System.DateTime.UtcNow;

            System.TimeSpan timeSpanBetweenNowAndReward = currentDateTime.Subtract(parsedDay);

            bool bResetIfMoreThanADay = Settings.Instance.GetSetting(EBoolSetting.DailyRewardResetIfMoreThanADay);
            float fDailyRewardTime = GetDailyRewardTime();

            float fDailyRewardSecondTime = 2 * fDailyRewardTime;

            // With this setting on, a gap longer than two intervals restarts the countdown instead
            // of granting a reward.
            if (bResetIfMoreThanADay && timeSpanBetweenNowAndReward.TotalSeconds > fDailyRewardSecondTime)
            {
                SetDay(currentDateTime.ToString(CultureInfo.InvariantCulture));
            }
            else if (timeSpanBetweenNowAndReward.TotalSeconds >= fDailyRewardTime)
            {
                bRewardReady = true;
            }
        }

        if (Debug.isDebugBuild && m_bForce)
        {
            bRewardReady = true;
        }

        return bRewardReady;
    }

    void SetDay(string sDay)
    {
        SaveData.Instance.SetString(ESaveDataKeyString.DailyRewardDay, sDay);
    }

    /// <summary>
    /// Interval in seconds between rewards: 15 when m_bDebug is set, otherwise the configured float
    /// setting.
    /// </summary>
    public float GetDailyRewardTime()
    {
        float fDailyRewardTime = 15;

        if (!m_bDebug)
        {
            fDailyRewardTime = Settings.Instance.GetSetting(EFloatSetting.DailyRewardTime);
        }

        return fDailyRewardTime;
    }
}

/*
 * Runs a daily reward wheel: it compares a saved UTC timestamp with a set interval to decide
 * whether to show the reward panel or a countdown, and it runs a spin-to-win flow through a small
 * state machine. DoUpdate acts on the current state each frame, and Spin, Claim and TriggerScreen
 * move it on through SetState. The usual path is Showing, then Spinning until the wheel slows
 * below a threshold, then Ready, then Collect, after which the timestamp is rewritten and the
 * countdown starts again. The item nearest upright when the wheel stops selects a TDailyReward.
 * Gatcha rewards make a weighted random pick of a horse and unlock it if it is still locked;
 * otherwise the reward pays coins.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UI_DailyRewardManager : UI_BaseManager
{
    /// <summary>
    /// Showing waits for a spin, Spinning animates the wheel, Ready waits for Claim, and Collect
    /// waits out the coin animation. Hidden and Timer are assigned directly by the display checks,
    /// and in Timer DoUpdate refreshes the countdown.
    /// </summary>
    public enum EDailyRewardState
    {
        Showing,
        Spinning,
        Ready,
        Collect,
        Hidden,
        Timer
    }

    /// <summary>
    /// Reward definition matched to a wheel item through m_eItem. In m_sRewardText, {0} becomes the
    /// horse name for gatcha rewards and m_iReward otherwise. m_sBackupText is used when the gatcha
    /// pick is already unlocked; there {0} becomes the horse name and {1} becomes m_iReward.
    /// m_bFreeSpin sends Claim back to Showing instead of Collect.
    /// </summary>
    [Serializable]
    public class TDailyReward
    {
        public EDailyRewardItem m_eItem;
        public string m_sRewardText;
        public string m_sBackupText;
        public string m_sButtonText;
        public int m_iReward;
        public bool m_bFreeSpin;
        public bool m_bGatcha;
    }

    /// <summary>
    /// Horse candidates for gatcha rewards. Awake removes entries whose m_fGatchaProbability is
    /// zero or negative, so every weight that remains is positive.
    /// </summary>
    public List<UI_HorseProperties> m_tAllHorseProperties;

    public TDailyReward[] m_tDailyRewards;

    /// <summary>
    /// Wheel items. During a spin, DoUpdate compares each item's world rotation with identity to
    /// find the one that is currently upright.
    /// </summary>
    public UI_DailyRewardItem[] m_tDailyRewardItems;
    public Button[] m_tButtons;

    /// <summary>
    /// Claim objects are shown in Ready and hidden in Showing; spin objects are shown in Showing
    /// and hidden once spinning starts.
    /// </summary>
    public GameObject[] m_tClaimObjects;
    public GameObject[] m_tSpinObjects;

    /// <summary>
    /// m_tDailyRewardObjects and m_tTimerObjects are always toggled as opposite sets: the reward
    /// objects while a reward is due, the timer objects while counting down.
    /// </summary>
    public GameObject[] m_tDailyRewardObjects;
    public GameObject[] m_tTimerObjects;
    public GameObject m_tDailyRewardScreen;
    public Text m_tTimerText;
    public Image m_tBackground;
    public Text m_tButtonText;
    public Text m_tRewardText;

    /// <summary>
    /// Takes effect only in debug builds, where it makes ShouldDisplay always return true.
    /// </summary>
    public bool m_bForce;

    public RectTransform m_tSpinner;
    /// <summary>
    /// The starting speed is drawn from m_fSpinStartVelocity ± m_fSpinRandom and is in degrees per
    /// frame, because DoUpdate subtracts it from the angle without scaling by time. m_fSpinDecay
    /// sets how fast the decay progress advances. m_fThreshold is the speed below which the wheel
    /// counts as stopped.
    /// </summary>
    public float m_fSpinStartVelocity;
    public float m_fSpinRandom;
    public float m_fSpinDecay;
    public float m_fThreshold;

    /// <summary>
    /// Passed to UI_Controller for the coin animation and used to get the collect delay; the coins
    /// actually saved come from the reward's m_iReward.
    /// </summary>
    public int m_iCoins;

    /// <summary>
    /// Shortens the reward interval to 15 seconds; see GetDailyRewardTime.
    /// </summary>
    public bool m_bDebug;

    /// <summary>
    /// Horse picked by FindGatchaOrAlternate. Claim unlocks a horse only while this is non-null, so
    /// clearing it turns a gatcha result into a coin reward.
    /// </summary>
    private UI_HorseProperties m_tSelectedHorseProperties;
    /// <summary>
    /// Item and transform nearest upright. They are updated during the spin and read later by
    /// Claim, for the reward lookup and for the coin start position.
    /// </summary>
    private EDailyRewardItem m_eBestDailyRewardItem;
    private RectTransform m_tBestRectTransform;

    public EDailyRewardState m_eState;
    /// <summary>
    /// m_fCollectTime is set by Claim; m_fTimer counts up in Collect after Ready resets it.
    /// </summary>
    private float m_fCollectTime;

    /// <summary>
    /// m_fDecayTime is a 0 to 1 progress value fed to SmoothStep, and it is reset at the start of
    /// each spin.
    /// </summary>
    private float m_fDecayTime;
    private float m_fVelocity;
    private float m_fAngle;
    private float m_fTimer;

    public override void DoUpdate()
    {
        // Countdown: the next reward time is the saved timestamp plus the interval. Only the
        // hours, minutes and seconds of the remaining span are shown; for example, 3725 seconds
        // left displays 01:02:05.
        if (m_eState == EDailyRewardState.Timer)
        {
            if (m_tTimerObjects != null &&
                m_tTimerObjects.Length > 0 && m_tTimerText != null)
            {
                String sDay = SaveData.Instance.GetString(ESaveDataKeyString.DailyRewardDay, String.Empty);
                if (!String.IsNullOrEmpty(sDay))
                {
                    DateTime tOldTime = DateTime.Parse(sDay, CultureInfo.InvariantCulture);

                    float fTimeInSeconds = GetDailyRewardTime();
                    DateTime tNewTime = tOldTime.AddSeconds(fTimeInSeconds);

                    DateTime tNow = DateTime.UtcNow;

                    TimeSpan tDiff = tNewTime.Subtract(tNow);

                    String sText = String.Format("{0:00}:{1:00}:{2:00}", tDiff.Hours, tDiff.Minutes, tDiff.Seconds);
                    m_tTimerText.text = sText;
                }
            }

            // Checked again every frame, so the panel switches from countdown to reward as soon as
            // the interval has passed; that switch sets the state to Hidden.
            CheckDisplayDailyReward();
        }

        if (m_eState == EDailyRewardState.Spinning)
        {
            // The decay step scales with the current speed, so a fast wheel advances m_fDecayTime
            // quickly. Once the progress reaches 1, SmoothStep returns 0 and the speed falls below
            // the threshold.
            if (m_fVelocity >= m_fThreshold)
            {
                float fDelta = Time.deltaTime * m_fSpinDecay * m_fVelocity;
                m_fDecayTime = Mathf.Clamp01(m_fDecayTime + fDelta);
                
                m_fVelocity = Mathf.SmoothStep(m_fVelocity, 0f, m_fDecayTime);
                m_fAngle -= m_fVelocity;

                SetSpinnerRotation();
            }

            // Picks the item whose world rotation is closest to no rotation, which is the item
            // pointing at the top of the wheel at this moment.
            EDailyRewardItem eBestDailyRewardItem = EDailyRewardItem.Nothing;
            RectTransform tBestRectTransform = null;
            float fBestAngle = Single.MaxValue;
            foreach (UI_DailyRewardItem tItem in m_tDailyRewardItems)
            {
                RectTransform tRectTransform = tItem.GetComponent<RectTransform>();
                float fAngle = Quaternion.Angle(tRectTransform.rotation, Quaternion.identity);

                if (fAngle < fBestAngle)
                {
                    eBestDailyRewardItem = tItem.m_eDailyRewardItem;
                    tBestRectTransform = tRectTransform;
                    fBestAngle = fAngle;
                }
            }

            // A click plays each time the top item changes, which gives one click per item passing
            // the top.
            if (m_tBestRectTransform != tBestRectTransform)
            {
                AudioHandler.Instance.PlayNoDelay("TG_ui_Randomise_Click");

                m_eBestDailyRewardItem = eBestDailyRewardItem;
                m_tBestRectTransform = tBestRectTransform;
            }

            // Once the wheel has stopped, the reward is resolved and the texts are filled in;
            // SetState(Ready) then sets the velocity to zero.
            if (m_fVelocity < m_fThreshold)
            {
                TDailyReward tDailyReward = GetDailyReward(m_eBestDailyRewardItem);
                if (tDailyReward != null)
                {
                    // With no eligible horses, a gatcha reward falls through to the plain branch,
                    // where {0} becomes the coin amount.
                    if (m_tAllHorseProperties.Count > 0 && tDailyReward.m_bGatcha)
                    {
                        // A false result means the picked horse is already unlocked. The backup
                        // text names that horse and shows the coins, and the selection is then
                        // cleared so Claim pays coins instead.
                        if (!FindGatchaOrAlternate(tDailyReward))
                        {
                            String sRewardText = tDailyReward.m_sBackupText;

                            if (sRewardText.Contains("{0}"))
                            {
                                sRewardText = sRewardText.Replace("{0}", m_tSelectedHorseProperties.m_sPrefabName);
                            }

                            if (sRewardText.Contains("{1}"))
                            {
                                String sReward = tDailyReward.m_iReward.ToString();
                                sRewardText = sRewardText.Replace("{1}", sReward);
                            }

                            m_tRewardText.text = sRewardText;
                            m_tSelectedHorseProperties = null;
                        }
                        else
                        {
                            String sRewardText = tDailyReward.m_sRewardText;
                            
                            if (sRewardText.Contains("{0}"))
                            {
                                sRewardText = sRewardText.Replace("{0}", m_tSelectedHorseProperties.m_sPrefabName);
                            }

                            m_tRewardText.text = sRewardText;
                        }

                        UI_Controller.Instance.PlayParticles(m_tBestRectTransform.position);
                    }
                    else
                    {
                        String sRewardText = tDailyReward.m_sRewardText;

                        if (sRewardText.Contains("{0}"))
                        {
                            String sValue = tDailyReward.m_iReward.ToString();
                            sRewardText = sRewardText.Replace("{0}", sValue);
                        }

                        m_tRewardText.text = sRewardText;
                    }

                    m_tButtonText.text = tDailyReward.m_sButtonText;
                }

                SetState(EDailyRewardState.Ready);
            }
        }

        // With m_fCollectTime at 0, the check fails on the first frame (0 > 0) and passes on the
        // next, so Collect lasts at least one frame before the timestamp is rewritten.
        if (m_eState == EDailyRewardState.Collect)
        {
            if (m_fTimer > m_fCollectTime)
            {
                // Stamping the current UTC time restarts the interval from the moment of
                // collection.
                SetDay(DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
                SetState(EDailyRewardState.Hidden);
            }

            m_fTimer += Time.deltaTime;
        }

        base.DoUpdate();
    }

    /// <summary>
    /// Iterates backwards so that RemoveAt does not shift an unvisited entry into the index just
    /// checked.
    /// </summary>
    private void Awake()
    {
        for (int index = m_tAllHorseProperties.Count - 1; index >= 0; index--)
        {
            UI_HorseProperties tHorseProperties = m_tAllHorseProperties[index];
            if (tHorseProperties.m_fGatchaProbability <= 0f)
            {
                m_tAllHorseProperties.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Weighted pick: a random point within the total weight is walked down the list, subtracting
    /// each weight until one weight covers the remainder. For example, with weights 1 and 3 (total
    /// 4) and a value of 2.5, 1 &lt; 2.5 so the value becomes 1.5, then 3 &gt;= 1.5 picks the
    /// second horse. Returns true only when the picked horse is still locked, meaning Claim will
    /// unlock it.
    /// </summary>
    private bool FindGatchaOrAlternate(TDailyReward i_tDailyReward)
    {
        float fTotalWeight = 0f;
        foreach (UI_HorseProperties tHorseProperties in m_tAllHorseProperties)
        {
            fTotalWeight += tHorseProperties.m_fGatchaProbability;
        }

        float fValue = UnityEngine.Random.value * fTotalWeight;
        foreach (UI_HorseProperties tHorseProperties in m_tAllHorseProperties)
        {
            if (tHorseProperties.m_fGatchaProbability >= fValue)
            {
                m_tSelectedHorseProperties = tHorseProperties;

                if (SaveData.Instance.IsLocked(tHorseProperties.m_sPrefabName))
                {
                    return true;
                }

                break;
            }

            fValue -= tHorseProperties.m_fGatchaProbability;
        }

        return false;
    }

    /// <summary>
    /// Activates the root screen, then shows either the reward objects or the countdown objects.
    /// The state is assigned directly rather than through SetState, so no SetState entry actions
    /// run.
    /// </summary>
    public void CheckDisplayDailyReward()
    {
        m_tDailyRewardScreen.SetActive(true);

        if (ShouldDisplay())
        {
            if (m_tDailyRewardObjects != null &&
                m_tDailyRewardObjects.Length > 0)
            {
                foreach (GameObject tObject in m_tDailyRewardObjects)
                {
                    tObject.SetActive(true);
                }
            }

            if (m_tTimerObjects != null &&
                m_tTimerObjects.Length > 0)
            {
                foreach (GameObject tObject in m_tTimerObjects)
                {
                    tObject.SetActive(false);
                }
            }

            m_eState = EDailyRewardState.Hidden;
        }
        else
        {
            if (m_tDailyRewardObjects != null &&
                m_tDailyRewardObjects.Length > 0)
            {
                foreach (GameObject tObject in m_tDailyRewardObjects)
                {
                    tObject.SetActive(false);
                }
            }

            if (m_tTimerObjects != null &&
                m_tTimerObjects.Length > 0)
            {
                foreach (GameObject tObject in m_tTimerObjects)
                {
                    tObject.SetActive(true);
                }
            }

            m_eState = EDailyRewardState.Timer;
        }

        UI_Controller.Instance.HideScreens(EScreenType.DailyReward, true);
    }

    public void HideDailyReward()
    {
        if (m_tDailyRewardObjects != null &&
            m_tDailyRewardObjects.Length > 0)
        {
            foreach (GameObject tObject in m_tDailyRewardObjects)
            {
                tObject.SetActive(false);
            }
        }

        if (m_tTimerObjects != null &&
            m_tTimerObjects.Length > 0)
        {
            foreach (GameObject tObject in m_tTimerObjects)
            {
                tObject.SetActive(false);
            }
        }

        m_tDailyRewardScreen.SetActive(false);
        m_eState = EDailyRewardState.Hidden;
    }

    /// <summary>
    /// Also writes save data: on the first run it creates the timestamp, and with the reset setting
    /// on it moves an overdue timestamp to now.
    /// </summary>
    public bool ShouldDisplay()
    {
        String sDay = SaveData.Instance.GetString(ESaveDataKeyString.DailyRewardDay, String.Empty);
        // First run: when DailyRewardRewardFirstDay is set, storing now minus one interval makes
        // the first check see a full interval already passed, so the reward shows at once.
        // Otherwise the player waits one interval.
        if (String.IsNullOrEmpty(sDay))
        {
            DateTime tTime = DateTime.UtcNow;
            
            bool bSetting = Settings.Instance.GetSetting(EBoolSetting.DailyRewardRewardFirstDay);
            if (bSetting)
            {
                float fDif = GetDailyRewardTime();
                tTime = tTime.AddSeconds(-fDif);
            }

            sDay = tTime.ToString(CultureInfo.InvariantCulture);
            SetDay(sDay);
        }

        bool bShouldDisplay = false;
        if (!String.IsNullOrEmpty(sDay))
        {
            DateTime tOldTime = DateTime.Parse(sDay, CultureInfo.InvariantCulture);

            DateTime tNow = DateTime.UtcNow;
            TimeSpan tDiff = tNow.Subtract(tOldTime);

            bool bResetIfMoreThanADay = Settings.Instance.GetSetting(EBoolSetting.DailyRewardResetIfMoreThanADay);
            float fTimeInSeconds = GetDailyRewardTime();
            float fMoreThanADayInSeconds = 2f * fTimeInSeconds;

            // Example with an interval of 86400 seconds: after 100000 seconds the reward shows.
            // After 200000 seconds, which exceeds 172800, the reset setting moves the timestamp to
            // now and nothing shows; without that setting the reward shows.
            if (bResetIfMoreThanADay && tDiff.TotalSeconds > fMoreThanADayInSeconds)
            {
                SetDay(tNow.ToString(CultureInfo.InvariantCulture));
            }
            else if (tDiff.TotalSeconds >= fTimeInSeconds)
            {
                bShouldDisplay = true;
            }
        }

        if (Debug.isDebugBuild && m_bForce)
        {
            bShouldDisplay = true;
        }

        return bShouldDisplay;
    }

    /// <summary>
    /// Entry actions run only on a real change, so setting the current state again does nothing.
    /// Collect and Timer have no entry actions here.
    /// </summary>
    private void SetState(EDailyRewardState i_eState)
    {
        if (m_eState != i_eState)
        {
            m_eState = i_eState;
            switch (i_eState)
            {
                case EDailyRewardState.Showing:
                {
                    foreach (GameObject tClaim in m_tClaimObjects)
                    {
                        tClaim.SetActive(false);
                    }

                    foreach (GameObject tSpin in m_tSpinObjects)
                    {
                        tSpin.SetActive(true);
                    }

                    UI_Controller.Instance.ShowScreens(EScreenType.DailyReward);
                    m_tSelectedHorseProperties = null;
                    
                    // A random start angle keeps the wheel from starting at the same position each
                    // time.
                    m_fAngle = UnityEngine.Random.Range(0f, 360f);
                    SetSpinnerRotation();
                
                    break;
                }
                case EDailyRewardState.Spinning:
                {
                    foreach (GameObject tSpin in m_tSpinObjects)
                    {
                        tSpin.SetActive(false);
                    }

                    // For example, a start velocity of 20 with a random range of 5 gives a speed
                    // between 15 and 25 degrees per frame.
                    m_fVelocity = UnityEngine.Random.Range(m_fSpinStartVelocity - m_fSpinRandom, m_fSpinStartVelocity + m_fSpinRandom);
                    m_fDecayTime = 0f;

                    break;
                }
                case EDailyRewardState.Ready:
                {
                    foreach (GameObject tClaim in m_tClaimObjects)
                    {
                        tClaim.SetActive(true);
                    }

                    m_fVelocity = 0f;
                    // Resets the timer that Collect counts against m_fCollectTime.
                    m_fTimer = 0f;
                
                    break;
                }
                case EDailyRewardState.Hidden:
                {
                    UI_Controller.Instance.HideScreens(EScreenType.DailyReward);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Acts only in Ready. It grants either the selected horse or coins. The horse becomes the
    /// current player, the saved offer and trials are cleared, and the player object is replaced.
    /// m_fCollectTime is set to how long Collect waits before hiding.
    /// </summary>
    public void Claim()
    {
        if (m_eState == EDailyRewardState.Ready)
        {
            TDailyReward tDailyReward = GetDailyReward(m_eBestDailyRewardItem);
            if (tDailyReward != null)
            {
                if (tDailyReward.m_bGatcha &&
                    m_tSelectedHorseProperties != null)
                {
                    UI_Controller.Instance.UnlockCharacter(m_tSelectedHorseProperties.m_sPrefabName);

                    SaveData.Instance.SetString(ESaveDataKeyString.Player, m_tSelectedHorseProperties.m_sPrefabName);
                    SaveData.Instance.SetString(ESaveDataKeyString.Offer, string.Empty); // Remove Offer on new Player
                    SaveData.Instance.SetInt(ESaveDataKeyInt.Trials, 0); // Remove trials on new Player

                    GameController.Instance.ReplacePlayer(m_tSelectedHorseProperties.m_sPrefabName);
                    m_fCollectTime = 0f;
                }
                else if (tDailyReward.m_iReward > 0)
                {
                    UI_Controller.Instance.AddCoins(m_tBestRectTransform.position, tDailyReward.m_iReward, m_iCoins, true);
                    SaveData.Instance.IncrementInt(ESaveDataKeyInt.Coins, tDailyReward.m_iReward);
                    m_fCollectTime = UI_Controller.Instance.GetCollectTime(m_iCoins);
                }
                else
                {
                    m_fCollectTime = 0f;
                }

                // A free spin returns to Showing without passing through Collect, so the timestamp
                // is not rewritten and the player can spin again.
                if (tDailyReward.m_bFreeSpin)
                {
                    SetState(EDailyRewardState.Showing);
                    return;
                }
            }

            // Also reached when no reward matches the item, which gives a Collect with nothing
            // granted.
            SetState(EDailyRewardState.Collect);
        }
    }

    public void Spin()
    {
        if (m_eState == EDailyRewardState.Showing)
        {
            SetState(EDailyRewardState.Spinning);
        }
    }

    /// <summary>
    /// Toggles the panel between Showing and Hidden; in any other state it does nothing.
    /// </summary>
    public void TriggerScreen()
    {
        Debug.Log("TriggerScreen");

        switch (m_eState)
        {
            case EDailyRewardState.Showing:
            {
                SetState(EDailyRewardState.Hidden);
                break;
            }
            case EDailyRewardState.Hidden:
            {
                SetState(EDailyRewardState.Showing);
                break;
            }
        }
    }

    /// <summary>
    /// Disables only the Button components, leaving their GameObjects visible.
    /// </summary>
    public void DisableButtons()
    {
        if (m_tButtons != null)
        {
            foreach (Button tButton in m_tButtons)
            {
                tButton.enabled = false;
            }
        }
    }

    public void EnableButtons()
    {
        if (m_tButtons != null)
        {
            foreach (Button tButton in m_tButtons)
            {
                tButton.enabled = true;
            }
        }
    }

    /// <summary>
    /// Switches to the countdown if no reward is due, and always stops the background from blocking
    /// raycasts; SetActive turns them back on.
    /// </summary>
    public void SetInactive()
    {
        if (!ShouldDisplay())
        {
            if (m_tDailyRewardObjects != null &&
                m_tDailyRewardObjects.Length > 0)
            {
                foreach (GameObject tObject in m_tDailyRewardObjects)
                {
                    tObject.SetActive(false);
                }
            }

            if (m_tTimerObjects != null &&
                m_tTimerObjects.Length > 0)
            {
                foreach (GameObject tObject in m_tTimerObjects)
                {
                    tObject.SetActive(true);
                }
            }

            m_eState = EDailyRewardState.Timer;
        }

        m_tBackground.raycastTarget = false;
    }

    public void SetActive()
    {
        m_tBackground.raycastTarget = true;
    }

    /// <summary>
    /// Rotates the wheel about its local Z axis to m_fAngle degrees.
    /// </summary>
    private void SetSpinnerRotation()
    {
        Vector3 tEuler = new Vector3(0f, 0f, m_fAngle);
        m_tSpinner.localEulerAngles = tEuler;
    }

    /// <summary>
    /// Linear search that returns the first reward for the item, or null when none matches.
    /// </summary>
    private TDailyReward GetDailyReward(EDailyRewardItem i_eItem)
    {
        foreach (TDailyReward tDailyReward in m_tDailyRewards)
        {
            if (tDailyReward.m_eItem == i_eItem)
                return tDailyReward;
        }

        return null;
    }

    public void SetDay(string sDay)
    {
        SaveData.Instance.SetString(ESaveDataKeyString.DailyRewardDay, sDay);
    }

    /// <summary>
    /// Interval in seconds between rewards.
    /// </summary>
    public float GetDailyRewardTime()
    {
        return m_bDebug ? 15f : Settings.Instance.GetSetting(EFloatSetting.DailyRewardTime);
    }
}

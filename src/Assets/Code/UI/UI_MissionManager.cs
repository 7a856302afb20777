/*
 * Tracks mission progress and picks, shows and rewards one active mission at a time. Awake gives
 * each TMissionData an id hashed from its contents, and the active mission is saved in SaveData as
 * that id, or -1 for none; it is found again by searching m_tMissions. Progress counters for each
 * mission key are loaded lazily into MissionCache and written back by SaveMissionData on quit and
 * on pause. IncrementMission and SetMission change counters and refresh the text, and SetText
 * detects completion, clears the active id and records the pending reward. CollectMissionReward
 * then pays that reward and marks the tier unlocked, so CreateNewMission will not offer it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MissionManager : UI_BaseManager
{
    /// <summary>
    /// One tier of a mission: the counter value to reach and the coins it pays; a bound of 0 is
    /// ignored by IsValidMission.
    /// </summary>
    [System.Serializable]
    public class TMissionData
    {
        public int m_iTarget;
        public int m_iReward;
        public int m_iMax = 0; // if not 0 cannot pick mission over this value
        public int m_iMin = 0; // if not 0 cannot pick mission under this value

        /// <summary>
        /// Called from Awake. UnlockString is the SaveData unlock key that marks this tier as
        /// collected, and HashId is the value stored as the active mission.
        /// </summary>
        public void SetHash(int i_iHash)
        {
            UnlockString = string.Format("_Mission_{0}_", i_iHash);
            HashId = i_iHash;
        }

        public string UnlockString { get; private set; }
        public int HashId { get; private set; }
    }

    /// <summary>
    /// A mission type whose counter is kept in MissionCache at index (int)m_eKey; m_tMissionData
    /// lists the tiers it can be given with.
    /// </summary>
    [System.Serializable]
    public class TMission
    {
        public ESaveDataKeyMission m_eKey;
        public TMissionData[] m_tMissionData;
        public GameObject m_tProgressObject;
        public string m_sCompleteText;
        public string m_sProgressText;
        public bool m_bOnlyWhenActive = false; // mission progress only increments if mission is active
        public bool m_bShowProgress = false;
        public bool m_bRepeat = false; // mission repeats itself after being completed
    }

    public List<TMission> m_tMissions;

    /// <summary>
    /// SetText hides all of these before showing the mission's own m_tProgressObject, or
    /// m_tDefaultProgressObject when it has none.
    /// </summary>
    public GameObject[] m_tProgressObjects;
    public GameObject m_tDefaultProgressObject;
    public GameObject m_tMissionProgress;
    public GameObject m_tMissionComplete;

    public Text m_tProgressText;
    public Text m_tCompleteText;

    public Text missionRewardTextResults;
    public Text missionRewardTextInGame;
    public Text missionProgressTextInGame;

    /// <summary>
    /// Caps the amount passed as coins to subtract in CollectMissionReward.
    /// </summary>
    public int m_iCoins;

    public UI_ActivateBaseScreen coreLoopMission;
    public TheLogic logicRef;

    /// <summary>
    /// Cleared by CreateNewMission and set by CollectMissionReward; while it is true, SetText does
    /// not treat a reached target as a new completion.
    /// </summary>
    public bool bMissionCompleted;


    /// <summary>
    /// One progress counter per mission key, indexed by the key's int value; only keys 0 to 12 are
    /// loaded and saved.
    /// </summary>
    private List<int> m_tMissionCache = new List<int>();
    /// <summary>
    /// Runs Init on every access, so the counters are loaded from SaveData even when they are used
    /// before Start, for example from DoOnEnable.
    /// </summary>
    private List<int> MissionCache { get { Init(); return m_tMissionCache; } }
    /// <summary>
    /// The tier and mission that were completed but not yet paid; SetText sets them and
    /// CollectMissionReward clears them after paying.
    /// </summary>
    private TMissionData m_tMissionDataCollectReward;
    private TMission m_tMissionCollectReward;

    private bool m_initialised;

    /// <summary>
    /// Refreshes the display for a mission restored from save. SetText may register completion here
    /// if the counter has already reached the target.
    /// </summary>
    public override void DoOnEnable()
    {
        TMissionData tActiveData;
        TMission tMission;
        if (GetActiveMissionData(out tActiveData, out tMission))
        {
            Debug.Log("We already have a mission, setting text");
            SetText(tActiveData, tMission);
        }
        base.DoOnEnable();
    }

    /// <summary>
    /// Each tier's id comes from its key, target, reward, max and min. Editing any of these values
    /// gives a new id, so a saved active id or unlock record made under the old one no longer
    /// matches. Tiers with identical values share an id.
    /// </summary>
    private void Awake()
    {
        foreach (TMission tMission in m_tMissions)
        {
            foreach (TMissionData tMissionData in tMission.m_tMissionData)
            {
                string sData = string.Format("{0}-{1}-{2}-{3}-{4}",
                    tMission.m_eKey,
                    tMissionData.m_iTarget,
                    tMissionData.m_iReward,
                    tMissionData.m_iMax,
                    tMissionData.m_iMin);

                int iHash = Animator.StringToHash(sData);
                tMissionData.SetHash(iHash);
            }
        }
    }

    private void Start()
    {
        if (!m_initialised)
        {
            Init();
        }
    }

    /// <summary>
    /// The body runs once per instance. m_initialised stops a later call from reloading saved
    /// values over counters that were changed in memory.
    /// </summary>
    private void Init()
    {
        if (!m_initialised)
        {
            m_tMissionCache.Clear();
            for (int i = 0; i < 13; ++i)
            {
                m_tMissionCache.Add(SaveData.Instance.GetMission((ESaveDataKeyMission)i));
            }
            m_tMissionDataCollectReward = null;
            m_tMissionCollectReward = null;

            m_initialised = true;
        }
    }

    /// <summary>
    /// Counters changed in memory stay unsaved until this runs.
    /// </summary>
    public void SaveMissionData()
    {
        for (int i = 0; i < 13; ++i)
        {
            SaveData.Instance.SetMission((ESaveDataKeyMission)i, MissionCache[i]);
        }
    }

    private void OnApplicationQuit()
    {
        SaveMissionData();
    }

    private void OnApplicationPause()
    {
        SaveMissionData();
    }

    /// <summary>
    /// Repeating missions are always added. Non-repeating ones are added only when at least one
    /// tier passes IsValidMission for the current counter, so a mission whose tiers are all
    /// collected or out of range is never offered.
    /// </summary>
    private void GatherMissions(ref List<TMission> i_tMissions)
    {
        for (int i = 0; i < m_tMissions.Count; ++i)
        {
            TMission tMission = m_tMissions[i];
            if (!tMission.m_bRepeat)
            {
                int iCurrent = MissionCache[(int)tMission.m_eKey];
                bool bFoundValid = false;
                foreach (TMissionData tData in tMission.m_tMissionData)
                {
                    if (IsValidMission(tData, iCurrent))
                    {
                        bFoundValid = true;
                        break;
                    }
                }
                if (bFoundValid)
                {
                    i_tMissions.Add(tMission);
                }
            }
            else
            {
                i_tMissions.Add(tMission);
            }
        }
    }

    public void CreateNewMission()
    {
        // The active id is cleared first, so if no mission can be picked, or the picked one has no
        // usable tier, the player is left with no active mission.
        bMissionCompleted = false;
        SaveData.Instance.SetInt(ESaveDataKeyInt.Mission, -1);
        List<TMission> tPossibleMissions = new List<TMission>();
        GatherMissions(ref tPossibleMissions);
        NewMission(ref tPossibleMissions);
    }

    private void NewMission(ref List<TMission> i_tMissions)
    {
        if (i_tMissions.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so any index in the list
            // can be drawn.
            int iIndex = Random.Range(0, i_tMissions.Count);
            TMission tMission = i_tMissions[iIndex];

            // pick mission data
            TMissionData tMissionData = null;
            // Non-repeating missions take the valid tier with the smallest target. With valid
            // targets 10, 5 and 20, the 5 tier is chosen; on equal targets the earlier tier wins.
            if (!tMission.m_bRepeat)
            {
                int iCurrent = MissionCache[(int)tMission.m_eKey];
                int iSmallest = int.MaxValue;
                for (int i = 0; i < tMission.m_tMissionData.Length; ++i)
                {
                    TMissionData tData = tMission.m_tMissionData[i];
                    if (IsValidMission(tData, iCurrent))
                    {
                        if (tData.m_iTarget < iSmallest)
                        {
                            iSmallest = tData.m_iTarget;
                            tMissionData = tData;
                        }
                    }
                }
            }
            else
            {
                // Repeating missions take a random tier and restart their counter at 0, so
                // progress made before the pick does not count.
                int iRand = Random.Range(0, tMission.m_tMissionData.Length);
                tMissionData = tMission.m_tMissionData[iRand];
                MissionCache[(int)tMission.m_eKey] = 0;
            }

            if (tMissionData == null)
            {
                Debug.LogError("Invalid mission data for mission!");
                return;
            }
            // The id is saved before SetText, which may complete the mission at once if the
            // counter already meets the target.
            SaveData.Instance.SetInt(ESaveDataKeyInt.Mission, tMissionData.HashId);
            SetText(tMissionData, tMission);
        }
    }

    /// <summary>
    /// A tier is valid when it is not yet unlocked and the counter lies within its nonzero bounds.
    /// With m_iMin 5 and m_iMax 10, counters 5 through 10 pass, while 4 and 11 fail.
    /// </summary>
    private bool IsValidMission(TMissionData i_tMissionData, int i_iCurrent)
    {
        // mission is already done
        if (SaveData.Instance.IsUnlocked(i_tMissionData.UnlockString))
        {
            return false;
        }

        if (i_tMissionData.m_iMax > 0 && i_iCurrent > i_tMissionData.m_iMax)
        {
            return false;
        }

        if (i_tMissionData.m_iMin > 0 && i_iCurrent < i_tMissionData.m_iMin)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The active mission's counter is updated and its text refreshed. Other keys still count
    /// unless m_bOnlyWhenActive is set; GetMission returns the first mission with the key, so only
    /// that mission's flag is checked.
    /// </summary>
    public void IncrementMission(ESaveDataKeyMission i_eKey, int i_iAmount)
    {
        TMissionData tTestData;
        TMission tTestMission;
        if (GetActiveMissionData(out tTestData, out tTestMission) && tTestMission.m_eKey == i_eKey)
        {
            // The counter changes before SetText, so a target reached by this amount is detected
            // on this call.
            MissionCache[(int)i_eKey] += i_iAmount;
            SetText(tTestData, tTestMission);
        }
        else
        {
            TMission tMission = GetMission(i_eKey);
            if (tMission != null)
            {
                if (!tMission.m_bOnlyWhenActive)
                {
                    MissionCache[(int)i_eKey] += i_iAmount;
                }
            }
        }
    }

    /// <summary>
    /// Follows the same rules as IncrementMission, but replaces the counter instead of adding to
    /// it.
    /// </summary>
    public void SetMission(ESaveDataKeyMission i_eKey, int i_iAmount)
    {
        TMissionData tTestData;
        TMission tTestMission;
        if (GetActiveMissionData(out tTestData, out tTestMission) && tTestMission.m_eKey == i_eKey)
        {
            MissionCache[(int)i_eKey] = i_iAmount;
            SetText(tTestData, tTestMission);
        }
        else
        {
            TMission tMission = GetMission(i_eKey);
            if (tMission != null)
            {
                if (!tMission.m_bOnlyWhenActive)
                {
                    MissionCache[(int)i_eKey] = i_iAmount;
                }
            }
        }
    }

    /// <summary>
    /// Pays the pending reward once. The unlock removes that tier from future picks, and clearing
    /// the pending fields means a second call pays nothing. bMissionCompleted is set even when
    /// nothing was pending.
    /// </summary>
    public void CollectMissionReward(RectTransform i_tSource)
    {
        int iCoinsToSubtract = 0;


        if (m_tMissionDataCollectReward != null && m_tMissionCollectReward != null)
        {
            // The amount to subtract is the reward capped at m_iCoins: a reward of 50 with
            // m_iCoins 30 passes 30, while a reward of 20 passes 20.
            if (m_tMissionDataCollectReward.m_iReward > m_iCoins)
            {
                iCoinsToSubtract = m_iCoins;
            }
            else
            {
                iCoinsToSubtract = m_tMissionDataCollectReward.m_iReward;
            }

            UI_Controller.Instance.AddCoins(i_tSource.transform.position,
                m_tMissionDataCollectReward.m_iReward, iCoinsToSubtract, true);
            SaveData.Instance.Unlock(m_tMissionDataCollectReward.UnlockString);
            
            UnityShared.Analytics.AnalyticsManager.Get().SendEvent(
                new MissionRewardEvent(m_tMissionCollectReward.m_eKey.ToString(),
                                        m_tMissionDataCollectReward.m_iTarget,
                                        m_tMissionDataCollectReward.m_iReward));

            m_tMissionDataCollectReward = null;
            m_tMissionCollectReward = null;
        }
        bMissionCompleted = true;
    }

    /// <summary>
    /// True when the active mission's counter has reached its target. SetText clears the active id
    /// on completion, so this holds only until the completion is registered.
    /// </summary>
    public bool IsMissionReady()
    {
        TMissionData tActiveData;
        TMission tMission;
        if (GetActiveMissionData(out tActiveData, out tMission))
        {
            int iCurrent = MissionCache[(int)tMission.m_eKey];
            if (iCurrent >= tActiveData.m_iTarget)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Below the target it shows progress. Otherwise, once per completion, it shows the complete
    /// text, resets the counter to 0, clears the active id, records the pending reward and notifies
    /// logicRef.
    /// </summary>
    private void SetText(TMissionData i_tMissionData, TMission i_tMission)
    {
        if (!m_initialised)
        {
            Init();
        }

        int iCurrent = MissionCache[(int)i_tMission.m_eKey];
        int iTarget = i_tMissionData.m_iTarget;
        if (iCurrent < iTarget)
        {
            // Every progress object is hidden first, so only the one for this mission stays
            // visible.
            foreach(GameObject go in m_tProgressObjects)
            {
                go.SetActive(false);
            }
            if (i_tMission.m_tProgressObject != null)
            {
                i_tMission.m_tProgressObject.SetActive(true);
            }
            else
            {
                m_tDefaultProgressObject.SetActive(true);
            }

            missionRewardTextInGame.text = "+" + i_tMissionData.m_iReward.ToString();
            missionRewardTextResults.text = "+" + i_tMissionData.m_iReward.ToString();
            // With m_bShowProgress set, the text gives the counter, the target and the translated
            // label; a counter of 3 and a target of 10 read "3 / 10" followed by the label.
            if (i_tMission.m_bShowProgress)
            {
                m_tProgressText.text = string.Format("{0} / {1} {2}", 
                    iCurrent, iTarget, UnityShared.Localisation.LocalisationManager.Get().GetTranslation(i_tMission.m_sProgressText));
                missionProgressTextInGame.text = string.Format("{0} / {1} {2}", 
                    iCurrent, iTarget, UnityShared.Localisation.LocalisationManager.Get().GetTranslation(i_tMission.m_sProgressText));
            }
            else
            {
                m_tProgressText.text = UnityShared.Localisation.LocalisationManager.Get().GetTranslation(i_tMission.m_sProgressText);
            }
            m_tMissionComplete.SetActive(false);
            m_tMissionProgress.SetActive(true);
        }
        else if (!bMissionCompleted)
        {
            // This branch is reached when the target is met and bMissionCompleted is false.
            missionRewardTextInGame.text = "+" + i_tMissionData.m_iReward.ToString();
            missionRewardTextResults.text = "+" + i_tMissionData.m_iReward.ToString();
            if (i_tMission.m_bShowProgress)
            {
                m_tProgressText.text = string.Format("{0} / {1} {2}", 
                    iTarget, iTarget, UnityShared.Localisation.LocalisationManager.Get().GetTranslation(i_tMission.m_sCompleteText));
                missionProgressTextInGame.text = string.Format("{0} / {1} {2}", 
                    iCurrent, iTarget, UnityShared.Localisation.LocalisationManager.Get().GetTranslation(i_tMission.m_sProgressText));
            }
            else
            {
                m_tCompleteText.text = UnityShared.Localisation.LocalisationManager.Get().GetTranslation(i_tMission.m_sCompleteText);
            }
            // Once the active id is -1, later IncrementMission or SetMission calls no longer go
            // through SetText for this mission, so the completion is not raised again.
            MissionCache[(int)i_tMission.m_eKey] = 0;
            SaveData.Instance.SetInt(ESaveDataKeyInt.Mission, -1);
            m_tMissionDataCollectReward = i_tMissionData;
            m_tMissionCollectReward = i_tMission;
            if (logicRef != null)
                logicRef.TriggerMissionComplete();
        }
    }

    public bool CheckForActiveMission()
    {
        TMissionData tActiveData;
        TMission tMission;
        if (GetActiveMissionData(out tActiveData, out tMission))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Searches every tier of every mission for the saved id, and the first match wins. Both
    /// outputs are null when the id is -1 or matches nothing.
    /// </summary>
    private bool GetActiveMissionData(out TMissionData o_tMissionData, out TMission o_tMission)
    {
        int iHashId = SaveData.Instance.GetInt(ESaveDataKeyInt.Mission);
        if (iHashId != -1)
        {        
            foreach (TMission tMission in m_tMissions)
            {
                foreach (TMissionData tMissionData in tMission.m_tMissionData)
                {
                    if (tMissionData.HashId == iHashId)
                    {
                        o_tMissionData = tMissionData;
                        o_tMission = tMission;

                        return true;
                    }
                }
            }
        }

        o_tMissionData = null;
        o_tMission = null;
        return false;
    }

    /// <summary>
    /// Same search as the two-output overload, but returns only the tier.
    /// </summary>
    private TMissionData GetActiveMissionData()
    {
        int iHashId = SaveData.Instance.GetInt(ESaveDataKeyInt.Mission);
        if (iHashId != -1)
        {
            foreach (TMission tMission in m_tMissions)
            {
                foreach (TMissionData tMissionData in tMission.m_tMissionData)
                {
                    if (tMissionData.HashId == iHashId)
                    {
                        return tMissionData;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as the two-output overload, but returns only the mission.
    /// </summary>
    private TMission GetActiveMission()
    {
        int iHashId = SaveData.Instance.GetInt(ESaveDataKeyInt.Mission);
        if (iHashId != -1)
        {
            foreach (TMission tMission in m_tMissions)
            {
                foreach (TMissionData tMissionData in tMission.m_tMissionData)
                {
                    if (tMissionData.HashId == iHashId)
                    {
                        return tMission;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first mission with this key, or null if there is none.
    /// </summary>
    private TMission GetMission(ESaveDataKeyMission i_eKey)
    {
        foreach (TMission tMission in m_tMissions)
        {
            if (tMission.m_eKey == i_eKey)
            {
                return tMission;
            }
        }
        return null;
    }

    public void DebugNewMission()
    {
        CreateNewMission();
    }
}

/*
 * Holds one user's achievements keyed by type ID and tracks which ones changed since the dirty
 * flags were last cleared. Analytics events, loaded game saves and explicit progress values reach
 * each achievement through the collection, and each change it detects adds that ID to the dirty
 * list once. SynchFrom merges another collection by keeping the higher progress and cloning
 * entries, so two collections never share achievement instances. The manager keeps a local and an
 * online collection, syncs online from local, pushes the dirty IDs to the online service and then
 * clears them.
 */
using System;
using System.Collections.Generic;
using UnityShared.AchievementsSystem.Achievements;
using UnityShared.Analytics;

namespace UnityShared.AchievementsSystem
{
    [Serializable]
    public class AchievementCollection
    {
        /// <summary>
        /// Label of the owning user; the manager overwrites it with the logged-in name before
        /// writing the per-user file.
        /// </summary>
        private string m_userName;

        /// <summary>
        /// Keyed by AchievementTypeID, whose Equals and GetHashCode compare the wrapped number, so
        /// two separate ID instances with the same value find the same entry.
        /// </summary>
        private Dictionary<AchievementTypeID, GenericAchievement> m_availableAchievements;

        // Used by outside world to revert things back to the most commited state. Gets cleared when save to file occurs
        private List<AchievementTypeID> m_dirtyFlags; 

        public AchievementCollection(string i_userName)
        {
            m_userName = i_userName;

            m_availableAchievements = new Dictionary<AchievementTypeID, GenericAchievement>();
            m_dirtyFlags = new List<AchievementTypeID>();
        }

        public void SetUsername(string i_username)
        {
            m_userName = i_username;
        }

        #region Base Logic Modifiers
        /// <summary>
        /// Null entries are ignored and an existing ID is never overwritten; to replace an entry,
        /// remove it first as SynchFrom does.
        /// </summary>
        public void AddAchievement(GenericAchievement i_achievementEntry)
        {
            if (i_achievementEntry == null)
            {
                return;
            }

            if (!ContainsAchievement(i_achievementEntry.GetAchievementTypeID()))
            {
                m_availableAchievements.Add(i_achievementEntry.GetAchievementTypeID(), i_achievementEntry);
            }
        }

        /// <summary>
        /// Also drops the ID from the dirty list, so a removed achievement is not pushed later.
        /// </summary>
        public void RemoveAchievement(AchievementTypeID i_achievementType)
        {
            if (ContainsAchievement(i_achievementType))
            {
                m_availableAchievements.Remove(i_achievementType);
            }

            if (m_dirtyFlags.Contains(i_achievementType))
            {
                m_dirtyFlags.Remove(i_achievementType);
            }
        }

        public bool ContainsAchievement(AchievementTypeID i_achievementType)
        {
            return m_availableAchievements.ContainsKey(i_achievementType);
        }

        public GenericAchievement GetAchievement(AchievementTypeID i_achievementType)
        {
            GenericAchievement entry = null;

            if (ContainsAchievement(i_achievementType))
            {
                entry = m_availableAchievements[i_achievementType];
            }

            return entry;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller's changes land in this collection.
        /// </summary>
        public Dictionary<AchievementTypeID, GenericAchievement> GetAllAchievementsData()
        {
            return m_availableAchievements;
        }
        #endregion

        public void ClearAll()
        {
            if (m_availableAchievements != null)
            {
                m_availableAchievements.Clear();
            }
            m_dirtyFlags.Clear();
        }

        public string GetUserName()
        {
            return m_userName;
        }

        public int GetCount()
        {
            int count = 0;

            if (m_availableAchievements != null)
            {
                count = m_availableAchievements.Count;
            }

            return count;
        }

        #region Progress Manipulation
        /** 
         * i_percCompletion: exists in range of 0 - 1 when i_percIsNormalisedZeroOne is true, otherwise in range of 0 - 100
         * i_percIsNormalisedZeroOne: decide wether you use normalized vals between 0 - 1 for i_percCompletion
         */
        public void SetAchievementProgress(AchievementTypeID i_achievementTypeID, float i_percCompletion, bool i_percIsNormalisedZeroOne)
        {
            // Unknown IDs are ignored. Example: with 4 steps required, passing 50 and false stores
            // 2 steps.
            if (ContainsAchievement(i_achievementTypeID))
            {
                m_availableAchievements[i_achievementTypeID].SetProgressPerc(i_percCompletion, i_percIsNormalisedZeroOne);
            }
        }

        /// <summary>
        /// Unlocks each achievement whose conditions are met but whose state is not yet Unlocked,
        /// and flags it dirty. The return value and the out flag are always set together, so both
        /// report whether any unlock happened. Example: an ACHDummy at 1 of 1 steps but still
        /// InProgress gets Unlock() here.
        /// </summary>
        public bool UpdateStatusOfAllAchievements(out bool o_unlocksOccurred)
        {
            bool updatesOccurred = false;
            o_unlocksOccurred = false;

            foreach (KeyValuePair<AchievementTypeID, GenericAchievement> curEntry in m_availableAchievements)
            {
                GenericAchievement curAchievement = curEntry.Value;
                if (curAchievement != null && !curAchievement.IsUnlocked() && curAchievement.AreConditionsSatisfied())
                {
                    curAchievement.Unlock();

                    o_unlocksOccurred = true;
                    SetDirtyFlag(curEntry.Key);
                    updatesOccurred = true;
                }
            }

            return updatesOccurred;
        }

        /// <summary>
        /// IDs missing here are added as deep clones, and shared IDs are replaced by a clone only
        /// when the other side's percentage is strictly higher, so equal or lower external progress
        /// never lowers ours. Each added or replaced ID is flagged dirty. Example: other 75 and
        /// ours 50 replaces ours and flags it; other 50 and ours 75 keeps ours with no flag.
        /// </summary>
        public void SynchFrom(AchievementCollection i_achCol)
        {
            if (i_achCol != null)
            {
                Dictionary<AchievementTypeID, GenericAchievement> externalAchievementDict = i_achCol.GetAllAchievementsData();
                if (externalAchievementDict != null)
                {
                    foreach (KeyValuePair<AchievementTypeID, GenericAchievement> curEntry in externalAchievementDict)
                    {
                        if (!ContainsAchievement(curEntry.Key))
                        {
                            AddAchievement(curEntry.Value.CreateDeepCopyClone());
                            SetDirtyFlag(curEntry.Key);
                        }
                        else
                        {
                            GenericAchievement externalAchievement = curEntry.Value;
                            GenericAchievement localAchievement = GetAchievement(curEntry.Key);
                            if (externalAchievement.GetProgressPerc_RangeZeroToHundred() > localAchievement.GetProgressPerc_RangeZeroToHundred())
                            {
                                // Removing also clears this ID's dirty flag, which is why the flag
                                // is set again right after the clone is added.
                                RemoveAchievement(externalAchievement.GetAchievementTypeID());
                                localAchievement = null;
                                AddAchievement(externalAchievement.CreateDeepCopyClone());
                                SetDirtyFlag(curEntry.Key);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets each achievement update itself from a loaded game save; only those reporting a
        /// change are flagged, and the result is true if any did.
        /// </summary>
        public bool InferAchievementProgressUsingLoadedGameSave(GameStateWrapper i_gameStateWrapper)
        {
            bool localUpdate = false;

            foreach (KeyValuePair<AchievementTypeID, GenericAchievement> curEntry in m_availableAchievements)
            {
                GenericAchievement curAchievement = curEntry.Value;
                if (curAchievement != null)
                {
                    bool curUpdate = curAchievement.InferAchievementProgressUsingLoadedGameSave(i_gameStateWrapper);
                    if (curUpdate)
                    {
                        SetDirtyFlag(curEntry.Key);
                        localUpdate = true;
                    }
                }
            }

            return localUpdate;
        }
        #endregion

        #region External Signals and Detection
        /// <summary>
        /// Every achievement sees the event, with no early exit after a match, so one event can
        /// advance several achievements; each that reports a change is flagged.
        /// </summary>
        public bool AnalyticsEventWasBuilt(AnalyticEvent i_eventData)
        {
            bool isUpdate = false;

            foreach (KeyValuePair<AchievementTypeID, GenericAchievement> curEntry in m_availableAchievements)
            {
                if(curEntry.Value != null)
                {
                    bool curUpdate = curEntry.Value.AnalyticEventOccurred(i_eventData);
                    if (curUpdate)
                    {
                        SetDirtyFlag(curEntry.Key);
                        isUpdate = true;
                    }
                }
            }

            return isUpdate;
        }
        #endregion

        /// <summary>
        /// Returns the live list, so ClearDirtyFlags also empties a list already handed out;
        /// iterate it before clearing.
        /// </summary>
        public List<AchievementTypeID> GetAllAchievementsWithDirtyFlags()
        {
            return m_dirtyFlags;
        }

        public void ClearDirtyFlags() // Only use this when you have committed to memory of os/platform
        {
            m_dirtyFlags.Clear();
        }

        #region Dirty Flags
        /// <summary>
        /// List.Contains uses AchievementTypeID.Equals, so duplicates are caught by value rather
        /// than by instance.
        /// </summary>
        private void SetDirtyFlag(AchievementTypeID i_achievementType)
        {
            if (!m_dirtyFlags.Contains(i_achievementType))
            {
                m_dirtyFlags.Add(i_achievementType); 
            }
        }

        /// <summary>
        /// Merges IDs from outside, such as ones found out of date online; a null list is ignored
        /// and IDs already present are skipped.
        /// </summary>
        public void InsertDirtyFlags(List<AchievementTypeID> i_outdatedAchievementsToAdd)
        {
            if (i_outdatedAchievementsToAdd != null)
            {
                foreach (AchievementTypeID curType in i_outdatedAchievementsToAdd)
                {
                    if (!m_dirtyFlags.Contains(curType))
                    {
                        m_dirtyFlags.Add(curType);
                    }
                }
            }
        }
        #endregion
    }
}

/*
 * Stores achievement progress percentages by key, tagged with the service they came from. The add
 * methods only create entries and never overwrite them. SetAchievementDataIfExists only updates
 * existing entries. Values are read back either raw or scaled to 0..1, with -1 marking a missing
 * entry.
 */
using System.Collections.Generic;

namespace UnityShared.AchievementsSystem
{
    public class OnlineAchievementsData
    {
        // Intermediary between the two achievements systems to move data around

        // Want to be able to map these back to our own ids
        private AchievementsServiceTypeID m_serviceUsed;
        /// <summary>
        /// Values are meant to be 0..100, but nothing checks the range on insert.
        /// </summary>
        private Dictionary<string, float> m_achievementProgressDict;

        public OnlineAchievementsData(AchievementsServiceTypeID i_serviceUsed)
        {
            m_serviceUsed = i_serviceUsed;
            m_achievementProgressDict = new Dictionary<string, float>();
        }

        /// <summary>
        /// Clears the progress entries but keeps the service tag set by the constructor.
        /// </summary>
        public void Reset()
        {
            m_achievementProgressDict.Clear();
        }

        /// <summary>
        /// A repeat key keeps its first value instead of throwing as Dictionary.Add would.
        /// </summary>
        public void AddAchievementData(string i_achievementKey, float i_progressPercValBetweenZeroAndHundred)
        {
            if (!m_achievementProgressDict.ContainsKey(i_achievementKey))
            {
                m_achievementProgressDict.Add(i_achievementKey, i_progressPercValBetweenZeroAndHundred);
            }
        }

        public void AddAchievementDataIfDoesNotExist(string i_achievementKey, float i_progressPercValBetweenZeroAndHundred)
        {
            if (!m_achievementProgressDict.ContainsKey(i_achievementKey))
            {
                m_achievementProgressDict.Add(i_achievementKey, i_progressPercValBetweenZeroAndHundred);
            }
        }

        /// <summary>
        /// Unknown keys are ignored, so an add method must create the entry first.
        /// </summary>
        public void SetAchievementDataIfExists(string i_achievementKey, float i_progressPercValBetweenZeroAndHundred)
        {
            if (m_achievementProgressDict.ContainsKey(i_achievementKey))
            {
                m_achievementProgressDict[i_achievementKey] = i_progressPercValBetweenZeroAndHundred;
            }
        }

        /// <summary>
        /// Returns the internal dictionary itself, so the caller's edits change the stored
        /// progress.
        /// </summary>
        public Dictionary<string, float> GetAllData()
        {
            return m_achievementProgressDict;
        }

        /// <summary>
        /// Returns -1 for an unknown key; stored values come back unchanged, even outside 0..100.
        /// </summary>
        public float GetProgressPerc_RangeZeroToHundred(string i_achievementKey)
        {
            float progress = -1.0f;
            if (m_achievementProgressDict.ContainsKey(i_achievementKey))
            {
                progress = m_achievementProgressDict[i_achievementKey];
            }
            return progress;
        }

        public float GetProgressPerc_NormZeroToOne(string i_achievementKey)
        {
            float progress = -1.0f;
            float curProgress = GetProgressPerc_RangeZeroToHundred(i_achievementKey);
            // Example: a stored 45 gives 0.45, while a missing key's -1 or a stored 150 fails this
            // test and yields -1.
            if (curProgress >= 0.0f && curProgress <= 100.0f)
            {
                progress = curProgress / 100.0f;
            }
            return progress;
        }

        public AchievementsServiceTypeID GetServiceUsed()
        {
            return m_serviceUsed;
        }
    }
}

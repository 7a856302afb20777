/*
 * Base for every achievement: a fixed identity and display text, plus progress stored as completed
 * steps out of a required total with a separate progress state. Percentages are always derived
 * from the step counts, and setting a percentage converts it back to whole steps. Derived classes
 * supply a deep-copy clone and may react to analytics events or loaded saves; a collection then
 * calls AreConditionsSatisfied and Unlock to finish the achievement.
 */
using System;
using UnityShared.Analytics;

namespace UnityShared.AchievementsSystem.Achievements
{
    [Serializable]
    public abstract class GenericAchievement
    {
        private AchievementTypeID m_typeID;
        private string m_internalIDStr; // Key for manual written achievements
        private AchievementVisibilityTypeID m_visibilityType;
        private string m_readableTitle;
        private string m_readableLockedDescription;
        private string m_readableUnlockedDescription;

        /// <summary>
        /// Kept apart from the step count; IsUnlocked needs both the full step count and the
        /// Unlocked state.
        /// </summary>
        private AchievementProgressTypeID m_progressState;
        private int m_numStepsCompleted;
        private int m_totalStepsRequired;

        /**
         * Functions that need to be inherited in the derived classes
         */
        public abstract GenericAchievement CreateDeepCopyClone();

        public GenericAchievement(AchievementTypeID i_typeID, string i_internalIDStr, AchievementVisibilityTypeID i_visibilityType, string i_readableTitle, string i_readableLockedDescription, string i_readableUnlockedDescription, int i_totalStepsRequired)
        {
            m_typeID = i_typeID;
            m_internalIDStr = i_internalIDStr;
            m_visibilityType = i_visibilityType;
            m_readableTitle = i_readableTitle;
            m_readableLockedDescription = i_readableLockedDescription;
            m_readableUnlockedDescription = i_readableUnlockedDescription;

            m_progressState = AchievementProgressTypeID.NotStarted;
            m_numStepsCompleted = 0;
            m_totalStepsRequired = i_totalStepsRequired;
        }

        /// <summary>
        /// Copies every field into an independent object; the ID instance and strings are shared
        /// references.
        /// </summary>
        public GenericAchievement(GenericAchievement i_toCopy)
        {
            m_typeID = i_toCopy.GetAchievementTypeID();
            m_internalIDStr = i_toCopy.GetInternalIDStr();
            m_visibilityType = i_toCopy.GetVisibilityTypeID();
            m_readableTitle = i_toCopy.GetTitleStr();
            m_readableLockedDescription = i_toCopy.GetLockedDescriptionStr();
            m_readableUnlockedDescription = i_toCopy.GetUnlockedDescriptionStr();

            m_progressState = i_toCopy.GetProgressState();
            m_numStepsCompleted = i_toCopy.GetNumStepsCompleted();
            m_totalStepsRequired = i_toCopy.GetTotalNumStepsRequired();
        }

        /**
         * Accessors
         */
        public AchievementTypeID GetAchievementTypeID()
        {
            return m_typeID;
        }

        public string GetInternalIDStr()
        {
            return m_internalIDStr;
        }

        public AchievementVisibilityTypeID GetVisibilityTypeID()
        {
            return m_visibilityType;
        }

        /**
         * Progress Information Access and Modifiers
         */
        public AchievementProgressTypeID GetProgressState()
        {
            return m_progressState;
        }

        /// <summary>
        /// Example: 1 of 4 steps gives 25; a step count above the total gives more than 100.
        /// </summary>
        public float GetProgressPerc_RangeZeroToHundred()
        {
            return (float)m_numStepsCompleted * 1.0f / ((float)m_totalStepsRequired * 1.0f) * 100.0f;
        }

        public float GetProgressPerc_NormZeroToOne()
        {
            return GetProgressPerc_RangeZeroToHundred() / 100.0f;
        }

        public string GetTitleStr()
        {
            return m_readableTitle;
        }

        public string GetLockedDescriptionStr()
        {
            return m_readableLockedDescription;
        }

        public string GetUnlockedDescriptionStr()
        {
            return m_readableUnlockedDescription;
        }

        public int GetTotalNumStepsRequired()
        {
            return m_totalStepsRequired;
        }

        public int GetNumStepsCompleted()
        {
            return m_numStepsCompleted;
        }

        /// <summary>
        /// An achievement at full steps but still InProgress, as left by IncrementStepProgress, is
        /// not yet unlocked here.
        /// </summary>
        public bool IsUnlocked()
        {
            return (m_numStepsCompleted >= m_totalStepsRequired && m_progressState == AchievementProgressTypeID.Unlocked);
        }

        /// <summary>
        /// Clamps the step count to the total, so any overshoot from repeated increments is
        /// dropped.
        /// </summary>
        public virtual void Unlock()
        {
            m_numStepsCompleted = m_totalStepsRequired;
            m_progressState = AchievementProgressTypeID.Unlocked;
        }

        /// <summary>
        /// Converts the percentage to whole steps by dividing by one step's share and truncating,
        /// then derives the state from the count. Example: 74 on the 0-100 scale with 4 steps gives
        /// 0.74 / 0.25 = 2.96, stored as 2 steps and InProgress; 100 gives 4 steps and Unlocked
        /// directly.
        /// </summary>
        public virtual void SetProgressPerc(float i_progressPerc, bool i_percIsNormalizedZeroOne)
        {
            // Set num steps
            float formattedPerc = 0.0f;
            if (i_percIsNormalizedZeroOne)
            {
                formattedPerc = i_progressPerc;
            }
            else
            {
                formattedPerc = i_progressPerc / 100.0f;
            }
            m_numStepsCompleted = (int)(formattedPerc / (1.0f / m_totalStepsRequired));

            // Set internal progress state
            if (m_numStepsCompleted <= 0)
            {
                m_progressState = AchievementProgressTypeID.NotStarted;
            }
            else if (m_numStepsCompleted >= m_totalStepsRequired)
            {
                m_progressState = AchievementProgressTypeID.Unlocked;
            }
            else
            {
                m_progressState = AchievementProgressTypeID.InProgress;
            }
        }

        /// <summary>
        /// Never sets Unlocked, even on the last step; the state becomes InProgress and the unlock
        /// waits for a status update that checks AreConditionsSatisfied.
        /// </summary>
        protected void IncrementStepProgress()
        {
            if (IsUnlocked())
            {
                return;
            }
            m_numStepsCompleted++;
            if (m_numStepsCompleted > 0)
            {
                m_progressState = AchievementProgressTypeID.InProgress;
            }
        }

        /// <summary>
        /// Default ignores every event; derived achievements override it and return true only when
        /// their progress changed.
        /// </summary>
        public virtual bool AnalyticEventOccurred(AnalyticEvent i_eventData)
        {
            return false;
        }

        public virtual bool InferAchievementProgressUsingLoadedGameSave(GameStateWrapper i_gameData)
        {
            return false;
        }

        /// <summary>
        /// Default rule is reaching 100 percent; derived classes may override it with their own
        /// condition.
        /// </summary>
        public virtual bool AreConditionsSatisfied()
        {
            return (this.GetProgressPerc_RangeZeroToHundred() >= 100.0f);
        }
    }
}

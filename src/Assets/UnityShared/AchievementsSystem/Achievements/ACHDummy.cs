/*
 * Test achievement needing a single step, which the first analytics event named "TestDummyEvent"
 * supplies; it is then unlocked when the collection next updates the status of its achievements.
 */
using System;
using UnityShared.Analytics;

namespace UnityShared.AchievementsSystem.Achievements
{
    [Serializable]
    public class ACHDummy : GenericAchievement
    {
        private bool m_detectedTestDummyEvent;

        public ACHDummy()
            : base
            (
                  MyGame_AchievementTypeIDs.TestAchievement,
                  "myProj_ach_dummy",
                  AchievementVisibilityTypeID.Hidden,
                  "Test Achievement",
                  "Complete the Test Achievement",
                  "You have completed the Test Achievement",
                  1
            )
        {
            m_detectedTestDummyEvent = false;
        }

        /// <summary>
        /// Copies the detected flag as well as the base fields, so clones made by SynchFrom keep
        /// it.
        /// </summary>
        public ACHDummy(ACHDummy i_toCopy)
            : base(i_toCopy)
        {
            m_detectedTestDummyEvent = i_toCopy.DidDetectTestDummyEvent();
        }

        public override GenericAchievement CreateDeepCopyClone()
        {
            return new ACHDummy(this);
        }

        public bool DidDetectTestDummyEvent()
        {
            return m_detectedTestDummyEvent;
        }

        /// <summary>
        /// Each matching event tries to add a step, but IncrementStepProgress ignores it once the
        /// achievement is unlocked. Other events and null report no update.
        /// </summary>
        public override bool AnalyticEventOccurred(AnalyticEvent i_eventData)
        {
            bool isUpdate = false;
            if (i_eventData != null)
            {
                if (i_eventData.GetName() == "TestDummyEvent")
                {
                    m_detectedTestDummyEvent = true;
                    IncrementStepProgress();
                    isUpdate = true;
                }
            }
            return isUpdate;
        }
    }
}

/*
 * Concrete manager for one game that offers only the test achievement, builds its stub on demand
 * and leaves the local save-file hooks empty.
 */
using System.Collections.Generic;
using UnityShared.AchievementsSystem.Achievements;

namespace UnityShared.AchievementsSystem
{
    public class MyGameAchievementsManager : AbsAchievementsManager
    {
        public MyGameAchievementsManager()
        {
            m_gameSpecificAchievementTypes = new MyGame_AchievementTypeIDs();
        }

        protected override HashSet<AchievementTypeID> GetAvailableGameAchievementTypes()
        {
            return new HashSet<AchievementTypeID>
            {
                MyGame_AchievementTypeIDs.TestAchievement,
            };
        }

        /// <summary>
        /// IDs compare by value, so any ID equal to TestAchievement gets a fresh ACHDummy; others
        /// yield null, which the base class skips.
        /// </summary>
        protected override GenericAchievement CreateAchievementStub(AchievementTypeID i_achievementType)
        {
            GenericAchievement achievementEntryStub;

            if (i_achievementType == MyGame_AchievementTypeIDs.TestAchievement)
            {
                achievementEntryStub = new ACHDummy();
            }
            else
            {
                achievementEntryStub = null; // Invalid achievement detected --- Like when loading from a file and unknown achievement was encountered
            }

            return achievementEntryStub;
        }

        /// <summary>
        /// Returning null makes the base Init start from a new empty local collection on every run.
        /// </summary>
        protected override AchievementCollection GetAchievementsCollectionFromSaveFile()
        {
            return null;
        }

        protected override void SetAchievementCollectionInSaveFileAndSave(AchievementCollection i_localAchievementsCol)
        {
        }
    }
}

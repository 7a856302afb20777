/*
 * Lists the achievement IDs this game's code supports; each ID comes from hashing its name with
 * HashUtils.Hash, and support checks compare by value, not by instance.
 */
using UnityShared.Utils;

namespace UnityShared.AchievementsSystem
{
    public class MyGame_AchievementTypeIDs : IMyGameSpecificAchievementTypes
    {
        public static AchievementTypeID TestAchievement = 
            new AchievementTypeID(
                HashUtils.Hash("TestAchievement")
            );

        public MyGame_AchievementTypeIDs()
        {
        }

        public bool DoesCodeSupportAchievement(AchievementTypeID i_achievementTypeID)
        {
            return i_achievementTypeID == TestAchievement;
        }

        public AchievementTypeID[] GetAllAchievementTypes()
        {
            return new AchievementTypeID[]
            {
                TestAchievement
            };
        }
    }
}

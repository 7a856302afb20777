/*
 * Defines a class whose only member is an empty parameterless constructor.
 */
using UnityEngine;

namespace UnityShared.AchievementsSystem
{
    public class GameStateWrapper
    {
        public GameStateWrapper()
        {
        }
    }
}

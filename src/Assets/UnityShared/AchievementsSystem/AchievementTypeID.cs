/*
 * Wraps a 64-bit number as an achievement identity with value equality, so it can key dictionaries
 * and hash sets and be compared directly with raw ulong values.
 */
using System;

namespace UnityShared.AchievementsSystem
{
    [Serializable]
    public class AchievementTypeID
    {
        private ulong m_inGameAchievementTypeID;

        public AchievementTypeID(ulong i_inGameAchievementTypeID)
        {
            m_inGameAchievementTypeID = i_inGameAchievementTypeID;
        }

        /// <summary>
        /// Must stay consistent with Equals: equal wrapped numbers give equal hashes, which
        /// dictionary and HashSet lookups rely on.
        /// </summary>
        public override int GetHashCode()
        {
            return m_inGameAchievementTypeID.GetHashCode();
        }

        /// <summary>
        /// Returns false for null and for objects of any other type; otherwise compares the wrapped
        /// numbers.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            AchievementTypeID castedObj = obj as AchievementTypeID;
            if (castedObj == null)
            {
                return false;
            }

            return castedObj.m_inGameAchievementTypeID == this.m_inGameAchievementTypeID;
        }

        public ulong GetIDValue()
        {
            return m_inGameAchievementTypeID;
        }

        // Comparison functionality for casted object
        public static bool operator ==(AchievementTypeID lhs, AchievementTypeID rhs)
        {
            // Check for null on left side.
            if (Object.ReferenceEquals(lhs, null))
            {
                // ReferenceEquals is used instead of == because == on two AchievementTypeID values
                // would call this same operator again. Two nulls compare equal; null against an
                // instance compares unequal.
                if (Object.ReferenceEquals(rhs, null))
                {
                    // null == (AchievementTypeID)null
                    return true;
                }

                // Only the left side is null.
                return false;
            }

            // Equals handles case of null on right side.
            return lhs.Equals(rhs);
        }

        public static bool operator !=(AchievementTypeID lhs, AchievementTypeID rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// A null ID never equals any number, so null == 0 is false; the null check itself resolves
        /// to the two-instance operator above.
        /// </summary>
        public static bool operator==(AchievementTypeID lhs, ulong rhs)
        {
            // Check for null on left side.
            if (lhs == null)
            {
                return false;
            }

            return lhs.m_inGameAchievementTypeID == rhs;
        }

        public static bool operator==(ulong lhs, AchievementTypeID rhs)
        {
            // Check for null on right side.
            if (rhs == null)
            {
                return false;
            }

            return lhs == rhs.m_inGameAchievementTypeID;
        }

        /// <summary>
        /// Mirror of the equality overload: a null ID is unequal to every number, so null != 5 is
        /// true.
        /// </summary>
        public static bool operator!=(AchievementTypeID lhs, ulong rhs)
        {
            if (lhs == null)
            {
                return true;
            }
            return !(lhs.m_inGameAchievementTypeID == rhs);
        }

        public static bool operator!=(ulong lhs, AchievementTypeID rhs)
        {
            if (rhs == null)
            {
                return true;
            }
            return !(lhs == rhs.m_inGameAchievementTypeID);
        }
    }
}

/*
 * Wraps a ulong leaderboard ID with value equality, so separately built instances with the same
 * number compare equal and act as the same dictionary key. Operators also compare directly against
 * a ulong, and a null ID is never equal to any number.
 */
using UnityEngine;

namespace UnityShared.LeaderboardsSystem
{
	[System.Serializable]
	public class LeaderboardTypeID
	{
		private ulong m_inGameLeaderboardID;

		public LeaderboardTypeID(ulong i_inGameLeaderboardID)
		{
			m_inGameLeaderboardID = i_inGameLeaderboardID;
		}

		// equals operators
		override public int GetHashCode()
		{
			return m_inGameLeaderboardID.GetHashCode();
		}

		override public bool Equals(object obj)
		{
			if (obj == null)
        		return false;

			LeaderboardTypeID objAsLeaderboardID = obj as LeaderboardTypeID;
			// The cast to object forces a reference null check instead of calling the overloaded
			// operator, which would recurse.
			if ((object)objAsLeaderboardID == null)
				return false;

			return objAsLeaderboardID.m_inGameLeaderboardID == m_inGameLeaderboardID;
		}

		public ulong GetIDValue()
		{
			return m_inGameLeaderboardID;
		}

		public static bool operator == (LeaderboardTypeID lhs, LeaderboardTypeID rhs) 
		{
			// If both are null, or both are same instance, return true.
			if (System.Object.ReferenceEquals(lhs, null))
			{
				// Two nulls are equal and a null never equals a non-null; otherwise Equals
				// compares the IDs. ReferenceEquals avoids re-entering this operator.
				return System.Object.ReferenceEquals(rhs, null);
			}
				
			// Handle the case where only first is null.
			return lhs.Equals (rhs);
		}

		public static bool operator != (LeaderboardTypeID lhs, LeaderboardTypeID rhs) 
		{
			return !(lhs == rhs);
		}

		//---
		//  We also allow comparisons to a primitive ulong.
		//
		public static bool operator == (LeaderboardTypeID lhs, ulong rhs) 
		{
			// The null literal binds to the class overload, giving a reference check. For example,
			// new LeaderboardTypeID(5) == 5UL is true, while a null ID == 5UL is false.
			if( lhs == null) { return false; }
			return lhs.m_inGameLeaderboardID == rhs; 
		}

		public static bool operator == (ulong lhs, LeaderboardTypeID rhs)
		{
			if( rhs == null) { return false; }
			return lhs == rhs.m_inGameLeaderboardID;
		}

		public static bool operator != (LeaderboardTypeID lhs, ulong rhs)
		{
			if(lhs == null) { return true; }
			return !(lhs.m_inGameLeaderboardID == rhs); 
		}

		public static bool operator != (ulong lhs, LeaderboardTypeID rhs) 
		{
			if(rhs == null) { return true; }
			return !(lhs == rhs.m_inGameLeaderboardID);
		}
		// ---- end comparitors
	}
}

/*
 * Example game-specific leaderboard setup: a manager subclass that supplies its own leaderboard
 * type set, plus that set, holding one leaderboard whose ID is the hash of its name. The base
 * manager hands the set to the backend, whose config loader keeps only the IDs this set supports.
 * The base manager's timed push iterates GetAllLeaderboardTypes.
 */
using UnityEngine;

using UnityShared.Analytics;
using UnityShared.LeaderboardsSystem;
using UnityShared.Utils;

namespace UnityShared.LeaderboardsSystem
{
	public class MyGameLeaderboardsManager : AbsLeaderboardsManager
	{
		// -----------
		// publics
		// -----------
		public MyGameLeaderboardsManager()
		{
			// Runs after the base constructor has nulled this field, so the set is in place before
			// Start passes it to BackendServices.
			m_gameSpecificLeaderboardTypes = new MyGame_LeaderboardTypeIDs();
		}

		// Analytic Event Listener
		public override void AnalyticEventWasBuilt(AnalyticEvent i_eventData)
		{
			if( m_initialised )
			{
				// Only an analytic event named TestDummyEvent triggers a push, and only after
				// initialisation.
				if(i_eventData.GetName() == "TestDummyEvent")
				{
					PushUpdateToOnlineLeaderboards(MyGame_LeaderboardTypeIDs.DummyLeaderboard);
				}
			}
		}

		public override void PushUpdateToOnlineLeaderboards(LeaderboardTypeID i_leaderboardToUpdate)
		{
			if (m_initialised == true && i_leaderboardToUpdate == MyGame_LeaderboardTypeIDs.DummyLeaderboard)
			{
			}
		}
	}

	// ---------------------------- HELPERS
	// THESE *HELPER* CLASSES ARE JUST HERE TO GIVE YOU A TEMPLATE TO WORK WITH A NEW GAME
	// Actual Leaderboard Types
	public class MyGame_LeaderboardTypeIDs : IMyGameSpecificLeaderboardTypes
	{
		// -----------
		// publics
		// -----------
		public static LeaderboardTypeID	DummyLeaderboard	= new LeaderboardTypeID(HashUtils.Hash("DummyLeaderboard"));

		public MyGame_LeaderboardTypeIDs()
		{
		}

		public bool DoesCodeSupportLeaderboard(LeaderboardTypeID i_leaderboardTypeId)
		{
			// Uses the class equality operator, so any ID built from Hash("DummyLeaderboard")
			// matches, not just this instance.
			return ( i_leaderboardTypeId == DummyLeaderboard );
		}

		public LeaderboardTypeID[] GetAllLeaderboardTypes()
		{
			// Returns a new one-element array on each call, so a caller can modify it without
			// affecting others.
			LeaderboardTypeID[] ret = new LeaderboardTypeID[1];
			ret[0] = DummyLeaderboard;
			return ret;
		}
	}
	// ---------------------------- END HELPERS
}

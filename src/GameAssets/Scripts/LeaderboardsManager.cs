/*
 * Declares the game's single leaderboard type and reports scores to it. TG_LeaderboardTypeIDs
 * supports only GeneralScore, whose ID is a hash of its name, and the manager's constructor
 * installs that type set in the base class. SetScoreManager must be called before a push, because
 * the reported score is read from that manager.
 */
using UnityEngine;
using UnityShared.LeaderboardsSystem;
using UnityShared.Utils;

public class TG_LeaderboardTypeIDs : IMyGameSpecificLeaderboardTypes
{
	public static LeaderboardTypeID GeneralScore = new LeaderboardTypeID( HashUtils.Hash( "GeneralScore" ) );
	
	public TG_LeaderboardTypeIDs()
	{
	}
	
	public bool DoesCodeSupportLeaderboard( LeaderboardTypeID i_leaderboardTypeId )
	{
		return ( i_leaderboardTypeId == GeneralScore );
	}
	
	public LeaderboardTypeID[] GetAllLeaderboardTypes()
	{
		LeaderboardTypeID[] leaderboardIdList = new LeaderboardTypeID[1];
		leaderboardIdList[0] = GeneralScore;
		
		return leaderboardIdList;
	}
}

public class LeaderboardsManager : AbsLeaderboardsManager
{
	UI_ScoreManager ScoreManager;

	// Constructor.
	public LeaderboardsManager()
	: base()
	{
		m_gameSpecificLeaderboardTypes = new TG_LeaderboardTypeIDs();
	}

	public void SetScoreManager( UI_ScoreManager scoreManager )
	{
		ScoreManager = scoreManager;
	}

	/**
     * The following method is called each time a run has endend
     */
	public override void PushUpdateToOnlineLeaderboards( UnityShared.LeaderboardsSystem.LeaderboardTypeID i_leaderboardToUpdate )
	{
		// Pushes are ignored until the base manager is initialised, and for any type other than
		// GeneralScore.
		if( m_initialised && (i_leaderboardToUpdate == TG_LeaderboardTypeIDs.GeneralScore) )
		{
			long lScore = ScoreManager.GetScore();
			Debug.Log( "KIM DEBUG: POSTING TO LEADERBOARDS SCORE = " + lScore.ToString() );

			BackendServices.GetInstance().LeaderboardService_ReportScoreToLeaderboard( TG_LeaderboardTypeIDs.GeneralScore, lScore );
		}
	}
}

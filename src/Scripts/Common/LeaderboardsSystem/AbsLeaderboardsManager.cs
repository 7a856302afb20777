/*
 * Unity component that starts the leaderboard backend, waits for the player to log in, then pushes
 * every leaderboard on a repeating timer. Start asks BackendServices to initialise Google Play
 * Games when that flag is set. Update finishes setup only once SocialManager reports a login: it
 * registers for built analytic events and starts the timer. Subclasses supply the game's
 * leaderboard types and the per-leaderboard push.
 */
using UnityEngine;

using UnityShared.Analytics;
using UnityShared.LeaderboardsSystem;
using UnityShared.Utils;
using UnityShared.SocialFeature;

namespace UnityShared.LeaderboardsSystem
{
	public abstract class AbsLeaderboardsManager : MonoBehaviour, IAnalyticEventBuildListener
	{
		public bool							Enable_GooglePlayGames;
		public bool							Enable_AppleGameCenter;
		public SocialManager				m_socialManagerRef;

		protected bool						m_waitingForServiceToInit;
		protected bool						m_initialised;
		protected GenericTimer				m_leaderboardPushUpdateTimer;
		/// <summary>
		/// Must be set by a subclass constructor. The base constructor runs first and nulls it, and
		/// both Start and the push loop read it.
		/// </summary>
		protected IMyGameSpecificLeaderboardTypes m_gameSpecificLeaderboardTypes;

		public abstract void PushUpdateToOnlineLeaderboards(LeaderboardTypeID i_leaderboardToUpdate);

		// -----------
		// MonoBehaviour
		// -----------
		public AbsLeaderboardsManager()
		{
			m_initialised							= false;
			m_waitingForServiceToInit				= false;
			m_leaderboardPushUpdateTimer			= new GenericTimer();
			m_gameSpecificLeaderboardTypes			= null;
		}

		void Start()
		{
			// important, initialise leaderboards service
			if( !m_initialised && !m_waitingForServiceToInit)
			{
				LeaderboardsServiceTypeID serviceTypeID = LeaderboardsServiceTypeID.None;
				if( Enable_GooglePlayGames )
				{
					serviceTypeID = LeaderboardsServiceTypeID.GooglePlayGames;
				}

				// With no service enabled nothing is initialised and m_waitingForServiceToInit
				// stays false, so Update never completes setup.
				if(serviceTypeID != LeaderboardsServiceTypeID.None)
				{
					BackendServices.GetInstance().InitLeaderboardService(serviceTypeID, m_gameSpecificLeaderboardTypes);
					m_waitingForServiceToInit = true;
				}
			}
		}

		void Update()
		{
			if(!m_initialised)
			{
				if( m_waitingForServiceToInit
				 && m_socialManagerRef != null
				 && m_socialManagerRef.IsLoggedIn() )
				{
					// need to register interest in the analytic events that get built
					AnalyticsManager.Get().Register_AnalyticEventBuildListener("LeaderboardsManager", this);

					m_leaderboardPushUpdateTimer.StartTimer_WithTickDelay(60, -1, -1); // call update every minute (less than 10,000 updates per day)

					// Set before the first push, because subclass push overrides check
					// m_initialised and would otherwise do nothing.
					m_initialised = true;

					// finally push update to Online State 
					this.PushUpdateToOnlineLeaderboards();

					Debug.Log("Initialised AbsLeaderboardsManager.");
				}
			}
			else
			{
				// time tick
				m_leaderboardPushUpdateTimer.Process(Time.deltaTime);

				// send the score to the leaderboard every minute
				if(m_leaderboardPushUpdateTimer.IsTriggered())
				{
					PushUpdateToOnlineLeaderboards();
				}
			}
		}

		public void ShowLeaderboardsUI()
		{
			LeaderboardsServiceTypeID serviceTypeID = LeaderboardsServiceTypeID.None;
			// Always targets Google Play Games, whatever the enable flags say.
			serviceTypeID = LeaderboardsServiceTypeID.GooglePlayGames;
			BackendServices.GetInstance().LeaderboardService_ShowLeaderboardsUI(serviceTypeID);
		}

		// Analytic Event Listener
		public virtual void AnalyticEventWasBuilt(AnalyticEvent i_eventData)
		{
			if( m_initialised )
			{
			}
		}

		public void PushUpdateToOnlineLeaderboards()
		{
			// Throws if no subclass set the type set. Each type is passed in turn to the abstract
			// per-leaderboard push.
			LeaderboardTypeID[] allLeaderboardTypes = m_gameSpecificLeaderboardTypes.GetAllLeaderboardTypes();
			for (int i = 0; i < allLeaderboardTypes.Length; ++i)
			{	
				this.PushUpdateToOnlineLeaderboards(allLeaderboardTypes[i]);
			}
		}
	}
}

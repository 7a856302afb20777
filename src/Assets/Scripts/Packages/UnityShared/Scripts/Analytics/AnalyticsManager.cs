using System.Collections.Generic;
using UnityEngine;

namespace UnityShared.Analytics
{
	// The analytics hub: keeps the player's session statistics (loaded at start, saved on pause and quit),
	// starts the analytics services set in the Inspector, and sends each event, once built and shown to
	// the build listeners, to all of them through BackendServices.
	public class AnalyticsManager : MonoBehaviour
	{
		public string m_FlurryAPIKeyIOS;
		public string m_FlurryAPIKeyAndroid;
		public List<AnalyticsServiceTypeID> m_analyticsServices = new List<AnalyticsServiceTypeID>();

		public AnalyticsData m_analyticsData;

		private static AnalyticsManager s_instance = null;
		private AnalyticsEventBuilder m_eventBuilder = new AnalyticsEventBuilder();

		public static AnalyticsManager Get()
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<AnalyticsManager>();
				if (s_instance == null)
				{
					s_instance = new GameObject("Singleton AnalyticsManager").AddComponent<AnalyticsManager>();
				}
			}
			return s_instance;
		}

		private void Awake()
		{
			if (s_instance != null && s_instance != this)
			{
				Destroy(this);
				return;
			}
			s_instance = this;
			DontDestroyOnLoad(gameObject);

			// A new session
			AnalyticsData.LoadAnalyticsData(out m_analyticsData);
			m_analyticsData.sessionCount++;
			m_analyticsData.sessionsToday++;
			m_analyticsData.sessionsSinceUpdate++;
			if (m_analyticsData.PlayerReactivated)
			{
				m_analyticsData.sessionCountSinceRactivation++;
			}
			m_analyticsData.GetAnalyticEventMetadata().OnSessionStart();
			AnalyticsData.SaveAnalyticsData(m_analyticsData);

			foreach (AnalyticsServiceTypeID serviceType in m_analyticsServices)
			{
				BackendServices.GetInstance().InitAnalyticsService(serviceType);
			}
		}

		private void Update()
		{
			BackendServices.GetInstance().Analytics_Update();
		}

		private void OnApplicationPause(bool i_paused)
		{
			if (i_paused)
			{
				SavePlayTime();
			}
		}

		private void OnApplicationQuit()
		{
			SavePlayTime();
			BackendServices.GetInstance().Analytics_Shutdown();
		}

		// saves the earlier sessions' play time with this one's; the kept total stays the earlier sessions' only, as its
		// readers add this session's Time.realtimeSinceStartup to it
		private void SavePlayTime()
		{
			int earlierSeconds = m_analyticsData.totalGameTime;
			m_analyticsData.totalGameTime += (int)Time.realtimeSinceStartup;
			AnalyticsData.SaveAnalyticsData(m_analyticsData);
			m_analyticsData.totalGameTime = earlierSeconds;
		}

		// Builds the event, tells the build listeners, then sends it (the builder calls DoSend)
		public void SendEvent(AnalyticEvent i_eventData)
		{
			m_analyticsData.GetAnalyticEventMetadata().RecordTriggered();
			m_eventBuilder.RunAndSend(i_eventData);
		}

		// Hands a built event to every initialised analytics service
		public void DoSend(AnalyticEvent i_eventData)
		{
			BackendServices.GetInstance().Analytics_SendEvent(i_eventData.GetName(), i_eventData);
		}

		public void Register_AnalyticEventBuildListener(string i_listenerUID, IAnalyticEventBuildListener i_listenerToRegister)
		{
			m_eventBuilder.Register_AnalyticEventBuildListener(i_listenerUID, i_listenerToRegister);
		}
	}
}

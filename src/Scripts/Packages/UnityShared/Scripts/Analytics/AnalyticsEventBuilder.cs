/*
 * Drives one analytic event through building, listener notification and sending. RunAndSend stores
 * the event, has it build itself and load its data, tells every registered build listener, and
 * then hands it to the AnalyticsManager's DoSend. Listeners are kept in a lazily created
 * dictionary keyed by a caller-chosen id, so registering again under the same id replaces the
 * earlier listener.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityShared.Analytics
{
	public class AnalyticsEventBuilder : IAnalyticEventBuildNotifier 
	{
		//---------------------------------------
		// Private Data
		//---------------------------------------
		private AnalyticEvent m_eventData;
		private Dictionary<string, IAnalyticEventBuildListener> m_listenersForAnalyticEventBuild;

		//---------------------------------------
		// Functions
		//---------------------------------------
		public AnalyticsEventBuilder()
		{
			m_eventData = null;
			m_listenersForAnalyticEventBuild = null;
		}

		//---------------------------------------
		// Public Functions
		//---------------------------------------
		public void RunAndSend(AnalyticEvent i_eventData)
		{
			// The order is fixed: listeners see the event only after BuildEvent and LoadAllData,
			// and sending happens after they have been notified. The event stays in m_eventData
			// after the call.
			SetEventData(i_eventData);
			BuildEvent();
			SendEvent();
		}

		//---------------------------------------
		// Private Functions
		//---------------------------------------
		private void SetEventData(AnalyticEvent i_eventData)
		{
			m_eventData = i_eventData;
		}

		private void BuildEvent()
		{
			// A null event skips building and notification, but SendEvent still runs and passes
			// null to DoSend.
			if (m_eventData != null)
			{
				m_eventData.BuildEvent();
				m_eventData.LoadAllData();

				// Broadcast we've just built an event!
				NotifyAll_AnalyticEventBuildListeners(m_eventData); 
			}
		}

		private void SendEvent()
		{
			var analyticsManager = AnalyticsManager.Get();
			analyticsManager.DoSend(m_eventData);
		}

		//---------------------------------------
		// Event Build Listener Functions
		//---------------------------------------
		public void Register_AnalyticEventBuildListener(string i_listenerUID, IAnalyticEventBuildListener i_listenerToRegister)
		{
			bool validArgs = 
				(i_listenerUID != null) && 
				(i_listenerToRegister != null);
			if (validArgs == true)
			{
				if (m_listenersForAnalyticEventBuild == null)
				{
					m_listenersForAnalyticEventBuild = new Dictionary<string, IAnalyticEventBuildListener>();
				}

				// Re-registering a known id swaps in the new listener; registering two listeners
				// under "ui" leaves only the second.
				if (m_listenersForAnalyticEventBuild.ContainsKey(i_listenerUID) == true)
				{
					m_listenersForAnalyticEventBuild[i_listenerUID] = i_listenerToRegister;
				}
				else
				{
					m_listenersForAnalyticEventBuild.Add(i_listenerUID, i_listenerToRegister);
				}
			}
		}

		public void Unregister_AnalyticEventBuildListener(string i_listenerUID)
		{
			bool validArgs = 
				(i_listenerUID != null) && 
				(m_listenersForAnalyticEventBuild != null) && 
				(m_listenersForAnalyticEventBuild.ContainsKey(i_listenerUID) == true);
			// A null id, an unknown id, or having no listeners yet makes this a silent no-op.
			if (validArgs == true)
			{
				m_listenersForAnalyticEventBuild.Remove(i_listenerUID);
			}
		}

		public void NotifyAll_AnalyticEventBuildListeners(AnalyticEvent i_eventData)
		{
			if (m_listenersForAnalyticEventBuild != null)
			{
				// Listeners should not register or unregister from inside AnalyticEventWasBuilt,
				// since changing a Dictionary while enumerating it throws.
				foreach (KeyValuePair<string, IAnalyticEventBuildListener> kvp in m_listenersForAnalyticEventBuild)
				{
					IAnalyticEventBuildListener iter_listenerForAnalyticEventBuild = kvp.Value;

					bool validListener = 
						(iter_listenerForAnalyticEventBuild != null);
					if (validListener == true)
					{
						iter_listenerForAnalyticEventBuild.AnalyticEventWasBuilt(i_eventData);
					}
				}
			}
		}
	}
}

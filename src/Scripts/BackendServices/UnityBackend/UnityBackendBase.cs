/*
 * Connects Unity Analytics to the IAnalyticsService interface. Initialisation only sets a flag,
 * and update and shutdown do nothing. Analytics_SendEvent copies an AnalyticEvent into a
 * dictionary and sends it as a Unity custom event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityShared.Analytics;

public class UnityBackendBase : IAnalyticsService
{
	// ---------
	// Members
	private bool		m_initialisedUnityBackendServices;
	private const string m_analyticsServiceName = "UNITY_ANALYTICS";

	public UnityBackendBase()
	{
		m_initialisedUnityBackendServices = false;
	}

	public void GeneralInit()
	{
		m_initialisedUnityBackendServices = true;
	}

	// interface
	public AnalyticsServiceTypeID GetAnalyticsServiceTypeID()
	{
		return AnalyticsServiceTypeID.UnityAnalytics;
	}

	public string GetAnalyticsServiceName()
	{
		return m_analyticsServiceName;
	}

	public void Analytics_Init()
	{
		// The flag makes repeated Analytics_Init calls harmless.
		if( m_initialisedUnityBackendServices == false )
		{
			GeneralInit();
		}
	}

	public void Analytics_Update()
	{
	}

	public void Analytics_Shutdown()
	{
	}

	public bool Analytics_SendEvent(string i_eventTypeStringID, AnalyticEvent i_eventData)
	{
		// If the event data is null, the named event is still sent with an empty dictionary.
		Dictionary <string, object> eventDataDict = new Dictionary<string, object>();
		if( i_eventData != null )
		{
			i_eventData.PushDataToDict_Minimal(eventDataDict);
			i_eventData.PushDataPostProcess(eventDataDict);
		}

		AnalyticsResult result = Analytics.CustomEvent(i_eventTypeStringID, eventDataDict);
		// Any result other than Ok returns false.
		return ( result == AnalyticsResult.Ok );
	}
}

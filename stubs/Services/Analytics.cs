// Stand-in for Unity Analytics (UnityEngine.Analytics): CustomEvent logs the event it is given and keeps it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		// the events sent, in order: name and data
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> m_tEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			m_tEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, eventData == null ? null : new Dictionary<string, object>(eventData)));
			Debug.Log("Analytics.CustomEvent: " + customEventName + (eventData == null ? "" : " {" + string.Join(", ", eventData.Select(t => t.Key + "=" + t.Value)) + "}"));
			// This is always Ok, where Unity can report failures.
			return AnalyticsResult.Ok;
		}
	}
}

// Stand-in for Unity Analytics (UnityEngine.Analytics): CustomEvent logs the event it is given.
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
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics.CustomEvent: " + customEventName + (eventData == null ? "" : " {" + string.Join(", ", eventData.Select(t => t.Key + "=" + t.Value)) + "}"));
			return AnalyticsResult.Ok;
		}
	}
}

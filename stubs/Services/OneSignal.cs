// Stand-in for the OneSignal push SDK: logs what it is given; no notification ever arrives.
using System;
using UnityEngine;

public static class OneSignal
{
	public enum LOG_LEVEL
	{
		NONE,
		INFO
	}

	public sealed class Builder
	{
		public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> inNotificationOpenedDelegate)
		{
			return this;
		}

		public void EndInit() { Debug.Log("OneSignal.EndInit"); }
	}

	public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel)
	{
		Debug.Log("OneSignal.SetLogLevel: " + inLogLevel + ", " + inVisualLevel);
	}

	public static Builder StartInit(string appID, string googleProjectNumber)
	{
		Debug.Log("OneSignal.StartInit: " + appID + ", " + googleProjectNumber);
		return new Builder();
	}
}

public class OSNotificationOpenedResult
{
}

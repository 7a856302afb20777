using System.Collections.Generic;
using UnityEngine;

namespace UnityShared.Analytics
{
	// The game's bridge to the native Flurry SDK. No native Flurry library is linked into this build,
	// so it logs what it is given.
	public class FlurryUnityBridge
	{
		public void AppStarted(FlurryConnectionSettings i_connSettings)
		{
			Debug.Log("Flurry: app started, " + i_connSettings);
		}

		public void SendEvent(string i_eventName, Dictionary<string, string> i_params)
		{
			Debug.Log("Flurry: event '" + i_eventName + "' " + string.Join(", ", i_params));
		}
	}
}

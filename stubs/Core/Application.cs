// Stand-in for Unity's UnityEngine.Application and Screen: this program runs as an Android build (a test may say iOS)
// on a 1080x1920 portrait screen; OpenURL logs the URL it is given.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		// the folder that saved data goes to: GAME_PERSISTENT_DATA_PATH, else PersistentData under the working directory
		public static string persistentDataPath
		{
			get
			{
				string sPath = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
				return string.IsNullOrEmpty(sPath) ? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData") : sPath;
			}
		}

		public static string dataPath { get { return AppContext.BaseDirectory; } }
		// set only by tests (an update)
		public static string version { get; set; } = "1.0";
		// set only by tests (iOS, to restore purchases)
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		/// <summary>
		/// Always reports a local-network connection, unlike Unity, which reports the device's
		/// state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }

		// the last URL handed to OpenURL
		public static string m_sLastOpenedUrl;

		public static void OpenURL(string url)
		{
			m_sLastOpenedUrl = url;
			Debug.Log("Application.OpenURL: " + url);
		}

		public static bool m_bQuitRequested;

		public static void Quit()
		{
			m_bQuitRequested = true;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}
}

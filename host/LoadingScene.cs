using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityShared.AssetServer;

namespace Host
{
	// The scene `Loading`: DummyTestLoading downloads the asset bundles from the stand-in asset server
	// (stubs/AssetServer, copied beside the program) and shows its progress in a bar and a text.
	public static class LoadingScene
	{
		public static void Build()
		{
			DummyTestLoading tLoading = new GameObject("Loading").AddComponent<DummyTestLoading>();
			tLoading.m_version = 1;
			tLoading.m_server = new Uri(Path.Combine(AppContext.BaseDirectory, "AssetServer") + "/").AbsoluteUri;
			tLoading.m_loadingBar = new GameObject("LoadingBar", typeof(RectTransform)).AddComponent<Image>();
			tLoading.m_loadingTextInfo = new GameObject("LoadingText", typeof(RectTransform)).AddComponent<Text>();
		}
	}
}

// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest, DownloadHandler and DownloadHandlerAssetBundle:
// Send starts a background download (see WebDownload), seen done from the frame after it ends, as Unity updates
// requests between frames; the handler gives its text or the asset bundle it holds.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		private readonly string m_sUrl;
		private WebDownload m_tDownload;

		private UnityWebRequest(string sUrl, DownloadHandler tHandler)
		{
			m_sUrl = sUrl;
			downloadHandler = tHandler;
			tHandler.m_tRequest = this;
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, new DownloadHandler()); }

		public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0, 0); }

		// the version and crc only matter to a bundle cache, which this stand-in has not
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
		{
			return new UnityWebRequest(uri, new DownloadHandlerAssetBundle());
		}

		public string url { get { return m_sUrl; } }
		public DownloadHandler downloadHandler { get; private set; }
		public bool isDone { get { return m_tDownload != null && m_tDownload.m_bDone && m_tDownload.m_iDoneFrame < Time.frameCount; } }
		public bool isError { get { return error != null; } }
		public string error { get { return isDone ? m_tDownload.m_sError : null; } }
		public long responseCode { get { return m_tDownload == null ? 0 : m_tDownload.m_iResponseCode; } }
		public float downloadProgress { get { return m_tDownload == null ? 0f : m_tDownload.m_fProgress; } }

		internal byte[] Data() { return isDone ? m_tDownload.m_tData : null; }
		internal string Name() { return Path.GetFileName(new Uri(m_sUrl).LocalPath); }

		public AsyncOperation Send()
		{
			WebDownload tDownload = new WebDownload(m_sUrl);
			m_tDownload = tDownload;
			return new AsyncOperation(() => tDownload.m_bDone);
		}

		public void Dispose()
		{
			if (m_tDownload != null)
			{
				m_tDownload.Abort();
			}
		}
	}

	public class DownloadHandler
	{
		internal UnityWebRequest m_tRequest;

		public string text
		{
			get
			{
				byte[] tData = m_tRequest.Data();
				return tData == null ? null : Encoding.UTF8.GetString(tData);
			}
		}
	}

	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		private AssetBundle m_tBundle;

		public AssetBundle assetBundle
		{
			get
			{
				byte[] tData = m_tRequest.Data();
				if (m_tBundle == null && tData != null)
				{
					m_tBundle = new AssetBundle(m_tRequest.Name(), tData);
				}
				return m_tBundle;
			}
		}
	}
}

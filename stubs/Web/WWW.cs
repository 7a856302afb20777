// Stand-in for Unity's UnityEngine.WWW: downloads its URL in the background (see WebDownload); a coroutine
// can yield on it until it is done.
using System;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly WebDownload m_tDownload;

		public WWW(string url) { m_tDownload = new WebDownload(url); }

		public bool isDone { get { return m_tDownload.m_bDone; } }
		public string error { get { return isDone ? m_tDownload.m_sError : null; } }
		public string text { get { return isDone && m_tDownload.m_tData != null ? Encoding.UTF8.GetString(m_tDownload.m_tData) : string.Empty; } }

		public override bool keepWaiting { get { return !isDone; } }

		public void Dispose() { m_tDownload.Abort(); }

		// form-style escaping: a space becomes '+'
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}

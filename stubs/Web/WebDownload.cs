// Stand-in for Unity's download machinery and UnityEngine.AsyncOperation: a download runs on a background
// task through HttpClient (file:// URLs are read from disk) and is marked done when it finishes.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal sealed class WebDownload
	{
		private static readonly HttpClient s_tClient = new HttpClient();

		private readonly CancellationTokenSource m_tCancel = new CancellationTokenSource();
		internal volatile bool m_bDone;
		internal int m_iDoneFrame;
		internal float m_fProgress;
		internal byte[] m_tData;
		internal string m_sError;
		internal long m_iResponseCode;

		internal WebDownload(string sUrl)
		{
			Task.Run(() => Run(sUrl));
		}

		private async Task Run(string sUrl)
		{
			try
			{
				Uri tUri = new Uri(sUrl);
				Stream tStream;
				long iLength;
				if (tUri.IsFile)
				{
					tStream = File.OpenRead(tUri.LocalPath);
					iLength = tStream.Length;
				}
				else
				{
					HttpResponseMessage tResponse = await s_tClient.GetAsync(tUri, HttpCompletionOption.ResponseHeadersRead, m_tCancel.Token);
					m_iResponseCode = (long)tResponse.StatusCode;
					if (!tResponse.IsSuccessStatusCode)
					{
						m_sError = (int)tResponse.StatusCode + " " + tResponse.ReasonPhrase;
						// The body of an error response is not read here, so the handler gives no
						// text, whereas Unity keeps that body.
						return;
					}
					iLength = tResponse.Content.Headers.ContentLength ?? -1;
					tStream = await tResponse.Content.ReadAsStreamAsync(m_tCancel.Token);
				}
				using (tStream)
				{
					MemoryStream tData = new MemoryStream();
					byte[] tBuffer = new byte[16384];
					int iRead;
					while ((iRead = await tStream.ReadAsync(tBuffer, 0, tBuffer.Length, m_tCancel.Token)) > 0)
					{
						tData.Write(tBuffer, 0, iRead);
						m_fProgress = iLength > 0 ? (float)tData.Length / iLength : 0f;
					}
					m_tData = tData.ToArray();
					m_fProgress = 1f;
				}
			}
			catch (Exception e)
			{
				m_sError = e is OperationCanceledException ? "Request aborted" : e.Message;
			}
			finally
			{
				m_iDoneFrame = Time.frameCount;
				m_bDone = true;
			}
		}

		internal void Abort()
		{
			m_tCancel.Cancel();
		}
	}

	/// <summary>
	/// Has only isDone here; Unity's AsyncOperation also reports progress and a completed event.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		private readonly Func<bool> m_tIsDone;

		internal AsyncOperation(Func<bool> tIsDone) { m_tIsDone = tIsDone; }

		public bool isDone { get { return m_tIsDone(); } }

		internal override bool KeepWaiting() { return !isDone; }
	}
}

using UnityEngine;

// Debug overlay of the network: the status line and the ping in ms, each shown while its flag is set.
public class NetworkUIManager : MonoBehaviour
{
	public bool m_bStatus = false;
	public bool m_bPing = false;

	public string StatusText { get; private set; }
	public string PingText { get; private set; }

	/// <summary>
	/// Text is kept only while its flag is set. Turning the flag off leaves the old text until the
	/// next Set call.
	/// </summary>
	public void SetStatus(string i_sStatus)
	{
		StatusText = m_bStatus ? i_sStatus : null;
	}

	public void SetPing(int i_iPing)
	{
		PingText = m_bPing ? i_iPing + " ms" : null;
	}

	public void HideAllDebug()
	{
		StatusText = null;
		PingText = null;
	}

	public void NotConnected()
	{
		HideAllDebug();
	}
}

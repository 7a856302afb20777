// Stand-in for UNet's NetworkDiscovery, in-process: each frame, every running listener (StartAsClient) of this
// process receives the broadcastData of every running broadcaster (StartAsServer) through OnReceivedBroadcast.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkDiscovery : MonoBehaviour
	{
		private static readonly List<NetworkDiscovery> s_tRunning = new List<NetworkDiscovery>();

		public string broadcastData = "HELLO";
		public bool useNetworkManager;

		private bool m_bServer;

		public bool running { get; private set; }

		public bool Initialize()
		{
			if (useNetworkManager && NetworkManager.singleton != null)
			{
				broadcastData = "NetworkManager:" + NetworkManager.singleton.networkAddress + ":" + NetworkManager.singleton.networkPort;
			}
			return true;
		}

		public bool StartAsServer() { return Run(true); }
		public bool StartAsClient() { return Run(false); }

		private bool Run(bool bServer)
		{
			if (running)
			{
				return false;
			}
			running = true;
			m_bServer = bServer;
			s_tRunning.Add(this);
			return true;
		}

		public void StopBroadcast()
		{
			running = false;
			s_tRunning.Remove(this);
		}

		public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

		private void Update()
		{
			foreach (NetworkDiscovery tSender in s_tRunning.ToArray())
			{
				if (running && !m_bServer && tSender != null && tSender.running && tSender.m_bServer)
				{
					// every broadcast reports this fixed loopback fromAddress here, where UNet
					// passes the address the broadcast came from
					OnReceivedBroadcast("::ffff:127.0.0.1", tSender.broadcastData);
				}
			}
		}
	}
}

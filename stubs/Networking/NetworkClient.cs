// Stand-in for UNet's NetworkClient and ClientScene, in-process: a client connects to the server of this process
// that listens on its port (the address is not looked at); it keeps the handlers of the messages the server sends
// it; adding or removing a player reaches the server's NetworkManager at once, with a reader of the serialised
// extra message.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkClient
	{
		private static readonly List<NetworkClient> s_tClients = new List<NetworkClient>();

		internal NetworkManager m_tManager;
		internal NetworkConnection m_tConnection;
		internal readonly Dictionary<short, NetworkMessageDelegate> m_tHandlers = new Dictionary<short, NetworkMessageDelegate>();

		internal NetworkClient(NetworkManager tManager)
		{
			m_tManager = tManager;
			s_tClients.Add(this);
		}

		public static List<NetworkClient> allClients
		{
			get
			{
				s_tClients.RemoveAll(c => c.m_tManager == null);
				return s_tClients;
			}
		}

		public static bool active { get { return allClients.Count > 0; } }

		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { m_tHandlers[msgType] = handler; }

		// the link is in-process: no round trip time
		public int GetRTT() { return 0; }

		internal void Shutdown()
		{
			if (m_tConnection != null)
			{
				NetworkServer.Drop(m_tConnection.m_tPeer, true, false);
			}
			s_tClients.Remove(this);
		}
	}

	public static class ClientScene
	{
		// the connection of the game's own client (the first NetworkManager's)
		public static NetworkConnection readyConnection { get { return NetworkManager.singleton?.client?.m_tConnection; } }

		public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId, MessageBase extraMessage)
		{
			if (extraMessage != null)
			{
				NetworkServer.s_tManager.OnServerAddPlayer(readyConn.m_tPeer, playerControllerId, extraMessage.ToReader());
			}
			else
			{
				NetworkServer.s_tManager.OnServerAddPlayer(readyConn.m_tPeer, playerControllerId);
			}
			return true;
		}

		public static bool RemovePlayer(short playerControllerId)
		{
			NetworkConnection tServerSide = readyConnection?.m_tPeer;
			PlayerController tPlayer = tServerSide?.m_tPlayers.Find(p => p.playerControllerId == playerControllerId);
			if (tPlayer == null)
			{
				Debug.LogError("Failed to find player ID " + playerControllerId);
				return false;
			}
			NetworkServer.s_tManager.OnServerRemovePlayer(tServerSide, tPlayer);
			return true;
		}
	}
}

// Stand-in for UNet's NetworkConnection: one end of an in-process link between a client and the server. Send
// serialises the message and hands a reader of it to the handler registered on the other side (the server, or the client).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkConnection
	{
		public int connectionId;

		internal NetworkConnection m_tPeer;
		internal NetworkClient m_tClient;
		internal bool m_bServerSide;
		internal readonly List<PlayerController> m_tPlayers = new List<PlayerController>();

		public bool Send(short msgType, MessageBase msg)
		{
			NetworkMessageDelegate tHandler;
			if (m_tPeer == null)
			{
				return false;
			}
			if (!(m_tPeer.m_bServerSide ? NetworkServer.s_tHandlers : m_tPeer.m_tClient.m_tHandlers).TryGetValue(msgType, out tHandler))
			{
				Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
				return false;
			}
			NetworkMessage tMessage = new NetworkMessage();
			tMessage.conn = m_tPeer;
			tMessage.reader = msg.ToReader();
			tHandler(tMessage);
			return true;
		}

		public void Disconnect()
		{
			if (m_tPeer != null)
			{
				NetworkServer.Drop(m_bServerSide ? this : m_tPeer, true, m_bServerSide);
			}
		}
	}
}

// Stand-in for UNet's NetworkServer, in-process: it is active while the NetworkManager that started it lives; it
// keeps the links to the clients of this process, the message handlers and the spawned objects (one shared object
// per spawn, which is the server's and every client's copy), calls their network callbacks, and each frame connects
// the remote clients started since the last frame and calls the hook of every [SyncVar(hook=...)] field whose value
// changed.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
	public static class NetworkServer
	{
		internal static readonly Dictionary<short, NetworkMessageDelegate> s_tHandlers = new Dictionary<short, NetworkMessageDelegate>();
		private static readonly List<NetworkConnection> s_tConnections = new List<NetworkConnection>();
		private static readonly List<NetworkIdentity> s_tSpawned = new List<NetworkIdentity>();
		internal static readonly List<NetworkClient> s_tConnecting = new List<NetworkClient>();
		internal static NetworkManager s_tManager;
		private static int s_iPort;
		private static int s_iNextConnectionId;

		static NetworkServer()
		{
			EngineLoop.PhysicsStep += Step;
		}

		public static bool active { get { return s_tManager != null; } }

		public static ReadOnlyCollection<NetworkConnection> connections { get { return s_tConnections.AsReadOnly(); } }

		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { s_tHandlers[msgType] = handler; }
		public static void UnregisterHandler(short msgType) { s_tHandlers.Remove(msgType); }

		public static bool SendToClient(int connectionId, short msgType, MessageBase msg)
		{
			// an id that is not found gives false here, without the error UNet logs
			NetworkConnection tConnection = s_tConnections.Find(c => c.connectionId == connectionId);
			return tConnection != null && tConnection.Send(msgType, msg);
		}

		public static bool SendToAll(short msgType, MessageBase msg)
		{
			bool bSent = true;
			foreach (NetworkConnection tConnection in s_tConnections.ToArray())
			{
				bSent &= tConnection.Send(msgType, msg);
			}
			return bSent;
		}

		public static void Spawn(GameObject obj)
		{
			// an inactive server does not stop a spawn here, unlike UNet, which logs an error and
			// spawns nothing
			NetworkIdentity tIdentity = Identity(obj);
			if (tIdentity.m_bServer)
			{
				return;
			}
			tIdentity.m_bServer = true;
			s_tSpawned.Add(tIdentity);
			foreach (NetworkBehaviour tBehaviour in obj.GetComponents<NetworkBehaviour>())
			{
				tBehaviour.OnStartServer();
			}
			if (s_tConnections.Count > 0)
			{
				tIdentity.StartClient();
			}
		}

		public static void Destroy(GameObject obj)
		{
			Unspawn(obj.GetComponent<NetworkIdentity>());
			Object.Destroy(obj);
		}

		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			NetworkIdentity tIdentity = Identity(player);
			PlayerController tPlayer = new PlayerController();
			tPlayer.playerControllerId = playerControllerId;
			tPlayer.gameObject = player;
			// a second player with the same playerControllerId is added beside the first here,
			// where UNet logs an error and returns false
			conn.m_tPlayers.Add(tPlayer);
			tIdentity.m_tOwner = conn;
			Spawn(player);
			if (tIdentity.IsLocalPlayer())
			{
				foreach (NetworkBehaviour tBehaviour in player.GetComponents<NetworkBehaviour>())
				{
					tBehaviour.OnStartLocalPlayer();
				}
			}
			return true;
		}

		public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			foreach (PlayerController tOld in conn.m_tPlayers.FindAll(p => p.playerControllerId == playerControllerId))
			{
				conn.m_tPlayers.Remove(tOld);
				Identity(tOld.gameObject).m_tOwner = null;
			}
			return AddPlayerForConnection(conn, player, playerControllerId);
		}

		internal static void DestroyPlayersForConnection(NetworkConnection conn)
		{
			foreach (PlayerController tPlayer in conn.m_tPlayers.ToArray())
			{
				if (tPlayer.gameObject != null)
				{
					Destroy(tPlayer.gameObject);
				}
			}
			conn.m_tPlayers.Clear();
		}

		private static NetworkIdentity Identity(GameObject tObject)
		{
			// adds a NetworkIdentity to an object that lacks one, where UNet's Spawn and
			// AddPlayerForConnection log an error and give up
			return tObject.GetComponent<NetworkIdentity>() ?? tObject.AddComponent<NetworkIdentity>();
		}

		private static void Unspawn(NetworkIdentity tIdentity)
		{
			if (tIdentity == null || !s_tSpawned.Remove(tIdentity))
			{
				return;
			}
			foreach (NetworkBehaviour tBehaviour in tIdentity.GetComponents<NetworkBehaviour>())
			{
				tBehaviour.OnNetworkDestroy();
			}
			if (tIdentity.m_tOwner != null)
			{
				tIdentity.m_tOwner.m_tPlayers.RemoveAll(p => p.gameObject == tIdentity.gameObject);
			}
			tIdentity.m_bServer = false;
			tIdentity.m_bClient = false;
			tIdentity.m_tOwner = null;
		}

		internal static void Listen(NetworkManager tManager)
		{
			s_tManager = tManager;
			s_iPort = tManager.networkPort;
			s_iNextConnectionId = 0;
			s_tConnections.Clear();
			s_tSpawned.RemoveAll(t => t == null);
		}

		// every active scene object with a network behaviour is spawned when the server starts
		internal static void SpawnSceneObjects()
		{
			foreach (NetworkBehaviour tBehaviour in Object.FindObjectsOfType<NetworkBehaviour>())
			{
				NetworkIdentity tIdentity = Identity(tBehaviour.gameObject);
				if (!tIdentity.m_bServer)
				{
					tIdentity.m_bScene = true;
					Spawn(tBehaviour.gameObject);
				}
			}
		}

		// a client of this process connects to the server if it listens on that port
		internal static void Connect(NetworkClient tClient, int iPort)
		{
			if (!active || iPort != s_iPort)
			{
				return;
			}
			NetworkConnection tServerSide = new NetworkConnection();
			NetworkConnection tClientSide = new NetworkConnection();
			tServerSide.connectionId = tClientSide.connectionId = s_iNextConnectionId++;
			tServerSide.m_bServerSide = true;
			tServerSide.m_tPeer = tClientSide;
			tClientSide.m_tPeer = tServerSide;
			tServerSide.m_tClient = tClientSide.m_tClient = tClient;
			s_tConnections.Add(tServerSide);
			tClient.m_tConnection = tClientSide;
			foreach (NetworkIdentity tIdentity in s_tSpawned.ToArray())
			{
				tIdentity.StartClient();
			}
			s_tManager.OnServerConnect(tServerSide);
			tClient.m_tManager.OnClientConnect(tClientSide);
		}

		internal static void Drop(NetworkConnection tServerSide, bool bTellServer, bool bTellClient)
		{
			if (!s_tConnections.Remove(tServerSide))
			{
				return;
			}
			NetworkConnection tClientSide = tServerSide.m_tPeer;
			tServerSide.m_tPeer = tClientSide.m_tPeer = null;
			tServerSide.m_tClient.m_tConnection = null;
			if (bTellServer)
			{
				s_tManager.OnServerDisconnect(tServerSide);
			}
			if (bTellClient)
			{
				tServerSide.m_tClient.m_tManager.OnClientDisconnect(tClientSide);
			}
		}

		// remote clients are told; objects spawned at run time are destroyed, scene objects wait to be spawned again
		internal static void Shutdown()
		{
			foreach (NetworkConnection tConnection in s_tConnections.ToArray())
			{
				Drop(tConnection, false, tConnection.m_tClient.m_tManager != s_tManager);
			}
			s_tSpawned.RemoveAll(t => t == null);
			foreach (NetworkIdentity tIdentity in s_tSpawned.ToArray())
			{
				Unspawn(tIdentity);
				if (!tIdentity.m_bScene)
				{
					Object.Destroy(tIdentity.gameObject);
				}
			}
			s_tManager = null;
		}

		private static void Step()
		{
			foreach (NetworkClient tClient in s_tConnecting.ToArray())
			{
				s_tConnecting.Remove(tClient);
				if (tClient.m_tManager != null && tClient.m_tManager.client == tClient)
				{
					Connect(tClient, tClient.m_tManager.networkPort);
				}
			}
			s_tSpawned.RemoveAll(t => t == null);
			foreach (NetworkIdentity tIdentity in s_tSpawned.ToArray())
			{
				foreach (NetworkBehaviour tBehaviour in tIdentity.GetComponents<NetworkBehaviour>())
				{
					tBehaviour.CheckSyncVars();
				}
			}
		}
	}
}

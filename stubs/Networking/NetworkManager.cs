// Stand-in for UNet's NetworkManager, in-process: StartHost starts the server (after switching to onlineScene if it
// is another scene) and connects a client of this process to it; StartClient connects, at the next frame as a remote
// link takes time, to the server of this process that listens on networkPort; the virtual callbacks are called as
// UNet does, and the base ones do what UNet's do.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;

		public string networkAddress = "localhost";
		public int networkPort = 7777;
		public GameObject playerPrefab;
		public List<GameObject> spawnPrefabs = new List<GameObject>();
		public string onlineScene = "";
		public string offlineScene = "";
		public NetworkClient client;

		private void Awake()
		{
			if (singleton == null)
			{
				singleton = this;
			}
			DontDestroyOnLoad(gameObject);
		}

		public NetworkClient StartHost()
		{
			OnStartHost();
			NetworkServer.Listen(this);
			OnStartServer();
			client = new NetworkClient(this);
			OnStartClient(client);
			if (!string.IsNullOrEmpty(onlineScene) && onlineScene != SceneManager.GetActiveScene().name)
			{
				SceneManager.sceneLoaded += OnOnlineSceneLoaded;
				SceneManager.LoadScene(onlineScene);
			}
			else
			{
				ServerReady(null);
			}
			return client;
		}

		public NetworkClient StartClient()
		{
			client = new NetworkClient(this);
			OnStartClient(client);
			NetworkServer.s_tConnecting.Add(client);
			return client;
		}

		public void StopHost()
		{
			OnStopHost();
			if (NetworkServer.s_tManager == this)
			{
				OnStopServer();
				NetworkServer.Shutdown();
			}
			StopClient();
		}

		public void StopClient()
		{
			OnStopClient();
			if (client != null)
			{
				client.Shutdown();
				client = null;
			}
			if (!string.IsNullOrEmpty(offlineScene) && offlineScene != SceneManager.GetActiveScene().name)
			{
				SceneManager.LoadScene(offlineScene);
			}
		}

		private void OnOnlineSceneLoaded(Scene tScene, LoadSceneMode eMode)
		{
			SceneManager.sceneLoaded -= OnOnlineSceneLoaded;
			ServerReady(tScene.name);
		}

		private void ServerReady(string sScene)
		{
			NetworkServer.SpawnSceneObjects();
			if (sScene != null)
			{
				OnServerSceneChanged(sScene);
			}
			NetworkServer.Connect(client, networkPort);
			if (sScene != null)
			{
				OnClientSceneChanged(client.m_tConnection);
			}
		}

		public virtual void OnServerSceneChanged(string sceneName) { }
		public virtual void OnServerConnect(NetworkConnection conn) { }
		public virtual void OnServerDisconnect(NetworkConnection conn) { NetworkServer.DestroyPlayersForConnection(conn); }

		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId, NetworkReader extraMessageReader)
		{
			OnServerAddPlayer(conn, playerControllerId);
		}

		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			// no checks here: UNet's base logs an error and adds nothing when playerPrefab is
			// missing or has no NetworkIdentity, or the id already has a player, and it places the
			// player at a start position
			NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab), playerControllerId);
		}

		public virtual void OnServerRemovePlayer(NetworkConnection conn, PlayerController player)
		{
			if (player.gameObject != null)
			{
				NetworkServer.Destroy(player.gameObject);
			}
		}

		public virtual void OnStartServer() { }
		public virtual void OnStopServer() { }
		public virtual void OnStartHost() { }
		public virtual void OnStopHost() { }
		public virtual void OnStartClient(NetworkClient client) { }
		public virtual void OnStopClient() { }
		/// <summary>
		/// always adds player 0 here; UNet's base also readies the connection, and adds the player
		/// only when autoCreatePlayer is set and no scene was loaded
		/// </summary>
		public virtual void OnClientConnect(NetworkConnection conn) { ClientScene.AddPlayer(conn, 0, null); }
		public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }
		public virtual void OnClientSceneChanged(NetworkConnection conn) { }
	}
}

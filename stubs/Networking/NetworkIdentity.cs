// Stand-in for UNet's NetworkIdentity and NetworkBehaviour: the in-process network state of an object (spawned on
// the server, started on a client, the connection that owns it as a player), the callbacks, and the SyncVar hooks.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Networking
{
	public sealed class NetworkIdentity : MonoBehaviour
	{
		public bool localPlayerAuthority;

		internal bool m_bServer;
		internal bool m_bClient;
		internal bool m_bScene;
		internal NetworkConnection m_tOwner;

		// a player is local when its connection is the client of the first NetworkManager (the game's own)
		internal bool IsLocalPlayer()
		{
			return m_tOwner != null && m_tOwner.m_tClient.m_tManager == NetworkManager.singleton;
		}

		internal void StartClient()
		{
			if (!m_bClient)
			{
				m_bClient = true;
				foreach (NetworkBehaviour tBehaviour in GetComponents<NetworkBehaviour>())
				{
					tBehaviour.OnStartClient();
				}
			}
		}
	}

	public class NetworkBehaviour : MonoBehaviour
	{
		private static readonly Dictionary<Type, FieldInfo[]> s_tHookedFields = new Dictionary<Type, FieldInfo[]>();

		private object[] m_tSyncValues;
		private bool m_bInHooks;

		private NetworkIdentity Identity { get { return GetComponent<NetworkIdentity>(); } }

		public bool isServer { get { return Identity?.m_bServer == true && NetworkServer.active; } }
		public bool isClient { get { return Identity?.m_bClient == true; } }
		public bool isLocalPlayer { get { return Identity?.IsLocalPlayer() == true; } }
		public bool localPlayerAuthority { get { return Identity?.localPlayerAuthority == true; } }
		// on the server, the connection of the client that owns the object (a player's)
		public NetworkConnection connectionToClient { get { return Identity?.m_tOwner; } }

		public virtual void OnStartServer() { }
		public virtual void OnStartClient() { }
		public virtual void OnStartLocalPlayer() { }
		public virtual void OnNetworkDestroy() { }

		// the first look keeps the values; later looks call the hook with each new value
		internal void CheckSyncVars()
		{
			FieldInfo[] tFields = HookedFields(GetType());
			if (m_tSyncValues == null)
			{
				m_tSyncValues = Array.ConvertAll(tFields, f => f.GetValue(this));
				return;
			}
			m_bInHooks = true;
			for (int i = 0; i < tFields.Length; i++)
			{
				object tValue = tFields[i].GetValue(this);
				if (!Equals(tValue, m_tSyncValues[i]))
				{
					m_tSyncValues[i] = tValue;
					EngineLoop.CallMessage(this, tFields[i].GetCustomAttribute<SyncVarAttribute>().hook, new object[] { tValue });
				}
			}
			m_bInHooks = false;
		}

		// called after each assignment of a hooked SyncVar (stubs/Weaver): a server's hooks run at once, as a host's do
		protected void SyncVarChanged()
		{
			if (m_tSyncValues != null && !m_bInHooks && isServer)
			{
				CheckSyncVars();
			}
		}

		private static FieldInfo[] HookedFields(Type tType)
		{
			FieldInfo[] tFields;
			if (!s_tHookedFields.TryGetValue(tType, out tFields))
			{
				List<FieldInfo> tList = new List<FieldInfo>();
				for (Type t = tType; t != typeof(NetworkBehaviour); t = t.BaseType)
				{
					foreach (FieldInfo tField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (tField.GetCustomAttribute<SyncVarAttribute>()?.hook != null)
						{
							tList.Add(tField);
						}
					}
				}
				tFields = tList.ToArray();
				s_tHookedFields[tType] = tFields;
			}
			return tFields;
		}
	}
}

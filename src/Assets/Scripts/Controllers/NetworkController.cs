/*
 * Fixes the start-up and per-frame order of the discovery and network manager controllers, and
 * turns state changes into UnityEvents assigned in the inspector. Awake sets up discovery first
 * and then the network manager controller, and Update drives them in that same order. The three
 * Do...Event methods take a new discovery, player or game state and invoke the matching event.
 * Null events and states without a case do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

// Network controller
public class NetworkController : MonoBehaviour
{
	public NetworkManagerController			m_tNetworkManagerController			= null;
	public NetworkDiscoveryController		m_tNetworkDiscoveryController		= null;

	/// <summary>
	/// One event per discovery state. They are raised when NetworkDiscoveryController changes its
	/// connection state.
	/// </summary>
	public UnityEvent						m_tDiscoverySinglePlayerEvent		= null;
	public UnityEvent						m_tDiscoveryNotConnectedEvent		= null;
	public UnityEvent						m_tDiscoveryBroadcastingEvent		= null;
	public UnityEvent						m_tDiscoveryListeningEvent			= null;
	public UnityEvent						m_tDiscoveryConnectingEvent			= null;
	public UnityEvent						m_tDiscoveryConnectedEvent			= null;

	/// <summary>
	/// One event per player state, raised through DoPlayerEvent.
	/// </summary>
	public UnityEvent						m_tPlayerConnectingEvent			= null;
	public UnityEvent						m_tPlayerWaitingEvent				= null;
	public UnityEvent						m_tPlayerReadyEvent					= null;
	public UnityEvent						m_tPlayerSpawningEvent				= null;
	public UnityEvent						m_tPlayerAliveEvent					= null;
	public UnityEvent						m_tPlayerDeadEvent					= null;

	/// <summary>
	/// One event per round state, raised through DoGameEvent.
	/// </summary>
	public UnityEvent						m_tGameConnectingEvent				= null;
	public UnityEvent						m_tGameWaitingEvent					= null;
	public UnityEvent						m_tGameReadyEvent					= null;
	public UnityEvent						m_tGamePlayingEvent					= null;
	public UnityEvent						m_tGameEndEvent						= null;

    public static NetworkController Instance { get; private set; }
    /// <summary>
    /// The two controllers are set up here rather than in their own Awake. DontDestroyOnLoad keeps
    /// this object, and so the per-frame driving below, alive across scene loads.
    /// </summary>
    private void Awake()
    {
    	m_tNetworkDiscoveryController.DoAwake();
    	m_tNetworkManagerController.DoAwake();

        DontDestroyOnLoad(this);
        Instance = this;
    }
	
	    /// <summary>
	    /// Discovery updates first each frame, so its timeouts and state changes are already
	    /// applied when the network manager controller updates.
	    /// </summary>
	    void Update()
    {
    	m_tNetworkDiscoveryController.DoUpdate();
    	m_tNetworkManagerController.DoUpdate();
	}

	/// <summary>
	/// Exactly one event fires per call. For example, Listening invokes only
	/// m_tDiscoveryListeningEvent.
	/// </summary>
	public void DoDiscoveryEvent(ENetworkConnectionState i_eNetworkConnectionState)
	{
		switch (i_eNetworkConnectionState)
		{
		case ENetworkConnectionState.SinglePlayer:
			if (m_tDiscoverySinglePlayerEvent != null)
				m_tDiscoverySinglePlayerEvent.Invoke();
			break;
        case ENetworkConnectionState.NotConnected:
			if (m_tDiscoveryNotConnectedEvent != null)
				m_tDiscoveryNotConnectedEvent.Invoke();
            break;
		case ENetworkConnectionState.Broadcasting:
			if (m_tDiscoveryBroadcastingEvent != null)
				m_tDiscoveryBroadcastingEvent.Invoke();
			break;
		case ENetworkConnectionState.Listening:
			if (m_tDiscoveryListeningEvent != null)
				m_tDiscoveryListeningEvent.Invoke();
			break;
		case ENetworkConnectionState.Connecting:
			if (m_tDiscoveryConnectingEvent != null)
				m_tDiscoveryConnectingEvent.Invoke();
			break;
		case ENetworkConnectionState.Connected:
			if (m_tDiscoveryConnectedEvent != null)
				m_tDiscoveryConnectedEvent.Invoke();
			break;
		}
	}

	/// <summary>
	/// Same one-to-one mapping for player states. For example, Dead invokes only
	/// m_tPlayerDeadEvent.
	/// </summary>
	public void DoPlayerEvent(ENetworkPlayerState i_eNetworkPlayerState)
	{
		switch (i_eNetworkPlayerState)
		{
		case ENetworkPlayerState.Connecting:
			if (m_tPlayerConnectingEvent != null)
				m_tPlayerConnectingEvent.Invoke();
			break;
		case ENetworkPlayerState.Waiting:
			if (m_tPlayerWaitingEvent != null)
				m_tPlayerWaitingEvent.Invoke();
			break;
		case ENetworkPlayerState.Ready:
			if (m_tPlayerReadyEvent != null)
				m_tPlayerReadyEvent.Invoke();
			break;
		case ENetworkPlayerState.Spawning:
			if (m_tPlayerSpawningEvent != null)
				m_tPlayerSpawningEvent.Invoke();
			break;
		case ENetworkPlayerState.Alive:
			if (m_tPlayerAliveEvent != null)
				m_tPlayerAliveEvent.Invoke();
			break;
		case ENetworkPlayerState.Dead:
			if (m_tPlayerDeadEvent != null)
				m_tPlayerDeadEvent.Invoke();
			break;
		}
	}

	/// <summary>
	/// Same mapping for round states. For example, End invokes only m_tGameEndEvent.
	/// </summary>
	public void DoGameEvent(ENetworkGameState i_eNetworkGameState)
	{
		switch (i_eNetworkGameState)
		{
		case ENetworkGameState.Connecting:
			if (m_tGameConnectingEvent != null)
				m_tGameConnectingEvent.Invoke();
			break;
		case ENetworkGameState.Waiting:
			if (m_tGameWaitingEvent != null)
				m_tGameWaitingEvent.Invoke();
			break;
		case ENetworkGameState.Ready:
			if (m_tGameReadyEvent != null)
				m_tGameReadyEvent.Invoke();
			break;
		case ENetworkGameState.Playing:
			if (m_tGamePlayingEvent != null)
				m_tGamePlayingEvent.Invoke();
			break;
		case ENetworkGameState.End:
			if (m_tGameEndEvent != null)
				m_tGameEndEvent.Invoke();
			break;
		}
	}
}

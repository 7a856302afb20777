/*
 * Runs LAN discovery and tracks the connection mode: single player, hosting while broadcasting,
 * listening for a host, connecting to one, or connected. Each start method requires the
 * NotConnected state with discovery not running. It then resets the transport layer and starts the
 * host or client through the network manager controller. Every state change is reported to
 * NetworkController as a discovery event. A millisecond timer advanced in DoUpdate gives up on
 * listening by switching to broadcasting, and gives up on connecting by returning to NotConnected.
 * The Is... queries tell other controllers whether this machine acts as server, client or both.
 */
using UnityEngine;
using UnityEngine.Networking;

// Network discovery controller
public class NetworkDiscoveryController : NetworkDiscovery
{
	public NetworkManagerController	m_tNetworkManagerController	= null;
	public NetworkGameController	m_tNetworkGameController	= null;
	public NetworkPlayerController	m_tNetworkPlayerController	= null;
	public NetworkController		m_tNetworkController			= null;
	public NetworkUIManager			m_tNetworkUIManager			= null;

	private ENetworkConnectionState	m_eNetworkConnectionState	= 0;

	/// <summary>
	/// Milliseconds spent in the current Listening or Connecting state. It is reset when either
	/// state is entered and on NotConnected.
	/// </summary>
	private float					m_fTimer					= 0.0f;

	/// <summary>
	/// Timeouts in milliseconds. Zero or below turns the matching check off.
	/// </summary>
	public int						m_iConnectingTimeout		= 0;
	public int						m_iListenTimeout				= 0;


    public static NetworkDiscoveryController Instance { get; private set; }
    /// <summary>
    /// Called from NetworkController.Awake instead of Unity's Awake. A second instance logs an
    /// error in debug builds and destroys its game object.
    /// </summary>
    public void DoAwake()
    {
        if (Instance != null)
        {
            if (Debug.isDebugBuild)
                Debug.LogError("Only one network discovery controller can be used!", this);
            DestroyImmediate(gameObject);
            return;
        }
        Instance = this;
    }

    public void DoUpdate()
    {
    	if ((m_eNetworkConnectionState == ENetworkConnectionState.Connecting) &&
    		(m_iConnectingTimeout > 0.0f))
		{
			// Unscaled delta is in seconds, so multiplying by 1000 gives milliseconds, and
			// changing Time.timeScale does not slow the count. With 0.02 s frames and a timeout of
			// 5000, the timeout fires after about 250 frames.
			m_fTimer	+= Time.unscaledDeltaTime * 1000;

			if (m_fTimer >= m_iConnectingTimeout)
			{
                if (Debug.isDebugBuild)
                   Debug.Log("Discovery: Connecting timeout");

                StopBroadcastingOrListening();
            }
		}
    	if ((m_eNetworkConnectionState == ENetworkConnectionState.Listening) &&
    		(m_iListenTimeout > 0.0f))
		{
			m_fTimer	+= Time.unscaledDeltaTime * 1000;

			if (m_fTimer >= m_iListenTimeout)
			{
                if (Debug.isDebugBuild)
                   Debug.Log("Discovery: Listen timeout");

                // StopBroadcastingOrListening ends in NotConnected, which StartBroadcasting
                // requires. So a machine that hears no host in time becomes the host itself.
                StopBroadcastingOrListening();
                StartBroadcasting();
			}
		}

        UpdateDebug();
    }

	/// <summary>
	/// This only reacts while listening with discovery running, so a broadcast heard after
	/// connecting has begun does not start a second client.
	/// </summary>
	public override void OnReceivedBroadcast(string i_sAddress, string i_sData)
	{
        if ((m_eNetworkConnectionState == ENetworkConnectionState.Listening) && 
            running)
        {
            base.OnReceivedBroadcast(i_sAddress, i_sData);

            if (Debug.isDebugBuild)
        	   Debug.Log("Discovery: Start client");

		    // The host address and port are the text after the last colon of the sender address
		    // and of the broadcast data. int.Parse throws if that port text is not a number.
		    string sNetworkAddress = i_sAddress.Substring(i_sAddress.LastIndexOf(":") + 1);
            string sNetworkPort = i_sData.Substring(i_sData.LastIndexOf(":") + 1);
            int iNetworkPort = int.Parse(sNetworkPort);

			m_tNetworkManagerController.networkAddress			= sNetworkAddress;
			m_tNetworkManagerController.networkPort				= iNetworkPort;

			m_tNetworkManagerController.StartClient();
			
			SetNetworkConnectionState(ENetworkConnectionState.Connecting);
			// Restarting the timer makes the connecting timeout count from the moment the client
			// was started.
			m_fTimer	= 0;
        }
	}

	/// <summary>
	/// Stops the client in Connected or Connecting, and the host in Broadcasting or SinglePlayer.
	/// In Listening only NotConnected runs, which stops the discovery broadcast.
	/// </summary>
	public void StopBroadcastingOrListening()
	{
        if (Debug.isDebugBuild)
           Debug.Log("Discovery: Stop broadcasting or listening");

		if ((m_eNetworkConnectionState == ENetworkConnectionState.Connected) ||
			(m_eNetworkConnectionState == ENetworkConnectionState.Connecting))
		{
            if (Debug.isDebugBuild)
        		Debug.Log("Discovery: Stop client");

			m_tNetworkManagerController.StopClient();
		}
		else if (m_eNetworkConnectionState == ENetworkConnectionState.Broadcasting)
		{
			if (Debug.isDebugBuild)
		      	Debug.Log("Discovery: Stop host");

			m_tNetworkManagerController.StopHost();
		}
		else if (m_eNetworkConnectionState == ENetworkConnectionState.SinglePlayer)
		{
			if (Debug.isDebugBuild)
		      	Debug.Log("Discovery: Stop single player");

			m_tNetworkManagerController.StopHost();
		}

        NotConnected();
	}

	public void StartSinglePlayer()
	{
    	if (m_eNetworkConnectionState == ENetworkConnectionState.NotConnected &&
            !running)
		{
            if (Debug.isDebugBuild)
	        	Debug.Log("Discovery: Start single player");

            SetNetworkConnectionState(ENetworkConnectionState.SinglePlayer);

            // The transport layer is shut down and initialised again before discovery and the host
            // start.
            NetworkTransport.Shutdown();
			NetworkTransport.Init();

			// Discovery is initialised but not started as server, so single player runs a local
			// host without broadcasting.
			Initialize();
			m_tNetworkManagerController.StartHost();
			m_tNetworkGameController.Connected();
		}
	}
	public void StartBroadcasting()
	{
    	if (m_eNetworkConnectionState == ENetworkConnectionState.NotConnected &&
            !running)
		{
            if (Debug.isDebugBuild)
	        	Debug.Log("Discovery: Start broadcasting");

            SetNetworkConnectionState(ENetworkConnectionState.Broadcasting);

            NetworkTransport.Shutdown();
			NetworkTransport.Init();

            Initialize();
            // Broadcasting starts before the host. The game controller is then told, which
            // restarts its round.
            StartAsServer();
			m_tNetworkManagerController.StartHost();
			m_tNetworkGameController.Connected();
		}
	}
	public void StartListening()
	{
    	if (m_eNetworkConnectionState == ENetworkConnectionState.NotConnected &&
            !running)
		{
    		if (Debug.isDebugBuild)
            	Debug.Log("Discovery: Start listening");

            SetNetworkConnectionState(ENetworkConnectionState.Listening);

            NetworkTransport.Shutdown();
			NetworkTransport.Init();
            
            Initialize();
            // No client is started here. StartClient only runs in OnReceivedBroadcast once a host
            // is heard.
            StartAsClient();
            m_fTimer    = 0;
        }
	}

	/// <summary>
	/// StopBroadcast is only called when discovery is running, so calling this while already idle
	/// just re-raises the NotConnected event and clears the debug UI and timer.
	/// </summary>
	public void NotConnected()
	{
        if (m_eNetworkConnectionState != ENetworkConnectionState.NotConnected && 
            running)
        {
        	if (Debug.isDebugBuild)
            	Debug.Log("Discovery: Stop broadcast");

        	StopBroadcast();
		}

		SetNetworkConnectionState(ENetworkConnectionState.NotConnected);

        m_tNetworkUIManager.HideAllDebug();
        m_fTimer			= 0;

		if (Debug.isDebugBuild)
			Debug.Log("Discovery: Not connected");
	}
	/// <summary>
	/// Only moves on from Connecting. In any other state the call does nothing.
	/// </summary>
	public void Connected()
	{
		if (m_eNetworkConnectionState == ENetworkConnectionState.Connecting)
			SetNetworkConnectionState(ENetworkConnectionState.Connected);
	}

	/// <summary>
	/// Listening and Connecting count as not connected. This method always returns the opposite of
	/// IsConnected.
	/// </summary>
	public bool IsNotConnected()
	{
		return ((m_eNetworkConnectionState != ENetworkConnectionState.Broadcasting) &&
				(m_eNetworkConnectionState != ENetworkConnectionState.Connected)	&&
				(m_eNetworkConnectionState != ENetworkConnectionState.SinglePlayer));
	}
	public bool IsConnected()
	{
		return ((m_eNetworkConnectionState == ENetworkConnectionState.Broadcasting) ||
				(m_eNetworkConnectionState == ENetworkConnectionState.Connected)	||
				(m_eNetworkConnectionState == ENetworkConnectionState.SinglePlayer));
	}
	/// <summary>
	/// SinglePlayer counts as both server and client, since it runs a local host.
	/// </summary>
	public bool IsServer()
	{
		return((m_eNetworkConnectionState == ENetworkConnectionState.Broadcasting) ||
		       (m_eNetworkConnectionState == ENetworkConnectionState.SinglePlayer));
	}
	public bool IsClient()
	{
		return((m_eNetworkConnectionState == ENetworkConnectionState.Connected)	||
			   m_eNetworkConnectionState == ENetworkConnectionState.SinglePlayer);
	}
	public bool IsSinglePlayer()
	{
		return(m_eNetworkConnectionState == ENetworkConnectionState.SinglePlayer);
	}
	public bool IsMultiPlayer()
	{
		return(m_eNetworkConnectionState == ENetworkConnectionState.Broadcasting ||
			   m_eNetworkConnectionState == ENetworkConnectionState.Connected);
	}

	/// <summary>
	/// Every call raises a discovery event, even when the state is unchanged.
	/// </summary>
	private void SetNetworkConnectionState(ENetworkConnectionState i_eNetworkConnectionState)
	{
		m_eNetworkConnectionState = i_eNetworkConnectionState;
		DoEvents();
	}
	private void DoEvents()
	{
		// Discovery events
		m_tNetworkController.DoDiscoveryEvent(m_eNetworkConnectionState);
	}

    /// <summary>
    /// The status text is pushed every frame. In Broadcasting the player count is appended, and
    /// when m_bStatus is off the status is set to null.
    /// </summary>
    private void UpdateDebug()
    {
        if (m_tNetworkUIManager.m_bStatus)
        {
        	if (m_eNetworkConnectionState == ENetworkConnectionState.Broadcasting)
        		m_tNetworkUIManager.SetStatus(string.Format("{0} (Players: {1})", m_eNetworkConnectionState, m_tNetworkPlayerController.GetNumberOfPlayers()));
        	else
            	m_tNetworkUIManager.SetStatus(m_eNetworkConnectionState.ToString());
        }
        else
            m_tNetworkUIManager.SetStatus(null);
    }
}

/*
 * Runs a server-side round state machine through Connecting, Waiting, Ready, Playing and End. Each
 * frame on the server, Update checks the player count against m_iMinPlayers, player readiness, and
 * the start and end rules. The Set... methods first switch all players to the matching state, then
 * store the round state and pass it to NetworkPlayerController. Discovery calls Connected when
 * hosting begins, which restarts the round. StartGame is the manual start out of Ready, and
 * PlayerAdded gives a joining player the state that fits the current round.
 */
using UnityEngine;

// Network game controller
// Can be used as "round" checker
public class NetworkGameController : MonoBehaviour
{
	public NetworkDiscoveryController	m_tNetworkDiscoveryController	= null;
	public NetworkPlayerController		m_tNetworkPlayerController		= null;
	public NetworkController			m_tNetworkController			= null;
	public NetworkUIManager				m_tNetworkUIManager				= null;

	/// <summary>
	/// Round state. It is changed only through SetNetworkGameState.
	/// </summary>
	private ENetworkGameState			m_eNetworkGameState				= 0;

	public enum EEndType
	{
		Manual,
		EveryoneDead,
		OneTeamAlive,
		OneTeamDead,
		OneAlive,
		OneDead
	}

	/// <summary>
	/// Selects the condition CheckEnd tests while playing. Manual has no case there, so such rounds
	/// end only through SetEnd.
	/// </summary>
	public EEndType						m_eEndType							= 0;

	public bool							m_bInstantSpawnNewPlayers			= false;	// Spawning is instant else waiting
	public bool							m_bWaitForPlayersReady				= false;	// Waiting for all connected players ready
	public bool							m_bWaitForPlayerStart				= false;	// Waiting for starting playing, else playing instant after connected, ready

	/// <summary>
	/// Passed to the end checks so that players still spawning count as alive.
	/// </summary>
	public bool							m_bSpawningIsAlive					= false;

	public int							m_iMaxPlayers						= 0;		// Maximal number of players , not used
	public int							m_iMinPlayers						= 0;		// Minimal number of players

    public static NetworkGameController Instance { get; private set; }
    private void Awake()
    {
        if (Instance != null) {
            if (Debug.isDebugBuild)
                Debug.LogError("Only one network game controller can be used!", this);
            DestroyImmediate(gameObject);
            return;
        }
        Instance = this;
    }

	public void Connected()
	{
		RestartGame();
	}
	
    void Update()
    {
		// Only the server (broadcasting host or single player) advances the round. On clients this
		// method does nothing.
		if (m_tNetworkDiscoveryController.IsServer())
		{
			switch (m_eNetworkGameState)
			{
			// Example: with m_iMinPlayers 2 and one player, the state stays Connecting. When a
			// second player joins and only m_bWaitForPlayerStart is set, SetReady runs. Single
			// player skips the minimum.
			case ENetworkGameState.Connecting:

				// If minimal number of players is zero (no minimum)
				// Wait for players
				// Else player is enough
				if (NetworkDiscoveryController.Instance.IsSinglePlayer() ||
                    (m_iMinPlayers == 0) || 
                    (m_tNetworkPlayerController.GetNumberOfPlayers() >= m_iMinPlayers))
				{
					if (m_bWaitForPlayersReady)		// Needed players ready
						SetWaiting();
					else if (m_bWaitForPlayerStart)	// No waiting, start is needed
						SetReady();
					else							// No waiting, auto playing
						SetPlaying();
				}
				break;
			// Drops back to Connecting if players left and the count fell below the minimum.
			// Otherwise the round moves on once readiness is not required or all players are
			// ready.
			case ENetworkGameState.Waiting:
				if (!NetworkDiscoveryController.Instance.IsSinglePlayer() &&
						(m_iMinPlayers > 0) &&
						(m_tNetworkPlayerController.GetNumberOfPlayers() < m_iMinPlayers))
					SetConnecting();
				else if (!m_bWaitForPlayersReady || m_tNetworkPlayerController.AreAllPlayersReady())
				{
					if (m_bWaitForPlayerStart)
						SetReady();
					else
						SetPlaying();
				}
				break;
			// Ready is left automatically only when no manual start is required. Otherwise it
			// stays until StartGame, unless players leave or stop being ready.
			case ENetworkGameState.Ready:
				if (!NetworkDiscoveryController.Instance.IsSinglePlayer() &&
						(m_iMinPlayers > 0) && 
						(m_tNetworkPlayerController.GetNumberOfPlayers() < m_iMinPlayers))
					SetConnecting();
				else if (m_bWaitForPlayersReady && !m_tNetworkPlayerController.AreAllPlayersReady())
					SetWaiting();
				else if (!m_bWaitForPlayerStart)
					SetPlaying();
				break;
			case ENetworkGameState.Playing:
				CheckEnd();
				break;
			}
		}
    }

	/// <summary>
	/// A player joining while Playing with instant spawning spawns at once. In Waiting or Ready it
	/// waits. In every other case, including Playing without instant spawning and End, it is set to
	/// connecting.
	/// </summary>
	public void PlayerAdded(NetworkSyncPlayer i_tNetworkSyncPlayer)
    {
		if (Debug.isDebugBuild)
			Debug.Log(string.Format("Adding game player: {0}", i_tNetworkSyncPlayer.GetNetworkId()));

		i_tNetworkSyncPlayer.SetNetworkGameState(m_eNetworkGameState);

		if (m_eNetworkGameState == ENetworkGameState.Playing &&
			m_bInstantSpawnNewPlayers)
		{
			i_tNetworkSyncPlayer.SetSpawning(true);
		}
		else if (m_eNetworkGameState == ENetworkGameState.Waiting ||
				 m_eNetworkGameState == ENetworkGameState.Ready)
		{
			i_tNetworkSyncPlayer.SetWaiting(true);
		}
		else
		{
			i_tNetworkSyncPlayer.SetConnecting();
		}

		if (Debug.isDebugBuild)
			Debug.Log(string.Format("Game player added: {0}", i_tNetworkSyncPlayer.GetNetworkId()));
	}

	/// <summary>
	/// Makes the same choice as the Connecting case in Update, except that a set minimum always
	/// starts in Connecting, even in single player. There, Update moves on in the next frame.
	/// </summary>
	public void RestartGame()
	{
		if (Debug.isDebugBuild)
			Debug.Log("Game restarting");

		// If minimal number of players is above zero
		// Wait for players
		// Else player is enough
		if (m_iMinPlayers > 0)
		{
			// Needed wait for players
			SetConnecting();
		}
        else
		{
            if (m_bWaitForPlayersReady)		// Need players ready
                SetWaiting();
            else if (m_bWaitForPlayerStart)	// No waiting, waiting for start
                SetReady();
            else							// No waiting, starting automatic
                SetPlaying();
        }

		if (Debug.isDebugBuild)
			Debug.Log("Game restarted");
	}
	public void StartGame()
	{
		if (Debug.isDebugBuild)
			Debug.Log("Game starting");

		SetPlaying();

		if (Debug.isDebugBuild)
			Debug.Log("Game started");
	}

	public void SetNetworkGameState(ENetworkGameState i_eNetworkGameState)
	{
		m_eNetworkGameState	= i_eNetworkGameState;
		m_tNetworkPlayerController.SetGameState(i_eNetworkGameState);
	}
	/// <summary>
	/// Players are switched before the round state is stored. The other Set... methods below follow
	/// the same order.
	/// </summary>
	public void SetConnecting()
	{
		m_tNetworkPlayerController.SetAllPlayersConnecting();
	
		SetNetworkGameState(ENetworkGameState.Connecting);

		if (Debug.isDebugBuild)
			Debug.Log("Game connecting");
	}
	public void SetWaiting()
	{
		m_tNetworkPlayerController.SetAllPlayersWaiting(false);

		SetNetworkGameState(ENetworkGameState.Waiting);

		if (Debug.isDebugBuild)
			Debug.Log("Game waiting");
	}
	public void SetReady()
	{
		m_tNetworkPlayerController.SetAllPlayersReady();

		SetNetworkGameState(ENetworkGameState.Ready);

		if (Debug.isDebugBuild)
			Debug.Log("Game ready");
	}
    public void SetPlaying()
	{
		m_tNetworkPlayerController.SetAllPlayersSpawning(true);

		SetNetworkGameState(ENetworkGameState.Playing);

		if (Debug.isDebugBuild)
			Debug.Log("Game playing");
	}
	public void SetEnd()
	{
		m_tNetworkPlayerController.SetAllPlayersDead();

		SetNetworkGameState(ENetworkGameState.End);

		if (Debug.isDebugBuild)
			Debug.Log("Game end");
	}

	public bool IsConnecting()
	{
		return m_eNetworkGameState == ENetworkGameState.Connecting;
	}
	public bool IsWaiting()
	{
		return m_eNetworkGameState == ENetworkGameState.Waiting;
	}
	public bool IsReady()
	{
		return m_eNetworkGameState == ENetworkGameState.Ready;
	}
	public bool IsPlaying()
	{
		return m_eNetworkGameState == ENetworkGameState.Playing;
	}
	public bool IsEnd()
	{
		return m_eNetworkGameState == ENetworkGameState.End;
	}

	/// <summary>
	/// Runs every server frame while playing, and ends the round as soon as the selected condition
	/// holds. OneDead is the only check that ignores m_bSpawningIsAlive.
	/// </summary>
	private void CheckEnd()
	{
		switch (m_eEndType)
		{
		case EEndType.EveryoneDead:
            if (m_tNetworkPlayerController.IsEveryoneDead(m_bSpawningIsAlive))
                SetEnd();
            break;
		case EEndType.OneTeamAlive:
			if (m_tNetworkPlayerController.IsOneTeamAlive(m_bSpawningIsAlive))
				SetEnd();
			break;
		case EEndType.OneTeamDead:
			if (m_tNetworkPlayerController.IsOneTeamDead(m_bSpawningIsAlive))
				SetEnd();
            break;
		case EEndType.OneAlive:
			if (m_tNetworkPlayerController.IsOneAlive(m_bSpawningIsAlive))
				SetEnd();
			break;
		case EEndType.OneDead:
			if (m_tNetworkPlayerController.IsOneDead())
				SetEnd();
			break;
		}
	}
}

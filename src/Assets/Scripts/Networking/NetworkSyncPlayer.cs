/*
 * Every change to health, lives, score and state is made on the server. Each public CmdOrDo method
 * runs the change itself on the host and otherwise sends a Command, which runs the same server
 * method. The SyncVars then carry ids, states, health and score to the other copies, whose hooks
 * hand the local player's state changes to NetworkController. Unforced state changes only go
 * forward in the ENetworkPlayerState order. Respawn forces Spawning, and the server's FixedUpdate
 * turns Spawning into Alive on the next step.
 */
using UnityEngine;
using UnityEngine.Networking;

// The networked state of a player, beside Player on the player prefab: its ids, team and type, its player state and
// the round's game state (set on the server, read on every copy), health, lives and score.
public class NetworkSyncPlayer : NetworkBehaviour
{
    /// <summary>
    /// Health is refilled to this on spawning and on losing a life, and Heal caps at it.
    /// </summary>
    public int m_iMaxHealth = 1;
    /// <summary>
    /// Spare lives: while above 0, running out of health costs one of them instead of death.
    /// </summary>
    public int m_iLives = 0;

    [SyncVar(hook = "OnNetworkGameStateChanged")]
    private ENetworkGameState m_eNetworkGameState;
    [SyncVar(hook = "OnPlayerStateChanged")]
    private ENetworkPlayerState m_ePlayerState;
    [SyncVar] private short m_iNetworkId;
    [SyncVar] private short m_iLocalId;
    [SyncVar] private int m_iTeam;
    [SyncVar] private int m_iType;
    [SyncVar] private int m_iHealth;
    [SyncVar] private int m_iScore;

    // A spawned player comes alive at the next fixed step, before the round checks its players
    [ServerCallback]
    void FixedUpdate()
    {
        if (isServer && m_ePlayerState == ENetworkPlayerState.Spawning)
        {
            SetAlive(false);
        }
    }

    public bool IsGamePlaying()
    {
        return m_eNetworkGameState == ENetworkGameState.Playing;
    }

    public bool IsPlayerConnecting()
    {
        return m_ePlayerState == ENetworkPlayerState.Connecting;
    }

    public bool IsPlayerWaiting()
    {
        return m_ePlayerState == ENetworkPlayerState.Waiting;
    }

    public bool IsPlayerReady()
    {
        return m_ePlayerState == ENetworkPlayerState.Ready;
    }

    public bool IsPlayerSpawning()
    {
        return m_ePlayerState == ENetworkPlayerState.Spawning;
    }

    public bool IsPlayerAlive()
    {
        return m_ePlayerState == ENetworkPlayerState.Alive;
    }

    public bool IsPlayerDead()
    {
        return m_ePlayerState == ENetworkPlayerState.Dead;
    }

    public short GetNetworkId()
    {
        return m_iNetworkId;
    }

    /// <summary>
    /// These setters write SyncVars, which UNet sends from the server to clients; set on a client,
    /// they change only that copy.
    /// </summary>
    public void SetNetworkId(short i_iNetworkId)
    {
        m_iNetworkId = i_iNetworkId;
    }

    public void SetLocalId(short i_iLocalId)
    {
        m_iLocalId = i_iLocalId;
    }

    public void SetPlayerTeam(int i_iTeam)
    {
        m_iTeam = i_iTeam;
    }

    public void SetPlayerType(int i_iType)
    {
        m_iType = i_iType;
    }

    public void SetNetworkGameState(ENetworkGameState i_eNetworkGameState)
    {
        m_eNetworkGameState = i_eNetworkGameState;
    }

    public void SetConnecting()
    {
        // Forced, since Connecting is the lowest state and an unforced change could never reach
        // it.
        SetPlayerState(ENetworkPlayerState.Connecting, true);
    }

    public void SetWaiting(bool i_bForce)
    {
        SetPlayerState(ENetworkPlayerState.Waiting, i_bForce);
    }

    public void SetReady()
    {
        SetPlayerState(ENetworkPlayerState.Ready, true);
    }

    public void SetAlive(bool i_bForce)
    {
        SetPlayerState(ENetworkPlayerState.Alive, i_bForce);
    }

    public void SetDead()
    {
        SetPlayerState(ENetworkPlayerState.Dead, true);
    }

    public void SetSpawning(bool i_bForce)
    {
        // Health is refilled only when the state changes: unforced from Alive, Spawning is lower,
        // so nothing happens.
        if (SetPlayerState(ENetworkPlayerState.Spawning, i_bForce))
        {
            m_iHealth = m_iMaxHealth;
        }
    }

    // Unforced, a player only moves on to a later state
    bool SetPlayerState(ENetworkPlayerState i_ePlayerState, bool i_bForce)
    {
        // Example: from Waiting, Ready goes through; Waiting again or Connecting is refused, as
        // equal states are refused too.
        if (!i_bForce && i_ePlayerState <= m_ePlayerState)
        {
            return false;
        }
        m_ePlayerState = i_ePlayerState;
        return true;
    }

    // Command / server
    public void CmdOrDoRespawn()
    {
        if (isServer)
        {
            Respawn();
        }
        else
        {
            CmdRespawn();
        }
    }

    [Command]
    void CmdRespawn()
    {
        Respawn();
    }

    [Server]
    void Respawn()
    {
        int iSpawnPoint = NetworkPlayerController.Instance.RespawnPlayer(m_iNetworkId, true);
        // A result of -1 from RespawnPlayer leaves the player where it is.
        if (iSpawnPoint != -1)
        {
            transform.position = NetworkManagerController.Instance.m_tSpawnPoints[iSpawnPoint].m_tTransform.position;
        }
        // Forced, so a dead or alive player goes back to Spawning with full health.
        SetSpawning(true);
    }

    public void CmdOrDoKill()
    {
        if (isServer)
        {
            SetDead();
        }
        else
        {
            CmdKill();
        }
    }

    [Command]
    void CmdKill()
    {
        SetDead();
    }

    public void CmdOrDoDamage(int i_iDamage)
    {
        if (isServer)
        {
            Damage(i_iDamage);
        }
        else
        {
            CmdDamage(i_iDamage);
        }
    }

    [Command]
    void CmdDamage(int i_iDamage)
    {
        Damage(i_iDamage);
    }

    // Out of health a life is lost, out of lives the player dies
    [Server]
    void Damage(int i_iDamage)
    {
        m_iHealth -= i_iDamage;
        // Example: max health 1, one life, damage 3 gives health -2, so a life is spent and health
        // is 1 again; a further hit of 1 or more then kills. Any overkill still costs only one
        // life.
        if (m_iHealth <= 0)
        {
            if (m_iLives > 0)
            {
                m_iLives--;
                m_iHealth = m_iMaxHealth;
            }
            else
            {
                SetDead();
            }
        }
    }

    public void CmdOrDoHeal(int i_iHeal)
    {
        if (isServer)
        {
            Heal(i_iHeal);
        }
        else
        {
            CmdHeal(i_iHeal);
        }
    }

    [Command]
    void CmdHeal(int i_iHeal)
    {
        Heal(i_iHeal);
    }

    [Server]
    void Heal(int i_iHeal)
    {
        // Example: max health 3, health 1, heal 5: Min(6, 3) gives 3.
        m_iHealth = Mathf.Min(m_iHealth + i_iHeal, m_iMaxHealth);
    }

    public void CmdOrDoOneUp()
    {
        if (isServer)
        {
            m_iLives++;
        }
        else
        {
            CmdOneUp();
        }
    }

    [Command]
    void CmdOneUp()
    {
        m_iLives++;
    }

    public void CmdOrDoScore(int i_iScore)
    {
        if (isServer)
        {
            m_iScore += i_iScore;
        }
        else
        {
            CmdScore(i_iScore);
        }
    }

    [Command]
    void CmdScore(int i_iScore)
    {
        m_iScore += i_iScore;
    }

    // SyncVar hooks: the local player's states reach the network controller's events
    void OnNetworkGameStateChanged(ENetworkGameState i_eNetworkGameState)
    {
        // Under UNet the hook runs instead of the assignment, so the field must be set here or
        // this copy keeps its old value.
        m_eNetworkGameState = i_eNetworkGameState;
        if (isLocalPlayer)
        {
            // Only the local player's copy raises events, so each client hears only its own
            // player.
            NetworkController.Instance.DoGameEvent(i_eNetworkGameState);
        }
    }

    void OnPlayerStateChanged(ENetworkPlayerState i_ePlayerState)
    {
        m_ePlayerState = i_ePlayerState;
        if (isLocalPlayer)
        {
            NetworkController.Instance.DoPlayerEvent(i_ePlayerState);
        }
    }
}

/*
 * Keeps a list of networked players and answers questions about their states and teams.
 * PlayerAddedOnServer records an entry, pushes its ids, team and type onto the NetworkSyncPlayer,
 * and tells NetworkGameController about it. The removal methods first release each player's spawn
 * point through NetworkManagerController and then drop the entry. The state queries and bulk
 * setters read or write each entry's NetworkSyncPlayer, while the damage, heal, score and kill
 * helpers find entries by network id. One instance is exposed through the static Instance, which
 * Awake sets.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

public class NetworkPlayerController : MonoBehaviour
{
    /// <summary>
    /// Both references must be assigned before players are added or removed. Removal and respawn
    /// call into this controller, and IsOneTeamDead and UpdateDebug read its m_tTeams and m_tTypes
    /// lists.
    /// </summary>
    public NetworkManagerController m_tNetworkManagerController;
    public NetworkGameController m_tNetworkGameController;

    /// <summary>
    /// A value type, so the foreach loops below work on copies of each entry. No entry field is
    /// changed after it is added; all per-player state changes go through the NetworkSyncPlayer
    /// reference it holds.
    /// </summary>
    private struct TNetworkPlayer
    {
        public NetworkSyncPlayer m_tNetworkSyncPlayer;

        public int m_iConnectionId;

        public short m_iNetworkId;
        public short m_iLocalId;

        /// <summary>
        /// -1 means no team. Any other value is used as an index into
        /// NetworkManagerController.m_tTeams, so it must be below that list's count.
        /// </summary>
        public int m_iTeam;
        /// <summary>
        /// -1 means no type. Any other value is used as an index into
        /// NetworkManagerController.m_tTypes.
        /// </summary>
        public int m_iType;
    }

    public static NetworkPlayerController Instance { get; private set; }

    private List<TNetworkPlayer> m_tNetworkPlayers = new List<TNetworkPlayer>();

    /// <summary>
    /// A second controller destroys its own GameObject at once and returns before assigning
    /// Instance, so Instance keeps pointing at the first one.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Only one network player controller can be used!", this);
            }

            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// Appends without checking for an existing entry with the same connection and local id.
    /// DoesPlayerExistForConnection can be used first to avoid doubles. The sync player is set up
    /// before PlayerAdded is called, so the game controller receives a player whose ids, team and
    /// type are already set.
    /// </summary>
    public void PlayerAddedOnServer(int i_iConnectionId, NetworkSyncPlayer i_tNetworkSyncPlayer, short i_iNetworkId, short i_iLocalId, int i_iTeam, int i_iType)
    {
        TNetworkPlayer tNetworkPlayer = new TNetworkPlayer();
        tNetworkPlayer.m_tNetworkSyncPlayer = i_tNetworkSyncPlayer;
        tNetworkPlayer.m_iConnectionId = i_iConnectionId;
        tNetworkPlayer.m_iNetworkId = i_iNetworkId;
        tNetworkPlayer.m_iLocalId = i_iLocalId;
        tNetworkPlayer.m_iTeam = i_iTeam;
        tNetworkPlayer.m_iType = i_iType;

        m_tNetworkPlayers.Add(tNetworkPlayer);

        i_tNetworkSyncPlayer.SetNetworkId(i_iNetworkId);
        i_tNetworkSyncPlayer.SetLocalId(i_iLocalId);
        i_tNetworkSyncPlayer.SetPlayerTeam(i_iTeam);
        i_tNetworkSyncPlayer.SetPlayerType(i_iType);

        m_tNetworkGameController.PlayerAdded(i_tNetworkSyncPlayer);

        UpdateDebug(i_iConnectionId, i_iNetworkId, i_iLocalId, i_iTeam, i_iType);
    }

    /// <summary>
    /// Returns the sync player of the first entry matching both ids, or null when none matches.
    /// </summary>
    public NetworkSyncPlayer DoesPlayerExistForConnection(int i_iConnectionId, short i_iLocalId)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iConnectionId == i_iConnectionId && tNetworkPlayer.m_iLocalId == i_iLocalId)
            {
                return tNetworkPlayer.m_tNetworkSyncPlayer;
            }
        }

        return null;
    }

    /// <summary>
    /// Removes every entry matching both ids, not only the first. The debug message is logged even
    /// when nothing matched.
    /// </summary>
    public void PlayerRemovedOnServer(int i_iConnectionId, short i_iLocalId)
    {
        for (int i = 0; i < m_tNetworkPlayers.Count; i++)
        {
            if (m_tNetworkPlayers[i].m_iConnectionId == i_iConnectionId)
            {
                if (m_tNetworkPlayers[i].m_iLocalId == i_iLocalId)
                {
                    // The spawn point is released while the entry is still at index i, because its
                    // network id is read from there.
                    m_tNetworkManagerController.RemoveFromSpawnPoints(m_tNetworkPlayers[i].m_iNetworkId);
                    m_tNetworkPlayers.RemoveAt(i);
                    // After RemoveAt, the next element slides into slot i. Stepping back makes the
                    // loop's increment revisit that slot, so adjacent matches are not skipped.
                    i--;
                }
            }
        }

        if (Debug.isDebugBuild)
        {
            Debug.Log(string.Format("Network player removed (ConnectionId: {0}, LocalId: {1})", i_iConnectionId, i_iLocalId));
        }
    }

    /// <summary>
    /// Removes all entries of one connection, whatever their local id. If a connection's players
    /// sit at indices 2 and 3, removing index 2 moves the second into 2, and i-- then i++ checks
    /// index 2 again.
    /// </summary>
    public void PlayersRemovedOnServer(int i_iConnectionId)
    {
        for (int i = 0; i < m_tNetworkPlayers.Count; i++)
        {
            if (m_tNetworkPlayers[i].m_iConnectionId == i_iConnectionId)
            {
                m_tNetworkManagerController.RemoveFromSpawnPoints(m_tNetworkPlayers[i].m_iNetworkId);
                m_tNetworkPlayers.RemoveAt(i);
                i--;
            }
        }

        if (Debug.isDebugBuild)
        {
            Debug.Log(string.Format("Network players removed (ConnectionId: {0})", i_iConnectionId));
        }
    }

    /// <summary>
    /// Because i falls back to -1 after each removal, every pass removes index 0. The list empties
    /// after as many passes as it had entries, with each spawn point released first.
    /// </summary>
    public void RemoveAllNetworkedPlayers()
    {
        for (int i = 0; i < m_tNetworkPlayers.Count; i++)
        {
            m_tNetworkManagerController.RemoveFromSpawnPoints(m_tNetworkPlayers[i].m_iNetworkId);
            m_tNetworkPlayers.RemoveAt(i);
            i--;
        }

        if (Debug.isDebugBuild)
        {
            Debug.Log("All players removed");
        }
    }

    /// <summary>
    /// True as soon as one entry matches both team and type.
    /// </summary>
    public bool DoesPlayerExist(int i_iTeam, int i_iType)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iTeam == i_iTeam && tNetworkPlayer.m_iType == i_iType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An empty list returns true.
    /// </summary>
    public bool AreAllPlayersReady()
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (!tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerReady())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// This and the following counters each walk the whole list and count entries whose sync player
    /// reports the named state.
    /// </summary>
    public int GetNumberOfConnectingPlayers()
    {
        int iConnectingPlayers = 0;

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerConnecting())
            {
                iConnectingPlayers++;
            }
        }

        return iConnectingPlayers;
    }

    public int GetNumberOfWaitingPlayers()
    {
        int iWaitingPlayers = 0;

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerWaiting())
            {
                iWaitingPlayers++;
            }
        }

        return iWaitingPlayers;
    }

    public int GetNumberOfReadyPlayers()
    {
        int iReadyPlayers = 0;

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerReady())
            {
                iReadyPlayers++;
            }
        }

        return iReadyPlayers;
    }

    public int GetNumberOfSpawningPlayers()
    {
        int iSpawningPlayers = 0;

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerSpawning())
            {
                iSpawningPlayers++;
            }
        }

        return iSpawningPlayers;
    }

    public int GetNumberOfAlivePlayers()
    {
        int iAlivePlayers = 0;

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerAlive())
            {
                iAlivePlayers++;
            }
        }

        return iAlivePlayers;
    }

    public int GetNumberOfDeadPlayers()
    {
        int iDeadPlayers = 0;

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerDead())
            {
                iDeadPlayers++;
            }
        }

        return iDeadPlayers;
    }

    /// <summary>
    /// Counts entries matching both team and type. Passing -1 counts entries registered with no
    /// team or no type.
    /// </summary>
    public int GetNumberOfPlayers(int i_iTeam, int i_iType)
    {
        int iNumberOfPlayers = 0;

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iTeam == i_iTeam && tNetworkPlayer.m_iType == i_iType)
            {
                iNumberOfPlayers++;
            }
        }

        return iNumberOfPlayers;
    }

    public int GetNumberOfPlayers(int i_iTeam)
    {
        int iNumberOfPlayers = 0;

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iTeam == i_iTeam)
            {
                iNumberOfPlayers++;
            }
        }

        return iNumberOfPlayers;
    }

    /// <summary>
    /// Includes every registered entry, whatever its state or team.
    /// </summary>
    public int GetNumberOfPlayers()
    {
        return m_tNetworkPlayers.Count;
    }

    /// <summary>
    /// Uses the team and type of the first entry with this network id and returns whatever
    /// FindSpawnPointForPlayer returns. It returns -1 when no entry has that id. i_bRemember is
    /// passed through unchanged.
    /// </summary>
    public int RespawnPlayer(short i_iNetworkId, bool i_bRemember)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iNetworkId == i_iNetworkId)
            {
                return m_tNetworkManagerController.FindSpawnPointForPlayer(tNetworkPlayer.m_iNetworkId, tNetworkPlayer.m_iTeam, tNetworkPlayer.m_iType, i_bRemember);
            }
        }

        return -1;
    }

    /// <summary>
    /// With i_bSpawningIsAlive set, a spawning player counts as alive. An empty list, or one with
    /// no living players, returns true.
    /// </summary>
    public bool IsEveryoneDead(bool i_bSpawningIsAlive)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerAlive() || (i_bSpawningIsAlive && tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerSpawning()))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// -1 marks that no living player has been seen yet. If the first living player has team -1,
    /// the marker stays -1, so the next living player's team is taken as the reference. With living
    /// players on teams 0, 0, 1 the check fails at the third. With no living players at all it
    /// returns true.
    /// </summary>
    public bool IsOneTeamAlive(bool i_bSpawningIsAlive)
    {
        int iAliveTeam = -1;

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerAlive() || (i_bSpawningIsAlive && tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerSpawning()))
            {
                if (iAliveTeam != -1)
                {
                    if (tNetworkPlayer.m_iTeam != iAliveTeam)
                    {
                        return false;
                    }
                }
                else
                {
                    iAliveTeam = tNetworkPlayer.m_iTeam;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Both arrays have one slot per configured team. Players with team -1 are skipped; every other
    /// team value must be below the team count.
    /// </summary>
    public bool IsOneTeamDead(bool i_bSpawningIsAlive)
    {
        int iTeamCount = m_tNetworkManagerController.m_tTeams.Count;

        bool[] bTeamHasPlayers = new bool[iTeamCount];
        int[] iTeamAliveCount = new int[iTeamCount];

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iTeam == -1)
            {
                continue;
            }

            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerAlive() || (i_bSpawningIsAlive && tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerSpawning()))
            {
                iTeamAliveCount[tNetworkPlayer.m_iTeam]++;
            }

            bTeamHasPlayers[tNetworkPlayer.m_iTeam] = true;
        }

        // Teams with no registered players are ignored. For example, if team 0 has two dead
        // players and team 1 one living player, team 0 matches and the result is true.
        for (int i = 0; i < iTeamCount; i++)
        {
            if (bTeamHasPlayers[i] && iTeamAliveCount[i] == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when at most one player is alive, including when none is. It returns false as soon as a
    /// second living player is found.
    /// </summary>
    public bool IsOneAlive(bool i_bSpawningIsAlive)
    {
        bool bOneAliveCheck = false;

        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerAlive() || (i_bSpawningIsAlive && tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerSpawning()))
            {
                if (!bOneAliveCheck)
                {
                    bOneAliveCheck = true;
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// True when any entry's sync player reports dead. An empty list returns false.
    /// </summary>
    public bool IsOneDead()
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_tNetworkSyncPlayer.IsPlayerDead())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The bulk setters below forward the same call, and any force flag, to every registered sync
    /// player.
    /// </summary>
    public void SetGameState(ENetworkGameState i_eNetworkGameState)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            tNetworkPlayer.m_tNetworkSyncPlayer.SetNetworkGameState(i_eNetworkGameState);
        }
    }

    public void SetAllPlayersConnecting()
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            tNetworkPlayer.m_tNetworkSyncPlayer.SetConnecting();
        }
    }

    public void SetAllPlayersWaiting(bool i_bForce)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            tNetworkPlayer.m_tNetworkSyncPlayer.SetWaiting(i_bForce);
        }
    }

    public void SetAllPlayersReady()
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            tNetworkPlayer.m_tNetworkSyncPlayer.SetReady();
        }
    }

    public void SetAllPlayersSpawning(bool i_bForce)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            tNetworkPlayer.m_tNetworkSyncPlayer.SetSpawning(i_bForce);
        }
    }

    public void SetAllPlayersAlive(bool i_bForce)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            tNetworkPlayer.m_tNetworkSyncPlayer.SetAlive(i_bForce);
        }
    }

    public void SetAllPlayersDead()
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            tNetworkPlayer.m_tNetworkSyncPlayer.SetDead();
        }
    }

    /// <summary>
    /// Applies to every entry with this network id, not only the first. An id with no entry does
    /// nothing. HealPlayer, OneUpPlayer, ScorePlayer and KillPlayer follow the same pattern.
    /// </summary>
    public void DamagePlayer(short i_iNetworkId, int i_iDamage)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iNetworkId == i_iNetworkId)
            {
                tNetworkPlayer.m_tNetworkSyncPlayer.CmdOrDoDamage(i_iDamage);
            }
        }
    }

    public void HealPlayer(short i_iNetworkId, int i_iHeal)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iNetworkId == i_iNetworkId)
            {
                tNetworkPlayer.m_tNetworkSyncPlayer.CmdOrDoHeal(i_iHeal);
            }
        }
    }

    public void OneUpPlayer(short i_iNetworkId)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iNetworkId == i_iNetworkId)
            {
                tNetworkPlayer.m_tNetworkSyncPlayer.CmdOrDoOneUp();
            }
        }
    }

    public void ScorePlayer(short i_iNetworkId, int i_iScore)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iNetworkId == i_iNetworkId)
            {
                tNetworkPlayer.m_tNetworkSyncPlayer.CmdOrDoScore(i_iScore);
            }
        }
    }

    public void KillPlayer(short i_iNetworkId)
    {
        foreach (TNetworkPlayer tNetworkPlayer in m_tNetworkPlayers)
        {
            if (tNetworkPlayer.m_iNetworkId == i_iNetworkId)
            {
                tNetworkPlayer.m_tNetworkSyncPlayer.CmdOrDoKill();
            }
        }
    }

    /// <summary>
    /// Runs only in debug builds. Team and type -1 print as "None"; any other value is looked up by
    /// index in the manager's name lists.
    /// </summary>
    private void UpdateDebug(int i_iConnectionId, short i_iNetworkId, short i_iLocalId, int i_iTeam, int i_iType)
    {
        if (Debug.isDebugBuild)
        {
            string sTeam = (i_iTeam != -1) ? m_tNetworkManagerController.m_tTeams[i_iTeam] : "None";
            string sType = (i_iType != -1) ? m_tNetworkManagerController.m_tTypes[i_iType] : "None";

            Debug.Log(string.Format(
                "Network player added (ConnectionId: {0}, NetworkId: {1}, LocalId: {2}, Team: {3}, Type: {4})",
                i_iConnectionId,
                i_iNetworkId,
                i_iLocalId,
                sTeam,
                sType));
        }
    }
}

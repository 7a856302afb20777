/*
 * Spawns networked players on the server by choosing a player prefab and a spawn point that match
 * a team index and a type index. A client can send a PlayerSpawnMessage as extra add-player data
 * or under the custom id MsgType.Highest + 1 to replace a player. Both paths end in
 * AddNetworkPlayer, which removes any player already at that connection and local id, checks the
 * player limit, picks a prefab, reserves a spawn point by writing the player's network id into it,
 * and then instantiates and registers the player. The spawn point list and the m_iNetworkId
 * counter are server state shared by these methods. DoAwake has to run before networking starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkManagerController : NetworkManager
{
    //Instances

    public NetworkDiscoveryController m_tNetworkDiscoveryController = null;
    public NetworkGameController m_tNetworkGameController = null;
    public NetworkPlayerController m_tNetworkPlayerController = null;

    public LocalPlayerController m_tLocalPlayerController = null;

    public NetworkUIManager m_tNetworkUIManager = null;

    /// <summary>
    /// Sequence picks the matching prefab with the fewest live players and balances teams when no
    /// team is requested. Random picks uniformly among the matching prefabs.
    /// </summary>
    public enum ENetworkPlayerType
    {
        Sequence = 0,
        Random
    }

    [System.Serializable]
    public struct TNetworkPlayerPrefab
    {
        public NetworkSyncPlayer m_tNetworkSyncPlayer;

        public int m_iTeam;
        public int m_iType;
    }

    /// <summary>
    /// Result of AddNetworkPlayer, where None means success. MaxPlayersReached always disconnects
    /// the client. Any other error makes the reader overload of OnServerAddPlayer retry with
    /// wildcards.
    /// </summary>
    public enum ENeworkErrorType
    {
        MaxPlayersReached = 0,
           NetworkPlayerPrefab,
           SpawnPoint,
           None
    }

    /// <summary>
    /// Every prefab here is added to spawnPrefabs in DoAwake, so clients can spawn it. Selection
    /// methods return indices into this list.
    /// </summary>
    public List<TNetworkPlayerPrefab> m_tNetworkPlayerPrefabs = new List<TNetworkPlayerPrefab>();

    public ENetworkPlayerType m_eNetworkPlayerType = ENetworkPlayerType.Sequence;

    /// <summary>
    /// Sequence takes the first free matching point in list order, so earlier points fill first.
    /// Random picks uniformly among the free matching points.
    /// </summary>
    public enum ESpawnType
    {
        Sequence = 0,
            Random
    }

    /// <summary>
    /// m_iNetworkId marks whether the point is occupied: -1 means free, any other value is the id
    /// of the player holding it. Configured points must start at -1 to be usable, because the first
    /// player gets id 0.
    /// </summary>
    [System.Serializable]
    public struct TSpawnPoint
    {
        public Transform m_tTransform;

        public short m_iNetworkId;

        public int m_iTeam;
        public int m_iType;
    }

    public List<TSpawnPoint> m_tSpawnPoints = new List<TSpawnPoint>();

    public ESpawnType m_eSpawnType = ESpawnType.Sequence;

    /// <summary>
    /// Team and type names are looked up by index. m_tTeams.Count also decides whether team
    /// balancing runs when no team is requested.
    /// </summary>
    public List<string> m_tTeams = new List<string>();
    public List<string> m_tTypes = new List<string>();

    /// <summary>
    /// When this is true, a prefab is rejected if a player with that prefab's own team and type
    /// already exists, and Sequence selection stops balancing by player count.
    /// </summary>
    public bool m_bUniquePlayers = false;

    /// <summary>
    /// Set at the end of DoAwake. A second controller that calls DoAwake destroys itself instead.
    /// </summary>
    public static NetworkManagerController Instance
    {
        get; private set;
    }

    public string m_sSinglePlayerScene = "";
    public string m_sOfflineScene = "";

    /// <summary>
    /// Next id to give a brand-new player. It is incremented only on a fresh add, because a
    /// replacement keeps its predecessor's id.
    /// </summary>
    private short m_iNetworkId = 0;

    /// <summary>
    /// Registers the prefabs and maps the configured scenes onto the base manager's onlineScene and
    /// offlineScene. Those settings must be in place before a server, host or client starts.
    /// </summary>
    public void DoAwake()
    {
        if (Instance != null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Only one network manager controller can be used!", this);
            }
            // The duplicate is destroyed before it can register prefabs or overwrite Instance.
            DestroyImmediate(this.gameObject);
            return;
        }

        if (Debug.isDebugBuild) { }

        foreach (TNetworkPlayerPrefab tNetworkPlayerPrefab in m_tNetworkPlayerPrefabs)
        {
            spawnPrefabs.Add(tNetworkPlayerPrefab.m_tNetworkSyncPlayer.gameObject);
        }

        onlineScene = m_sSinglePlayerScene;
        offlineScene = m_sOfflineScene;

        Instance = this;
    }

    /// <summary>
    /// Pushes the round-trip time to the UI on each call. For example, GetRTT returning 45 gives
    /// SetPing(45). Zero is shown when ping display is off, when there is no client, or when GetRTT
    /// is negative.
    /// </summary>
    public void DoUpdate()
    {
        if (m_tNetworkUIManager.m_bPing)
        {
            if (client != null)
            {
                int iPing = client.GetRTT();
                if (iPing >= 0)
                {
                    m_tNetworkUIManager.SetPing(iPing);
                }
                else
                {
                    m_tNetworkUIManager.SetPing(0);
                }
            }
            else
            {
                m_tNetworkUIManager.SetPing(0);
            }
        }
        else
        {
            m_tNetworkUIManager.SetPing(0);
        }
    }

    //Sever callbacks
    public override void OnServerSceneChanged(string i_sSceneName)
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (server): Scene changed"); }
    }
    public override void OnServerDisconnect(NetworkConnection i_tNetworkConnection)
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (server): Client disconnected"); }

        //When a client disconnects we delete all its connected network players
        m_tNetworkPlayerController.PlayersRemovedOnServer(i_tNetworkConnection.connectionId);

        base.OnServerDisconnect(i_tNetworkConnection);
    }
    public override void OnStartServer()
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (server): Server started"); }

        //We register the callback that we send out when we replace a player
        NetworkServer.RegisterHandler(((short)(MsgType.Highest + 1)), OnServerReplacePlayer);

        base.OnStartServer();
    }
    public override void OnStopServer()
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (server): Server stopped"); }

        NetworkServer.UnregisterHandler(((short)(MsgType.Highest + 1)));

        //When the server closes we remove all the network players
        m_tNetworkPlayerController.RemoveAllNetworkedPlayers();

        base.OnStopServer();
    }
    public override void OnServerConnect(NetworkConnection i_tNetworkConnection)
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (server): Client connected"); }

        base.OnServerConnect(i_tNetworkConnection);
    }

    //Client callbacks
    public override void OnClientSceneChanged(NetworkConnection i_tNetworkConnection)
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (client): Scene changed"); }
    }
    public override void OnClientDisconnect(NetworkConnection i_tNetworkConnection)
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (client): Client disconnected"); }

        //When the client disconnects we restart the network discovery controller and UI
        m_tNetworkDiscoveryController.NotConnected();
        m_tNetworkUIManager.NotConnected();

        base.OnClientDisconnect(i_tNetworkConnection);
    }
    public override void OnStartClient(NetworkClient i_tNetworkClient)
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (client): Client started"); }

        base.OnStartClient(i_tNetworkClient);
    }
    public override void OnStopClient()
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (client): Client stopped"); }

        base.OnStopClient();
    }
    /// <summary>
    /// Base is not called, so the manager's default ready and auto-add step is skipped. Players
    /// reach the server only through the local player controller's request.
    /// </summary>
    public override void OnClientConnect(NetworkConnection i_tNetworkConnection)
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (client): Client connected"); }

        //When we connect we set the local players as dirty, so they can be refreshed
        m_tLocalPlayerController.SetAllLocalPlayersDirty();

        //Tell the server to update to the new local ids
        m_tLocalPlayerController.TellServerToAddPlayers(i_tNetworkConnection);

        //Tell the network discovery controller we connected
        m_tNetworkDiscoveryController.Connected();
    }

    //Host callbacks
    public override void OnStartHost()
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (host): Host started"); }
        base.OnStartHost();
    }
    public override void OnStopHost()
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager (host): Host stopped"); }
        base.OnStopHost();
    }

    //Client called when removing a player
    public override void OnServerRemovePlayer(NetworkConnection i_tNetworkConnection,
        PlayerController i_tPlayerController)
    {
        if (Debug.isDebugBuild) { Debug.Log("Manager: Removing network player"); }

        //We remove a player which belongs to the client and has the same local id as the player controller
        //This allows us to have multiple players at the same time
        m_tNetworkPlayerController.PlayerRemovedOnServer(i_tNetworkConnection.connectionId,
            i_tPlayerController.playerControllerId);

        if (Debug.isDebugBuild) { Debug.Log("Manager: Network player removed"); }

        // Bookkeeping is removed first, then base handles the player object itself.
        base.OnServerRemovePlayer(i_tNetworkConnection, i_tPlayerController);
    }

    //Client callback to replace a network player
    public void OnServerReplacePlayer(NetworkMessage i_tNetworkMessage)
    {
        // The message is read here only to learn the local id. The reader is then rewound so the
        // overload below can deserialize the same bytes again from the start.
        PlayerSpawnMessage tSpawnMessage = i_tNetworkMessage.ReadMessage<PlayerSpawnMessage>();

        //We need to reset the reader for OnServerAddPlayer
        i_tNetworkMessage.reader.SeekZero();

        // The local id comes from the message, so a replace targets whichever of the connection's
        // local players the client names.
        OnServerAddPlayer(i_tNetworkMessage.conn, tSpawnMessage.m_iLocalId, i_tNetworkMessage.reader);
    }

    //Server callbacks when adding a player
    public override void OnServerAddPlayer(NetworkConnection i_tNetworkConnection,
        short i_iLocalId, NetworkReader i_tNetworkReader)
    {
        // A non-null reader carries the client's team and type, for example team 1 and type 0. If
        // no prefab or spawn point fits them, the two-argument overload retries with wildcards and
        // disconnects if that also fails.
        if (i_tNetworkReader != null)
        {
            //We deserialize the message and use the values given
            PlayerSpawnMessage tSpawnMessage = new PlayerSpawnMessage();
            tSpawnMessage.Deserialize(i_tNetworkReader);

            ENeworkErrorType eResult = AddNetworkPlayer(i_tNetworkConnection, i_iLocalId,
                tSpawnMessage.m_iTeam, tSpawnMessage.m_iType);

            if (eResult == ENeworkErrorType.MaxPlayersReached)
            {
                i_tNetworkConnection.Disconnect();
            }
            else if (eResult != ENeworkErrorType.None)
            {
                if (Debug.isDebugBuild) { Debug.LogWarning("Manager: OnServerAddPlayer fallback!"); }

                //Network player or spawn failed use the basic add player
                OnServerAddPlayer(i_tNetworkConnection, i_iLocalId);
            }
        }
        else
        {
            if (Debug.isDebugBuild) { Debug.LogWarning("Manager: OnServerAddPlayer fallback!"); }

            //Without a custom spawn message we use the basic add player
            OnServerAddPlayer(i_tNetworkConnection, i_iLocalId);
        }
    }
    /// <summary>
    /// Wildcard team and type (-1) let any prefab and spawn point match. Any failure, including the
    /// player limit, closes the connection.
    /// </summary>
    public override void OnServerAddPlayer(NetworkConnection i_tNetworkConnection,
        short i_iLocalId)
    {
        ENeworkErrorType eResult = AddNetworkPlayer(i_tNetworkConnection, i_iLocalId, -1, -1);

        if (eResult != ENeworkErrorType.None)
        {
            //If the player could not be added we close the connection
            i_tNetworkConnection.Disconnect();
        }
    }

    /// <summary>
    /// Returns None after the player is spawned and registered. Otherwise it returns the first
    /// failing step, in this order: player limit, prefab, spawn point.
    /// </summary>
    ENeworkErrorType AddNetworkPlayer(NetworkConnection i_tNetworkConnection, short i_iLocalId,
        int i_iTeam, int i_iType)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Manager: Trying to add player " + i_tNetworkConnection.connectionId + " - " + i_iLocalId +
                " (Team: " + (i_iTeam >= 0 ? m_tTeams[i_iTeam] : "None") + ", Type: " + 
                (i_iType >= 0 ? m_tTypes[i_iType] : "None") + ")");
        }

        // A non-null result means this connection already has a player at this local id, so the
        // call becomes a replacement.
        NetworkSyncPlayer tOldPlayer = m_tNetworkPlayerController.DoesPlayerExistForConnection(
            i_tNetworkConnection.connectionId, i_iLocalId);

        if (tOldPlayer != null)
        {
            if (Debug.isDebugBuild) { Debug.Log("Manager: Player already exists. Replacing player..."); }

            //By removing the player here the new instance can take its spot when given the new id
            m_tNetworkPlayerController.PlayerRemovedOnServer(
                i_tNetworkConnection.connectionId, i_iLocalId);
        }

        // The limit is checked after the old entry is removed, so a replacement is counted without
        // its predecessor.
        if (m_tNetworkPlayerController.GetNumberOfPlayers() >= m_tNetworkGameController.m_iMaxPlayers)
        {
            if (Debug.isDebugBuild) { Debug.LogWarning("Manager: Max players reached!"); }
            return ENeworkErrorType.MaxPlayersReached;
        }

        // Prefab selection uses the requested team and type. iPlayerIndex is reused below to hold
        // the spawn point index.
        int iPlayerIndex = FindNetworkPlayerForTeamAndType(i_iTeam, i_iType);

        if (iPlayerIndex == -1)
        {
            if (Debug.isDebugBuild) { Debug.LogWarning("Manager: Invalid network player prefab"); }
            return ENeworkErrorType.NetworkPlayerPrefab;
        }

        TNetworkPlayerPrefab tNetworkPlayerPrefab = m_tNetworkPlayerPrefabs[iPlayerIndex];

        if (tOldPlayer != null)
        {
            // A replacement keeps its old network id. Passing false frees the point that id held
            // and then searches with the new prefab's own team and type, where -1 matches any
            // point.
            iPlayerIndex = FindSpawnPointForPlayer(tOldPlayer.GetNetworkId(), tNetworkPlayerPrefab.m_iTeam, tNetworkPlayerPrefab.m_iType, false);
        }
        else
        {
            // The counter is not yet incremented, so the point is reserved under the id this new
            // player will receive.
            iPlayerIndex = FindSpawnPointForPlayer(m_iNetworkId, tNetworkPlayerPrefab.m_iTeam, tNetworkPlayerPrefab.m_iType, false);
        }

        if (iPlayerIndex == -1)
        {
            if (Debug.isDebugBuild) { Debug.LogWarning("Manager: Invalid spawn point"); }
            return ENeworkErrorType.SpawnPoint;
        }

        // The index returned above is already reserved under the player's id.
        Transform tSpawnPoint = m_tSpawnPoints[iPlayerIndex].m_tTransform;

        NetworkSyncPlayer tPlayer = Instantiate(tNetworkPlayerPrefab.m_tNetworkSyncPlayer,
            tSpawnPoint.position, tSpawnPoint.rotation);

        if (tOldPlayer != null)
        {
            NetworkServer.ReplacePlayerForConnection(i_tNetworkConnection, tPlayer.gameObject, i_iLocalId);

            //This adds our new player connection to the network controller
            //Before we destroy the old one!
            m_tNetworkPlayerController.PlayerAddedOnServer(i_tNetworkConnection.connectionId, tPlayer,
                tOldPlayer.GetNetworkId(), i_iLocalId, tNetworkPlayerPrefab.m_iTeam,
                tNetworkPlayerPrefab.m_iType);

            // The old object is destroyed only after the new one owns the connection slot and is
            // registered.
            NetworkServer.Destroy(tOldPlayer.gameObject);
        }
        else
        {
            NetworkServer.AddPlayerForConnection(i_tNetworkConnection, tPlayer.gameObject, i_iLocalId);

            //This adds our new player connection to the network controller
            m_tNetworkPlayerController.PlayerAddedOnServer(i_tNetworkConnection.connectionId, tPlayer,
                m_iNetworkId, i_iLocalId, tNetworkPlayerPrefab.m_iTeam,
                tNetworkPlayerPrefab.m_iType);

            // The increment comes after registration, so the recorded id equals the one reserved
            // on the spawn point.
            m_iNetworkId++;
        }

        if (Debug.isDebugBuild) { Debug.Log("Manager: Network player added"); }

        return ENeworkErrorType.None;
    }
    /// <summary>
    /// Returns a prefab index, or -1. Under Sequence, a request with no team while teams exist goes
    /// through team balancing, and otherwise the requested team is matched directly.
    /// </summary>
    int FindNetworkPlayerForTeamAndType(int i_iTeam, int i_iType)
    {
        int iPlayerIndex = -1;

        switch (m_eNetworkPlayerType)
        {
            case ENetworkPlayerType.Sequence:
                if (i_iTeam == -1 && m_tTeams.Count > 0)
                {
                    iPlayerIndex = FindSequenceNetworkPlayer(i_iType);
                }
                else
                {
                    iPlayerIndex = FindSequenceNetworkPlayer(i_iTeam, i_iType);
                }
                break;

            case ENetworkPlayerType.Random:
                iPlayerIndex = FindRandomNetworkPlayer(i_iTeam, i_iType);
                break;

            default:
                if (Debug.isDebugBuild) { Debug.LogError("Unknown network player type"); }
                break;
        }

        return iPlayerIndex;
    }
    /// <summary>
    /// Both team and type match if they are equal or either side is -1. For example, a prefab with
    /// team -1 and type 2 matches a request for team 1 and type 2, but not one for type 3. The
    /// uniqueness check uses the prefab's values, not the request's.
    /// </summary>
    bool IsValidNetworkPlayer(ref TNetworkPlayerPrefab i_tNetworkPlayerPrefab, int i_iTeam, int i_iType)
    {
        if (i_tNetworkPlayerPrefab.m_iTeam == i_iTeam || i_tNetworkPlayerPrefab.m_iTeam == -1 || i_iTeam == -1)
        {
            if (i_tNetworkPlayerPrefab.m_iType == i_iType || i_tNetworkPlayerPrefab.m_iType == -1 || i_iType == -1)
            {
                if (m_bUniquePlayers)
                {
                    return !m_tNetworkPlayerController.DoesPlayerExist(
                        i_tNetworkPlayerPrefab.m_iTeam, i_tNetworkPlayerPrefab.m_iType);
                }
                else
                {
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Keeps only matching prefabs whose team and type combination has the fewest live players,
    /// then breaks ties at random. For example, with A (0,0) at 2 players and B and C (0,1) at 1
    /// player each, B or C is returned. With m_bUniquePlayers, every match is a candidate.
    /// </summary>
    int FindSequenceNetworkPlayer(int i_iTeam, int i_iType)
    {
        List<int> tValidNetworkPlayers = new List<int>();

        int iLowestValue = int.MaxValue;

        for (int iIndex = 0; iIndex < m_tNetworkPlayerPrefabs.Count; iIndex++)
        {
            TNetworkPlayerPrefab tNetworkPlayerPrefab = m_tNetworkPlayerPrefabs[iIndex];

            //Players can be flexible depending on their team and type

            if (IsValidNetworkPlayer(ref tNetworkPlayerPrefab, i_iTeam, i_iType))
            {
                if (!m_bUniquePlayers)
                {
                    int iValue = m_tNetworkPlayerController.GetNumberOfPlayers(
                        tNetworkPlayerPrefab.m_iTeam, tNetworkPlayerPrefab.m_iType);

                    // iLowestValue starts at int.MaxValue, so the first match always enters. A
                    // strictly lower count clears the candidate list, and an equal count joins it.
                    if (iValue <= iLowestValue)
                    {
                        if (iValue < iLowestValue)
                        {
                            tValidNetworkPlayers.Clear();
                            iLowestValue = iValue;
                        }

                        tValidNetworkPlayers.Add(iIndex);
                    }
                }
                else
                {
                    //We just add all valid players
                    tValidNetworkPlayers.Add(iIndex);
                }
            }
        }

        if (tValidNetworkPlayers.Count > 1)
        {
            //We randomly choose from the valid network players
            int iValue = Random.Range(0, tValidNetworkPlayers.Count);
            return tValidNetworkPlayers[iValue];
        }

        if (tValidNetworkPlayers.Count == 1)
        {
            return tValidNetworkPlayers[0];
        }

        return -1;
    }
    /// <summary>
    /// Orders team indices by player count with bubble-sort passes, swapping equal neighbours at
    /// random so ties are shuffled. Teams are then tried from least to most populated.
    /// </summary>
    int FindSequenceNetworkPlayer(int i_iType)
    {
        if (m_tTeams.Count > 0)
        {
            //We add all team indices and randomise where needed
            List<int> tTeamIndices = new List<int>(m_tTeams.Count);

            for (int iIndex = 0; iIndex < m_tTeams.Count; iIndex++)
            {
                tTeamIndices.Add(iIndex);
            }

            //We keep randomising until its balanced based on number of players in team
            bool bBalanced = false;
            // The loop ends after a pass finds no neighbour with fewer players than the one before
            // it. Swapping equal counts never breaks that order, so the loop always terminates.
            // For example, counts 2, 0 and 1 for teams 0, 1 and 2 end ordered as teams 1, 2, 0.
            while (!bBalanced)
            {
                bBalanced = true;
                for (int iIndex = 0; iIndex < tTeamIndices.Count - 1; iIndex++)
                {
                    int iNext = m_tNetworkPlayerController.GetNumberOfPlayers(tTeamIndices[iIndex + 1]);
                    int iCurrent = m_tNetworkPlayerController.GetNumberOfPlayers(tTeamIndices[iIndex]);

                    //We swap places for a 50% chance if they are the same
                    //We also always swap places if the next is smaller
                    if ((iNext == iCurrent && Random.Range(0, 2) == 1) || iNext < iCurrent)
                    {
                        int iTemp = tTeamIndices[iIndex + 1];
                        tTeamIndices[iIndex + 1] = tTeamIndices[iIndex];
                        tTeamIndices[iIndex] = iTemp;
                    }

                    bBalanced &= iNext >= iCurrent;
                }
            }

            //We see if we can use any of the teams
            for (int iIndex = 0; iIndex < tTeamIndices.Count; iIndex++)
            {
                int iNetworkPlayer = FindSequenceNetworkPlayer(tTeamIndices[iIndex], i_iType);

                if (iNetworkPlayer != -1)
                {
                    return iNetworkPlayer;
                }
            }
        }

        //If the team system is not used or we dont find anything we can find a network player without a team
        return FindSequenceNetworkPlayer(-1, i_iType);
    }
    /// <summary>
    /// Makes two passes over the prefabs. The first counts the matches, and the second returns the
    /// k-th match for a random k, so each match is equally likely.
    /// </summary>
    int FindRandomNetworkPlayer(int i_iTeam, int i_iType)
    {
        int iNumberOfValid = 0;

        for (int iIndex = 0; iIndex < m_tNetworkPlayerPrefabs.Count; iIndex++)
        {
            TNetworkPlayerPrefab tNetworkPlayerPrefab = m_tNetworkPlayerPrefabs[iIndex];

            if (IsValidNetworkPlayer(ref tNetworkPlayerPrefab, i_iTeam, i_iType))
            {
                iNumberOfValid++;
            }
        }

        if (iNumberOfValid > 0)
        {
            int iNumber = Random.Range(0, iNumberOfValid);
            for (int iIndex = 0; iIndex < m_tNetworkPlayerPrefabs.Count; iIndex++)
            {
                TNetworkPlayerPrefab tNetworkPlayerPrefab = m_tNetworkPlayerPrefabs[iIndex];

                if (IsValidNetworkPlayer(ref tNetworkPlayerPrefab, i_iTeam, i_iType))
                {
                    if (iNumber == 0)
                    {
                        return iIndex;
                    }
                    else
                    {
                        iNumber--;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// With i_bRemember set, a point already holding this id is returned unchanged. Otherwise the
    /// id's current points are freed first and a new point is searched for. The chosen point is
    /// then stamped with the id, which reserves it.
    /// </summary>
    public int FindSpawnPointForPlayer(short i_iNetworkId, int i_iTeam, int i_iType, bool i_bRemember)
    {
        if (i_bRemember)
        {
            //We go trough the list until we find a spawn point with the network id
            for (int iIndex = 0; iIndex < m_tSpawnPoints.Count; ++iIndex)
            {
                if (m_tSpawnPoints[iIndex].m_iNetworkId == i_iNetworkId)
                {
                    return iIndex;
                }
            }
        }
        else
        {
            // Freeing first lets a replacement land on its own old point again if that point still
            // matches.
            RemoveFromSpawnPoints(i_iNetworkId);
        }

        int iIndexSpawn = -1;

        switch (m_eSpawnType)
        {
            case ESpawnType.Sequence:
                iIndexSpawn = FindSequenceSpawnPoint(i_iTeam, i_iType);
                break;

            case ESpawnType.Random:
                iIndexSpawn = FindRandomSpawnPoint(i_iTeam, i_iType);
                break;

            default:
                if (Debug.isDebugBuild) { Debug.LogError("Unknown spawn point type"); }
                break;
        }

        if (iIndexSpawn != -1)
        {
            TSpawnPoint tSpawnPoint = m_tSpawnPoints[iIndexSpawn];
            tSpawnPoint.m_iNetworkId = i_iNetworkId;
            // TSpawnPoint is a struct, so the modified copy must be written back into the list or
            // the reservation is lost.
            m_tSpawnPoints[iIndexSpawn] = tSpawnPoint;
        }

        return iIndexSpawn;
    }
    /// <summary>
    /// Uses the same wildcard rule as the prefabs and also requires the point to be unoccupied.
    /// </summary>
    bool IsValidSpawnPoint(ref TSpawnPoint i_tSpawnPoint, int i_iTeam, int i_iType)
    {
        if (i_tSpawnPoint.m_iTeam == i_iTeam || i_tSpawnPoint.m_iTeam == -1 || i_iTeam == -1)
        {
            if (i_tSpawnPoint.m_iType == i_iType || i_tSpawnPoint.m_iType == -1 || i_iType == -1)
            {
                if (i_tSpawnPoint.m_iNetworkId == -1)
                {
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Returns the first free matching point in list order, or -1.
    /// </summary>
    int FindSequenceSpawnPoint(int i_iTeam, int i_iType)
    {
        for (int iIndex = 0; iIndex < m_tSpawnPoints.Count; iIndex++)
        {
            TSpawnPoint tSpawnPoint = m_tSpawnPoints[iIndex];

            if (IsValidSpawnPoint(ref tSpawnPoint, i_iTeam, i_iType))
            {
                return iIndex;
            }
        }

        //We missed all spawn points for the specific team and type
        return -1;
    }
    /// <summary>
    /// Uses the same two-pass uniform pick as FindRandomNetworkPlayer, but over free spawn points.
    /// </summary>
    int FindRandomSpawnPoint(int i_iTeam, int i_iType)
    {
        int iNumberValid = 0;
        for (int iIndex = 0; iIndex < m_tSpawnPoints.Count; iIndex++)
        {
            TSpawnPoint tSpawnPoint = m_tSpawnPoints[iIndex];

            if (IsValidSpawnPoint(ref tSpawnPoint, i_iTeam, i_iType))
            {
                iNumberValid++;
            }
        }

        if (iNumberValid > 0)
        {
            int iRandomSpawnPoint = Random.Range(0, iNumberValid);
            for (int iIndex = 0; iIndex < m_tSpawnPoints.Count; iIndex++)
            {
                TSpawnPoint tSpawnPoint = m_tSpawnPoints[iIndex];

                if (IsValidSpawnPoint(ref tSpawnPoint, i_iTeam, i_iType))
                {
                    if (iRandomSpawnPoint == 0)
                    {
                        return iIndex;
                    }
                    else
                    {
                        iRandomSpawnPoint--;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Clears every point holding the id, not only the first one found.
    /// </summary>
    public void RemoveFromSpawnPoints(short i_iNetworkId)
    {
        //Go trough the list until we find the network id and remove it
        for (int iIndex = 0; iIndex < m_tSpawnPoints.Count; ++iIndex)
        {
            if (m_tSpawnPoints[iIndex].m_iNetworkId == i_iNetworkId)
            {
                TSpawnPoint tSpawnPoint = m_tSpawnPoints[iIndex];
                tSpawnPoint.m_iNetworkId = -1;
                m_tSpawnPoints[iIndex] = tSpawnPoint;
            }
        }
    }
    /// <summary>
    /// Returns the first index whose name equals i_sTeam under string.Compare, which is
    /// case-sensitive. Null, empty or unknown names give -1, the wildcard value that matches any
    /// team.
    /// </summary>
    public int FindPlayerTeam(string i_sTeam)
    {
        if (!string.IsNullOrEmpty(i_sTeam))
        {
            for (int iIndex = 0; iIndex < m_tTeams.Count; ++iIndex)
            {
                if (string.Compare(m_tTeams[iIndex], i_sTeam) == 0)
                {
                    return iIndex;
                }
            }
        }

        return -1;
    }
    /// <summary>
    /// Works like FindPlayerTeam over m_tTypes, so an unknown type name becomes the wildcard -1.
    /// </summary>
    public int FindPlayerType(string i_sType)
    {
        if (!string.IsNullOrEmpty(i_sType))
        {
            for (int iIndex = 0; iIndex < m_tTypes.Count; ++iIndex)
            {
                if (string.Compare(m_tTypes[iIndex], i_sType) == 0)
                {
                    return iIndex;
                }
            }
        }

        return -1;
    }
}

/// <summary>
/// On the wire the layout is an Int16 local id followed by Int32 team and Int32 type. The default
/// constructor sets all three fields to -1, the wildcard value.
/// </summary>
public class PlayerSpawnMessage : MessageBase
{
    public short m_iLocalId;
    public int m_iTeam;
    public int m_iType;

    public PlayerSpawnMessage(short i_iLocalId, int i_iTeam, int i_iType)
    {
        m_iLocalId = i_iLocalId;
        m_iTeam = i_iTeam;
        m_iType = i_iType;
    }

    public PlayerSpawnMessage()
    {
        m_iLocalId = -1;
        m_iTeam = -1;
        m_iType = -1;
    }

    /// <summary>
    /// The read order must mirror Serialize, because OnServerAddPlayer deserializes raw reader
    /// bytes with this method.
    /// </summary>
    public override void Deserialize(NetworkReader i_tReader)
    {
        m_iLocalId = i_tReader.ReadInt16();
        m_iTeam = i_tReader.ReadInt32();
        m_iType = i_tReader.ReadInt32();
    }

    public override void Serialize(NetworkWriter i_tWriter)
    {
        i_tWriter.Write(m_iLocalId);
        i_tWriter.Write(m_iTeam);
        i_tWriter.Write(m_iType);
    }
}

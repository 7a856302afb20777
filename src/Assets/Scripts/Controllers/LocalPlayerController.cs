/*
 * Keeps a client-side list of local players, each with a team and type name, and turns it into
 * spawn requests for the server. AddLocalPlayer, ReplaceLocalPlayer and SetAllLocalPlayersDirty
 * only edit the list and mark entries dirty. Nothing is sent until TellServerToAddPlayers runs,
 * which handles each dirty entry once and then clears its flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class LocalPlayerController : MonoBehaviour
{
	public NetworkManagerController	m_tNetworkManagerController	= null;

	/// <summary>
	/// m_bAdded records that ClientScene.AddPlayer has already been called for this entry. m_bDirty
	/// records that its team or type still has to be sent.
	/// </summary>
	private struct TLocalPlayer
	{
		public short	m_iLocalId;
		public string	m_sTeam;
		public string	m_sType;
		public bool		m_bAdded;
		public bool		m_bDirty;
	}

	/// <summary>
	/// Next id handed out by AddLocalPlayer. It only grows, so ids of removed players are not given
	/// out again.
	/// </summary>
	private short					m_iLocalId;
	private List<TLocalPlayer>		m_tLocalPlayers	= new List<TLocalPlayer>();

    public static LocalPlayerController Instance { get; private set; }
    /// <summary>
    /// Keeps a single instance: a later one logs an error in debug builds and destroys its whole
    /// game object.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            if (Debug.isDebugBuild)
                Debug.LogError("Only one local player controller can be used!", this);
            DestroyImmediate(gameObject);
            return;
        }
        Instance = this;
    }

	/// <summary>
	/// Each entry is read as a copy, changed and written back at the end, because TLocalPlayer is a
	/// struct and a list element cannot be changed in place. Without that write-back the flag
	/// changes would be lost. Team and type names are turned into indices by the network manager
	/// controller before the message is built.
	/// </summary>
	public void TellServerToAddPlayers(NetworkConnection i_tNetworkConection)
	{
        for (int i = 0; i < m_tLocalPlayers.Count; i++)
        {
			TLocalPlayer	tLocalPlayer	= m_tLocalPlayers[i];

			if (tLocalPlayer.m_bDirty)
            {
                if (Debug.isDebugBuild)
                    Debug.Log(string.Format("Telling server to add player {0} (Team: {1}, Type: {2})", tLocalPlayer.m_iLocalId, tLocalPlayer.m_sTeam, tLocalPlayer.m_sType));

				int		iTeam	= m_tNetworkManagerController.FindPlayerTeam(tLocalPlayer.m_sTeam);
				int		iType	= m_tNetworkManagerController.FindPlayerType(tLocalPlayer.m_sType);
				short	iLocalId	= tLocalPlayer.m_iLocalId;

                PlayerSpawnMessage	tPlayerSpawnMessage	= new PlayerSpawnMessage(iLocalId, iTeam, iType);

                // The first send adds the player with the spawn message attached. Once an entry is
                // added, later changes go out as a message whose id is one above the highest
                // built-in message type.
                if (!tLocalPlayer.m_bAdded)
                {
                    ClientScene.AddPlayer(i_tNetworkConection, tLocalPlayer.m_iLocalId, tPlayerSpawnMessage);
                    tLocalPlayer.m_bAdded = true;
                }
                else
                    i_tNetworkConection.Send((short)(MsgType.Highest + 1), tPlayerSpawnMessage);

                tLocalPlayer.m_bDirty = false;

                if (Debug.isDebugBuild)
                    Debug.Log(string.Format("Told server to add player {0} (Team: {1}, Type: {2})", tLocalPlayer.m_iLocalId, tLocalPlayer.m_sTeam, tLocalPlayer.m_sType));
			}
            else
            {
                if (Debug.isDebugBuild)
                    Debug.Log(string.Format("Player {0} is not dirty", tLocalPlayer.m_iLocalId));
			}

			m_tLocalPlayers[i]	= tLocalPlayer;
		}
	}
	public void TellServerToAddPlayers()
	{
		TellServerToAddPlayers(ClientScene.readyConnection);
	}

	public void AddLocalPlayer(string i_sTeam, string i_sType)
	{
		TLocalPlayer	tLocalPlayer	= new TLocalPlayer();

		tLocalPlayer.m_iLocalId	= m_iLocalId;
		tLocalPlayer.m_sTeam	= i_sTeam;
		tLocalPlayer.m_sType	= i_sType;
		tLocalPlayer.m_bAdded	= false;
		tLocalPlayer.m_bDirty	= true;

		m_tLocalPlayers.Add(tLocalPlayer);
		m_iLocalId++;

		if (Debug.isDebugBuild)
			Debug.Log(string.Format("Local player added (Team: {0}, Type: {1})", i_sTeam, i_sType));
	}
	/// <summary>
	/// The entry is only marked dirty when its team or type really differs, so replacing it with
	/// the same values sends nothing. An unknown id changes nothing, but the log still runs.
	/// </summary>
	public void ReplaceLocalPlayer(short i_iLocalId, string i_sTeam, string i_sType)
	{
		for (int i = 0; i < m_tLocalPlayers.Count; i++)
		{
			if (m_tLocalPlayers[i].m_iLocalId == i_iLocalId)
			{
				TLocalPlayer	tLocalPlayer	= m_tLocalPlayers[i];

                if ((String.Compare(tLocalPlayer.m_sTeam, i_sTeam) != 0) ||
                    (String.Compare(tLocalPlayer.m_sType, i_sType) != 0))
                {
                    tLocalPlayer.m_sTeam = i_sTeam;
                    tLocalPlayer.m_sType = i_sType;
                    tLocalPlayer.m_bDirty = true;
                }

				m_tLocalPlayers[i]	= tLocalPlayer;
			}
		}

		if (Debug.isDebugBuild)
			Debug.Log(string.Format("Local player replaced (Team: {0}, Type: {1})", i_sTeam, i_sType));
	}
	public void RemoveLocalPlayer(short i_iLocalId)
	{
		for (int i = 0; i < m_tLocalPlayers.Count; i++)
		{
			if (m_tLocalPlayers[i].m_iLocalId == i_iLocalId)
			{
				m_tLocalPlayers.RemoveAt(i);
				// Stepping back after RemoveAt makes the loop check the element that moved into
				// slot i, so every entry with this id is removed.
				i--;
			}
		}

		ClientScene.RemovePlayer(i_iLocalId);

		if (Debug.isDebugBuild)
			Debug.Log("Local player removed");
	}

	/// <summary>
	/// Clearing m_bAdded makes the next TellServerToAddPlayers use ClientScene.AddPlayer again for
	/// every entry instead of the update message.
	/// </summary>
	public void SetAllLocalPlayersDirty()
	{
		for (int i = 0; i < m_tLocalPlayers.Count; i++)
		{
			TLocalPlayer	tLocalPlayer	= m_tLocalPlayers[i];

			tLocalPlayer.m_bAdded	= false;
			tLocalPlayer.m_bDirty	= true;

			m_tLocalPlayers[i]	= tLocalPlayer;
		}
	}
}

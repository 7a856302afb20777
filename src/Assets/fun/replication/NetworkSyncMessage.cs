/*
 * Relays a method name over the network so that the same method runs, through SendMessage, on this
 * GameObject on other machines. A client routes a request through a Command to the server. The
 * server sends the name as a StringMessage with message type 49 to connections, and each client's
 * registered handler calls SendMessage with it. RequireReceiver makes Unity log an error when no
 * component has the named method.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;

public class NetworkSyncMessage : NetworkBehaviour
{
    void OnNetworkSyncMessage(NetworkMessage i_tNetworkMessage)
    {
        StringMessage tStringMessage = i_tNetworkMessage.ReadMessage<StringMessage>();

        this.SendMessage(tStringMessage.value, SendMessageOptions.RequireReceiver);
    }

    void OnDestroy()
    {
        NetworkServer.UnregisterHandler((short)49);
    }

    void Awake()
    {
        // Only clients that exist when this object awakes get the handler.
        foreach (NetworkClient tNetworkClient in NetworkClient.allClients)
        {
            tNetworkClient.RegisterHandler((short)49, OnNetworkSyncMessage);
        }
    }

    public void CmdOrDoSendMessageToOthers(string i_sMethod)
    {
        if (!isServer)
        {
            // On a client the readyConnection id is read and passed to the Command.
            int iConnectionId = ClientScene.readyConnection.connectionId;
            
            CmdSendMessageToOthers(i_sMethod, iConnectionId);
        }
        else
        {
            SendMessageToOthers(i_sMethod);
        }
    }

    [Command]
    void CmdSendMessageToOthers(string i_sMethod, int i_iConnectionId)
    {
        // The sender is identified by the server-side connectionToClient id, not by the id passed
        // in, so the request's own client is excluded.
        SendMessageToOthers(i_sMethod, connectionToClient.connectionId);
    }

    [Server]
    void SendMessageToOthers(string i_sMethod, int i_iConnectionId)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NetworkSyncMessage::SendMessageToOthers(System.String,System.Int32)' called on client");
            return;
        }

        StringMessage tStringMessage = new StringMessage(i_sMethod);

        foreach (NetworkConnection networkConnection in NetworkServer.connections)
        {
            if (networkConnection != null && networkConnection.connectionId != i_iConnectionId) // To prevent send back
            {
                NetworkServer.SendToClient(networkConnection.connectionId, (short)49, tStringMessage);
            }
        }

        // After relaying, the server also runs the method on its own copy of the object.
        this.SendMessage(i_sMethod, SendMessageOptions.RequireReceiver);
    }

    [Server]
    void SendMessageToOthers(string i_sMethod)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NetworkSyncMessage::SendMessageToOthers(System.String)' called on client");
            return;
        }

        StringMessage tStringMessage = new StringMessage(i_sMethod);

        // No connection is excluded, and unlike the two-argument overload, the server does not
        // invoke the method on itself here.
        foreach (NetworkConnection networkConnection in NetworkServer.connections)
        {
            if (networkConnection != null)
                NetworkServer.SendToClient(networkConnection.connectionId, (short)49, tStringMessage);
        }
    }

    public void CmdOrDoSendMessageToAll(string i_sMethod)
    {
        if (!isServer)
        {
            CmdSendMessageToAll(i_sMethod);
        }
        else
        {
            SendMessageToAll(i_sMethod);
        }
    }

    [Command]
    void CmdSendMessageToAll(string i_sMethod)
    {
        SendMessageToAll(i_sMethod);
    }

    [Server]
    void SendMessageToAll(string i_sMethod)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NetworkSyncMessage::SendMessageToAll(System.String)' called on client");
            return;
        }

        // The server runs the method first and only then broadcasts it to every connection.
        this.SendMessage(i_sMethod, SendMessageOptions.RequireReceiver);

        StringMessage tStringMessage = new StringMessage(i_sMethod);

        NetworkServer.SendToAll((short)49, tStringMessage);
    }
}

/*
 * Manages a pooled object that is shown and hidden rather than created and destroyed, driven by
 * the server through three states. Spawn(int) reserves an idle object and stores its id.
 * Spawn(Vector3) then moves it and shows it on every client through an RPC. Unspawn hides it again
 * and clears the id. The state is a SyncVar, so a client that joins late shows or hides the object
 * in OnStartClient from the replicated value. Show and Hide toggle the configured physics,
 * behaviour, renderer and collider lists and notify other components on the GameObject before and
 * after.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkPoolObject : NetworkBehaviour
{
    public enum ESpawnState
    {
        Unspawned,
        Spawning,
        Spawned
    }

    /// <summary>
    /// Only the server changes this; clients receive it through SyncVar replication and read it in
    /// OnStartClient.
    /// </summary>
    [SyncVar] private ESpawnState m_eSpawnState;

    public Rigidbody2D[] m_tShowHideRigidBodies;
    public Behaviour[] m_tShowHideBehaviours;
    public Renderer[] m_tShowHideRenderers;
    public Collider2D[] m_tShowHideColliders;

    /// <summary>
    /// -1 means no id is assigned; only Spawn(int) sets a real id, and Unspawn resets it.
    /// </summary>
    private int m_iId = -1;

    public Transform MyTransform { get; private set; }

    public override void OnStartClient()
    {
        if (isClient)
        {
            this.SendMessage("OnNetworkObjectPoolInit", SendMessageOptions.DontRequireReceiver);

            // Spawning counts as hidden because the position only arrives with the later
            // Spawn(Vector3) RPC.
            if (m_eSpawnState == ESpawnState.Unspawned || m_eSpawnState == ESpawnState.Spawning)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
    }

    void Awake()
    {
        MyTransform = GetComponent<Transform>();
    }

    [Server]
    public void Init()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NetworkPoolObject::Init()' called on client");
            return;
        }

        // Components hear the same init message here as on clients in OnStartClient, so one
        // handler serves both sides.
        this.SendMessage("OnNetworkObjectPoolInit", SendMessageOptions.DontRequireReceiver);

        Hide();
    }

    [Server]
    public void Unspawn()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NetworkPoolObject::Unspawn()' called on client");
            return;
        }

        // Unspawning an object that is Spawning or already Unspawned does nothing, so a reserved
        // object must be spawned before it can be released.
        if (m_eSpawnState == ESpawnState.Spawned)
        {
            m_eSpawnState = ESpawnState.Unspawned;

            RpcUnspawn();

            if (!isClient) // A dedicated server runs no ClientRpc
                Hide();

            // On a dedicated server Hide runs before this reset, so handlers of the unspawn
            // messages there can still read GetId().
            m_iId = -1;
        }
    }

    [Server]
    public void Spawn(Vector3 i_vPosition)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NetworkPoolObject::Spawn(UnityEngine.Vector3)' called on client");
            return;
        }

        // Second stage of spawning: it only acts after Spawn(int), so Spawn(7) then Spawn(pos)
        // gives Spawning with id 7, then Spawned; calling Spawn(pos) first leaves the object
        // Unspawned and hidden.
        if (m_eSpawnState == ESpawnState.Spawning)
        {
            m_eSpawnState = ESpawnState.Spawned;

            RpcSpawnAndSetPosition(i_vPosition);

            if (!isClient) // A dedicated server runs no ClientRpc
                Show();
        }
    }

    [Server]
    public void Spawn(int i_iId)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NetworkPoolObject::Spawn(System.Int32)' called on client");
            return;
        }

        // A duplicate Spawn(int) on an object that is already in use is ignored and keeps the
        // first id.
        if (m_eSpawnState == ESpawnState.Unspawned)
        {
            m_eSpawnState = ESpawnState.Spawning;

            m_iId = i_iId;
        }
    }

    [ClientRpc]
    void RpcSpawnAndSetPosition(Vector3 i_vPosition)
    {
        MyTransform.position = i_vPosition;

        Show();
    }

    [ClientRpc]
    void RpcUnspawn()
    {
        Hide();
    }

    public bool IsUsed()
    {
        // True for both Spawning and Spawned, so an object reserved by Spawn(int) counts as used
        // before it becomes visible.
        return m_eSpawnState != ESpawnState.Unspawned;
    }

    public int GetId()
    {
        return m_iId;
    }

    void Hide()
    {
        // The "Will" message fires while everything is still enabled, and the second message fires
        // once all lists are disabled.
        this.SendMessage("OnNetworkObjectPoolWillUnspawn", SendMessageOptions.DontRequireReceiver);

        foreach (Rigidbody2D rb in m_tShowHideRigidBodies)
        {
            // Turning simulation off stops the body from taking part in physics while the object
            // is hidden.
            rb.simulated = false;
            rb.Sleep();
        }

        foreach (Behaviour behaviour in m_tShowHideBehaviours)
        {
            behaviour.enabled = false;
        }

        foreach (Renderer renderer in m_tShowHideRenderers)
        {
            renderer.enabled = false;
        }

        foreach (Collider2D collider in m_tShowHideColliders)
        {
            collider.enabled = false;
        }

        this.SendMessage("OnNetworkObjectPoolUnspawn", SendMessageOptions.DontRequireReceiver);
    }

    void Show()
    {
        this.SendMessage("OnNetworkObjectPoolWillSpawn", SendMessageOptions.DontRequireReceiver);

        foreach (Rigidbody2D rb in m_tShowHideRigidBodies)
        {
            rb.simulated = true;
            rb.WakeUp();
        }

        foreach (Behaviour behaviour in m_tShowHideBehaviours)
        {
            behaviour.enabled = true;
        }

        foreach (Renderer renderer in m_tShowHideRenderers)
        {
            renderer.enabled = true;
        }

        foreach (Collider2D collider in m_tShowHideColliders)
        {
            collider.enabled = true;
        }

        this.SendMessage("OnNetworkObjectPoolSpawn", SendMessageOptions.DontRequireReceiver);
    }

    void SetUnspawned()
    {
        if (m_eSpawnState != ESpawnState.Unspawned)
        {
            m_eSpawnState = ESpawnState.Unspawned;
        }
    }

    void SetSpawning()
    {
        if (m_eSpawnState != ESpawnState.Spawning)
        {
            m_eSpawnState = ESpawnState.Spawning;
        }
    }

    void SetSpawned()
    {
        if (m_eSpawnState != ESpawnState.Spawned)
        {
            m_eSpawnState = ESpawnState.Spawned;
        }
    }
}

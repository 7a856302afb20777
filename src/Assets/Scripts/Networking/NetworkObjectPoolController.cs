/*
 * Keeps server-side pools of networked objects, one per inspector-configured entry with its
 * prefab, optional parent, overflow policy and starting sizes. When the server starts, each pool
 * is filled with instances that are initialized and spawned on the network. The public Spawn
 * overloads find an entry by prefab instance id, prefab, prefab game object or name. The private
 * Spawn then reuses the first unused object, giving it a new id from the entry's counter, or hands
 * off to Overflow when none is free. Instance is set only once OnStartServer has run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

public class NetworkObjectPoolController : NetworkBehaviour
{
    /// <summary>
    /// Chooses what happens when no pooled object is free: Overwrite reuses the in-use object with
    /// the smallest id, Expand creates one more instance, and None logs an error and returns null.
    /// </summary>
    public enum EOverflowType
    {
        Expand,
        Overwrite,
        None
    }

    [Serializable]
    public class CNetworkPoolObject
    {
        public string m_sObjectName;
        public NetworkPoolObject m_tNetworkPoolObject;

        public Transform m_tParentTransform;

        public EOverflowType m_eOverflowType;
        public int m_iStartingCapacity;
        public int m_iStartingCount;

        /// <summary>
        /// Created in OnStartServer, so it is null until then and spawning earlier would throw.
        /// </summary>
        public List<NetworkPoolObject> ObjectPool { get; set; }

        private int m_iId;

        /// <summary>
        /// The getter post-increments, so every read yields a new value (0, then 1, then 2...).
        /// Read it exactly once per spawn.
        /// </summary>
        public int Id
        {
            get { return m_iId++; }
        }
    }

    public CNetworkPoolObject[] m_tNetworkPoolObjects;

    public static NetworkObjectPoolController Instance { get; private set; }

    [Server]
    public override void OnStartServer()
    {
        if (isServer)
        {
            for (int i = 0; i < m_tNetworkPoolObjects.Length; ++i)
            {
                // Capacity only preallocates the list; the number of objects created comes from
                // m_iStartingCount.
                m_tNetworkPoolObjects[i].ObjectPool = new List<NetworkPoolObject>(m_tNetworkPoolObjects[i].m_iStartingCapacity);

                if (m_tNetworkPoolObjects[i].m_iStartingCount > 0)
                {
                    for (int j = 0; j < m_tNetworkPoolObjects[i].m_iStartingCount; ++j)
                    {
                        NetworkPoolObject tNetworkPoolObject = Instantiate(m_tNetworkPoolObjects[i].m_tNetworkPoolObject);

                        if (m_tNetworkPoolObjects[i].m_tParentTransform != null)
                        {
                            Transform tTransform = tNetworkPoolObject.GetComponent<Transform>();
                            tTransform.SetParent(m_tNetworkPoolObjects[i].m_tParentTransform);
                        }

                        m_tNetworkPoolObjects[i].ObjectPool.Add(tNetworkPoolObject);

                        // Prefilled objects are initialized and network-spawned but not given an
                        // id through Spawn, unlike objects added by Expand.
                        tNetworkPoolObject.Init();
                        NetworkSpawn(tNetworkPoolObject);
                    }
                }
            }

            // Assigned only after every pool is filled.
            Instance = this;
        }
    }

    [Server]
    private NetworkPoolObject Spawn(ref CNetworkPoolObject i_tNetworkPoolObject)
    {
        // Tracks the used object with the smallest id; for ids 5, 3, 7 it ends on index 1. The
        // index stays -1 if the pool is empty.
        int iMinId = int.MaxValue;
        int iMinIndex = -1;

        for (int i = 0; i < i_tNetworkPoolObject.ObjectPool.Count; ++i)
        {
            if (!i_tNetworkPoolObject.ObjectPool[i].IsUsed())
            {
                i_tNetworkPoolObject.ObjectPool[i].Spawn(i_tNetworkPoolObject.Id);
                return i_tNetworkPoolObject.ObjectPool[i];
            }
            else
            {
                int iId = i_tNetworkPoolObject.ObjectPool[i].GetId();

                if (iId < iMinId)
                {
                    iMinId = iId;
                    iMinIndex = i;
                }
            }
        }

        // Reached only when every object is in use or the pool has no objects.
        return Overflow(ref i_tNetworkPoolObject, iMinIndex);
    }

    [Server]
    private NetworkPoolObject Overflow(ref CNetworkPoolObject i_tNetworkPoolObject, int i_iIndex)
    {
        switch (i_tNetworkPoolObject.m_eOverflowType)
        {
            case EOverflowType.Overwrite:
                // An index of -1 means the pool was empty, so there is nothing to overwrite and
                // control falls through to the error.
                if (i_iIndex != -1)
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.LogWarning(string.Format("{0} object pool overflow! Overwriting earlier object...", i_tNetworkPoolObject.m_sObjectName));
                    }

                    // The object is unspawned, then spawned again with a fresh id, so it becomes
                    // the largest id and the next overwrite picks a different object.
                    i_tNetworkPoolObject.ObjectPool[i_iIndex].Unspawn();
                    i_tNetworkPoolObject.ObjectPool[i_iIndex].Spawn(i_tNetworkPoolObject.Id);
                    return i_tNetworkPoolObject.ObjectPool[i_iIndex];
                }
                break;
            case EOverflowType.Expand:
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning(string.Format("{0} object pool overflow! Expanding object pool...", i_tNetworkPoolObject.m_sObjectName));
                }

                NetworkPoolObject tNetworkPoolObject = Instantiate(i_tNetworkPoolObject.m_tNetworkPoolObject);

                if (i_tNetworkPoolObject.m_tParentTransform != null)
                {
                    Transform tTransform = tNetworkPoolObject.GetComponent<Transform>();
                    tTransform.SetParent(i_tNetworkPoolObject.m_tParentTransform);
                }

                // Added before spawning so later searches see it; it then goes through Init, gets
                // an id, and is network-spawned, in that order.
                i_tNetworkPoolObject.ObjectPool.Add(tNetworkPoolObject);

                tNetworkPoolObject.Init();
                tNetworkPoolObject.Spawn(i_tNetworkPoolObject.Id);
                NetworkSpawn(tNetworkPoolObject);
                return tNetworkPoolObject;
        }

        // Reached for None, or for Overwrite on an empty pool.
        if (Debug.isDebugBuild)
        {
            Debug.LogError(string.Format("{0} object pool overflow!", i_tNetworkPoolObject.m_sObjectName));
        }

        return null;
    }

    [Server]
    public NetworkPoolObject Spawn(int i_iInstanceId)
    {
        for (int i = 0; i < m_tNetworkPoolObjects.Length; ++i)
        {
            // Compares with the prefab's own instance id, not a pooled copy's; the first matching
            // entry wins.
            if (m_tNetworkPoolObjects[i].m_tNetworkPoolObject.gameObject.GetInstanceID() == i_iInstanceId)
            {
                return Spawn(ref m_tNetworkPoolObjects[i]);
            }
        }

        return null;
    }

    [Server]
    public NetworkPoolObject Spawn(NetworkPoolObject i_tNetworkPoolObject)
    {
        for (int i = 0; i < m_tNetworkPoolObjects.Length; ++i)
        {
            if (m_tNetworkPoolObjects[i].m_tNetworkPoolObject == i_tNetworkPoolObject)
            {
                return Spawn(ref m_tNetworkPoolObjects[i]);
            }
        }

        return null;
    }

    [Server]
    public NetworkPoolObject Spawn(GameObject i_tGameObject)
    {
        for (int i = 0; i < m_tNetworkPoolObjects.Length; ++i)
        {
            if (m_tNetworkPoolObjects[i].m_tNetworkPoolObject.gameObject == i_tGameObject)
            {
                return Spawn(ref m_tNetworkPoolObjects[i]);
            }
        }

        return null;
    }

    [Server]
    public NetworkPoolObject Spawn(string i_sObjectName)
    {
        for (int i = 0; i < m_tNetworkPoolObjects.Length; ++i)
        {
            // A case-sensitive comparison that uses the current culture. The first entry whose
            // name matches is used.
            if (string.Compare(m_tNetworkPoolObjects[i].m_sObjectName, i_sObjectName) == 0)
            {
                return Spawn(ref m_tNetworkPoolObjects[i]);
            }
        }

        return null;
    }

    [Server]
    private void NetworkSpawn(NetworkPoolObject i_tNetworkPoolObject)
    {
        // Without an active server, objects are still pooled but are not spawned on the network.
        if (NetworkServer.active)
        {
            NetworkServer.Spawn(i_tNetworkPoolObject.gameObject);
        }
    }
}

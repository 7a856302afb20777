/*
 * Registers with GameController for its lifetime and keeps the coin objects that register with it.
 * Its Update ticks every coin object, and ReInit resets all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinController : MonoBehaviour
{
    List<CoinObject> m_tCoinObjects;
    public static CoinController Instance { get; private set; }

    void OnDestroy()
    {
        GameController.Instance.RemoveCoinController( this );
    }
    void Awake()
    {
       GameController.Instance.AddCoinController( this );
       m_tCoinObjects = new List<CoinObject>();
       Instance = this;
    }

    void Update()
    {
        // Coin timers advance only here, since CoinObject has no Update of its own.
        foreach ( CoinObject tCoinObject in m_tCoinObjects )
        {
            tCoinObject.DoUpdate();
        }
    }

    public void RemoveCoinObject( CoinObject i_tCoinObject )
    {
        m_tCoinObjects.Remove( i_tCoinObject );
    }
    public void AddCoinObjet( CoinObject i_tCoinObject )
    {
        m_tCoinObjects.Add( i_tCoinObject );
    }

    public void ReInit()
    {
        foreach ( CoinObject tCoinObject in m_tCoinObjects )
        {
            tCoinObject.ReInit();
        }
    }
}

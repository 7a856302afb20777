/*
 * A networked coin group whose pieces are shown or hidden on clients. The server registers it with
 * CoinController, whose Update calls DoUpdate to add up play time. On OnNetworkObjectPoolSpawn,
 * each piece decides from that time whether to appear, and the result goes out as a show or hide
 * ClientRpc keyed by piece index. Clients start with every piece inactive.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CoinObject : NetworkBehaviour
{
    public CoinPiece[] m_tCoinPieces;

    float m_fTimer;

    [ServerCallback]
    public override void OnNetworkDestroy()
    {
        if ( isServer )
        {
            CoinController.Instance.RemoveCoinObject( this );
        }
    }

    [Server]
    public override void OnStartServer()
    {
        if ( isServer )
        {
            CoinController.Instance.AddCoinObjet( this );
        }
    }

    /// <summary>
    /// Each index equals the piece's array position, which the show and hide RPCs use to find it.
    /// </summary>
    public override void OnStartClient()
    {
        for ( int i = 0; i < m_tCoinPieces.Length; i++ )
        {
            m_tCoinPieces[i].gameObject.SetActive( false );
            m_tCoinPieces[i].CoinIndex = i;
        }
    }

    [ServerCallback]
    public void DoUpdate()
    {
        if ( isServer && NetworkGameController.Instance.IsPlaying() )
        {
            m_fTimer += Time.deltaTime;
        }
    }

    [Server]
    void OnNetworkObjectPoolSpawn()
    {
        CalculateCoinSpawns();
    }

    [Server]
    void CalculateCoinSpawns()
    {
        foreach ( CoinPiece tCoinPiece in m_tCoinPieces )
        {
            // Play time accumulated since ReInit decides whether each piece spawns.
            if ( tCoinPiece.CalculateSpawn( m_fTimer ) )
            { 
                RpcAndDoShow( tCoinPiece.CoinIndex );
            }
            else
            { 
                RpcAndDoHide( tCoinPiece.CoinIndex );
            }
        }
    }

    [Server]
    public void RpcAndDoHide( int i_iCoinIndex )
    {
        RpcHide( i_iCoinIndex );
    }
    [ClientRpc]
    void RpcHide( int i_iCoinIndex )
    {
        Hide( i_iCoinIndex );
    }

    /// <summary>
    /// Stops at the first piece with a matching index; an unknown index changes nothing.
    /// </summary>
    void Hide( int i_iCoinIndex )
    {
        foreach ( CoinPiece tCoinPiece in m_tCoinPieces )
        {
            if ( tCoinPiece.CoinIndex == i_iCoinIndex )
            { 
                tCoinPiece.gameObject.SetActive( false );
                return;
            }
        }
    }

    [Server]
    public void RpcAndDoShow( int i_iCoinIndex )
    {
        RpcShow( i_iCoinIndex );
    }
    [ClientRpc]
    void RpcShow( int i_iCoinIndex )
    {
        Show( i_iCoinIndex );
    }

    void Show( int i_iCoinIndex )
    {
        foreach ( CoinPiece tCoinPiece in m_tCoinPieces )
        {
            if ( tCoinPiece.CoinIndex == i_iCoinIndex )
            { 
                tCoinPiece.gameObject.SetActive( true );
                return;
            }
        }
    }
    [Server]
    public void ReInit()
    {
        // Resets the time later handed to CalculateSpawn.
        m_fTimer = 0.0f;
    }
}

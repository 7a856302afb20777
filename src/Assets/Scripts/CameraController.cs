/*
 * Scrolls a camera on the server and mirrors its position to clients through a synced vector. On
 * server start it registers with GameController, records the transform's start position and resets
 * the timer. Each server Update while playing, or when m_bConstant is set, that is not paused and
 * not a single-player tutorial computes the next position, stores it in the SyncVar and advances
 * the timer. Clients apply each new value in the hook, which moves the camera transform.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CameraController : NetworkBehaviour
{
    /// <summary>
    /// Synced from server to clients; OnPositionChanged copies each new value onto
    /// m_tCameraTransform.
    /// </summary>
    [SyncVar( hook = "OnPositionChanged" )]
    Vector3 m_vPosition;

    public Transform m_tCameraTransform;

    public AnimationCurve m_tSpeedAnimCurve;  
    public float m_fSpeedDuration;
    public Vector3 m_vMinSpeed;
    public Vector3 m_vMaxSpeed;

    public bool m_bConstant;

    Vector3 m_vStartPosition;
    float m_fTimer;

    [ServerCallback]
    public override void OnNetworkDestroy()
    {  
        if ( isServer )
        {
            GameController.Instance.RemoveCameraController( this );
        }
    }
    [Server]
    public override void OnStartServer()
    {
        if ( isServer )
        {
            GameController.Instance.AddCameraController( this );
            // The start position is captured before ReInit, which sends the camera back to it.
            m_vStartPosition = m_tCameraTransform.position;
            ReInit();
        }
    }

    [ServerCallback]
    void Update()
    {
        if ( isServer )
        {
            if ( NetworkGameController.Instance.IsPlaying() || m_bConstant )
            {
                // The step is skipped only when both single-player and tutorial are true.
                if ( !NetworkDiscoveryController.Instance.IsSinglePlayer() || !UI_Controller.Instance.IsTutorial() )
                { 
                    if ( !UI_Controller.Instance.IsPaused() )
                    {
                        Vector3 vCalculatedPosition = CalculatePosition();
                        SetPosition( vCalculatedPosition );
                        m_fTimer += Time.deltaTime;
                    }
                }
            }
        }
    }
    [Server]
    public void ReInit()
    {
        // Goes through SetPosition so the reset position is synced as well.
        SetPosition( m_vStartPosition );
        m_fTimer = 0.0f;
    }

    [Server]
    Vector3 CalculatePosition()
    {
        // Once the ramp duration has passed, the camera moves at the full m_vMaxSpeed per second.
        if ( m_fTimer > m_fSpeedDuration )
        {
            Vector3 vPosition = m_tCameraTransform.position;
            vPosition += Time.deltaTime * m_vMaxSpeed;
            return vPosition;
        }

        // Example: timer 1.5 with duration 3 gives 0.5; if the curve returns 0.5 with min (1,0,0)
        // and max (3,0,0), the speed is (1,0,0) + (2,0,0) * 0.5 = (2,0,0).
        float fTweenDuration = Mathf.Clamp01( m_fTimer / m_fSpeedDuration );
        float fCurveValue = m_tSpeedAnimCurve.Evaluate( fTweenDuration );

        Vector3 vSpeedDifference = m_vMaxSpeed - m_vMinSpeed;
        Vector3 vCurvedSpeedDifference = vSpeedDifference * fCurveValue;
        Vector3 vCurvedSpeed = m_vMinSpeed + vCurvedSpeedDifference;

        // The step is added to the transform's current position, so the curve shapes speed, not
        // absolute position.
        Vector3 vNextPosition = m_tCameraTransform.position;
        vNextPosition += Time.deltaTime * vCurvedSpeed;

        return vNextPosition;
    }
    [Server]
    void SetPosition( Vector3 i_vPosition )
    {
        // The synced field is written only when the position actually changes.
        if ( m_vPosition != i_vPosition )
        {
            m_vPosition = i_vPosition;
        }
    }
    void OnPositionChanged( Vector3 i_vPosition )
    {
        // With a hook set, the field is not assigned automatically, so it is stored here along
        // with the transform.
        m_tCameraTransform.position = i_vPosition;
        m_vPosition = i_vPosition;
    }
}

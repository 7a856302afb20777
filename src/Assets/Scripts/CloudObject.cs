/*
 * Places a cloud vertically relative to the visible area and sets its texture scale. It registers
 * with CloudController in Awake and unregisters in OnDestroy, so theme changes reach it through
 * SetProperties. CalculateCloud recomputes placement when properties are set or when
 * OnNetworkObjectPoolSpawn is received. ResetCloud stores new properties and applies the scale,
 * but leaves the position at the origin until the next calculation.
 */
using UnityEngine;

public class CloudObject : MonoBehaviour
{
    public Transform m_tTexturesTransform;
    public Transform m_tTransform;

    [SerializeField] ECloudPositionPivot m_ePivot;
    [SerializeField] float m_fOffset;
    [SerializeField] Vector2 m_vScale;

    void OnDestroy()
    {
        CloudController.Instance.RemoveCloudObject( this );
    }
    void Awake()
    {
        CloudController.Instance.AddCloudObject( this );
    }
    public void SetProperties( ECloudPositionPivot i_ePivot, float i_fOffset, Vector2 i_vScale )
    {
        m_ePivot = i_ePivot;
        m_fOffset = i_fOffset;
        m_vScale = i_vScale;

        CalculateCloud();
    }

    void OnNetworkObjectPoolSpawn()
    {
        CalculateCloud();
    }
    void CalculateCloud()
    {
        // Only the y of these points is used: the world height of the screen's vertical middle and
        // of its top edge.
        Vector3 vMiddleBottomScreenPosition = Camera.main.ScreenToWorldPoint( new Vector3( 0.0f, 0.5f * Screen.height, 0.0f ) );
        Vector3 vMiddleTopScreenPosition = Camera.main.ScreenToWorldPoint( new Vector3( 0.0f, Screen.height, 0.0f ) );

        float fPosition = 0.0f;
        switch ( m_ePivot )
        {
            case ECloudPositionPivot.Bottom:
                {
                    fPosition = vMiddleBottomScreenPosition.y;
                }
                break;
            // Halfway between the two heights, three quarters up the screen. Example: 2 and 6 give
            // 2 + 0.5 * 4 = 4.
            case ECloudPositionPivot.Middle:
                {
                    float fSceneHeight = vMiddleTopScreenPosition.y - vMiddleBottomScreenPosition.y;
                    float fSceneHeightOffset = 0.5f * fSceneHeight;
                    fPosition = vMiddleBottomScreenPosition.y + fSceneHeightOffset;
                }
                break;
            case ECloudPositionPivot.Top:
                {
                    fPosition = vMiddleTopScreenPosition.y;
                }
                break;
            // An unknown pivot leaves fPosition at 0, so the cloud sits at world y equal to the
            // offset.
            default:
                {
                }
                break;
        }

        // Only x and y of the texture scale change; z keeps its current value.
        Vector3 vTexturesScale = m_tTexturesTransform.localScale;
        vTexturesScale.x = m_vScale.x;
        vTexturesScale.y = m_vScale.y;
        m_tTexturesTransform.localScale = vTexturesScale;

        Vector3 vTransformPosition = m_tTransform.position;
        vTransformPosition.y = fPosition;
        vTransformPosition.y += m_fOffset;
        m_tTransform.position = vTransformPosition;
    }

    public void ResetCloud( ECloudPositionPivot i_ePivot, float i_fOffset, Vector2 i_vScale )
    {
        Vector3 vTexturesScale = m_tTexturesTransform.localScale;
        vTexturesScale.x = i_vScale.x;
        vTexturesScale.y = i_vScale.y;
        m_tTexturesTransform.localScale = vTexturesScale;

        m_tTransform.position = Vector3.zero;

        m_ePivot = i_ePivot;
        m_fOffset = i_fOffset;
        m_vScale = i_vScale;
    }
}

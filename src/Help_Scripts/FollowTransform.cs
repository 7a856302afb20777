/*
 * Copies the target's world X, world Y and Z rotation onto this object each frame, for each flag
 * that is set. When no target is set, nothing happens.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
    public Transform    m_tFollowTransform;
    public BoxCollider2D m_tFollowCollider;
    public bool         m_bRotationZ;
    public bool         m_bPositionX;
    public bool         m_bPositionY;

    private Transform   m_tTransform;
    public Transform MyTransform { get { return m_tTransform; } }

    void Awake()
    {
        m_tTransform = GetComponent<Transform>();
    }

	// Update is called once per frame
	void Update ()
    {
        if(m_tFollowTransform != null)
        {
            // The collider's offset is added unscaled and unrotated. For example, a target at x =
            // 4 with an offset of 0.5 puts this object at x = 4.5.
            if (m_bPositionX)
            {
                Vector3 vPosition = m_tTransform.position;
                vPosition.x = m_tFollowTransform.position.x;
                if (m_tFollowCollider != null)
                {
                    vPosition.x += m_tFollowCollider.offset.x;
                }
                m_tTransform.position = vPosition;
            }
            if (m_bPositionY)
            {
                Vector3 vPosition = m_tTransform.position;
                vPosition.y = m_tFollowTransform.position.y;
                if (m_tFollowCollider != null)
                {
                    vPosition.y += m_tFollowCollider.offset.y;
                }
                m_tTransform.position = vPosition;
            }
            // Only Z is copied; this object keeps its own X and Y rotation.
            if (m_bRotationZ)
            {
                Vector3 vEulerAngle = m_tTransform.eulerAngles;
                vEulerAngle.z = m_tFollowTransform.eulerAngles.z;
                m_tTransform.eulerAngles = vEulerAngle;
            }
        }
    }
}

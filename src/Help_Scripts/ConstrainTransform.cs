/*
 * Pins chosen parts of this object's transform (Z rotation, X position, Y position) each frame,
 * each axis by its own mode. Start records a value per axis, and LateUpdate writes that value back
 * over whatever moved the object during Update. In Parent mode the recorded local value is added
 * to the parent's world value. Local mode and World mode restore a fixed local or world value.
 * None leaves the axis alone. The Set methods change an axis's mode at runtime and record a new
 * value for it.
 */
using UnityEngine;

public class ConstrainTransform : MonoBehaviour
{
    public enum EConstrainType
    {
        Parent,
        Local,
        World,
        None
    }

    /// <summary>
    /// Per-axis modes, set in the Inspector or through the Set methods. Changing these fields
    /// directly does not record a new value, so the axis snaps back to the value recorded under the
    /// old mode.
    /// </summary>
    public EConstrainType m_eRotationZ;
    public EConstrainType m_ePositionX;
    public EConstrainType m_ePositionY;

    /// <summary>
    /// Values recorded by the Save methods. They hold a local value for Parent and Local modes and
    /// a world value for World mode.
    /// </summary>
    private float m_fRotationZ;
    private float m_fPositionX;
    private float m_fPositionY;

    private Transform m_tTransform;
    public Transform MyTransform { get { return m_tTransform; } }

    void Awake()
    {
        m_tTransform = GetComponent<Transform>();
    }

	// Use this for initialization
	void Start ()
    {
        // The values are recorded in Start rather than Awake, so anything that places the object
        // in another script's Awake is captured.
        SaveRotationZ();
        SavePositionX();
        SavePositionY();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the constraint wins over movement made by other
    /// scripts that frame.
    /// </summary>
    void LateUpdate()
    {
        switch(m_eRotationZ)
        {
        // Parent mode reads the parent's world rotation, so the object needs a parent. For
        // example, a parent at 30 degrees and a recorded local Z of 10 give a world Z of 40.
        // Parent scale and non-Z rotation are not taken into account.
        case EConstrainType.Parent:
            {
                Vector3 vEularAngle = m_tTransform.eulerAngles;
                vEularAngle.z = m_tTransform.parent.eulerAngles.z;
                vEularAngle.z += m_fRotationZ;
                m_tTransform.eulerAngles = vEularAngle;
            }
            break;
        case EConstrainType.Local:
            {
                Vector3 vEularAngle = m_tTransform.localEulerAngles;
                vEularAngle.z = m_fRotationZ;
                m_tTransform.localEulerAngles = vEularAngle;
            }
            break;
        case EConstrainType.World:
            {
                Vector3 vEularAngle = m_tTransform.eulerAngles;
                vEularAngle.z = m_fRotationZ;
                m_tTransform.eulerAngles = vEularAngle;
            }
            break;
        default:
            break;
        }

        switch(m_ePositionX)
        {
        // The parent's world X is added to the recorded local X: a parent at x = 5 and a recorded
        // offset of 2 put this object at world x = 7.
        case EConstrainType.Parent:
            {
                Vector3 vPosition = m_tTransform.position;
                vPosition.x = m_tTransform.parent.position.x;
                vPosition.x += m_fPositionX;
                m_tTransform.position = vPosition;
            }
            break;
        case EConstrainType.Local:
            {
                Vector3 vPosition = m_tTransform.localPosition;
                vPosition.x = m_fPositionX;
                m_tTransform.localPosition = vPosition;
            }
            break;
        case EConstrainType.World:
            {
                Vector3 vPosition = m_tTransform.position;
                vPosition.x = m_fPositionX;
                m_tTransform.position = vPosition;
            }
            break;
        default:
            break;
        }

        switch(m_ePositionY)
        {
        case EConstrainType.Parent:
            {
                Vector3 vPosition = m_tTransform.position;
                vPosition.y = m_tTransform.parent.position.y;
                vPosition.y += m_fPositionY;
                m_tTransform.position = vPosition;
            }
            break;
        case EConstrainType.Local:
            {
                Vector3 vPosition = m_tTransform.localPosition;
                vPosition.y = m_fPositionY;
                m_tTransform.localPosition = vPosition;
            }
            break;
        case EConstrainType.World:
            {
                Vector3 vPosition = m_tTransform.position;
                vPosition.y = m_fPositionY;
                m_tTransform.position = vPosition;
            }
            break;
        default:
            break;
        }
    }

    private void SaveRotationZ()
    {
        // Parent and Local both record localEulerAngles.z, because Parent mode uses it as an
        // offset from the parent. None keeps the previous value.
        switch(m_eRotationZ)
        {
        case EConstrainType.Parent:
            m_fRotationZ = m_tTransform.localEulerAngles.z;
            break;
        case EConstrainType.Local:
            m_fRotationZ = m_tTransform.localEulerAngles.z;
            break;
        case EConstrainType.World:
            m_fRotationZ = m_tTransform.eulerAngles.z;
            break;
        default:
            break;
        }
    }

    private void SavePositionX()
    {
        switch (m_ePositionX)
        {
        case EConstrainType.Parent:
            m_fPositionX = m_tTransform.localPosition.x;
            break;
        case EConstrainType.Local:
            m_fPositionX = m_tTransform.localPosition.x;
            break;
        case EConstrainType.World:
            m_fPositionX = m_tTransform.position.x;
            break;
        default:
            break;
        }
    }

    private void SavePositionY()
    {
        switch (m_ePositionY)
        {
        case EConstrainType.Parent:
            m_fPositionY = m_tTransform.localPosition.y;
            break;
        case EConstrainType.Local:
            m_fPositionY = m_tTransform.localPosition.y;
            break;
        case EConstrainType.World:
            m_fPositionY = m_tTransform.position.y;
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Each Set method records the current value under the new mode, so the object stays where it
    /// is at the moment of the call.
    /// </summary>
    public void SetRotationZ(EConstrainType i_eType)
    {
        m_eRotationZ = i_eType;
        SaveRotationZ();
    }

    public void SetPositionX(EConstrainType i_eType)
    {
        m_ePositionX = i_eType;
        SavePositionX();
    }

    public void SetPositionY(EConstrainType i_eType)
    {
        m_ePositionY = i_eType;
        SavePositionY();
    }
}

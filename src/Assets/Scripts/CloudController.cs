/*
 * Tracks live clouds in a list behind a static Instance and pushes a theme's pivot, offset and
 * scale to all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudController : MonoBehaviour
{
    List<CloudObject> m_tCloudObjects;
    public static CloudController Instance { get; private set; }

    void Awake()
    {
       m_tCloudObjects = new List<CloudObject>();
       // Instance must exist before any CloudObject's Awake, since clouds register through it.
       Instance = this;
    }

    public void RemoveCloudObject( CloudObject i_tCloudObject )
    {
        m_tCloudObjects.Remove( i_tCloudObject );
    }
    public void AddCloudObject( CloudObject i_tCloudObject )
    {
        m_tCloudObjects.Add( i_tCloudObject );
    }

    public void SetThemeProperties( ECloudPositionPivot i_ePivot, float i_fOffset, Vector2 i_vScale )
    {
        foreach ( CloudObject tCloudObject in m_tCloudObjects )
        {
            tCloudObject.SetProperties( i_ePivot, i_fOffset, i_vScale );
        }
    }
}

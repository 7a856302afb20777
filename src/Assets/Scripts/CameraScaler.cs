/*
 * Sizes an orthographic camera so a chosen world area stays visible. Awake records the aspect
 * ratio, computes the size once and, when logicRef is set, hands TheLogic this object's Camera.
 * Update recomputes only when the aspect ratio changes. CalculateScale applies the clip planes and
 * picks landscape or portrait targets by aspect.
 */
using UnityEngine;

public class CameraScaler : MonoBehaviour {
    public TheLogic logicRef;
    private float m_fAspectRatio;

    public Camera m_tCamera;

    public float m_fLandscapeHeight;
    public float m_fLandscapeWidth;

    public float m_fPortraitHeight;
    public float m_fPortraitWidth;

    public float m_fNear;
    public float m_fFar;

    void Awake()
    {
        m_fAspectRatio = m_tCamera.aspect;
        CalculateScale();

        if (logicRef != null)
        {
            logicRef.UICamRef = gameObject.GetComponent<Camera>();
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
	    if ( m_fAspectRatio != m_tCamera.aspect )
        {
            m_fAspectRatio = m_tCamera.aspect;
            CalculateScale();
        }
	}

    void CalculateScale()
    {
        // Clip planes are applied only when both are positive and far exceeds near; otherwise the
        // camera keeps its own.
        if ( m_fNear > 0.0f && m_fFar > 0.0f && ( m_fFar > m_fNear ) )
        {
            m_tCamera.nearClipPlane = m_fNear;
            m_tCamera.farClipPlane = m_fFar;
        }

        float fTargetWorldHeight = m_fLandscapeHeight;
        float fTargetWorldWidth = m_fLandscapeWidth;

        // check for portrait mode
        if ( m_tCamera.aspect < 1.0f )
        {
            fTargetWorldHeight = m_fPortraitHeight;
            fTargetWorldWidth = m_fPortraitWidth;
        }

        // A zero or negative dimension becomes float.MaxValue so Min picks the other; with both
        // unset the size is left alone.
        if ( fTargetWorldHeight > 0.0f || fTargetWorldWidth > 0.0f )
        {
            // Orthographic size is half the visible height, and a target width becomes a height by
            // dividing by aspect. Example: width 20 at aspect 2 gives 5, height 12 gives 6, so the
            // size is 5 and the whole width fits.
            float fWidthOrtho = fTargetWorldWidth > 0.0f ? 0.5f * ( fTargetWorldWidth / m_tCamera.aspect ) : float.MaxValue;
            float fHeightOrtho = fTargetWorldHeight > 0.0f ? 0.5f * fTargetWorldHeight : float.MaxValue;
            float fOrtho = Mathf.Min( fHeightOrtho, fWidthOrtho );
            m_tCamera.orthographicSize = fOrtho;
        }
    }
}

/*
 * Groups crowd pieces under one object that registers with CrowdController for its whole lifetime.
 * It forwards animator parameter changes and layer colours to each piece. When the speed and time
 * flags are on, it also gives each piece its own random animation speed or start time, so the
 * pieces do not move in step.
 */
using UnityEngine;

public class CrowdObject : MonoBehaviour
{
    public CrowdPiece[] m_tCrowdPieces;

    public float m_fMaxAnimSpeed;
    public float m_fMinAnimSpeed;

    public bool m_bRandomSpeed;
    public bool m_bRandomTime;

    /// <summary>
    /// Removes this object from the controller so that later colour or animation calls do not reach
    /// a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        CrowdController.Instance.RemoveCrowdObject(this);
    }

    void Awake()
    {
        CrowdController.Instance.AddCrowdObject(this);
    }

    /// <summary>
    /// Runs on every enable. Each helper checks its own flag, so only the enabled kind of
    /// randomisation takes effect.
    /// </summary>
    void OnEnable()
    {
        if (m_bRandomSpeed || m_bRandomTime)
        {
            RandomSpeed();
            RandomTime();
        }
    }

    /// <summary>
    /// Each piece gets the colour that matches its layer. A layer value outside these four cases
    /// leaves the piece's colour unchanged.
    /// </summary>
    public void SetProperties(Color i_tFrontColor, Color i_tMidFrontColor, Color i_tMidBackColor, Color i_tBackColor)
    {
        foreach (CrowdPiece tPiece in m_tCrowdPieces)
        {
            switch (tPiece.m_eCrowdType)
            {
            case ECrowdType.Front:
                tPiece.SetColor(i_tFrontColor);
                break;
            case ECrowdType.MidFront:
                tPiece.SetColor(i_tMidFrontColor);
                break;
            case ECrowdType.MidBack:
                tPiece.SetColor(i_tMidBackColor);
                break;
            case ECrowdType.Back:
                tPiece.SetColor(i_tBackColor);
                break;
            }
        }
    }

    /// <summary>
    /// Random.value gives a normalized start time from 0 to 1 inclusive, drawn separately for each
    /// piece. Without m_bRandomTime, every piece starts at the beginning.
    /// </summary>
    public void PlayAnimation(int i_iHash)
    {
        foreach(CrowdPiece tPiece in m_tCrowdPieces)
        {
            float fTime = m_bRandomTime ? Random.value : 0;
            tPiece.PlayAnimation(i_iHash, fTime);
            RandomSpeed(tPiece);
        }
    }

    public void SetAnimationInteger(int i_iHash, int i_iValue)
    {
        foreach(CrowdPiece tPiece in m_tCrowdPieces)
        {
            tPiece.SetAnimationInteger(i_iHash, i_iValue);
            RandomSpeed(tPiece);
        }
    }

    public void SetAnimationFloat(int i_iHash, float i_fValue)
    {
        foreach(CrowdPiece tPiece in m_tCrowdPieces)
        {
            tPiece.SetAnimationFloat(i_iHash, i_fValue);
            RandomSpeed(tPiece);
        }
    }

    /// <summary>
    /// Every parameter change also draws a new random speed for each piece, so the pieces keep
    /// drifting apart.
    /// </summary>
    public void SetAnimationBool(int i_iHash, bool i_bValue)
    {
        foreach(CrowdPiece tPiece in m_tCrowdPieces)
        {
            tPiece.SetAnimationBool(i_iHash, i_bValue);
            RandomSpeed(tPiece);
        }
    }

    public void SetAnimationTrigger(int i_iHash)
    {
        foreach(CrowdPiece tPiece in m_tCrowdPieces)
        {
            tPiece.SetAnimationTrigger(i_iHash);
            RandomSpeed(tPiece);
        }
    }

    private void RandomSpeed(CrowdPiece i_tCrowdPiece)
    {
        if (m_bRandomSpeed)
        {
            float fSpeed = Random.Range(m_fMinAnimSpeed, m_fMaxAnimSpeed);
            i_tCrowdPiece.SetSpeed(fSpeed);
        }
    }

    private void RandomSpeed()
    {
        if (m_bRandomSpeed)
        {
            foreach (CrowdPiece tPiece in m_tCrowdPieces)
            {
                float fSpeed = Random.Range(m_fMinAnimSpeed, m_fMaxAnimSpeed);
                tPiece.SetSpeed(fSpeed);
            }
        }
    }

    /// <summary>
    /// Each start time is drawn in seconds, from 0 to the length of the longest clip currently
    /// playing on that piece.
    /// </summary>
    private void RandomTime()
    {
        if(m_bRandomTime)
        {
            foreach(CrowdPiece tPiece in m_tCrowdPieces)
            {
                float fMaxTime = tPiece.GetMaxTime();
                float fTime = Random.Range(0f, fMaxTime);
                tPiece.SetTime(fTime);
            }
        }
    }
}

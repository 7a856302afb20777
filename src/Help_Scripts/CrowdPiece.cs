/*
 * Wraps the sprite renderer and animator on one crowd piece. CrowdObject uses it to set colour,
 * animator parameters, speed and playback time. Every call goes to the animator's base layer or to
 * the renderer.
 */
using UnityEngine;

public class CrowdPiece : MonoBehaviour
{
    public ECrowdType m_eCrowdType;
    public SpriteRenderer m_tRenderer;
    public Animator m_tAnimator;

    /// <summary>
    /// Awake replaces any renderer or animator assigned in the Inspector with the components on
    /// this same object.
    /// </summary>
    void Awake()
    {
        m_tRenderer = GetComponent<SpriteRenderer>();
        m_tAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// Returns the length in seconds of the longest clip currently on layer 0, or 0 when no clip is
    /// playing.
    /// </summary>
    public float GetMaxTime()
    {
        AnimatorClipInfo[] atClips = m_tAnimator.GetCurrentAnimatorClipInfo(0);
        float fMaxTime = 0;
        foreach (AnimatorClipInfo tClip in atClips)
        {
            fMaxTime = Mathf.Max(tClip.clip.length, fMaxTime);
        }
        return fMaxTime;
    }

    public void SetColor(Color i_tColor)
    {
        m_tRenderer.color = i_tColor;
    }

    /// <summary>
    /// i_fTime is a normalized time on layer 0, where 0 is the start of the state and 1 is its end.
    /// </summary>
    public void PlayAnimation(int i_iHash, float i_fTime)
    {
        m_tAnimator.Play(i_iHash, 0, i_fTime);
    }

    public void SetAnimationInteger(int i_iHash, int i_iValue)
    {
        m_tAnimator.SetInteger(i_iHash, i_iValue);
    }

    public void SetAnimationFloat(int i_iHash, float i_fValue)
    {
        m_tAnimator.SetFloat(i_iHash, i_fValue);
    }

    public void SetAnimationBool(int i_iHash, bool i_bValue)
    {
        m_tAnimator.SetBool(i_iHash, i_bValue);
    }

    public void SetAnimationTrigger(int i_iHash)
    {
        m_tAnimator.SetTrigger(i_iHash);
    }

    public void SetSpeed(float i_fSpeed)
    {
        m_tAnimator.speed = i_fSpeed;
    }

    public void SetTime(float i_fTime)
    {
        m_tAnimator.SetTime(i_fTime);
    }
}

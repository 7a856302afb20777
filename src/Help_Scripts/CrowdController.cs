/*
 * Drives the animation of every registered crowd object from one shared state. CrowdObject
 * instances add themselves to the list in their Awake and remove themselves in OnDestroy, through
 * the static Instance. Neigh and Yay switch every object to that animation. Update then counts
 * time and returns the crowd to Idle once the state's duration has passed. SetThemeProperties
 * sends four layer colours to every object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrowdController : MonoBehaviour
{
    public enum ECrowdState
    {
        Idle,
        Neigh,
        Yay
    }

    /// <summary>
    /// Animator parameter hashes are computed once and shared by every instance.
    /// </summary>
    private static int ms_tIdleHash = Animator.StringToHash("Idle");
    private static int ms_tNeighHash = Animator.StringToHash("Neigh");
    private static int ms_tYayHash = Animator.StringToHash("Yay");

    /// <summary>
    /// Instance is assigned in Awake. Crowd objects register through it in their own Awake, so this
    /// controller's Awake has to run first.
    /// </summary>
    public static CrowdController Instance { get; private set; }
    private List<CrowdObject> m_tCrowdObjects;
    private ECrowdState m_eCrowdState;
    private float m_fTimer;

    public float m_fNeighTime;
    public float m_fYayTime;

    void Awake()
    {
        m_tCrowdObjects = new List<CrowdObject>();
        Instance = this;
    }

    /// <summary>
    /// The timer is checked before it is increased. With m_fNeighTime = 2, the first frame where
    /// the timer reaches 2 switches the crowd to Idle, and Idle resets the timer to 0.
    /// </summary>
    void Update()
    {
        if(m_eCrowdState != ECrowdState.Idle)
        {
            float fStateTime = m_eCrowdState == ECrowdState.Neigh ? m_fNeighTime : m_fYayTime;
            if(m_fTimer >= fStateTime)
            {
                SetCrowdState(ECrowdState.Idle);
            }
            m_fTimer += Time.deltaTime;
        }
    }

    public void RemoveCrowdObject(CrowdObject i_tCrowdObject)
    {
        m_tCrowdObjects.Remove(i_tCrowdObject);
    }

    public void AddCrowdObject(CrowdObject i_tCrowdObject)
    {
        m_tCrowdObjects.Add(i_tCrowdObject);
    }
    public void SetThemeProperties(Color i_tFrontColor, Color i_tMidFrontColor, Color i_tMidBackColor, Color i_tBackColor)
    {
        foreach(CrowdObject tObject in m_tCrowdObjects)
        {
            tObject.SetProperties(i_tFrontColor, i_tMidFrontColor, i_tMidBackColor, i_tBackColor);
        }
    }

    public void Neigh()
    {
        SetCrowdState(ECrowdState.Neigh);
    }

    public void Yay()
    {
        SetCrowdState(ECrowdState.Yay);
    }

    /// <summary>
    /// The state starts as Idle (the enum default) without any animation being set. Calling this
    /// again with the same state restarts the timer.
    /// </summary>
    private void SetCrowdState(ECrowdState i_eCrowdState)
    {
        switch(i_eCrowdState)
        {
        case ECrowdState.Idle:
            SetCrowdAnimation(ms_tIdleHash);
            break;
        case ECrowdState.Neigh:
            SetCrowdAnimation(ms_tNeighHash);
            break;
        case ECrowdState.Yay:
            SetCrowdAnimation(ms_tYayHash);
            break;
        }
        m_eCrowdState = i_eCrowdState;
        m_fTimer = 0;
    }

    /// <summary>
    /// All three bools are cleared before the target bool is set, so only one of them stays true.
    /// Setting the target first would let a clear undo it.
    /// </summary>
    private void SetCrowdAnimation(int i_iHash)
    {
        foreach(CrowdObject tObject in m_tCrowdObjects)
        {
            tObject.SetAnimationBool(ms_tIdleHash,  false);
            tObject.SetAnimationBool(ms_tNeighHash, false);
            tObject.SetAnimationBool(ms_tYayHash,   false);
            tObject.SetAnimationBool(i_iHash, true);
        }
    }
}

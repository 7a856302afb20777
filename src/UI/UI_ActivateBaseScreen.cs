/*
 * Runs a UI screen's show/hide cycle and passes enable, disable and per-frame update on to every
 * attached UI_BaseManager. ShowScreen and HideScreen flip the hidden flag. With no animator, or
 * for an instant change, they run the activation and button handlers at once; otherwise they leave
 * those handlers uncalled. Init must run first to cache the child buttons, the Animator and the
 * parent GraphicRaycaster that the handlers toggle. m_iThisFrame records the transitions made
 * since the last ResetThisFrame, so a reversal within that period becomes instant.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_ActivateBaseScreen : MonoBehaviour
{
    /// <summary>
    /// Bit flags OR-ed into m_iThisFrame: Show is 2 and Hide is 4, so both can be recorded at the
    /// same time.
    /// </summary>
    protected const int m_iShow = 1 << 1;
    protected const int m_iHide = 1 << 2;

    public UnityEngine.Events.UnityEvent m_tButtonDisabledEvent;
    public UnityEngine.Events.UnityEvent m_tButtonEnabledEvent;
    public UnityEngine.Events.UnityEvent m_tSetInactiveEvent;
    public UnityEngine.Events.UnityEvent m_tSetActiveEvent;

    protected Button[] m_tUIButtons;
    protected Animator m_tAnimator;

    public UI_BaseManager[] m_tManagers;

    protected int m_iThisFrame;
    /// <summary>
    /// Starts false, so ShowScreen on a fresh screen returns without doing anything until the
    /// screen has been hidden once.
    /// </summary>
    protected bool m_bHidden;

    public bool m_bAlwaysTransition;

    public bool m_bManualSetActive;
    public bool m_bManualButtons;

    private bool m_bInit;

    public UnityEvent BackButtonAction;
        public GraphicRaycaster canvasRaycaster;

        public bool DontDisableInput;

    private void OnDisable()
    {
        foreach (var tManager in m_tManagers)
        {
            tManager.DoOnDisable();
        }
    }

    private void OnEnable()
    {
        foreach (var tManager in m_tManagers)
        {
            tManager.DoOnEnable();
        }
    }

    private void Update()
    {
        foreach (var tManager in m_tManagers)
        {
            tManager.DoUpdate();
        }

        if (Input.GetKeyDown(KeyCode.Escape) && BackButtonAction != null)
        {
            BackButtonAction.Invoke();
        }
    }

    public void Init()
    {
        // The guard keeps the first cached lookups on repeated calls; passing true also collects
        // buttons on inactive children.
        if (!m_bInit)
        {
            m_tUIButtons = GetComponentsInChildren<Button>(true);
            m_tAnimator = GetComponent<Animator>();
            m_bInit = true;
            canvasRaycaster = gameObject.GetComponentInParent<GraphicRaycaster>();
        }
    }

    private void ButtonEnableAnimEvent()
    {
        // DoEvents runs this after SetActiveAnimEvent, so on the instant path the raycaster ends
        // up enabled even if that method just turned it off.
        canvasRaycaster.enabled = true;
        if (!m_bManualButtons && m_tUIButtons != null)
        {
            foreach (var tButton in m_tUIButtons)
            {
                if (m_bHidden)
                {
                    tButton.enabled = false;
                }
                else
                {
                    tButton.enabled = true;
                }
            }
        }
        if (m_bHidden)
        {
            if (m_tButtonDisabledEvent != null)
            {
                m_tButtonDisabledEvent.Invoke();
            }
        }
        else
        {
            if (m_tButtonEnabledEvent != null)
            {
                m_tButtonEnabledEvent.Invoke();
            }
        }
    }


    private void SetActiveAnimEvent()
    {
        // Blocks UI clicks during the change unless DontDisableInput is set.
        if (!DontDisableInput)
            canvasRaycaster.enabled = false;

        if (m_bHidden)
        {
            if (m_tSetInactiveEvent != null)
            {
                m_tSetInactiveEvent.Invoke();
            }
        }
        else
        {
            if (m_tSetActiveEvent != null)
            {
                m_tSetActiveEvent.Invoke();
            }
        }
        if (m_bHidden)
        {
            if (!m_bManualSetActive)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (!m_bManualSetActive)
            {
                gameObject.SetActive(true);
            }
        }
    }

    protected virtual void PlayAnimation(int i_iHash, bool i_bInstant)
    {
        if (m_tAnimator != null)
        {
            float fNormalizedTime = GetNormalizedTime(i_bInstant);
            // Plays on layer 0, then updates the animator with this frame's delta so the new state
            // applies now instead of at the animator's own update.
            m_tAnimator.Play(i_iHash, 0, fNormalizedTime);
            m_tAnimator.Update(Time.deltaTime);
        }
    }

    protected virtual void DoEvents(bool i_bInstant)
    {
        // Here both handlers run in this order: activation first, then buttons.
        if (m_tAnimator == null || i_bInstant)
        {
            SetActiveAnimEvent();
            ButtonEnableAnimEvent();
        }
    }

    protected virtual float GetNormalizedTime(bool i_bInstant)
    {
        // An instant change jumps to the clip's end (normalized time 1); otherwise
        // NegativeInfinity, Animator.Play's default for that argument.
        return i_bInstant ? 1.0f : float.NegativeInfinity;
    }

    protected virtual void SetHiddenState(bool i_bHidden)
    {
        m_bHidden = i_bHidden;
    }

    public virtual bool HideScreen(bool i_bInstant = false)
    {
        if (m_bHidden)
        {
            // Already hidden: nothing changes, and the caller's instant flag comes back unchanged.
            return i_bInstant;
        }
        // A show earlier in the same period forces this hide to be instant unless
        // m_bAlwaysTransition is set. Example: ShowScreen then HideScreen before ResetThisFrame
        // leaves bit 2 set, so the hide returns true.
        if ((m_iThisFrame & m_iShow) != 0 && !m_bAlwaysTransition)
        {
            i_bInstant = true;
        }
        m_iThisFrame |= m_iHide;
        SetHiddenState(true);
        DoEvents(i_bInstant);
        return i_bInstant;
    }

    public virtual bool ShowScreen(bool i_bInstant = false)
    {
        if (!m_bHidden)
        {
            return i_bInstant;
        }		
        if ((m_iThisFrame & m_iHide) != 0 && !m_bAlwaysTransition)
        {
            i_bInstant = true;
        }
        if (!m_bManualSetActive)
        {
            gameObject.SetActive(true);
        }
        m_iThisFrame |= m_iShow;
        SetHiddenState(false);
        DoEvents(i_bInstant);
        return i_bInstant;
    }

    /// <summary>
    /// Clears both flags; until it is called, each later opposite transition stays forced instant.
    /// </summary>
    public void ResetThisFrame()
    {
        m_iThisFrame = 0;
    }
}

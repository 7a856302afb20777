/*
 * Freezes play when ApplicationPause(true) arrives during a network game, and on
 * ApplicationPause(false) shows the pause screen with a countdown. StartTimer puts back the saved
 * time scale and starts counting from m_fTime. DoUpdate counts down and, when the time runs out,
 * hides the screen and clears the paused flag here and on TheLogic.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PauseManager : UI_BaseManager 
{
    // components
    public Text m_tTimerText;

    public float m_fTime;
    private float m_fTimeScale;
    private float m_fTimer = 0.0f;

    private bool m_bPaused;

    private bool m_bFreeze;


    public GameObject logic_object;
    private TheLogic logic;
	private void Start()
	{
        // Finds TheLogic by object name, replacing any value of logic_object set in the inspector.
        logic_object = GameObject.Find("TheLogic_Hi");
        logic = logic_object.GetComponent<TheLogic>();
	}

    public override void DoUpdate()
    {
        
        if (m_bPaused)
        {   
            // This check comes before the decrement, so the screen hides on the frame after the
            // timer crosses zero.
            if (m_fTimer <= 0.0f) // resumes the game
            {
                UI_Controller.Instance.HideScreens(EScreenType.PauseScreen, true);
                m_bPaused = false;
                logic.bPaused = false;
            }

            if (m_fTimer >= 0.0f)
            {
                // Unscaled time keeps the countdown independent of Time.timeScale.
                m_fTimer -= Time.unscaledDeltaTime; // countdown timer        
                SetTime();
            }
        }

        base.DoUpdate();
    }

    public void ApplicationPause(bool i_bPaused)
    {
        if (NetworkGameController.Instance.IsPlaying())
        {
            if (!m_bPaused)
            {
                if (i_bPaused)
                {        
                    // m_bFreeze keeps a repeated pause from saving the already-frozen scale of 0
                    // as the one to put back.
                    if (!m_bFreeze)
                    {
                        m_fTimeScale = Time.timeScale; // stores the game at normal speed
                        Time.timeScale = 0.0f;
                        m_bFreeze = true;
                    }
                }
                else
                {
                    UI_Controller.Instance.ShowScreens(EScreenType.PauseScreen);
                    StartTimer();
                }
            }
            else
            {
                // While a countdown runs, any further pause or resume event restarts it from
                // m_fTime.
                m_fTimer = m_fTime;
            }
        }
        
    }
    
    public void StartTimer()
    {
        if (m_bFreeze)
        {
            Time.timeScale = m_fTimeScale;
            m_bFreeze = false;
        }
        m_bPaused = true;
        ResetTimer();
    }

    public void ResetTimer()
    {
        m_fTimer = m_fTime;
        SetTime();
    }
    
    public bool IsPaused()
    {
        return m_bPaused;
    }

    private void SetTime()
    {
        // Rounds up, so 2.3 seconds left shows 3.
        int iSeconds = Mathf.CeilToInt(m_fTimer);
        m_tTimerText.text = iSeconds.ToString();
    }
}

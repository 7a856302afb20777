/*
 * Switches between groups of UI screens in two steps. SwitchScreens hides the current group at
 * once, records the target and fires the callback. Update then shows the target after
 * transitionDelay seconds and makes it current. The starting screen comes from Start when no
 * starting scenes are listed, or from OnLevelWasLoaded when the loaded scene's name matches one in
 * m_sStartingScenes. m_bOnlyStartOnce blocks any later start once one has happened. The debug
 * canvas and banner are active only in debug builds with m_bDebug set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_ScreenManager : UI_BaseManager
{
    /// <summary>
    /// The callback runs when a switch is requested, before the delay, with the screen that is
    /// about to be shown.
    /// </summary>
    public delegate void ScreenSwitchCallback(UI_ActivateScreens newScreen);
    public ScreenSwitchCallback screenSwitchCallback;

    public UI_ActivateScreens m_tStartingScreen;
    public string[] m_sStartingScenes;
    public bool m_bOnlyStartOnce;

    public Canvas m_tDebugCanvas;
    public RectTransform m_tDebugBanner;

    public bool m_bDebug;

    public UI_ActivateScreens m_tCurrentScreens;

    private bool m_bStarted = false;

    void Awake()
    {
        if (!IsDebug())
            m_tDebugCanvas.gameObject.SetActive(false);
        else
            m_tDebugCanvas.gameObject.SetActive(true);
    }

    private void OnLevelWasLoaded()
    {
        if (CheckScene())
        {
            // If the list holds the same name twice, StartScreen runs twice; the second call only
            // does nothing when m_bOnlyStartOnce is set.
            foreach (string sScene in m_sStartingScenes)
            {
                // if the current scene is what we are starting for
                if (SceneManager.GetActiveScene().name.CompareTo(sScene) == 0)
                {
                    StartScreen();
                }
            }
        }
    }

    private void Start()
    {
        // CheckScene is false here only when no starting scenes are listed or a once-only start
        // already happened, and StartScreen skips the second case itself.
        if (!CheckScene())
        {
            StartScreen();
        }
    }

    private float currDelay = 0;
    public float transitionDelay = 0.25f;
    bool bTransitioning = false;
    UI_ActivateScreens screenToSwitchTo;
    bool bScreenInstant;
    void Update()
    {
        if (bTransitioning)
        {
            currDelay += Time.deltaTime;
            // With the default 0.25 s at 60 frames per second, the target appears after about 16
            // frames.
            if (currDelay > transitionDelay)
            {
                // With a null target the switch stays pending and currDelay keeps growing until a
                // non-null target arrives.
                if (screenToSwitchTo != null)
                {
                    m_tCurrentScreens = screenToSwitchTo;
                    screenToSwitchTo.ShowScreens(bScreenInstant);

                    currDelay = 0;
                    bTransitioning = false;
                }
            }
        }
    }

    private void StartScreen()
    {
        if (m_tStartingScreen != null && !m_bStarted)
        {
            if (m_bOnlyStartOnce)
            {
                m_bStarted = true;
            }
            SwitchScreens(m_tStartingScreen, true);
        }
    }

    private bool CheckScene()
    {
        if (m_bOnlyStartOnce && m_bStarted)
        {
            return false;
        }

        if (m_sStartingScenes.Length == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Calling this again before the delay ends replaces the target without resetting currDelay,
    /// and hides m_tCurrentScreens again, since it is only updated when the target is shown.
    /// </summary>
    public void SwitchScreens(UI_ActivateScreens i_tScreen, bool i_bInstant)
    {
        if (m_tCurrentScreens != null)
        {
            m_tCurrentScreens.HideScreens(i_bInstant);
        }

        bTransitioning = true;
        screenToSwitchTo = i_tScreen;
        bScreenInstant = i_bInstant;

        if (screenSwitchCallback != null)
        {
            screenSwitchCallback(i_tScreen);
        }
    }

    public void SwitchScreens(UI_ActivateScreens i_tScreen)
    {
        SwitchScreens(i_tScreen, false);
    }

    /// <summary>
    /// These show and hide helpers act at once, with no delay, and leave m_tCurrentScreens
    /// unchanged.
    /// </summary>
    public void ShowScreens(UI_ActivateScreens i_tScreen, bool i_bInstant)
    {
        i_tScreen.ShowScreens(i_bInstant);
    }

    public void ShowScreens(UI_ActivateScreens i_tScreen)
    {
        ShowScreens(i_tScreen, false);
    }

    public void HideScreens(UI_ActivateScreens i_tScreen, bool i_bInstant)
    {
        i_tScreen.HideScreens(i_bInstant);
    }

    public void HideScreens(UI_ActivateScreens i_tScreen)
    {
        HideScreens(i_tScreen, false);
    }

    public float GetDebugBannerSize()
    {
        if (IsDebug())
        {
            // This is the banner height scaled by the canvas; a height of 40 on a canvas scale of
            // 1.5 gives 60.
            return m_tDebugBanner.sizeDelta.y * m_tDebugCanvas.scaleFactor;
        }
        return 0.0f;
    }

    public void HideDebugBanner()
    {
        if (IsDebug())
        {
            m_tDebugBanner.gameObject.SetActive(false);
        }
    }

    public void ShowDebugBanner()
    {
        if (IsDebug())
        {
            m_tDebugBanner.gameObject.SetActive(true);
        }
    }

    public bool IsDebug()
    {
        return Debug.isDebugBuild && m_bDebug;
    }
}

/*
 * Shows the splash scene until a timer started with the three-second delay reports its first tick,
 * then loads m_sNextScene. The m_loadingNextScene flag stops further timer processing, so the
 * scene load is requested only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityShared.Utils;

public class Splash : MonoBehaviour
{

    private GenericTimer m_tSplashDelayTimer;
    private const float SPLASH_DELAY_IN_SEC = 3f;
    private bool m_loadingNextScene;

    public string m_sNextScene;

	// Use this for initialization
	void Start ()
    {
        m_tSplashDelayTimer = new GenericTimer();
        m_tSplashDelayTimer.StartTimer_WithTickDelay(SPLASH_DELAY_IN_SEC, -1, 1);
        m_loadingNextScene = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!m_loadingNextScene)
        {
            m_tSplashDelayTimer.Process(Time.deltaTime);
            if (m_tSplashDelayTimer.GetTicksSoFar() >= 1)
            {
                m_loadingNextScene = true;
                SceneManager.LoadScene(m_sNextScene);
            }
        }
    }
}

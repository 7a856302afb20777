using UnityEngine;
using UnityEngine.SceneManagement;
using UnityShared.Utils;

public class Splash : MonoBehaviour
{

    private GenericTimer m_zalneRenSplashDelayTimer;
    private const float SPLASH_DELAY_IN_SEC = 3f;
    private bool m_loadingNextScene;

    public string m_sNextScene;

	// Use this for initialization
	void Start ()
    {
        m_zalneRenSplashDelayTimer = new GenericTimer();
        m_zalneRenSplashDelayTimer.StartTimer_WithTickDelay(SPLASH_DELAY_IN_SEC, -1, 1);
        m_loadingNextScene = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!m_loadingNextScene)
        {
            m_zalneRenSplashDelayTimer.Process(Time.deltaTime);
            if (m_zalneRenSplashDelayTimer.GetTicksSoFar() >= 1)
            {
                m_loadingNextScene = true;
                SceneManager.LoadScene(m_sNextScene);
            }
        }
    }
}

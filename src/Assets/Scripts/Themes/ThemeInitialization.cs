/*
 * Once a client has started, asks UI_Controller to check the theme on the next Update instead of
 * inside OnStartClient, and does so only once per start.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ThemeInitialization : NetworkBehaviour
{
    private bool m_bInit;

    public override void OnStartClient()
    {
        m_bInit = true;
    }

    private void Update()
    {
        if (m_bInit)
        {
            UI_Controller.Instance.CheckTheme(false);
            m_bInit = false;
        }
    }
}

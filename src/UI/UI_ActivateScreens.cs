/*
 * Groups screens so that they can be shown or hidden together with one call.
 */
using UnityEngine;

public class UI_ActivateScreens : MonoBehaviour
{
    public UI_ActivateBaseScreen[] m_tItems;

    private void Awake()
    {
        // Each screen is initialised and then hidden instantly, so the whole group starts hidden
        // without any animation.
        foreach (var tItem in m_tItems)
        {
            tItem.Init();
            tItem.HideScreen(true);
        }
    }

    public void ShowScreens(bool i_bInstant)
    {
        foreach (var tItem in m_tItems)
        {
            tItem.ShowScreen(i_bInstant);
        }
    }

    public void HideScreens(bool i_bInstant)
    {
        foreach (var tItem in m_tItems)
        {
            tItem.HideScreen(i_bInstant);
        }
    }
}

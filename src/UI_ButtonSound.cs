/*
 * Plays a keyed sound through AudioHandler, after m_fDelay, when the Button on the same object is
 * clicked. The listener is added in Awake and removed in OnDestroy. Nothing happens if there is no
 * Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ButtonSound : MonoBehaviour
{
    public string m_sSoundKey;
    public float m_fDelay;

    void OnDestroy()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.RemoveListener(Play);
        }
    }

    void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(Play);
        }
    }

    void Play()
    {
        AudioHandler.Instance.Play(m_sSoundKey, m_fDelay);
    }
}

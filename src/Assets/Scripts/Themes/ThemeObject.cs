/*
 * A sprite renderer that ThemeController can reskin by matching it to a ThemePiece on piece type
 * and index. It registers with ThemeController.Instance in Awake and unregisters in OnDestroy, so
 * that Instance must already exist. Mask sprites go to every renderer in m_tMaskRenderers, while
 * sprite and colour go to m_tMyRenderer.
 */
using UnityEngine;

public class ThemeObject : MonoBehaviour
{
    public SpriteRenderer m_tMyRenderer;
    public SpriteRenderer[] m_tMaskRenderers;
    public EPieceType m_ePieceType;
    public int m_iIndex;

    private void OnDestroy()
    {
        ThemeController.Instance.RemoveThemeObject(this);
    }

    private void Awake()
    {
        ThemeController.Instance.AddThemeObject(this);
    }

    public void SetMaskSprite(Sprite i_tSprite)
    {
        foreach (var tMaskRenderer in m_tMaskRenderers)
        {
            tMaskRenderer.sprite = i_tSprite;
        }
    }

    public void SetSprite(Sprite i_tSprite)
    {
        m_tMyRenderer.sprite = i_tSprite;
    }

    public void SetColor(Color i_tColor)
    {
        m_tMyRenderer.color = i_tColor;
    }
}

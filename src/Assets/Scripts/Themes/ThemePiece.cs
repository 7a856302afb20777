/*
 * Theme data: the sprite, optional mask and colour for one piece type and index.
 */
using UnityEngine;

public class ThemePiece : MonoBehaviour
{
    public EPieceType m_ePieceType;
    public int m_iIndex;
    public Sprite m_tSprite;
    public Sprite m_tMask;
    public Color m_tColor;
}

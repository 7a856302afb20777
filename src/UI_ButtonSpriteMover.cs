/*
 * Shifts a button's child objects by a per-state offset, working out the button's visual state
 * each frame from the sprite its image currently shows. Update compares that sprite with the
 * Button's SpriteState. When the state changes, it undoes the previous state's offset and applies
 * the new one, so the children are always displaced by the current state's offset only. Nothing
 * moves unless the button uses sprite-swap and at least one offset is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ButtonSpriteMover : MonoBehaviour
{
    public Vector2 m_vHighlightOffset;
    public Vector2 m_vDisabledOffset;
    public Vector2 m_vPressedOffset;

    public bool m_bHighlightOffset;
    public bool m_bDisabledOffset;
    public bool m_bPressedOffset;

    private enum EButtonState
    {
        Default,
        Highlight,
        Disabled,
        Pressed
    }

    /// <summary>
    /// Starts at Default, the enum's first value, which matches children at their unshifted
    /// positions.
    /// </summary>
    private EButtonState m_eButtonState;
    private Transform m_tMyTransform;
    private Button m_tMyButton;

    private void Awake()
    {
        m_tMyTransform = GetComponent<Transform>();
        m_tMyButton = GetComponent<Button>();
    }

    private void Update()
    {
        if (IsValid())
        {
            Sprite tCurrentSprite = GetSprite();
            EButtonState eNewState = GetButtonState(tCurrentSprite);
            if (m_eButtonState != eNewState)
            {
                Vector2 vOldStateOffset = GetOffset(m_eButtonState);
                // The old offset is undone first. Example: a Pressed offset of (0,-3) followed by
                // a Highlight offset of (2,0) moves the children by (0,3) and then by (2,0),
                // leaving them (2,0) from rest.
                if (vOldStateOffset != Vector2.zero)
                {
                    vOldStateOffset = vOldStateOffset * -1.0f;
                    MoveChildren(vOldStateOffset);
                }
                Vector2 vNewStateOffset = GetOffset(eNewState);
                if (vNewStateOffset != Vector2.zero)
                {
                    MoveChildren(vNewStateOffset);
                }
                m_eButtonState = eNewState;
            }
        }
    }

    private void MoveChildren(Vector2 i_vOffset)
    {
        for (int i = 0; i < m_tMyTransform.childCount; ++i)
        {
            Transform tChildTransform = m_tMyTransform.GetChild(i);
            Vector3 vPosition = tChildTransform.localPosition;
            // Only x and y change; z keeps its value.
            vPosition.x += i_vOffset.x;
            vPosition.y += i_vOffset.y;
            tChildTransform.localPosition = vPosition;
        }
    }

    private Vector2 GetOffset(EButtonState i_eButtonState)
    {
        Vector2 vOffset = Vector2.zero;
        switch (i_eButtonState)
        {
            case EButtonState.Highlight:
            {
                // A state whose flag is off contributes zero, so moving into or out of that state
                // shifts nothing.
                vOffset = m_bHighlightOffset ? m_vHighlightOffset : Vector2.zero;
                break;
            }
            case EButtonState.Disabled:
            {
                vOffset = m_bDisabledOffset ? m_vDisabledOffset : Vector2.zero;
                break;
            }
            case EButtonState.Pressed:
            {
                vOffset = m_bPressedOffset ? m_vPressedOffset : Vector2.zero;
                break;
            }
            default:
            break;
        }
        return vOffset;
    }


    private EButtonState GetButtonState(Sprite i_tSprite)
    {
        // The checks run in this order, so a sprite shared by several states counts as Highlight
        // before Disabled, then Pressed; a sprite matching none counts as Default.
        if (m_tMyButton.spriteState.highlightedSprite == i_tSprite)
        {
            return EButtonState.Highlight;
        }
        else if (m_tMyButton.spriteState.disabledSprite == i_tSprite)
        {
            return EButtonState.Disabled;
        }
        else if (m_tMyButton.spriteState.pressedSprite == i_tSprite)
        {
            return EButtonState.Pressed;
        }
        return EButtonState.Default;
    }

    private Sprite GetSprite()
    {
        // The override sprite, which sprite-swap sets, takes precedence over the base sprite.
        if (m_tMyButton.image.overrideSprite != null)
        {
            return m_tMyButton.image.overrideSprite;
        }
        return m_tMyButton.image.sprite;
    }

    private bool IsValid()
    {
        if (!(m_bHighlightOffset || m_bDisabledOffset || m_bPressedOffset))
        {
            return false;
        }
        if (m_tMyTransform == null || m_tMyButton == null)
        {
            return false;
        }
        // Other transition types never change the sprite shown, so the state could not be worked
        // out from it.
        if (m_tMyButton.transition != Selectable.Transition.SpriteSwap)
        {
            return false;
        }
        if (m_tMyButton.targetGraphic == null)
        {
            return false;
        }
        if (m_tMyButton.image == null)
        {
            return false;
        }
        return true;
    }
}

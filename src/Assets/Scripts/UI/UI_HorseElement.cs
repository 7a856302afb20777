/*
 * Copies a horse's sprite, color and sizes from the template element that its properties
 * reference, then scales the copy uniformly to fit a given box.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HorseElement : MonoBehaviour
{
    public RectTransform m_tParentTransform;
    public RectTransform m_tHorseTransform;
    public Image m_tHorseImage;

    public UI_HorseProperties HorseProperties { get; private set; }

    public void SetHorse(UI_HorseProperties i_tHorseProperties, float i_fWidth, float i_fHeight)
    {
        UI_HorseElement tHorseElement = i_tHorseProperties.m_tHorseElement;
        m_tParentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tHorseElement.m_tParentTransform.sizeDelta.x);
        m_tParentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tHorseElement.m_tParentTransform.sizeDelta.y);

        m_tHorseTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tHorseElement.m_tHorseTransform.sizeDelta.x);
        m_tHorseTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tHorseElement.m_tHorseTransform.sizeDelta.y);

        // Offset later sets this position to zero, so the horse ends at the parent's origin.
        m_tHorseTransform.localPosition = tHorseElement.m_tHorseTransform.localPosition;
        m_tHorseImage.sprite = tHorseElement.m_tHorseImage.sprite;
        m_tHorseImage.color = tHorseElement.m_tHorseImage.color;

        HorseProperties = i_tHorseProperties;

        ScaleToSize(i_fWidth, i_fHeight);
        Offset();
    }

    /// <summary>
    /// Uses the smaller ratio so both sides fit while keeping the aspect ratio. For example, a 400
    /// by 100 parent fitted to a 200 by 100 box gives ratios of 0.5 and 1, so the scale is 0.5.
    /// </summary>
    private void ScaleToSize(float i_fWidth, float i_fHeight)
    {
        float fScaleX = i_fWidth / m_tParentTransform.sizeDelta.x;
        float fScaleY = i_fHeight / m_tParentTransform.sizeDelta.y;

        float fScale = Mathf.Min(fScaleX, fScaleY);
        Vector3 vScale = new Vector3(fScale, fScale, 1f);
        m_tParentTransform.localScale = vScale;
    }

    private void Offset()
    {
        m_tHorseTransform.localPosition = Vector3.zero;
    }
}

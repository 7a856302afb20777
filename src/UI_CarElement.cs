/*
 * Lays out a car preview by copying sizes, position, sprite and tint from the template element
 * held in the given UI_CarProperties. It then scales the parent uniformly to fit a width-by-height
 * box and places the car image at the parent's origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CarElement : MonoBehaviour
{
    public RectTransform m_tParentTransform;
    public RectTransform m_tCarTransform;
    public Image m_tCarImage;

    public UI_CarProperties CarProperties { get; private set; }

    public void SetCar(UI_CarProperties i_tCarProperties, float i_fWidth, float i_fHeight)
    {
        UI_CarElement tCarElement = i_tCarProperties.m_tCarElement;

        m_tParentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tCarElement.m_tParentTransform.sizeDelta.x);
        m_tParentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tCarElement.m_tParentTransform.sizeDelta.y);

        m_tCarTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tCarElement.m_tCarTransform.sizeDelta.x);
        m_tCarTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tCarElement.m_tCarTransform.sizeDelta.y);

        m_tCarTransform.localPosition = tCarElement.m_tCarTransform.localPosition;

        m_tCarImage.sprite = tCarElement.m_tCarImage.sprite;
        m_tCarImage.color = tCarElement.m_tCarImage.color;

        CarProperties = i_tCarProperties;

        ScaleToSize(i_fWidth, i_fHeight);

        Offset();
    }

    private void ScaleToSize(float i_fWidth, float i_fHeight)
    {
        // The smaller ratio wins, so neither side exceeds the box. Example: a 200×100 parent
        // fitted into 100×100 gives ratios 0.5 and 1, so the scale is 0.5.
        float fWidthRatio = i_fWidth / m_tParentTransform.sizeDelta.x; 
        float fHeightRatio = i_fHeight / m_tParentTransform.sizeDelta.y;
        float fRatio = Mathf.Min(fWidthRatio, fHeightRatio);

        Vector3 vRatio = new Vector3(fRatio, fRatio, 1.0f);
        m_tParentTransform.localScale = vRatio;
    }

    private void Offset()
    {
        // Replaces the position copied from the template in SetCar.
        m_tCarTransform.localPosition = Vector3.zero;
    }
}

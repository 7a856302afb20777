/*
 * Moves a target UI element to the sibling index just past this object's, so that it draws over
 * this object, and can return it to its stored index. With m_bAutomatic set, enabling and
 * disabling do both.
 */
using UnityEngine;

public class UI_ForceToDrawAfter : MonoBehaviour
{
    public RectTransform m_tTargetRectTransform;
    public bool m_bAutomatic;

    private RectTransform m_tMyTransform;
    private int m_iOldIndex;
    private bool m_bMoved;

    private void Awake()
    {
        m_tMyTransform = GetComponent<RectTransform>();
    }

    public void After()
    {
        m_iOldIndex = m_tTargetRectTransform.GetSiblingIndex();

        int iMyIndex = m_tMyTransform.GetSiblingIndex();
        // For example, with this object at index 3 the target goes to 4.
        m_tTargetRectTransform.SetSiblingIndex(iMyIndex + 1);

        m_bMoved = true;
    }

    public void ReInit()
    {
        if (m_bMoved)
        {
            m_tTargetRectTransform.SetSiblingIndex(m_iOldIndex);
            m_bMoved = false;
        }
    }

    private void OnEnable()
    {
        if (m_bAutomatic)
        {
            After();
        }
    }

    private void OnDisable()
    {
        if (m_bAutomatic)
        {
            ReInit();
        }
    }
}

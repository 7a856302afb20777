/*
 * Per-car configuration for the shop UI: store data, prices, gacha probability, theme and unlock
 * state, plus the images tinted by SetColor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class UI_CarProperties : MonoBehaviour
{
    [Header("DO NOT TOUCH!")]
    public ProductType m_eProductType;
    public string m_sPrefabName;
    public string m_sIapName;
    public string m_sStoreCashCost;
    
    [Header("Touch... :)")]
    public UI_CarElement m_tCarElement;
    public Image[] m_tImages;
    public EThemeType m_eThemeType;
    public string m_sName;
    public string m_sDescription;
    public float m_fGatchaProbability;
    public string m_sCashCost;
    public int m_iCoinCost;
    public int m_iStoreBonus;
    public int m_iOfferBonus;
    public bool m_bInAppPurchase;
    public bool m_bUnlocked;
    public bool m_bCanTrial;

    /// <summary>
    /// Prefers the price set from the store, and falls back to m_sCashCost when m_sStoreCashCost is
    /// null or empty.
    /// </summary>
    public string CashCost
    {
        get
        {
            if (!string.IsNullOrEmpty(m_sStoreCashCost))
            {
                return m_sStoreCashCost;
            }
            return m_sCashCost;
        }
    }

    /// <summary>
    /// Syncs unlock state with saved data. A saved unlock sets m_bUnlocked. A car marked unlocked
    /// in the inspector but not in the save is unlocked through UI_Controller.
    /// </summary>
    public void Init()
    {
        if (!SaveData.Instance.IsUnlocked(m_sPrefabName))
        {
            if (m_bUnlocked)
            {
                UI_Controller.Instance.UnlockCharacter(m_sPrefabName);
            }
        }
        else
        {
            m_bUnlocked = true;
        }
    }

    public void SetColor(Color i_tColor)
    {
        foreach (var tImage in m_tImages)
        {
            tImage.color = i_tColor;
        }
    }

    /// <summary>
    /// Grows the array by one and appends the image. For example, three images become a new array
    /// of four with the new image last. A null array becomes a one-element array.
    /// </summary>
    public void AddImage(Image i_tImage)
    {
        if (m_tImages != null)
        {
            int iIndex = m_tImages.Length;
            Image[] tImages = new Image[iIndex + 1];
            m_tImages.CopyTo(tImages, 0);
            tImages[iIndex] = i_tImage;
            m_tImages = tImages;
        }
        else
        {
            m_tImages = new Image[1];
            m_tImages[0] = i_tImage;
        }
    }

    /// <summary>
    /// After this, the next AddImage starts a fresh one-element array.
    /// </summary>
    public void ClearImages()
    {
        m_tImages = null;
    }
}

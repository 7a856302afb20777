/*
 * Holds inspector-set data for one selectable entry: costs, bonuses, gatcha probability, theme,
 * rarity, prefab and unlock state, plus the images it tints. CashCost prefers a price string from
 * the store over the set one. Init reconciles the unlock flag with save data. AddImage and
 * ClearImages maintain the image array that SetColor paints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class UI_HorseProperties : MonoBehaviour
{
    [Header("DO NOT TOUCH!")]
    public ProductType m_eProductType;
    public String m_sPrefabName;
    public String m_sIapName;
    public String m_sStoreCashCost;

    [Header("Touch... :)")]
    public UI_HorseElement m_tHorseElement;
    public Image[] m_tImages;
    public EThemeType m_eThemeType;
    public String m_sName;
    public String m_sDescription;
    public float m_fGatchaProbability;
    public string m_sCashCost;
    public int m_iCoinCost;
    public int m_iStoreBonus;
    public int m_iOfferBonus;
    public bool m_bInAppPurchase;
    public bool m_bUnlocked;
    public bool m_bCanTrial;
    public bool m_bDonutDoubler;
    public GameObject carPrefab;
    public int m_iRarity;
    
    public String CashCost
    {
        get
        {
            // A null or empty store price falls back to m_sCashCost.
            if (!String.IsNullOrEmpty(m_sStoreCashCost))
            {
                return m_sStoreCashCost;
            }

            return m_sCashCost;
        }
    }

    public void Init()
    {
        // If save data has no unlock yet but the entry starts unlocked, the controller is asked to
        // unlock it. A saved unlock sets the flag, and nothing here clears it.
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
        // This throws after ClearImages, since the array is then null.
        foreach (Image tImage in m_tImages)
        {
            tImage.color = i_tColor;
        }
    }

    public void AddImage(Image i_tImage)
    {
        if (m_tImages != null)
        {
            int iLength = m_tImages.Length;

            Image[] tImages = new Image[iLength + 1];
            m_tImages.CopyTo(tImages, 0);
            tImages[iLength] = i_tImage;
            m_tImages = tImages;
        }
        else
        {
            m_tImages = new Image[1];
            m_tImages[0] = i_tImage;
        }
    }

    public void ClearImages()
    {
        m_tImages = null;
    }
}

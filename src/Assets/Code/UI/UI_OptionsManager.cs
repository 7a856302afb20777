/*
 * Drives the options screen: on enable it reads each saved setting and shows it, and each public
 * handler flips one setting in SaveData and redraws its button. Music, sound effects and
 * vibrations go through SetOptionState, which swaps sprites, while notifications switch between
 * the button's first two children. The music and sound toggles also set their volume to full or to
 * zero. It can also restore purchases through StoreManager, unlock the matching character, and
 * open a link.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_OptionsManager : UI_BaseManager 
{
    /// <summary>
    /// TOption is a struct, so Toggle and SetOptionState receive copies. Button, Image and Sprite
    /// are references, though, so the sprite changes reach the real components.
    /// </summary>
    [System.Serializable]
    public struct TOption
    {
        public Button m_tButton;
        public Image m_tImage;
        public Sprite m_tDisabledSprite;
        public Sprite m_tEnabledSprite;
        /// <summary>
        /// When true, the button's own background and pressed sprite also swap between the enabled
        /// and disabled pairs below.
        /// </summary>
        public bool m_bBackground;
    }
    
    public TOption m_tNotifications;
    public TOption m_tMusic;
    public TOption m_tSfx;
    public TOption m_tVibrations;

    // Button backgrounds
    public Sprite m_tDisabledDefault;
    public Sprite m_tDisabledPressed;
    public Sprite m_tEnabledDefault;
    public Sprite m_tEnabledPressed;

    public Text m_tVersionText;

    public float m_fFadeTime;
    private float m_fTimer = 0.0f;

    
    public override void DoOnEnable()
    {
        bool bNotifications = SaveData.Instance.GetBool(ESaveDataKeyBool.Notifications);
        // Child 0 is shown when notifications are on and child 1 when they are off;
        // ToggleNotifications keeps the same mapping.
        m_tNotifications.m_tButton.transform.GetChild(0).gameObject.SetActive(bNotifications);
        m_tNotifications.m_tButton.transform.GetChild(1).gameObject.SetActive(!bNotifications);

        SetOptionState(ESaveDataKeyBool.Music, m_tMusic);
		SetOptionState(ESaveDataKeyBool.Sfx, m_tSfx);
        SetOptionState(ESaveDataKeyBool.Vibrates, m_tVibrations);
        m_tVersionText.text = "Ver. " + Application.version;

        base.DoOnEnable();
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
    }

    /// <summary>
    /// Flips the saved value first and then redraws from SaveData, so the visuals follow what was
    /// stored.
    /// </summary>
    private void Toggle(ESaveDataKeyBool i_eKey, TOption i_tOption)
    {
        bool bValue = SaveData.Instance.GetBool(i_eKey);
        SaveData.Instance.SetBool(i_eKey, !bValue);
        SetOptionState(i_eKey, i_tOption);
    }

    private void SetOptionState(ESaveDataKeyBool i_eKey, TOption i_tOption)
    {
        if (!SaveData.Instance.GetBool(i_eKey))
        {
            if (i_tOption.m_bBackground)
            {
                i_tOption.m_tButton.image.sprite = m_tDisabledDefault;
                // SpriteState is a struct, so it is copied out, changed and assigned back for the
                // new pressed sprite to take effect.
                SpriteState tState = i_tOption.m_tButton.spriteState;
                tState.pressedSprite = m_tDisabledPressed;
                i_tOption.m_tButton.spriteState = tState;
            }
            i_tOption.m_tImage.sprite = i_tOption.m_tDisabledSprite;
        }
        else
        {
            if (i_tOption.m_bBackground)
            {
                i_tOption.m_tButton.image.sprite = m_tEnabledDefault;
                SpriteState tState = i_tOption.m_tButton.spriteState;
                tState.pressedSprite = m_tEnabledPressed;
                i_tOption.m_tButton.spriteState = tState;
            }
            i_tOption.m_tImage.sprite = i_tOption.m_tEnabledSprite;
        }
    }

    public void OpenURL(string theURL)
    {
        Application.OpenURL(theURL);
    }

    public void ToggleNotifications()
    {
        bool bValue = SaveData.Instance.GetBool(ESaveDataKeyBool.Notifications);
        SaveData.Instance.SetBool(ESaveDataKeyBool.Notifications, !bValue);
        // Uses the new value, !bValue, with the same child mapping as DoOnEnable.
        m_tNotifications.m_tButton.transform.GetChild(0).gameObject.SetActive(!bValue);
        m_tNotifications.m_tButton.transform.GetChild(1).gameObject.SetActive(bValue);
    }

    public void ToggleMusic()
    {
        Toggle(ESaveDataKeyBool.Music, m_tMusic);
        bool bValue = SaveData.Instance.GetBool(ESaveDataKeyBool.Music);
        // The volume is all or nothing: 1 when the setting is on and 0 when it is off.
        AudioHandler.Instance.SetMusicVolume(bValue ? 1.0f : 0.0f);
    }

    public void ToggleSfx()
    {
        Toggle(ESaveDataKeyBool.Sfx, m_tSfx);
        bool bValue = SaveData.Instance.GetBool(ESaveDataKeyBool.Sfx);
        AudioHandler.Instance.SetSFXVolume(bValue ? 1.0f : 0.0f);
    }

    public void ToggleVibrations()
    {
        Toggle(ESaveDataKeyBool.Vibrates, m_tVibrations);
    }

    public void RestorePurchases()
    {
        // restore purchases
        StoreManager.Instance.SetPurchaseCallback(RestoreCharacterCallback);
        // The callback is registered before the restore starts, so each result the restore reports
        // reaches RestoreCharacterCallback.
        StoreManager.Instance.RestorePurchases();
    }

    // purchase callback for restore purchases
    public void RestoreCharacterCallback(EStoreResult i_eStoreResult, string i_sID)
    {
        // Both success and already purchased restore the character; failures and any other results
        // are ignored.
        switch(i_eStoreResult)
        {
            case EStoreResult.AlreadyPurchased:
            case EStoreResult.Success:
                RestoreCharacter("Csh", i_sID);
                break;
            case EStoreResult.Failed:
                break;
            default:
                break;
        }
    }

    public void RestoreCharacter(string i_sType, string i_sID)
    {
        // Returns without any change when no store screen exists in the scene or no entry matches
        // the ID.
        UI_CharacterStoreManager tStore = GameObject.FindObjectOfType<UI_CharacterStoreManager>();
        if (tStore == null)
        {
            return;
        }

        UI_CharacterStoreManager.TCharacterStoreObject tStoreObject = null;
        // IAP names are compared ignoring case. The loop does not stop at a match, so when several
        // entries match, the last one is used.
        for (int i = 0; i < tStore.m_tCharacterStoreObjects.Count; ++i)
        {
            if (string.Compare(tStore.m_tCharacterStoreObjects[i].m_tHorsePropertiesObject.m_sIapName, i_sID, true) == 0)
            {
                tStoreObject = tStore.m_tCharacterStoreObjects[i];
            }
        }

        if (tStoreObject == null)
        {
            return;
        }

        UI_HorseProperties tProperties = tStoreObject.m_tHorsePropertiesObject;
        // For "Csh" restores, owning the character also turns off ads, and a character with
        // m_bDonutDoubler also grants the doubler.
        if (i_sType == "Csh")
        {
            SaveData.Instance.SetBool(ESaveDataKeyBool.NoAds, true);

            if (tProperties.m_bDonutDoubler)
            {
                SaveData.Instance.SetBool(ESaveDataKeyBool.OwnsDoubler, true);
            }
        }

        // unlock character
        UI_Controller.Instance.UnlockCharacter(tProperties.m_sPrefabName);
    }

    public void DebugCoins()
    {
        // Adds 1000 coins only in development builds.
        if (Debug.isDebugBuild)
        {
            SaveData.Instance.IncrementInt(ESaveDataKeyInt.Coins, 1000);
        }
    }
}

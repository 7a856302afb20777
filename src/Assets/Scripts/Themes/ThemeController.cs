/*
 * Swaps the visual theme of a scene. It finds the theme entry matching a requested type, loads
 * that theme's ThemePiece assets from Resources, and copies sprites, masks, colours, particle
 * materials and cloud layout onto several targets: live ThemeObject instances, prefab components
 * collected at Start, and the particle, crowd and cloud controllers. ThemeObject instances
 * register and unregister themselves through AddThemeObject and RemoveThemeObject via the static
 * Instance. Both public ChangeTheme overloads take the full path. The private method's other path
 * only resets cloud prefabs before updating the prefab components.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThemeController : MonoBehaviour
{
    /// <summary>
    /// One inspector-editable theme entry. Its type is the lookup key, and every other field is
    /// pushed to controllers and prefabs when the theme becomes active.
    /// </summary>
    [System.Serializable]
    public class TTheme
    {
        public EThemeType m_eThemeType;
        public ECloudPositionPivot m_eCloudPositionPivot;
        public float m_fCloudYPositionOffset;
        public Vector2 m_vCloudScale;
        public Color m_tCrowdFrontColor;
        public Color m_tCrowdMidFrontColor;
        public Color m_tCrowdMidBackColor;
        public Color m_tCrowdBackColor;
        public Material m_tCloudParticle;
        public Material m_tCrowdParticle;
        public Material m_tWaterParticle;
        public Material m_tBushParticle;
        /// <summary>
        /// Resources folder path passed to Resources.LoadAll to fetch this theme's ThemePiece
        /// assets.
        /// </summary>
        public string m_sPath;
    }

    /// <summary>
    /// Roots whose children, inactive ones included, are scanned in Start for prefab components to
    /// retheme.
    /// </summary>
    public Transform[] m_tThemePrefabs;
    public TTheme[] m_tThemes;

    public ParticleController m_tParticleController;
    public CrowdController m_tCrowdController;
    public CloudController m_tCloudController;

    /// <summary>
    /// Filled once in Start from m_tThemePrefabs. Every theme change updates these along with the
    /// live objects.
    /// </summary>
    private List<ParticleObject> m_tParticleObjectPrefabs;
    private List<CrowdObject> m_tCrowdObjectPrefabs;
    private List<CloudObject> m_tCloudObjectPrefabs;
    private List<ThemeObject> m_tThemeObjectPrefabs;
    /// <summary>
    /// Live ThemeObject instances, added by their own Awake and removed in their OnDestroy.
    /// </summary>
    private List<ThemeObject> m_tThemeObjects;

    public static ThemeController Instance { get; private set; }

    /// <summary>
    /// Currently applied theme. It starts at the enum's default value, so a first request for that
    /// same value returns without doing anything.
    /// </summary>
    private EThemeType m_eThemeType;

    private void Awake()
    {
        m_tParticleObjectPrefabs = new List<ParticleObject>();
        m_tCrowdObjectPrefabs = new List<CrowdObject>();
        m_tCloudObjectPrefabs = new List<CloudObject>();
        m_tThemeObjectPrefabs = new List<ThemeObject>();
        m_tThemeObjects = new List<ThemeObject>();
        // ThemeObject reaches this controller only through Instance, so Instance must be set
        // before any ThemeObject's Awake runs.
        Instance = this;
    }

    private void Start()
    {
        foreach (var tThemePrefab in m_tThemePrefabs)
        {
            // Passing true includes components on disabled children as well.
            ParticleObject[] tParticleObjects = tThemePrefab.GetComponentsInChildren<ParticleObject>(true);
            foreach (var tParticleObject in tParticleObjects)
            {
                m_tParticleObjectPrefabs.Add(tParticleObject);
            }
            CrowdObject[] tCrowdObjects = tThemePrefab.GetComponentsInChildren<CrowdObject>(true);
            foreach (var tCrowdObject in tCrowdObjects)
            {
                m_tCrowdObjectPrefabs.Add(tCrowdObject);
            }
            CloudObject[] tCloudObjects = tThemePrefab.GetComponentsInChildren<CloudObject>(true);
            foreach (var tCloudObject in tCloudObjects)
            {
                m_tCloudObjectPrefabs.Add(tCloudObject);
            }
            ThemeObject[] tThemeObjects = tThemePrefab.GetComponentsInChildren<ThemeObject>(true);
            foreach (var tThemeObject in tThemeObjects)
            {
                m_tThemeObjectPrefabs.Add(tThemeObject);
            }
        }
    }

    public void RemoveThemeObject(ThemeObject i_tThemeObject)
    {
        m_tThemeObjects.Remove(i_tThemeObject);
    }

    public void AddThemeObject(ThemeObject i_tThemeObject)
    {
        m_tThemeObjects.Add(i_tThemeObject);
    }

    /// <summary>
    /// Returns early when the theme is already active or when no entry matches. Pieces are matched
    /// to objects on both piece type and index. An object with no matching piece keeps its current
    /// sprite, and a piece without a mask leaves the mask renderers unchanged.
    /// </summary>
    private void ChangeTheme(EThemeType i_eThemeType, bool i_bAll)
    {
        if (m_eThemeType == i_eThemeType)
        {
            return;
        }
        TTheme tTheme = null;
        foreach (var theme in m_tThemes)
        {
            if (theme.m_eThemeType == i_eThemeType)
            {
                tTheme = theme;
                break;
            }
        }
        if (tTheme == null)
        {
            return;
        }
        // Loads every ThemePiece under the theme's path. An empty result leaves all sprites and
        // colours as they were, while controllers and prefabs still receive the new settings.
        ThemePiece[] tThemePieces = Resources.LoadAll<ThemePiece>(tTheme.m_sPath);
        if (i_bAll)
        {
            foreach (var tThemeObject in m_tThemeObjects)
            {
                foreach (var tThemePiece in tThemePieces)
                {
                    if (tThemeObject.m_ePieceType == tThemePiece.m_ePieceType && tThemeObject.m_iIndex == tThemePiece.m_iIndex)
                    {
                        if (tThemePiece.m_tMask != null)
                        {
                            tThemeObject.SetMaskSprite(tThemePiece.m_tMask);
                        }
                        tThemeObject.SetSprite(tThemePiece.m_tSprite);
                        tThemeObject.SetColor(tThemePiece.m_tColor);
                    }
                }
            }
            m_tParticleController.SetThemeProperties(tTheme.m_tCloudParticle, tTheme.m_tCrowdParticle, tTheme.m_tWaterParticle, tTheme.m_tBushParticle);
            m_tCrowdController.SetThemeProperties(tTheme.m_tCrowdFrontColor, tTheme.m_tCrowdMidFrontColor, tTheme.m_tCrowdMidBackColor, tTheme.m_tCrowdBackColor);
            m_tCloudController.SetThemeProperties(tTheme.m_eCloudPositionPivot, tTheme.m_fCloudYPositionOffset, tTheme.m_vCloudScale);
            // On the full path, cloud prefabs get SetProperties. On the other path they get
            // ResetCloud instead.
            foreach (var tCloudObject in m_tCloudObjectPrefabs)
            {
                tCloudObject.SetProperties(tTheme.m_eCloudPositionPivot, tTheme.m_fCloudYPositionOffset, tTheme.m_vCloudScale);
            }
        }
        else
        {
            foreach (var tCloudObject in m_tCloudObjectPrefabs)
            {
                tCloudObject.ResetCloud(tTheme.m_eCloudPositionPivot, tTheme.m_fCloudYPositionOffset, tTheme.m_vCloudScale);
            }
        }
        foreach (var tThemeObject in m_tThemeObjectPrefabs)
        {
            foreach (var tThemePiece in tThemePieces)
            {
                if (tThemeObject.m_ePieceType == tThemePiece.m_ePieceType && tThemeObject.m_iIndex == tThemePiece.m_iIndex)
                {
                    if (tThemePiece.m_tMask != null)
                    {
                        tThemeObject.SetMaskSprite(tThemePiece.m_tMask);
                    }
                    tThemeObject.SetSprite(tThemePiece.m_tSprite);
                    tThemeObject.SetColor(tThemePiece.m_tColor);
                }
            }
        }
        foreach (var tParticleObject in m_tParticleObjectPrefabs)
        {
            tParticleObject.SetProperties(tTheme.m_tCloudParticle, tTheme.m_tCrowdParticle, tTheme.m_tWaterParticle, tTheme.m_tBushParticle);
        }
        foreach (var tCrowdObject in m_tCrowdObjectPrefabs)
        {
            tCrowdObject.SetProperties(tTheme.m_tCrowdFrontColor, tTheme.m_tCrowdMidFrontColor, tTheme.m_tCrowdMidBackColor, tTheme.m_tCrowdBackColor);
        }
        // Clears the local reference so the loaded pieces are not held by this array when unused
        // assets are unloaded.
        tThemePieces = null;
        Resources.UnloadUnusedAssets();
        // Recorded only after a successful switch, so a missing theme entry leaves the current
        // type unchanged.
        m_eThemeType = i_eThemeType;
    }

    public void ChangeTheme(EThemeType i_eThemeType)
    {
        ChangeTheme(i_eThemeType, true);
    }

    /// <summary>
    /// Steps to the next enum value and wraps from the sentinel Noof back to Racing. For example,
    /// when the current value is the one just before Noof, the next call selects Racing.
    /// </summary>
    public void ChangeTheme()
    {
        EThemeType eThemeType = m_eThemeType + 1;
        if (eThemeType == EThemeType.Noof)
        {
            eThemeType = EThemeType.Racing;
        }
        ChangeTheme(eThemeType);
    }
}

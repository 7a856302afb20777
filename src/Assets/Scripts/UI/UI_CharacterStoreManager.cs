/*
 * Runs a looping horizontal carousel of car entries alongside a rotatable 3D shop car, and handles
 * buying and selecting cars. Awake calls PopulateList once to copy each prefab into the content
 * panel and measure the slot width, total loop width and centre offset; every later method relies
 * on those values. On each frame DoUpdate reads the press, moves the panel by drag, flick or snap,
 * and then treats the entry nearest the centre as the current one, refreshing text, buttons and
 * the shop car when it changes. Coin purchases, store callbacks and debug buys all end in
 * BuyCharacter, which unlocks the car and switches the player to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Purchasing;
using UnityShared.Localisation;
using UnityShared.Analytics;

public class UI_CharacterStoreManager : UI_BaseManager
{
    /// <summary>
    /// Lets GetBestHorseRectTransform limit its candidates to entries on one side of the centre
    /// slot; None means no limit.
    /// </summary>
    private enum ESnapDirection
    {
        Left,
        Right,
        None
    }

    /// <summary>
    /// Pairs each instantiated copy's properties component with its RectTransform: scrolling moves
    /// the transform, and the info and purchase code read the properties.
    /// </summary>
    public class TCharacterStoreObject
    {
        public UI_HorseProperties m_tHorsePropertiesObject;
        public RectTransform      m_tRectTransform;
    }

    public bool SwappedChar = false;
    public string CurrentCar = "";
    public TheLogic logic;

    public ResultsPromoController resultsPromoCont;
    /// <summary>
    /// While true, ProcessHold ignores presses and UpdateCharacterInfo leaves the description and
    /// buttons unchanged.
    /// </summary>
    public bool DoingGatcha = false;
    /// <summary>
    /// Recounted only by SetProgressText, so analytics events built between recounts carry the last
    /// counted value.
    /// </summary>
    private int ownedCars;

    /// <summary>
    /// Per-frame spin input applied in RotateCar; lastSpeed keeps the value at release so the spin
    /// can ease out from it.
    /// </summary>
    private float theSpeed;
    private float lastSpeed;
    private bool isDragging;
    /// <summary>
    /// When true, a press scrolls the carousel instead of spinning the car; ProcessUp clears it on
    /// every release.
    /// </summary>
    public bool bStartedDragOnBar = false;

    public bool bHasUnlockedAllGatchaCars = false;

    public List<UI_HorseProperties> m_tAllHorseProperties;

    /// <summary>
    /// Moved to the end of the sibling order after layout so they draw above the entries.
    /// </summary>
    public RectTransform[] m_tArrows;

    public Color m_tNotUnlockedColor;
    public Color m_tUnlockedColor;
    public Color m_tSelectedColorUnlocked;
    public Color m_tSelectedColorNotUnlocked;

    public RectTransform m_tContentPanel;
    public GameObject m_tPlayButton;
    public GameObject m_tBuyButton;

    public GameObject buttonSubtitleObject;
    public string buySubtitleString;
    public string ownedSubtitleString;

    public Text m_tBuyButtonText;
    public Text m_tItemDescription;
    public Text m_tItemName;

    /// <summary>
    /// World point projected through m_tCamera to find the canvas position of the centre slot and
    /// the panel's height.
    /// </summary>
    public Vector2 m_vWorldPositionOffset;

    /// <summary>
    /// Multiplies the selected scale to give the scale of every entry that isn't centred.
    /// </summary>
    public float m_fScaleModifier;
    /// <summary>
    /// Added to the slot width for arrow steps, so one step overshoots a slot and the snap then
    /// settles on the neighbour.
    /// </summary>
    public float m_fPadding;
    public float m_fVerticalPadding;

    /// <summary>
    /// Screen distance from the press point a drag must exceed before it counts as scrolling.
    /// </summary>
    public float m_fMoveThreshold;
    /// <summary>
    /// Flick speed below which the flick ends and snapping starts; also part of the snap smoothing
    /// time.
    /// </summary>
    public float m_fSnapThreshold;
    public float m_fSnapSpeed;
    /// <summary>
    /// Scales the last frame's drag delta into the flick velocity on release.
    /// </summary>
    public float m_fMomentum;
    /// <summary>
    /// Amount the flick velocity loses per second.
    /// </summary>
    public float m_fFriction;
    /// <summary>
    /// Fraction of the widest entry added as a gap, e.g. 0.1 turns a 200-wide entry into a 220
    /// slot.
    /// </summary>
    public float m_fSpacing;
    public int   m_iCoins;
    public Camera m_tCamera;
    public Canvas m_tCanvas;
    public Material NotOwnedMaterial;

    public List < TCharacterStoreObject > m_tCharacterStoreObjects;
    public TCharacterStoreObject          m_tCurrentCharacterStoreObject;

    /// <summary>
    /// Half the loop length; UpdateMove wraps entries back into the range from minus to plus this
    /// value.
    /// </summary>
    private float m_fHalfTotalWidth;
    private float m_fTotalWidth;
    private float m_fItemWidth;
    /// <summary>
    /// Canvas x of the centre slot, where the selected entry comes to rest.
    /// </summary>
    private float m_fOffsetPosition;

    private RectTransform m_tCanvasRectTransform;

    /// <summary>
    /// Taken from the entry that matches the saved car on the first PopulateList call; the selected
    /// entry gets m_vStartingScale and all others get m_vModifiedScale.
    /// </summary>
    private Vector3 m_vModifiedScale;
    private Vector3 m_vStartingScale;

    /// <summary>
    /// Screen x values of the press: starting is where it began, and current minus last gives the
    /// movement in the latest frame.
    /// </summary>
    private float m_fStartingPosition;
    private float m_fCurrentPosition;
    private float m_fLastPosition;

    /// <summary>
    /// Flick velocity in canvas units per frame; while snapping it also serves as SmoothDamp's
    /// velocity state.
    /// </summary>
    private float m_fVelocity;

    private bool m_bScrollMovement;
    private bool m_bScrollFlick;
    private int m_iFingerId;
    private bool m_bInit;

    public GameObject spinnyShine;

    /// <summary>
    /// Direction for ScaleCar: true grows the shop car from 0 to targetScale, false shrinks it and
    /// then destroys it.
    /// </summary>
    public bool bEnlarging = false;
    private float currEnlargeTime = 0;
    private float percentageComplete = 0;
    private float currScale = 0;
    public float enlargeTime = 1f;
    public float targetScale = 80f;

    public float rotationSpeed = 2.5f;
    public float lerpSpeed = .4f;
    /// <summary>
    /// Ease-out progress from 0 to 1; DoUpdate stops calling RotateCar once it is exactly 1 and no
    /// drag is active. Starting at 1.25 gives one more RotateCar call, which lerps with t above 1
    /// to a speed of 0 and clamps this back to 1.
    /// </summary>
    private float movementDamping = 1.25f;

    // Localisation
    public string progressTextLocalisation;
    /// <summary>
    /// Optional; SetProgressText checks it for null before writing.
    /// </summary>
    public Text progressText;

    public PopUpGenericController popUpCont;


    /// <summary>
    /// Clears the scroll state so a flick left over from an earlier visit doesn't continue, then
    /// lets PopulateList centre the saved car before either override below.
    /// </summary>
    public override void DoOnEnable()
    {
        m_fStartingPosition = 0.0f;
        m_fCurrentPosition = 0.0f;
        m_fLastPosition = 0.0f;
        m_fVelocity = 0.0f;
        m_bScrollMovement = false;
        m_bScrollFlick = false;
        PopulateList();

        // set starting index
        if (resultsPromoCont.bJustViewedDoubler)
        {
            // After the doubler promo was viewed, the doubler entry is centred.
            // SetScrollerPosition writes its index into logic.currentShopCarNum, which the SwapCar
            // call below reads.
            int doubleIndex = GetDonutDoublerCarIndex();
            SetScrollerPosition(doubleIndex);
        }
        else
        {
            // A pending promo car is centred with the purchase flag set, so its cash purchase
            // starts at once; the name is cleared so the next enable doesn't repeat it.
            int carIndex = GetCarIndex(resultsPromoCont.sCarToShow);
            if (carIndex >= 0)
            {
                SetScrollerPosition(carIndex, true);
                resultsPromoCont.sCarToShow = string.Empty;
            }
        }

        // The shop car is swapped before UpdateCharacterInfo, which tints logic.currentShopCar's
        // renderer when the selected car is locked.
        logic.SwapCar(TheLogic.CarType.e_Shop, logic.currentShopCarNum);

        // Starts the grow-in: ScaleCar lerps the shop car from 0 to targetScale over enlargeTime
        // seconds.
        bEnlarging = true;
        StartCoroutine(ScaleCar());

        UpdateCharacterInfo(m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject);
        SetProgressText();
        base.DoOnEnable();
    }

    /// <summary>
    /// Counts unlocked entries over the instantiated copies and divides by the prefab count; the
    /// two match because PopulateList makes one copy per prefab. With 3 unlocked out of 10 the text
    /// reads "3/10 " followed by the translated label.
    /// </summary>
    private void SetProgressText()
    {
        ownedCars = 0;
        foreach (UI_CharacterStoreManager.TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            if (tCharacterStoreObject.m_tHorsePropertiesObject.m_bUnlocked)
                ownedCars++;
        }

        int maxCars = m_tAllHorseProperties.Count;
        if (progressText)
        {
            progressText.text = ownedCars.ToString() + "/" + maxCars.ToString() + " " + LocalisationManager.Get().GetTranslation(progressTextLocalisation);
        }
    }

    /// <summary>
    /// Returns the number of unlocked entries and gives the total entry count through the out
    /// parameter.
    /// </summary>
    public int CalcNumUnlockedCars(out int o_totalCarsAvailable)
    {
        int numUnlocked = 0;
        int count = 0;

        foreach (UI_CharacterStoreManager.TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            UI_HorseProperties tHorsePropertiesObject = tCharacterStoreObject.m_tHorsePropertiesObject;
            if (tHorsePropertiesObject.m_bUnlocked)
            {
                ++numUnlocked;
            }
            count++;
        }
        o_totalCarsAvailable = count;
        return numUnlocked;
    }

    /// <summary>
    /// Counts only entries that aren't the doubler. If every one is unlocked, it sets the flag and
    /// writes 0 to the saved coin total; with no such entries, 0 &gt;= 0 also sets it.
    /// </summary>
    public void CheckUnlockedAllGatchaCars()
    {
        int numUnlocked = 0;
        int count = 0;

        foreach (UI_CharacterStoreManager.TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            UI_HorseProperties tHorsePropertiesObject = tCharacterStoreObject.m_tHorsePropertiesObject;
            if (!tHorsePropertiesObject.m_bDonutDoubler)
            {
                count++;
                if (tHorsePropertiesObject.m_bUnlocked)
                {
                    ++numUnlocked;
                }
            }
        }

        if (numUnlocked >= count)
        {
            bHasUnlockedAllGatchaCars = true;
            SaveData.Instance.SetInt(ESaveDataKeyInt.Coins, 0);
        }
        else
        {
            bHasUnlockedAllGatchaCars = false;
        }
    }

    /// <summary>
    /// Matches by display name rather than prefab name; the loop doesn't break, so the last
    /// matching entry decides, and no match gives false.
    /// </summary>
    public bool CheckIfCarIsUnlocked(UI_HorseProperties carToCheck)
    {
        bool isUnlocked = false;

        foreach (UI_CharacterStoreManager.TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            UI_HorseProperties tHorsePropertiesObject = tCharacterStoreObject.m_tHorsePropertiesObject;
            if (tHorsePropertiesObject.m_sName == carToCheck.m_sName)
            {
                isUnlocked = tHorsePropertiesObject.m_bUnlocked;
            }
        }

        return isUnlocked;
    }

    /// <summary>
    /// Index of the first entry flagged as the doubler, or -1 if none is.
    /// </summary>
    public int GetDonutDoublerCarIndex()
    {
        int index = -1;

        foreach (UI_CharacterStoreManager.TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            UI_HorseProperties tHorsePropertiesObject = tCharacterStoreObject.m_tHorsePropertiesObject;
            if (tHorsePropertiesObject.m_bDonutDoubler)
            {
                index = m_tCharacterStoreObjects.IndexOf(tCharacterStoreObject);
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Exact, case-sensitive prefab-name match; -1 when nothing matches.
    /// </summary>
    public int GetCarIndex(string sCar)
    {
        foreach (UI_CharacterStoreManager.TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            if (tCharacterStoreObject.m_tHorsePropertiesObject.m_sPrefabName == sCar)
            {
                return m_tCharacterStoreObjects.IndexOf(tCharacterStoreObject);
            }
        }
        return -1;
    }

    /// <summary>
    /// Order matters: input updates the drag positions, UpdatePanel moves the entries with them,
    /// then UpdateInfo picks the entry that is centred after the move.
    /// </summary>
    public override void DoUpdate()
    {
        UpdateInput();
        UpdatePanel();

        UpdateInfo();

        if (movementDamping != 1 || isDragging)
            RotateCar();

        base.DoUpdate();
    }

    /// <summary>
    /// Builds the entries before the first DoOnEnable, so widths and offsets exist; the
    /// PopulateList call in DoOnEnable then takes the re-centre branch.
    /// </summary>
    void Awake()
    {
        PopulateList();
    }


    /// <summary>
    /// Coroutine that advances the progress each frame. Progress can pass 1 on the last frame, but
    /// Mathf.Lerp clamps it: with enlargeTime 1 and 0.3 s frames, the scale goes 24, 48, 72, 80.
    /// The progress fields are reset at the end so the next run starts from zero.
    /// </summary>
    public IEnumerator ScaleCar()
    {

        while (percentageComplete < 1)
        {
            currEnlargeTime += Time.deltaTime;
            percentageComplete = currEnlargeTime / enlargeTime;

            if (bEnlarging)
            {
                currScale = Mathf.Lerp(0, targetScale, percentageComplete);
            }
            else
            {
                // Shrinking shows the shop-car camera for the whole animation; it is turned off
                // again after the car is destroyed.
                if (!logic.shopCarCamera.activeSelf)
                {
                    logic.shopCarCamera.SetActive(true);
                }
                currScale = Mathf.Lerp(targetScale, 0, percentageComplete);
            }

            logic.currentShopCar.transform.localScale = new Vector3(currScale, currScale, currScale);
            yield return null;
        }

        // turn off the car if shrinking
        if (!bEnlarging)
        {
            Destroy(logic.currentShopCar);
            if (logic.shopCarCamera.activeSelf)
            {
                logic.shopCarCamera.SetActive(false);
            }
        }

        currEnlargeTime = 0;
        percentageComplete = 0;
        currScale = 0;
    }

    /// <summary>
    /// Finds the copy whose IAP name matches the product id, ignoring case, and stores the store's
    /// localized price on it, but only for entries marked as in-app purchases.
    /// </summary>
    public void StoreEventCallback(Product i_tProduct)
    {
        UI_HorseProperties tHorsePropertiesObject = GetHorsePropertiesObjectWithIapName(i_tProduct.definition.id);
        if (tHorsePropertiesObject != null)
        {
            if (tHorsePropertiesObject.m_bInAppPurchase)
            {
                tHorsePropertiesObject.m_sStoreCashCost = i_tProduct.metadata.localizedPriceString;
                Debug.Log("tHorsePropertiesObject.m_sStoreCashCost = " + tHorsePropertiesObject.m_sStoreCashCost);
            }
        }
    }

    /// <summary>
    /// Chooses the car to centre: the saved offer car wins unless it is empty or "None", in which
    /// case the saved player car is used. The first call builds and measures the entries; every
    /// call then lays them out around that car.
    /// </summary>
    private void PopulateList()
    {
        string playerCar = SaveData.Instance.GetString(ESaveDataKeyString.Offer, string.Empty);
        if (string.IsNullOrEmpty(playerCar) || string.Compare(playerCar, "None") == 0)
        {
            playerCar = SaveData.Instance.GetString(ESaveDataKeyString.Player, string.Empty);
        }

        float fVerticalPosition = 0.5f * m_fVerticalPadding;

        int startIndex = 0;

        if (!m_bInit)
        {
            // Each prefab is instantiated, so the copies can change while m_tAllHorseProperties
            // keeps the prefabs that the ...Prefab... lookups search.
            m_tCharacterStoreObjects = new List < TCharacterStoreObject >(m_tAllHorseProperties.Count);

            float height = float.MinValue;
            m_fItemWidth = float.MinValue;
            for (int iHorsePropertyIndex = 0; iHorsePropertyIndex < m_tAllHorseProperties.Count; ++iHorsePropertyIndex)
            {
                GameObject tHorse = Instantiate(m_tAllHorseProperties[iHorsePropertyIndex].gameObject);
                UI_HorseProperties tHorseProperties = tHorse.GetComponent < UI_HorseProperties >();
                RectTransform tRectTransform = tHorse.GetComponent < RectTransform >();

                TCharacterStoreObject tCharacterStoreObject = new TCharacterStoreObject();
                tCharacterStoreObject.m_tHorsePropertiesObject = tHorseProperties;
                tCharacterStoreObject.m_tRectTransform = tRectTransform;

                m_tCharacterStoreObjects.Add(tCharacterStoreObject);

                // Parented keeping world position, then its local position is zeroed so layout
                // starts from the panel origin.
                tRectTransform.SetParent(m_tContentPanel, true);
                tRectTransform.localPosition = Vector3.zero;

                // Only the entry matching the chosen car provides the two scales, and it also
                // becomes the start index.
                if (string.Compare(tHorseProperties.m_sPrefabName, playerCar) == 0)
                {
                    m_vStartingScale = new Vector3(tRectTransform.localScale.x, tRectTransform.localScale.y, 1);
                    m_vModifiedScale.x = m_vStartingScale.x * m_fScaleModifier;
                    m_vModifiedScale.y = m_vStartingScale.y * m_fScaleModifier;
                    m_vModifiedScale.z = 1.0f;
                    startIndex = iHorsePropertyIndex;
                }

                // Keeps the widest scaled entry, so every slot is wide enough for the largest one.
                m_fItemWidth = Mathf.Max(m_fItemWidth, tRectTransform.sizeDelta.x * tRectTransform.localScale.x);
                height = Mathf.Max(height, tRectTransform.sizeDelta.y * tRectTransform.localScale.y);

                tHorseProperties.Init();
            }

            // Example: widest 200, spacing 0.1 gives a slot of 220; 10 entries give a loop of 2200
            // and a half width of 1100.
            m_fItemWidth += (m_fItemWidth * m_fSpacing);
            m_fTotalWidth = m_fItemWidth * m_tCharacterStoreObjects.Count;
            m_fHalfTotalWidth = 0.5f * m_fTotalWidth;

            m_tCanvasRectTransform = m_tCanvas.GetComponent<RectTransform>();

            float fCanvasHeight = m_tCanvasRectTransform.sizeDelta.y;
            float fCanvasWidth = m_tCanvasRectTransform.sizeDelta.x;

            float fAnchorHeight = 0.5f * fCanvasHeight;
            float fAnchorWidth = 0.5f * fCanvasWidth;

            // Viewport coordinates run from 0 to 1; multiplying by the canvas size and subtracting
            // half measures from the canvas centre. Viewport x 0.5 on a 1080-wide canvas gives 0.
            Vector2 tOffsetViewportPosition = m_tCamera.WorldToViewportPoint(m_vWorldPositionOffset);
            tOffsetViewportPosition.y = tOffsetViewportPosition.y * fCanvasHeight - fAnchorHeight;
            tOffsetViewportPosition.x = tOffsetViewportPosition.x * fCanvasWidth - fAnchorWidth;

            Vector3 tContentAnchoredPosition = m_tContentPanel.anchoredPosition;
            // Panel y is the projected y minus the entries' own y, so an entry placed at
            // fVerticalPosition lands on the projected point.
            tContentAnchoredPosition.y = tOffsetViewportPosition.y + 0.0f - fVerticalPosition;
            m_tContentPanel.anchoredPosition = tContentAnchoredPosition;

            m_fOffsetPosition = tOffsetViewportPosition.x;
        }
        else
        {
            // Later calls reuse the existing copies and measurements and only look for the start
            // index, which stays 0 when nothing matches.
            for (int horsePropertyIndex = 0; horsePropertyIndex < m_tCharacterStoreObjects.Count; ++horsePropertyIndex)
            {
                UI_HorseProperties tHorseProperties = m_tCharacterStoreObjects[horsePropertyIndex].m_tHorsePropertiesObject;

                if (string.Compare(tHorseProperties.m_sPrefabName, playerCar) == 0)
                {
                    startIndex = horsePropertyIndex;
                }
            }
        }

        // Places the start entry on the centre slot and steps the others by one slot. Width 220,
        // start index 2, offset 0 gives x = -440, -220, 0, 220, 440, and so on; UpdateMove wraps
        // any entry beyond the half width later.
        float fStartPosition = -m_fItemWidth * startIndex;
        float fSum = 0.0f;
        for (int iHorsePropertyIndex = 0; iHorsePropertyIndex < m_tCharacterStoreObjects.Count; ++iHorsePropertyIndex)
        {
            RectTransform tRectTransform = m_tCharacterStoreObjects[iHorsePropertyIndex].m_tRectTransform;

            if (startIndex == iHorsePropertyIndex)
            {
                m_tCurrentCharacterStoreObject = m_tCharacterStoreObjects[iHorsePropertyIndex];
                tRectTransform.localScale = m_vStartingScale;
            }
            else
            {
                tRectTransform.localScale = m_vModifiedScale;
            }

            Vector2 tAnchoredPosition = tRectTransform.anchoredPosition;
            tAnchoredPosition.x = m_fOffsetPosition + fStartPosition + fSum;
            tAnchoredPosition.y = fVerticalPosition;

            tRectTransform.anchoredPosition = tAnchoredPosition;

            fSum += m_fItemWidth;
        }

        foreach (RectTransform tRectTransform in m_tArrows)
        {
            tRectTransform.SetAsLastSibling();
        }

        m_bInit = true;
    }

    /// <summary>
    /// Repeats PopulateList's horizontal layout around the given index without touching y, and
    /// records that index as the shop car number unless it is -1.
    /// </summary>
    private void SetScrollerPosition(int iCarIndex, bool bPurchase = false)
    {
        if (iCarIndex != -1)
        {
            logic.currentShopCarNum = iCarIndex;
        }

        float fStartPosition = -m_fItemWidth * iCarIndex;
        float fSum = 0.0f;
        for (int iHorsePropertyIndex = 0; iHorsePropertyIndex < m_tCharacterStoreObjects.Count; ++iHorsePropertyIndex)
        {
            RectTransform tRectTransform = m_tCharacterStoreObjects[iHorsePropertyIndex].m_tRectTransform;

            if (iCarIndex == iHorsePropertyIndex)
            {
                m_tCurrentCharacterStoreObject = m_tCharacterStoreObjects[iHorsePropertyIndex];
                tRectTransform.localScale = m_vStartingScale;
            }
            else
            {
                tRectTransform.localScale = m_vModifiedScale;
            }

            Vector2 tAnchoredPosition = tRectTransform.anchoredPosition;
            tAnchoredPosition.x = m_fOffsetPosition + fStartPosition + fSum;
            tRectTransform.anchoredPosition = tAnchoredPosition;

            fSum += m_fItemWidth;
        }

        m_tCurrentCharacterStoreObject = m_tCharacterStoreObjects[iCarIndex];

        // When set, the cash purchase starts for the entry that was just centred.
        if (bPurchase)
        {
            BuyCharacterForCash();
        }
    }

    /// <summary>
    /// Unity reports a first touch as mouse button 0 by default. On the press frame both the down
    /// and hold handlers run, so ProcessHold sees the freshly reset positions.
    /// </summary>
    private void UpdateInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ProcessDown(Input.mousePosition.x);
        }
        if (Input.GetMouseButton(0))
        {
            ProcessHold(Input.mousePosition.x);
        }
        if (Input.GetMouseButtonUp(0))
        {
            ProcessUp(Input.mousePosition.x);
        }
    }

    /// <summary>
    /// Arrow step: one slot plus padding. UpdateMove shifts by this, and the snap in UpdatePanel
    /// then pulls the nearest entry onto the centre.
    /// </summary>
    private float GetFakeAmount()
    {
        return m_fItemWidth + m_fPadding;
    }

    /// <summary>
    /// A negative shift moves every entry left, bringing the neighbour on the right toward the
    /// centre.
    /// </summary>
    public void FakeRightInput()
    {
        float fAmount = GetFakeAmount();
        UpdateMove(-fAmount);
    }

    public void FakeLeftInput()
    {
        float fAmount = GetFakeAmount();
        UpdateMove(fAmount);
    }

    /// <summary>
    /// Resets the drag tracking and any flick. A press off the bar stops the car's spin at once.
    /// </summary>
    private void ProcessDown(float i_fPosition)
    {
        m_fStartingPosition = i_fPosition;
        m_fCurrentPosition = i_fPosition;
        m_fLastPosition = i_fPosition;
        m_fVelocity = 0.0f;
        m_bScrollMovement = false;
        m_bScrollFlick = false;

        if(!bStartedDragOnBar)
        {
            StopRotation();
        }
    }

    /// <summary>
    /// On the bar: last takes the previous frame's position so UpdatePanel moves only by this
    /// frame's delta, and scrolling starts once the finger is farther than the threshold from the
    /// press point. Until then UpdatePanel keeps snapping. Off the bar, the press becomes a spin
    /// drag.
    /// </summary>
    private void ProcessHold(float i_fPosition)
    {
        if (!DoingGatcha)
        {
            if (bStartedDragOnBar)
            {
                m_fLastPosition = m_fCurrentPosition;
                if (Mathf.Abs(i_fPosition - m_fStartingPosition) > m_fMoveThreshold)
                {
                    m_bScrollMovement = true;
                }
                m_fCurrentPosition = i_fPosition;
            }
            else
            {
                isDragging = true;
            }
        }
    }

    /// <summary>
    /// Flick velocity is the final frame's delta times momentum: last hold at 500 and release at
    /// 530 with momentum 2 gives 60 per frame. Ending a spin drag stores the speed and resets
    /// damping, so RotateCar eases it to zero.
    /// </summary>
    private void ProcessUp(float i_fPosition)
    {
        m_fLastPosition = m_fCurrentPosition;
        if (m_bScrollMovement)
        {
            m_fVelocity = (i_fPosition - m_fLastPosition) * m_fMomentum;
            m_bScrollMovement = false;
            m_bScrollFlick = true;
        }
        m_fCurrentPosition = i_fPosition;

        bStartedDragOnBar = false;

        if (isDragging)
        {
            lastSpeed = theSpeed;

            // reset damping
            movementDamping = 0;
            isDragging = false;
        }
    }

    /// <summary>
    /// While dragging, the speed is the negated horizontal mouse axis; with touches it updates only
    /// on Moved frames, so a finger held still keeps the last speed. Otherwise the speed lerps from
    /// lastSpeed to 0: with lerpSpeed 0.4 it halves after 1.25 s and stops at 2.5 s.
    /// </summary>
    private void RotateCar()
    {
        if (isDragging)
        {
            if (UnityEngine.Input.touchCount == 0 || UnityEngine.Input.GetTouch(0).phase == UnityEngine.TouchPhase.Moved)
            {
                theSpeed = -UnityEngine.Input.GetAxis("Mouse X");
            }
        }
        else
        {
            movementDamping += Time.deltaTime * lerpSpeed;

            theSpeed = Mathf.Lerp(lastSpeed, 0, movementDamping);

            if (movementDamping > 1.0f)
            {
                movementDamping = 1f;
            }
        }

        if (logic.currentShopCar != null)
        {
          // Rotates about the car's own up vector, applied in world space.
          logic.currentShopCar.transform.Rotate(logic.currentShopCar.transform.up * theSpeed * rotationSpeed, Space.World);
        }
    }

    /// <summary>
    /// Because lastSpeed is also zeroed, the ease-out that follows yields 0 each frame until
    /// damping reaches 1.
    /// </summary>
    public void StopRotation()
    {
        movementDamping = 0;
        theSpeed = 0;
        lastSpeed = 0;
    }

    /// <summary>
    /// Three states: scroll follows the finger, flick coasts, and snap settles the nearest entry.
    /// The flick velocity drops by friction times frame time each frame; with 60, friction 100 and
    /// 0.02 s frames it loses 2 per frame until it falls under the snap threshold.
    /// </summary>
    private void UpdatePanel()
    {
        if (!m_bScrollMovement)
        {
            if (m_bScrollFlick)
            {
                float fDeltaTime = Time.deltaTime * m_fFriction;
                if (m_fVelocity > 0.0f)
                {
                    m_fVelocity = Mathf.Max(m_fVelocity - fDeltaTime, 0.0f);
                }
                else
                {
                    m_fVelocity = Mathf.Min(m_fVelocity + fDeltaTime, 0.0f);
                }
                if (Mathf.Abs(m_fVelocity) > m_fSnapThreshold)
                {
                    UpdateMove(m_fVelocity);
                }
                else
                {
                    m_bScrollFlick = false;
                }
            }
            if (!m_bScrollFlick)
            {
                // The nearest entry is eased toward the centre slot and every entry is moved by
                // the same amount, keeping the spacing. The fourth SmoothDamp argument is its
                // smoothing time: threshold 1, friction 100 and snap speed 10 give 0.1 s.
                RectTransform tRectTransform = GetBestHorseRectTransform(ESnapDirection.None);

                float fCurrentPosition = tRectTransform.anchoredPosition.x;
                float fMaxVelocity = m_fSnapThreshold / m_fFriction * m_fSnapSpeed;
                float fNewPosition = Mathf.SmoothDamp(fCurrentPosition, m_fOffsetPosition, ref m_fVelocity, fMaxVelocity);
                float fMovement = fNewPosition - fCurrentPosition;

                UpdateMove(fMovement);
            }
        }
        else
        {
            // Converts the frame's screen delta into canvas units: for a camera covering the whole
            // screen, a 54-pixel move on a 1080-pixel screen becomes 0.05, which a 1080-wide
            // canvas turns back into 54.
            Vector2 tDisplacement = new Vector2(m_fCurrentPosition - m_fLastPosition, 0.0f);
            Vector2 tViewport = m_tCamera.ScreenToViewportPoint(tDisplacement);
            float fCanvasWidth = m_tCanvasRectTransform.sizeDelta.x;
            tViewport.x *= fCanvasWidth;

            UpdateMove(tViewport.x);
        }
    }

    /// <summary>
    /// Shifts every entry, then wraps it into the loop range. With a loop of 2200, an entry pushed
    /// to 1150 ends at -1050. The loops also handle a shift larger than the whole loop.
    /// </summary>
    private void UpdateMove(float i_fMovement)
    {
        foreach (TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            RectTransform tRectTransform = tCharacterStoreObject.m_tRectTransform;
            Vector3 tAnchoredPosition = tRectTransform.anchoredPosition;

            tAnchoredPosition.x += i_fMovement;

            while (tAnchoredPosition.x < -m_fHalfTotalWidth)
                tAnchoredPosition.x += m_fTotalWidth;

            while (tAnchoredPosition.x > m_fHalfTotalWidth)
                tAnchoredPosition.x -= m_fTotalWidth;

            tRectTransform.anchoredPosition = tAnchoredPosition;
        }
    }

    /// <summary>
    /// Returns the entry closest to the centre slot. Left keeps only entries at or left of it and
    /// Right only those at or right of it; on a tie the earlier entry wins, and with no candidates
    /// the result is null.
    /// </summary>
    private RectTransform GetBestHorseRectTransform(ESnapDirection i_eSnapDirection)
    {
        RectTransform tBestRectTransform = null;

        float fDistance = float.MaxValue;

        foreach (TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            RectTransform tRectTransform = tCharacterStoreObject.m_tRectTransform;

            if (i_eSnapDirection == ESnapDirection.Left)
            {
                if (tRectTransform.anchoredPosition.x > m_fOffsetPosition)
                    continue;
            }

            if (i_eSnapDirection == ESnapDirection.Right)
            {
                if (tRectTransform.anchoredPosition.x < m_fOffsetPosition)
                    continue;
            }

            float fNewDistance = Mathf.Abs(tRectTransform.anchoredPosition.x - m_fOffsetPosition);
            if (fNewDistance < fDistance)
            {
                tBestRectTransform = tRectTransform;
                fDistance = fNewDistance;
            }
        }

        return tBestRectTransform;
    }

    /// <summary>
    /// Runs every frame. Entries that aren't nearest get the reduced scale and their lock colour
    /// each time, but the nearest entry does its heavier work only when it differs from the current
    /// one.
    /// </summary>
    private void UpdateInfo()
    {
        RectTransform tBestRectTransform = GetBestHorseRectTransform(ESnapDirection.None);

        foreach (TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            UI_HorseProperties tHorseProperties = tCharacterStoreObject.m_tHorsePropertiesObject;
            RectTransform tRectTransform = tCharacterStoreObject.m_tRectTransform;

            if (tBestRectTransform == tRectTransform)
            {
                if (m_tCurrentCharacterStoreObject != tCharacterStoreObject)
                {
                    AudioHandler.Instance.PlayNoDelay("TG_ui_Randomise_Click");

                    int iNewCurrentIndex = m_tCharacterStoreObjects.IndexOf(tCharacterStoreObject);
                    // The shop car is swapped only when one exists and its index differs, which
                    // avoids reloading after DoOnEnable or a purchase has already set it.
                    if (logic.currentShopCar != null && logic.currentShopCarNum != iNewCurrentIndex)
                    {
                        StopRotation();
                        logic.SwapCar(TheLogic.CarType.e_Shop, iNewCurrentIndex);
                    }

                    UpdateCharacterInfo(tHorseProperties);

                    // Runs after UpdateCharacterInfo has written the translated description,
                    // filling any {0} with the entry's store bonus.
                    string desc = m_tItemDescription.text;
                    if (desc.Contains("{0}"))
                    {
                        string coin = tHorseProperties.m_iStoreBonus.ToString();
                        desc = desc.Replace("{0}", coin);
                        m_tItemDescription.text = desc;
                    }

                    tRectTransform.localScale = m_vStartingScale;

                    DoSpinnyShine(false);
                    tHorseProperties.SetColor(tHorseProperties.m_bUnlocked ? m_tSelectedColorUnlocked : m_tSelectedColorNotUnlocked);
                    m_tCurrentCharacterStoreObject = tCharacterStoreObject;
                }
            }
            else
            {
                tRectTransform.localScale = m_vModifiedScale;

                if (!tHorseProperties.m_bUnlocked)
                {
                    tHorseProperties.SetColor(m_tNotUnlockedColor);
                }
                else
                {
                    tHorseProperties.SetColor(m_tUnlockedColor);
                }
            }
        }
    }

    /// <summary>
    /// An empty description clears the text even during the gatcha roll; a non-empty one is
    /// translated only outside it. A locked car tints the shop car's own material instance, while
    /// an unlocked one sets the entry's colour.
    /// </summary>
    public void UpdateCharacterInfo(UI_HorseProperties characterInfo)
    {
        string desc = characterInfo.m_sDescription;

        if (desc.Length > 0)
        {
            if (!DoingGatcha)
                m_tItemDescription.text = LocalisationManager.Get().GetTranslation(desc);
        }
        else
        {
            m_tItemDescription.text = desc;
        }

        m_tItemName.text        = characterInfo.m_sName;

        if (!characterInfo.m_bUnlocked)
        {
            logic.currentShopCar.GetComponent<Renderer>().material.SetColor("_Color", m_tSelectedColorNotUnlocked);
            logic.currentShopCar.GetComponent<Renderer>().material.SetColor("_EmissionColor", m_tSelectedColorNotUnlocked);
        }
        else
        {
            characterInfo.SetColor(m_tSelectedColorUnlocked);
        }


        // we cannot show these buttons immediately if we are rolling for a gatcha prize
        if (!DoingGatcha)
        {
            if (!characterInfo.m_bUnlocked)
            {
                m_tPlayButton.SetActive(false);
                // The buy label shows the StoreManager price for this entry's IAP name.
                m_tBuyButtonText.text = StoreManager.Instance.GetPriceStringForIAP(characterInfo.m_sIapName);
                m_tBuyButton.SetActive(true);

                buttonSubtitleObject.GetComponent<TranslatedText>().enabled = false;
                buttonSubtitleObject.GetComponent<TranslatedText>().text = buySubtitleString;
                buttonSubtitleObject.GetComponent<TranslatedText>().enabled = true;
            }
            else
            {
                m_tPlayButton.SetActive(true);
                m_tBuyButton.SetActive(false);

                buttonSubtitleObject.GetComponent<TranslatedText>().enabled = false;
                buttonSubtitleObject.GetComponent<TranslatedText>().text = ownedSubtitleString;
                buttonSubtitleObject.GetComponent<TranslatedText>().enabled = true;
            }
        }
    }

    public UI_HorseProperties GetHorsePropertiesObjectWithPrefabName(string i_sPrefabName)
    {
        foreach (UI_CharacterStoreManager.TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            UI_HorseProperties tHorsePropertiesObject = tCharacterStoreObject.m_tHorsePropertiesObject;
            if (string.Compare(tHorsePropertiesObject.m_sPrefabName, i_sPrefabName) == 0)
            {
                return tHorsePropertiesObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the copies, matching the IAP name without regard to case.
    /// </summary>
    public UI_HorseProperties GetHorsePropertiesObjectWithIapName(string i_sIapName)
    {
        foreach (UI_CharacterStoreManager.TCharacterStoreObject tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            UI_HorseProperties tHorsePropertiesObject = tCharacterStoreObject.m_tHorsePropertiesObject;
            if (string.Compare(tHorsePropertiesObject.m_sIapName, i_sIapName, true) == 0)
            {
                return tHorsePropertiesObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the prefabs rather than the copies, so values set on copies at runtime, such as the
    /// price from StoreEventCallback, aren't seen here.
    /// </summary>
    public UI_HorseProperties GetHorsePropertiesPrefabWithPrefabName(string i_sPrefabName)
    {
        foreach (UI_HorseProperties tHorseProperties in m_tAllHorseProperties)
        {
            if (string.Compare(tHorseProperties.m_sPrefabName, i_sPrefabName) == 0)
            {
                return tHorseProperties;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetHorsePropertiesObjectWithIapName, this match is case-sensitive.
    /// </summary>
    public UI_HorseProperties GetHorsePropertiesPrefabWithIapName(string i_sIapName)
    {
        foreach (UI_HorseProperties tHorseProperties in m_tAllHorseProperties)
        {
            if (string.Compare(tHorseProperties.m_sIapName, i_sIapName) == 0)
            {
                return tHorseProperties;
            }
        }
        return null;
    }

    /// <summary>
    /// Acts only when SaveData reports the current entry's prefab as unlocked. It saves the new
    /// player and index, swaps the gameplay car, clears the offer and trials, and replaces and
    /// hides the players.
    /// </summary>
    public void SwitchToCharacter()
    {
        if (m_tCurrentCharacterStoreObject != null)
        {
            UI_HorseProperties tHorseProperties = m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject;

            if (SaveData.Instance.IsUnlocked(tHorseProperties.m_sPrefabName))
            {
                // The event is built before the saved player is overwritten, so it records the
                // previous car alongside the new one.
                SwitchCharacterEvent gameEvent = new SwitchCharacterEvent(ownedCars, SaveData.Instance.GetString(ESaveDataKeyString.Player, string.Empty), tHorseProperties.m_sPrefabName);
                AnalyticsManager.Get().SendEvent(gameEvent);

                SaveData.Instance.SetString(ESaveDataKeyString.Player, tHorseProperties.m_sPrefabName);
                int iCurrentIndex = m_tCharacterStoreObjects.IndexOf(m_tCurrentCharacterStoreObject);
                SaveData.Instance.SetInt(ESaveDataKeyInt.CurrentCar, iCurrentIndex);

                CurrentCar = tHorseProperties.m_sName;
                logic.SwapCar(TheLogic.CarType.e_Gameplay, iCurrentIndex);
                // Clearing the offer makes the next PopulateList centre on the saved player car.
                SaveData.Instance.SetString(ESaveDataKeyString.Offer, string.Empty);
                SaveData.Instance.SetInt(ESaveDataKeyInt.Trials, 0);
                

                GameController.Instance.ReplacePlayer(tHorseProperties.m_sPrefabName);
                HidePlayers();
            }
        }
    }

    /// <summary>
    /// Reads the first image of the current entry, which PopulateList sets when the list isn't
    /// empty.
    /// </summary>
    public Sprite GetCurrentCarImage()
    {
        return m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject.m_tImages[0].sprite;
    }

    public string GetCurrentCarName()
    {
        return m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject.m_sName;
    }

    /// <summary>
    /// Buys only when enough coins are saved: a cost of 500 with 600 coins leaves 100. Otherwise
    /// nothing happens.
    /// </summary>
    public void BuyCharacterForCoins()
    {
        if (m_tCurrentCharacterStoreObject != null)
        {
            UI_HorseProperties tHorseProperties = m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject;

            int iCoins = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins);
            if (tHorseProperties.m_iCoinCost <= iCoins)
            {
                SaveData.Instance.DecrementInt(ESaveDataKeyInt.Coins, tHorseProperties.m_iCoinCost);
                BuyCharacter("Cns", tHorseProperties.m_sIapName);
            }
        }
    }

    public void BuyCharacterForCash()
    {
        if (m_tCurrentCharacterStoreObject != null)
        {
            UI_HorseProperties tHorseProperties = m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject;
            // The callback is registered before the purchase so the store result reaches
            // BuyCharacterCallback.
            StoreManager.Instance.SetPurchaseCallback(BuyCharacterCallback);
            StoreManager.Instance.BuyProduct(tHorseProperties.m_sIapName);
        }
    }

    /// <summary>
    /// Success and AlreadyPurchased both unlock the car, but only Success sends the bought event;
    /// every other result changes nothing.
    /// </summary>
    public void BuyCharacterCallback(EStoreResult i_eStoreResult, string i_sID)
    {
        switch (i_eStoreResult)
        {
            case EStoreResult.Success:
            case EStoreResult.AlreadyPurchased:
                
                if (i_eStoreResult == EStoreResult.Success)
                {
                    CarBoughtEvent boughtGameEvent = new CarBoughtEvent(i_sID, ownedCars);
                    AnalyticsManager.Get().SendEvent(boughtGameEvent);
                }

                BuyCharacter("Csh", i_sID);
                break;
            case EStoreResult.Failed:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Finds the entry by IAP name without regard to case; the last match wins, and an unknown id
    /// returns with no change. Coin buys pass "Cns" and store buys "Csh"; any other type, such as
    /// "Dbg", skips both branches.
    /// </summary>
    public void BuyCharacter(string i_sType, string i_sID)
    {
        TCharacterStoreObject tCharacterStoreObject = null;
        for (int iHorsePropertiesIndex = 0; iHorsePropertiesIndex < m_tCharacterStoreObjects.Count; ++iHorsePropertiesIndex)
        {
            if (string.Compare(m_tCharacterStoreObjects[iHorsePropertiesIndex].m_tHorsePropertiesObject.m_sIapName, i_sID, true) == 0)
            {
                tCharacterStoreObject = m_tCharacterStoreObjects[iHorsePropertiesIndex];
            }
        }

        if (tCharacterStoreObject == null)
            return;

        UI_HorseProperties tHorseProperties = tCharacterStoreObject.m_tHorsePropertiesObject;

        if (i_sType == "Csh")
        {
            // buying with cash so remove ads
            SaveData.Instance.SetBool(ESaveDataKeyBool.NoAds, true);

            if (tHorseProperties.m_bDonutDoubler)
            {
                // purchased coin doubler
                SaveData.Instance.SetBool(ESaveDataKeyBool.OwnsDoubler, true);
                popUpCont.CheckToShowCoinDoublerPopup();
            }
            else
            {
                popUpCont.CheckToShowOtherIAPPopup();
            }
        }
        else if (i_sType == "Cns")
        {
            // spinny shine
            DoSpinnyShine(true);
        }

        UI_Controller.Instance.UnlockCharacter(tHorseProperties.m_sPrefabName);

        // ownedCars is recounted only by the SetProgressText call below, so this event carries the
        // count from before this unlock.
        CarUnlockedEvent unlockGameEvent = new CarUnlockedEvent(i_sID, i_sType, ownedCars);
        AnalyticsManager.Get().SendEvent(unlockGameEvent);

        SetProgressText();

        int currentHorsePropertiesIndex = m_tCharacterStoreObjects.IndexOf(tCharacterStoreObject);
        logic.SwapCar(TheLogic.CarType.e_Shop, currentHorsePropertiesIndex);
        tHorseProperties.SetColor(m_tSelectedColorUnlocked);

        // SwitchToCharacter acts on m_tCurrentCharacterStoreObject, not the entry found here, and
        // only proceeds if SaveData reports it unlocked, so it runs after UnlockCharacter.
        SwitchToCharacter();
        m_tPlayButton.SetActive(true);
        m_tBuyButton.SetActive(false);

        buttonSubtitleObject.GetComponent<TranslatedText>().enabled = false;
        buttonSubtitleObject.GetComponent<TranslatedText>().text = ownedSubtitleString;
        buttonSubtitleObject.GetComponent<TranslatedText>().enabled = true;
    }

    /// <summary>
    /// Turning the object off and on again makes it go through activation again even if it is
    /// already active.
    /// </summary>
    public void DoSpinnyShine(bool turnOn)
    {
        if (turnOn)
        {
            spinnyShine.SetActive(false);
            spinnyShine.SetActive(true);
        }
        else
        {
            spinnyShine.SetActive(false);
        }
    }

    public void HidePlayers()
    {
        GameController.Instance.HidePlayers();
    }

    public void ShowPlayers()
    {
        GameController.Instance.ShowPlayers();
    }

    /// <summary>
    /// Only in debug builds: it unlocks the current entry through BuyCharacter with a type that
    /// charges no coins and starts no store purchase.
    /// </summary>
    public void DebugBuy()
    {
        if (Debug.isDebugBuild)
        {
            BuyCharacter("Dbg", m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject.m_sIapName);
        }
    }
}

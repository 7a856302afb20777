/*
 * Runs the store's gacha spin and the scroll to the coin doubler item by sending fake right inputs
 * to the character store from a coroutine. The gaps between inputs are scaled by an animation
 * curve. DoGatcha only sets a flag; about a second later Update picks a locked target and some
 * extra laps, then starts the coroutine. Begin hides buttons and sets the store's DoingGatcha, and
 * End restores them; the gacha's End also buys the item landed on and raises the spin price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GatchaManager : MonoBehaviour
{
	/// <summary>
	/// Base delay between fake inputs, equal to FAnimOverallTime divided by the input count; for
	/// example, 3 s over 25 inputs gives 0.12 s.
	/// </summary>
	private float                 m_fTickTime;
	public  List<int>             SpinPrices = new List<int>();
	public  int                   SpinPriceIndex;
	public  UI_CharacterStoreManager StoreManager;

	// Scene elements not to show during the coroutine.
	public  GameObject            m_tGatchaButton;
	public  Text                  m_tItemCoinCost;
	public  GameObject            m_tPlayButton;
	public  GameObject            m_tCoinDoublerButton;
	public  GameObject            backButton;

	public  int                   MinLaps       = 1;
	public  int                   MaxLaps       = 3;
	private int                   NumberOfInputsToItem = 0;
	public  float                 FAnimOverallTime = 3.0f;

	private bool                  m_bGatchaScheduled;
	private float                 m_fGatchaScheduledTimer = 1.0f;

	private AudioHandler          AudioStuff;
	public  AnimationCurve        Curve;
	private float                 FCurveTime = 0.0f;

	void Start()
	{
		AudioStuff = FindObjectOfType<AudioHandler>();
		SpinPriceIndex = SaveData.Instance.GetInt( ESaveDataKeyInt.CurrentGatchaIndex );
	}

	void Update()
	{
		if( m_bGatchaScheduled )
		{
			m_fGatchaScheduledTimer = m_fGatchaScheduledTimer - Time.deltaTime;
		}

		// The timer only falls while a spin is scheduled, so this fires once, about one second
		// after DoGatcha, then resets for the next spin.
		if( m_fGatchaScheduledTimer <= 0.0f )
		{
			m_bGatchaScheduled = false;
			m_fGatchaScheduledTimer = 1.0f;

			// Randomise laps before starting coroutine.
			CalculateInputsToGetToGatchaItem();

			// The coroutine is started by name, so renaming GatchaCoRoutine breaks this call
			// without a compile error.
			StartCoroutine( "GatchaCoRoutine" );
		}
	}

	public void DoGatcha()
	{
		m_bGatchaScheduled = true;
	}

	public void DoGoToDonutDoubler()
	{
		CalculateInputsToDonutDoubler();
		
		StartCoroutine( "GoToDonutDoublerCoRoutine" );
	}

	IEnumerator GatchaCoRoutine()
	{
		BeginGatcha();

		for( int i = 0; i < NumberOfInputsToItem; ++i )
		{
			StoreManager.FakeRightInput();

			// FCurveTime runs from 0 toward FAnimOverallTime, so the curve is sampled over that
			// span and its value scales each wait; a value of 2 turns a 0.1 s step into 0.2 s.
			float fCurveMultiplier = Curve.Evaluate( FCurveTime );
			FCurveTime += m_fTickTime;
			yield return new WaitForSeconds( m_fTickTime * fCurveMultiplier );
		}

		EndGatcha();
	}

	IEnumerator GoToDonutDoublerCoRoutine()
	{
		BeginGoingToCoinDoubler();
		
		for( int i = 0; i < NumberOfInputsToItem; ++i )
		{
			StoreManager.FakeRightInput();
			
			float fCurveMultiplier = Curve.Evaluate( FCurveTime );
			FCurveTime += m_fTickTime;
			yield return new WaitForSeconds( m_fTickTime * fCurveMultiplier );
		}
		
		EndGoingToCoinDoubler();
	}
	
	
	private void CalculateInputsToDonutDoubler()
	{
		int iIndexCurrentCat = StoreManager.m_tCharacterStoreObjects.IndexOf( StoreManager.m_tCurrentCharacterStoreObject );
		
		int iIndexDon = 0;
		foreach( var character in StoreManager.m_tCharacterStoreObjects )
		{
			if( character.m_tHorsePropertiesObject.m_bDonutDoubler )
			{
				break;
			}
			
			++iIndexDon;
		}
		
		// Right inputs needed to wrap back to index 0 are Count minus the current index, or none
		// at index 0; with 10 items, current 7 and the doubler at 4, this gives 3 + 4 = 7 inputs.
		// If the doubler is already current at an index above 0, the result is a full lap of Count
		// inputs.
		int iInputsToOrigin = iIndexCurrentCat == 0 ? 0 : StoreManager.m_tAllHorseProperties.Count - iIndexCurrentCat;
		
		int iInputsToDon = iInputsToOrigin + iIndexDon;
		
		NumberOfInputsToItem = iInputsToDon;

		m_fTickTime = FAnimOverallTime / (float)NumberOfInputsToItem;
	}

	private void CalculateInputsToGetToGatchaItem()
	{
		int iIndexCurrentCat = StoreManager.m_tCharacterStoreObjects.IndexOf( StoreManager.m_tCurrentCharacterStoreObject );

		// Pick a weighted random locked item along the list.
		int iIndexGatcha = 0;
		int iIndexBest       = -1;
		float fBest          = -1.0f;
		{
			foreach( var character in StoreManager.m_tCharacterStoreObjects )
			{
				float fWeighted = 0.0f;

				// Unlocked items and the coin doubler get −100, below the starting best of −1, so
				// they can never win; rarities 1, 2 and 3 draw up to 0.5, 0.3 and 0.2, and any
				// other rarity stays at 0.
				if( !SaveData.Instance.IsLocked( character.m_tHorsePropertiesObject.m_sPrefabName ) ||
				    character.m_tHorsePropertiesObject.m_bDonutDoubler )
				{
					fWeighted = -100.0f;
				}
				else if( character.m_tHorsePropertiesObject.m_iRarity == 1 )
				{
					fWeighted = UnityEngine.Random.value * 0.5f;
				}
				else if( character.m_tHorsePropertiesObject.m_iRarity == 2 )
				{
					fWeighted = UnityEngine.Random.value * 0.3f;
				}
				else if( character.m_tHorsePropertiesObject.m_iRarity == 3 )
				{
					fWeighted = UnityEngine.Random.value * 0.2f;
				}

				if( fWeighted > fBest )
				{
					fBest = fWeighted;
					iIndexBest = iIndexGatcha;
				}

				++iIndexGatcha;
			}
		}


		int iInputsToOrigin = iIndexCurrentCat == 0 ? 0 : StoreManager.m_tAllHorseProperties.Count - iIndexCurrentCat;
		int iInputsToGatcha = iInputsToOrigin + iIndexBest;
		// With the defaults 1 and 3, a random value of 0.5 gives 1 + (int)1.5 = 2 laps.
		int iRandomLaps      = MinLaps + (int)( UnityEngine.Random.value * ( MaxLaps - MinLaps + 1 ) );

		// Each extra lap adds a full pass of Count inputs, so the spin still ends on the chosen
		// target; with Count 10, current 7, target 2 and 2 laps, this gives 3 + 2 + 20 = 25
		// inputs.
		int iFinalInputs = iInputsToGatcha + iRandomLaps * StoreManager.m_tAllHorseProperties.Count;

		NumberOfInputsToItem = iFinalInputs;

		m_fTickTime = FAnimOverallTime / (float)NumberOfInputsToItem;
	}

	private void BeginGatcha()
	{
		// Hide which can come back while gatcha'ing.
		StoreManager.DoingGatcha = true;

		m_tPlayButton.SetActive( false );

		backButton.SetActive(false);

		StoreManager.buttonSubtitleObject.SetActive( false );

		FCurveTime = 0.0f;
	}

	private void EndGatcha()
	{
		// Get news car.
		StoreManager.BuyCharacter( "Cns", StoreManager.m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject.m_sIapName );

		// The price step rises by one per spin and stops at the last entry of SpinPrices.
		SpinPriceIndex = Mathf.Min( SpinPriceIndex + 1, SpinPrices.Count - 1 );
		SaveData.Instance.SetInt( ESaveDataKeyInt.CurrentGatchaIndex, SpinPriceIndex );

		m_tPlayButton.SetActive( true );

		StoreManager.buttonSubtitleObject.SetActive( true );

		backButton.SetActive(true);

		StoreManager.DoingGatcha = false;
		StoreManager.bStartedDragOnBar = false;

		AudioStuff.Play( "TG_ui_Gift_Selected", 0.0f );
	}

	private void BeginGoingToCoinDoubler()
	{
		// Unlike BeginGatcha, only the play button is hidden here; the back button and subtitle
		// stay visible.
		StoreManager.DoingGatcha = true;
		
		m_tPlayButton.SetActive( false );

		FCurveTime = 0.0f;
	}
	
	private void EndGoingToCoinDoubler()
	{
		m_tPlayButton.SetActive( true );
		
		StoreManager.DoingGatcha = false;
	}

	public int GetCurrentGatchaPrice()
	{
		// The clamp covers a saved index past the end of the list; SpinPrices needs at least one
		// entry, or the index becomes −1.
		int iIndex = Mathf.Min( SpinPriceIndex, SpinPrices.Count - 1 );
		return SpinPrices[iIndex];
	}

	public string GetCoinDoublerPrice()
	{
		foreach( var character in StoreManager.m_tCharacterStoreObjects )
		{
			if( character.m_tHorsePropertiesObject.m_bDonutDoubler )
			{
				return character.m_tHorsePropertiesObject.m_sCashCost;
			}
		}

		return null;
	}

	public bool StillCarsToUnlock()
	{
		foreach( var character in StoreManager.m_tCharacterStoreObjects )
		{
			if( !character.m_tHorsePropertiesObject.m_bUnlocked && 
			    !character.m_tHorsePropertiesObject.m_bDonutDoubler )
			{
				return true;
			}
		}

		return false;
	}
}

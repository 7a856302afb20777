/*
 * Central hub for the game's UI. Awake builds a map from screen type to screen object and
 * publishes the component as the static Instance, which other managers read in their Start. Most
 * public methods forward to an optional sub-manager and fall back to false, zero or null when it
 * is unassigned. Game flow runs through ShowGameOver and StartGame, coin rewards go to the coin
 * counter, and interstitial ads are gated by games-played counters. The screen manager's switch
 * callback chooses the blur layer for the new screen.
 */
using System;
using UnityEngine;
using UnityShared;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityShared.Analytics;
using UnityShared.Ads;
using UnityShared.Localisation;

public class UI_Controller : MonoBehaviour 
{
	/// <summary>
	/// Inspector pairing of a screen object with its type; Awake copies these into the lookup
	/// dictionary.
	/// </summary>
	[Serializable]
	public struct TScreen
	{
		public UI_ActivateScreens	m_tScreen;
		public EScreenType			m_eType;
	}

	/// <summary>
	/// Set in Awake, so code that reads it in Start or later finds it populated.
	/// </summary>
	public static UI_Controller						Instance					{ get; private set; }
	
	public UI_ActivateBaseScreen[]			m_tCanvasScreens;
	public TScreen[]						m_tScreens;
	
	public EScreenType						m_eCurrentScreen;
	
	public UI_ScreenManager					m_tScreenManager;
	public UI_CharacterStoreManager			m_tCharacterStoreManager;
	public UI_TutorialManager				m_tTutorialManager;
	public UI_ScoreManager					m_tScoreManager;
	public UI_ExtraChanceManager			m_tExtraChanceManager;
	public UI_MissionManager				m_tMissionManager;
	public UI_WatchAdManager				m_tWatchAdManager;
	public UI_CoinCounterManager			m_tCoinCounterManager;
	public UI_PauseManager					m_tPauseManager;
	public UI_Particles						m_tParticles;
	public int 								m_iNumParticles;
	public bool 							m_bShowAdOnLaunch;
	public string 							ShareString = "GAME_TITLE";
	public Canvas m_tCanvas;
	/// <summary>
	/// Eligible games counted before the first ad is allowed; see CanDoAds.
	/// </summary>
	private int								m_iTotalCounter;
	/// <summary>
	/// Games counted since the last allowed ad.
	/// </summary>
	private int								m_iGamesCounter;
	private Dictionary<EScreenType, UI_ActivateScreens>	m_tScreenTypes;
	private LeaderboardsManager				m_tLeaderboards;
	private AchievementsManager				m_tAchievements;
	public Action<EventArgs> m_tActionRestartGameAfterAd;
	public GameObject FEBlurLayout;
	public GameObject GeneralBlurLayout;
	
	public int coreLoopsThisSession; //User journey analytic
    void Awake()
	{
		// fill the dictionary
		m_tScreenTypes = new Dictionary<EScreenType, UI_ActivateScreens>(m_tScreens.Length);
		foreach(TScreen t in m_tScreens)
		{
			// The indexer is used, so a duplicate type keeps the screen listed last.
			m_tScreenTypes[t.m_eType] = t.m_tScreen;
		}

        Instance = this;
		
		m_tLeaderboards = GameObject.FindObjectOfType<LeaderboardsManager>();
		m_tAchievements = GameObject.FindObjectOfType<AchievementsManager>();
		
		
		
		// Subscribing here means every screen switch updates the blur layers through
		// ChangeScreenCallback.
		m_tScreenManager.screenSwitchCallback += ChangeScreenCallback;

        coreLoopsThisSession = 0;
    }
	
	void Start() 
	{
		if( m_bShowAdOnLaunch == true )
		{
			AdManager.Instance.ShowAd(EAdType.Interstital, EAdService.UnityAds);
		}
		
		m_tLeaderboards.SetScoreManager( m_tScoreManager );
		
		AnalyticsManager.Get().SendEvent( new AppOpenEvent() );
		AnalyticsManager.Get().SendEvent( new AppOpenEventPart2() ); //User journey analytic

    }
	
	void LateUpdate()
	{
		for( int i = 0; i < m_tCanvasScreens.Length; i++ )
		{
			// Called once per frame after all Update calls, so each canvas screen clears its
			// per-frame state before the next frame.
			m_tCanvasScreens[i].ResetThisFrame();
		}
	}
	
	public bool HasValidScreenManager()
	{
		return ( m_tScreenManager != null ); 
	}
	
	public bool HasValidCharacterStoreManager()
	{
		return ( m_tCharacterStoreManager != null); 
	}
	
	public bool HasValidTutorialManager()
	{
		return ( m_tTutorialManager != null);
	}
	
	public bool HasValidScoreManager()
	{
		return ( m_tScoreManager != null);
	}
	
	public bool HasValidExtraChanceManager()
	{
		return ( m_tExtraChanceManager != null);
	}
	
	public bool HasValidMissionManager()
	{
		return ( m_tMissionManager != null);
	}
	
	public bool HasValidWatchAdManager()
	{
		return ( m_tWatchAdManager != null);
	}
	
	public bool HasValidCoinCounterManager()
	{
		return( m_tCoinCounterManager != null );
	}
	
	public bool HasValidPauseManager()
	{
		return( m_tPauseManager != null );
	}
	
	public bool HasValidLeaderboards()
	{
		return( m_tLeaderboards != null );
	}
	
	public bool HasValidParticles()
	{
		return( m_tParticles != null );
	}
	
	public void ShowGameOver()
	{
		bool result = false;
		
		if( result == false )
		{
			result = SwitchScreens( EScreenType.GameOver );
			
			if( HasValidMissionManager() == true )
			{
				Debug.Log("Checking mission manager");
				
				// A new mission is created when the current one is completed or none is active.
				if( m_tMissionManager.bMissionCompleted == true || m_tMissionManager.CheckForActiveMission() == false )
				{
					m_tMissionManager.CreateNewMission();
				}
			}
		}
		
		if( result == false )
		{
			Debug.LogError("No valid game over screen found!");
		}
		
		// Tutorial, watched-video count and extra chance are reset before the game restarts, so
		// the next run begins fresh.
		SetTutorialDisabled( false );
		ResetVideosWatched();
		ResetExtraChance();
		
		RestartGame ();
	}

	public void RestartGame ()
	{
		GameController.Instance.RestartGame();

		GameController.Instance.Restart ();
	}

	
	public void AskToRegisterStuff()
	{
	}
	
	public void StartGame()
	{
		
		if( !WillShowTutorial() && !IsTutorialDisabled() )
		{
		}
		
		// An extra-chance continue is not a new game: it sends no start event and does not add to
		// the saved games count.
		if( !IsExtraChance() )
		{
			AnalyticsManager.Get().SendEvent(new GameStartEvent());
			
			//User journey analytic
			coreLoopsThisSession++;

            SaveData.Instance.IncrementInt(ESaveDataKeyInt.Games, 1);
		}

		GameController.Instance.StartGame();

		// Checked again after GameController.StartGame; the faked input is sent only for a new
		// game.
		if( !IsExtraChance() )
		{
			GameController.Instance.FakeInput();
		}
	}
	
	public void ResetStuff()
	{
		GameController.Instance.ResetScores();
		
		// Stops any running coin count before the counter is hidden at once.
		m_tCoinCounterManager.ClearTimer();
		m_tCoinCounterManager.coinCounter.HideScreen(true);
	}
	
	/// <summary>
	/// Returns false when the screen manager is missing or the type has no entry. m_eCurrentScreen
	/// is updated only on success; ShowScreens and HideScreens never change it.
	/// </summary>
	public bool SwitchScreens( EScreenType i_eScreenType, bool i_bInstant )
	{
		if( HasValidScreenManager() )
		{
			if( m_tScreenTypes.ContainsKey( i_eScreenType ) )
			{
				UI_ActivateScreens screen = m_tScreenTypes[i_eScreenType];
				m_tScreenManager.SwitchScreens( screen, i_bInstant );
				
				
				
				m_eCurrentScreen = i_eScreenType;
				return true;
			}									
			else
			{
				Debug.LogWarning( string.Format("{0} screen not found in screens list!", i_eScreenType ) );
			}			
		}

        return false;
	}
	public bool SwitchScreens( EScreenType i_eScreenType )
	{
		return SwitchScreens(i_eScreenType, false);
	}
	
	public bool ShowScreens( EScreenType i_eScreenType, bool i_bInstant )
	{
		if( HasValidScreenManager() )
		{
			if( m_tScreenTypes.ContainsKey( i_eScreenType ) )
			{
				UI_ActivateScreens screen = m_tScreenTypes[i_eScreenType];
				m_tScreenManager.ShowScreens( screen, i_bInstant );
				return true;
			}							
			else
			{
				Debug.LogWarning( string.Format("{0} screen not found in screens list!", i_eScreenType ) );
			}
		}

        return false;
	}
	public bool ShowScreens( EScreenType i_eScreenType )
	{
		return ShowScreens(i_eScreenType, false);
	}
	
	public bool HideScreens( EScreenType i_eScreenType, bool i_bInstant )
	{
		if( HasValidScreenManager() )
		{
			if( m_tScreenTypes.ContainsKey( i_eScreenType ) )
			{
				UI_ActivateScreens screen = m_tScreenTypes[i_eScreenType];
				m_tScreenManager.HideScreens( screen, i_bInstant );
				return true;
			}							
			else
			{
				Debug.LogWarning( string.Format("{0} screen not found in screens list!", i_eScreenType ) );
			}
		}

        return false;
	}
	public bool HideScreens( EScreenType i_eScreenType )
	{
		return HideScreens(i_eScreenType, false);
	}
	
	public float GetDebugBannerSize()
	{
		if( HasValidScreenManager() )
		{
			return m_tScreenManager.GetDebugBannerSize();
		}
		return 0.0f;
	}
	
	public void HideDebugBanner()
	{
		if( HasValidScreenManager() )
		{
			m_tScreenManager.HideDebugBanner();
		}
	}
	
	public void ShowDebugBanner()
	{
		if( HasValidScreenManager() )
		{
			m_tScreenManager.ShowDebugBanner();
		}
	}
	
	public bool IsDebugBanner()
	{
		if( HasValidScreenManager() )
		{
			return m_tScreenManager.IsDebug();
		}
		return false;
	}
	
	/// <summary>
	/// Unknown prefab names do nothing. Otherwise the unlock is counted toward missions, saved, and
	/// flagged on the properties object.
	/// </summary>
	public void UnlockCharacter( string i_sPrefabName )
	{
		UI_HorseProperties horseProperties = GetHorsePropertiesObjectWithPrefabName( i_sPrefabName );
		if( horseProperties != null )
		{
			IncrementMission( ESaveDataKeyMission.Unlocks, 1 );
			
			SaveData.Instance.Unlock( horseProperties.m_sPrefabName );
			horseProperties.m_bUnlocked = true;
		}
	}

	public UI_HorseProperties GetHorsePropertiesObjectWithPrefabName( string i_sPrefabName )
	{
		if( HasValidCharacterStoreManager() )
		{			
			return m_tCharacterStoreManager.GetHorsePropertiesObjectWithPrefabName( i_sPrefabName );			
		}
		return null;
	}
	
	public UI_HorseProperties GetHorsePropertiesObjectWithIapName( string i_sIapName )
	{
		if( HasValidCharacterStoreManager() )
		{			
			return m_tCharacterStoreManager.GetHorsePropertiesObjectWithIapName( i_sIapName );			
		}
		return null;
	}
	
	public UI_HorseProperties GetHorsePropertiesPrefabWithPrefabName( string i_sPrefabName )
	{
		if( HasValidCharacterStoreManager() )
		{			
			return m_tCharacterStoreManager.GetHorsePropertiesPrefabWithPrefabName( i_sPrefabName );			
		}
		return null;
	}
	
	public UI_HorseProperties GetHorsePropertiesPrefabWithIapName( string i_sIapName )
	{
		if( HasValidCharacterStoreManager() )
		{			
			return m_tCharacterStoreManager.GetHorsePropertiesPrefabWithIapName( i_sIapName );			
		}
		return null;
	}
	
	public bool ShouldDoExtraChance()
	{
		if( HasValidExtraChanceManager() )
		{
			return m_tExtraChanceManager.ShouldDoExtraChance();
		}
		return false;
	}
	
	public bool IsExtraChance()
	{
		if( HasValidExtraChanceManager() )
		{
			return m_tExtraChanceManager.IsExtraChance();
		}
		return false;
	}
	
	public void ResetExtraChance()
	{
		if( HasValidExtraChanceManager() )
		{
			m_tExtraChanceManager.ResetExtraChance();
		}
	}
	
	public void CheckTheme( bool i_bReplacePlayer )
	{
		// The saved player prefab name, or an empty string when none is stored.
		string player = SaveData.Instance.GetString( ESaveDataKeyString.Player, string.Empty );
		
		if( i_bReplacePlayer == true )
		{
			GameController.Instance.ReplacePlayer(player);
		}
		
		CheckTheme( player );
	}
	
	private void CheckTheme( string i_sPlayer )
	{
		UI_HorseProperties horseProperties = GetHorsePropertiesPrefabWithPrefabName( i_sPlayer );
		if( horseProperties != null )
		{	}
	}
	
	/// <summary>
	/// Maps a world point into canvas units centred on the canvas. The viewport point runs 0..1, is
	/// scaled by the canvas size and then shifted by half of it. On a 1080 by 1920 canvas at scale
	/// 1, viewport x 0.75 becomes 810 − 540 = 270, and the centre (0.5, 0.5) becomes (0, 0).
	/// </summary>
	public void AddGameCoins( Vector3 i_vSource, int i_iReward, int i_iCoins, bool i_bSound )
	{
		if( HasValidCoinCounterManager() )
		{
			//Change world position to viewport cause of no use camera overlay.
			RectTransform rectTransform = m_tCanvas.GetComponent<RectTransform>();
			float height = rectTransform.sizeDelta.y * rectTransform.localScale.y;
			float width = rectTransform.sizeDelta.x * rectTransform.localScale.x;

			float halfHeight = 0.5f * height;
			float halfWidth = 0.5f * width;

			Vector2 screenPoint = Camera.main.WorldToViewportPoint( i_vSource );
			screenPoint.y = screenPoint.y * height - halfHeight;
			screenPoint.x = screenPoint.x * width - halfWidth;

			m_tCoinCounterManager.CollectReward ( screenPoint, i_iReward, i_iCoins,
			                                     i_bSound, m_tCoinCounterManager.inGameScreen );
		}
	}
	
	public void AddCoins( Vector3 i_vSource, int i_iReward, int i_iCoins, bool i_bSound )
	{
		if( HasValidCoinCounterManager() )
		{
			m_tCoinCounterManager.CollectReward( i_vSource, i_iReward, i_iCoins, i_bSound, m_tCoinCounterManager.inGameScreen );
		}
	}
	
	/// <summary>
	/// Coins fly out from the counter's own target. The number of flying coins is capped at
	/// m_tMissionManager.m_iCoins, while the full reward is still added: a reward of 50 with a cap
	/// of 20 flies 20 coins and credits 50.
	/// </summary>
	public void AddResultsScreenSoftCurrency( int i_iReward )
	{
		Vector3 sourcePosition = m_tCoinCounterManager.m_tCoinTarget.transform.position;
		bool sound = true;
		int numCoins = 0;
		
		if( i_iReward > m_tMissionManager.m_iCoins ) 
		{
			numCoins = m_tMissionManager.m_iCoins;
		}
		else
		{
			numCoins = i_iReward;
		}
		
		if( HasValidCoinCounterManager() )
		{
			m_tCoinCounterManager.CollectReward( sourcePosition, i_iReward, numCoins, sound, m_tCoinCounterManager.gameOverScreen );
		}
	}
	
	/// <summary>
	/// Matches the coin counter's timing, a freeze of m_fTime followed by a count of coins times
	/// m_fDelay. For example, 10 coins at a delay of 0.1 with m_fTime 1.0 gives 2.0 s.
	/// </summary>
	public float GetCollectTime( int i_iCoins )
	{
		if( HasValidCoinCounterManager() )
		{
			return (m_tCoinCounterManager.m_fDelay * i_iCoins) + m_tCoinCounterManager.m_fTime;
		}
		return 0.0f;
	}
	
	/// <summary>
	/// True whenever a mission manager is assigned.
	/// </summary>
	public bool ShouldDisplayGatcha()
	{
		if( HasValidMissionManager() )
		{
			return true;
		}
		return false;
	}
	
	public void IncrementMission( ESaveDataKeyMission i_eKey, int i_iAmount = 1 )
	{
		if( HasValidMissionManager() )
		{
			m_tMissionManager.IncrementMission( i_eKey, i_iAmount );
		}
	}
	
	public void SetMission( ESaveDataKeyMission i_eKey, int i_iAmount )
	{
		if( HasValidMissionManager() )
		{
			m_tMissionManager.SetMission( i_eKey, i_iAmount );
		}
	}
	
	public bool IsMissionReady()
	{
		if( HasValidMissionManager() )
		{
			return m_tMissionManager.IsMissionReady();
		}
		return false;
	}
	
	public void SetBestScore( int i_iScore )
	{
		if( HasValidScoreManager() )
		{
			
		}
	}
	
	public void SetGameScore( int i_iScore )
	{
		if( HasValidScoreManager() )
		{
			m_tScoreManager.SetScore( i_iScore, false );
			// Both score setters push the general score to the online leaderboards after updating
			// the score manager; they differ only in the flag passed to SetScore.
			PostScore();
		}
	}
	
	public void SetScore( int i_iScore )
	{
		if( HasValidScoreManager() )
		{
			m_tScoreManager.SetScore( i_iScore, true );
			PostScore();
		}
	}
	
	public void ResetBestScore()
	{
		if( HasValidScoreManager() )
		{
			m_tScoreManager.ResetBestScore();
		}
	}
	
	public void SetTutorialDisabled( bool i_bValue )
	{
		if( HasValidTutorialManager() )
		{
			m_tTutorialManager.SetDisabled( i_bValue );
		}
	}
	
	public bool WillShowTutorial()
	{
		if( HasValidTutorialManager() )	
		{
			return m_tTutorialManager.WillShowTutorial();
		}
		return false;
	}
	
	public bool IsTutorialDisabled()
	{
		if( HasValidTutorialManager() )	
		{
			return m_tTutorialManager.IsDisabled();
		}
		return false;
	}
	
	public void HideTutorial()
	{
		if( HasValidTutorialManager() )	
		{
			m_tTutorialManager.HideTutorial();
		}
	}
	
	public bool IsTutorial()
	{
		if( HasValidTutorialManager() )
		{
			return m_tTutorialManager.IsTutorial();
		}
		return false;
	}
	
	public bool IsPaused()
	{
		if( HasValidPauseManager() )
		{
			return m_tPauseManager.IsPaused();
		}
		return false;
	}
	
	public void StartPauseTimer()
	{
		if( HasValidPauseManager() )
		{
			m_tPauseManager.StartTimer();
		}
	}
	
	public void ResetPauseTimer()
	{
		if( HasValidPauseManager() )
		{
			m_tPauseManager.ResetTimer();
		}
	}
	
	public void QuitApplication()
	{
		// On Android the current activity is moved to the background instead of quitting; other
		// platforms call Application.Quit.
		if( Application.platform == RuntimePlatform.Android )
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call<bool>("moveTaskToBack", true); 
		}
		else
		{		
			Application.Quit();
		}
	}
	
	public void ShowLeaderboards()
	{
		UnityShared.Analytics.AnalyticsManager.Get().SendEvent( new UnityShared.Analytics.GenericEvent( "Leaderboards" ) );
		m_tLeaderboards.ShowLeaderboardsUI();
	}
	
	public void ShowAchievements()
	{
		m_tAchievements.ShowAchievementsUI();
	}
	
	public void PostScore()
	{
		m_tLeaderboards.PushUpdateToOnlineLeaderboards(TG_LeaderboardTypeIDs.GeneralScore);
	}
	
	public void HideGetMoreGamesBanner()
	{
    }
	
	public void ShowGetMoreGamesBanner()
	{
	}
	
	public void ResetVideosWatched() 
	{ 
		if( HasValidWatchAdManager() )
		{		
			m_tWatchAdManager.ResetVideosWatched(); 
		}
	}
	
	/// <summary>
	/// With force set, both counters are skipped and an ad is allowed straight away. Example with 2
	/// games before the first ad and 3 between: calls 1 and 2 return false, call 3 returns true,
	/// calls 4 to 6 return false, and call 7 returns true again. In other words the first ad comes
	/// on the third call, then every fourth.
	/// </summary>
	private bool CanDoAds( bool i_bForce )
	{
		int iGames = Settings.Instance.GetSetting(EIntSetting.AdvertGamesUntilFirstAd);
		int iGamesBetween = Settings.Instance.GetSetting(EIntSetting.AdvertGamesBetweenAd);
		
		if( i_bForce == false )
		{
			//Has to wait to show the first ad.
			if( m_iTotalCounter < iGames )
			{
				// Preloaded to the between-ads count, so the first call past the initial wait
				// passes without extra waiting.
				m_iGamesCounter = iGamesBetween;
				
				m_iTotalCounter++;
				return false;
			}
			//We need to wait more games to show the second ad...
			else if( m_iGamesCounter < iGamesBetween )
			{
				m_iGamesCounter++;
				return false;
			}
		}
		
		m_iGamesCounter = 0;
		return true;	
	}
	
	
	
	public void ShowInterstitialAdAndStartTheGame(bool i_bForce)
	{
		bool adRequested = false;
		
		// CanDoAds runs only when the interstitial setting is on, so its counters advance only
		// then. After it passes, the no-ads purchase or a missing ad can still block the ad.
		if( (Settings.Instance.GetSetting( EBoolSetting.AdvertsInterstitials ) ) && 
		    (CanDoAds(i_bForce) == true) && (!SaveData.Instance.GetBool(ESaveDataKeyBool.NoAds)) &&
		    AdManager.Instance.isAdAvailable(EAdType.Interstital, EAdService.UnityAds) )
		{
			// The callback is registered before showing, so the game restarts when the ad closes.
			AdManager.Instance.SetInterstitialCallback(m_tActionRestartGameAfterAd);
			adRequested = AdManager.Instance.ShowAd(EAdType.Interstital, EAdService.UnityAds);

			AnalyticsManager.Get().SendEvent( new UnityShared.Analytics.GenericEvent( "Interstitial Ad Shown" ) );
		}

		// When no ad was requested, the restart callback is invoked directly, so the game restarts
		// in either case.
		if(adRequested == false)
		{
			m_tActionRestartGameAfterAd(new EventArgs());
		}
	}
	
	private string GetShareText()
	{
		int score = m_tScoreManager.GetScore();
		// The share text is the localised ShareString, followed by the Android share URL when that
		// setting is not null.
		string fact = LocalisationManager.Get().GetTranslation( ShareString );
		string url = Settings.Instance.GetSetting( EStringSetting.AndroidShareUrl );
		if( url != null )
		{
			return string.Format( "{0} {1}", fact, url );
		}
		return fact;
	}
	
	/// <summary>
	/// Counts the share toward missions, shares the screenshot with text and sends a sharing event.
	/// </summary>
	public void ShareImageAndText()
	{
		if( HasValidMissionManager() )
		{
			m_tMissionManager.IncrementMission( ESaveDataKeyMission.Shared, 1 );
		}
		
		string text = GetShareText();
		
		ShareManager.Instance.ShareImageAndText( text );
		
		SharedAnalytic();
	}

	public void TakeShareScreenshot()
	{
		ShareManager.Instance.TakeShareScreenshot ();
	}
	
	public void ShareText()
	{
		if( HasValidMissionManager() )
		{
			m_tMissionManager.IncrementMission( ESaveDataKeyMission.Shared, 1 );
		}
		
		string text = GetShareText();
		
		ShareManager.Instance.ShareText( text );
		
		SharedAnalytic();
	}
	
	private void SharedAnalytic()
	{
		UnityShared.Analytics.AnalyticsManager.Get().SendEvent( new UnityShared.Analytics.GenericEvent( "Sharing" ) );
	}
	
	/// <summary>
	/// Sends a rating event and counts the rating toward missions before asking for the rating.
	/// </summary>
	public void Rate()
	{
		UnityShared.Analytics.AnalyticsManager.Get().SendEvent( new UnityShared.Analytics.GenericEvent( "Rating" ) );
		
		if( HasValidMissionManager() )
		{
			m_tMissionManager.IncrementMission( ESaveDataKeyMission.Rated, 1 );
		}
		
		RateManager.Instance.AskToRate(true);
	}
	
	public void PlayParticles( Vector3 i_vPosition, int i_iNumParticles )
	{
		if( HasValidParticles() )
		{
			m_tParticles.PlayParticle( i_vPosition, i_iNumParticles );
		}
	}
	
	public void PlayParticles( Vector3 i_vPosition )
	{
		if( HasValidParticles() )
		{
			// Uses m_iNumParticles as the default particle count.
			PlayParticles( i_vPosition, m_iNumParticles );
		}
	}
	
	/// <summary>
	/// Finds the map entry holding this exact screen object. The front-end screen shows the
	/// front-end blur and every other mapped screen shows the general blur. A screen missing from
	/// the map leaves both blur layers as they were.
	/// </summary>
	public void ChangeScreenCallback(UI_ActivateScreens newScreen)
	{
		foreach (KeyValuePair<EScreenType, UI_ActivateScreens> screen in m_tScreenTypes) {
			if(ReferenceEquals(screen.Value,newScreen))
			{
				if(screen.Key == EScreenType.FrontEnd)
				{
					FEBlurLayout.SetActive(true);
					GeneralBlurLayout.SetActive(false);
				}
				else
				{
					FEBlurLayout.SetActive(false);
					GeneralBlurLayout.SetActive(true);
				}
				return;
			}
		}

	}
	
	public void EnableBannerAd() 
	{ 
		if(SaveData.Instance.GetBool(ESaveDataKeyBool.NoAds)) return;
	}
	
	public void DisableBannerAd() 
	{ 
		if(SaveData.Instance.GetBool(ESaveDataKeyBool.NoAds)) return;
    }
	
}

/*
 * Animates soft-currency rewards. CollectReward launches pooled homing coins toward a target and
 * arms a counter. DoUpdate then runs each frame: it first waits out the coins' flight time, then
 * eases the shown number from a starting count toward a new value. On the in-game screen the run
 * counter climbs to inGameCurrentSoftCurrency. On the game-over screen the run counter drains
 * toward -1 while the saved total climbs for the gatcha bar; once it drops below 1 the counter
 * hides and either the gatcha count starts or the results dialogs and buttons are offered.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_CoinCounterManager : UI_BaseManager
{
	[Header("Framework stuff")]
	public UI_HomingCoin				m_tHomingCoin;
	public RectTransform				m_tCoinTarget;
	public RectTransform				resultsScreenTarget;
	
	public Text							m_tCounterText;
	
	public int							m_iStartingCoins;
	
	public float						m_fDelay;
	public float						m_fTime;
	
	/// <summary>
	/// Pool of coin objects; inactive entries are free for reuse and the list only grows.
	/// </summary>
	private List<GameObject>			m_tCoins;
	
	/// <summary>
	/// Value the counter eases away from, captured by CollectReward before the reward is added.
	/// </summary>
	private int							m_iStartingCount;
	/// <summary>
	/// Length in seconds of the counting phase, set to coins times m_fDelay; ClearTimer sets it to
	/// zero to stop counting.
	/// </summary>
	private float						m_fCountTime;
	/// <summary>
	/// True while waiting for coins to finish flying; the counter does not move during this phase.
	/// </summary>
	private bool						m_bFreeze;
	/// <summary>
	/// Shared by the freeze wait and the counting phase, and reset to zero between them.
	/// </summary>
	private float						m_fTimer;

    [Header("UI references")]
    public UI_ActivateScreens			inGameScreen;
	public UI_ActivateScreens			gameOverScreen;
    public UI_ActivateBaseScreen		coinCounter;
	public UI_ActivateBaseScreen		resultsButtons;

    public Text							inGameCurrentSoftCurrencyText;

    public Text inGameTotalSoftCurrencyText;
	
	public int							inGameCurrentSoftCurrency;
	
	[Header( "Managers and controllers" )]
	public UI_ScreenManager screenManager;
	public PopUpChoiceController popUpChoiceCont;
	public PopUpRateUsController popUpRateUsCont;
	public ProgressBarGatcha gatchaBarController;
	public ResultsPromoController resultsPromoCont;
	
	int startTotalSoftCurrency;
	
	private TheLogic logicRef;
	
	private RewardScreenController rewardScreenCont;
	private UI_CharacterStoreManager charStoreMan;
	
	/// <summary>
	/// Keeps the game-over branch running after the timer passes m_fCountTime, until the shown
	/// value falls below 1.
	/// </summary>
	private bool bStillToAdd;
	
	private void Awake()
	{
		m_tCoins = new List<GameObject>(m_iStartingCoins);

		for(int i = 0; i < m_iStartingCoins ; ++i)
		{
			SpawnCoin();
		}

		// m_fCountTime is still 0 here, so the timer starts at 0 and the counting test 0 < 0 stays
		// false until CollectReward arms it.
		m_fTimer = m_fCountTime;
		logicRef = FindObjectOfType<TheLogic>();
		rewardScreenCont = FindObjectOfType<RewardScreenController>();
	}
	
	private void Start()
	{
		charStoreMan = UI_Controller.Instance.m_tCharacterStoreManager;
	}
	
	public override void DoUpdate()
	{
		if(!m_bFreeze)
		{
			if((m_fTimer < m_fCountTime) || bStillToAdd)
			{
				int targetValue = -1;
				int finishValue = -1;
				
				if(screenManager.m_tCurrentScreens == inGameScreen)
				{
					targetValue = inGameCurrentSoftCurrency;
				}
				else if(screenManager.m_tCurrentScreens == gameOverScreen)
				{
					finishValue = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins);
				}
				else
				{
					targetValue = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins);
				}
			
				// With a start of 10, target 15 and count time 0.5 s: at a timer of 0.2, t is 0.4,
				// f is 12 and 12 is shown. Clamping holds t at 1 once the timer runs past the
				// count time.
				float t = Mathf.Clamp01(m_fTimer / m_fCountTime);
				float f = Mathf.Lerp(m_iStartingCount, targetValue, t);
				int i = Mathf.CeilToInt(f);
					
				
				if(screenManager.m_tCurrentScreens == inGameScreen)
				{
					inGameCurrentSoftCurrencyText.text = i.ToString();
					
					 if(i == targetValue)
					 {
						 // The mission-complete display is dismissed only when the rounded value
						 // lands exactly on the target.
						 if( logicRef.bCompletingMission == true )
						 {
							 logicRef.DismissMissionComplete();
						 }
					 }
				}
				else if(screenManager.m_tCurrentScreens == gameOverScreen)
				{
					// The saved total moves from its pre-reward snapshot to the new saved value
					// with the same t, so bar and counter finish together.
					float total = Mathf.Lerp(startTotalSoftCurrency, finishValue, t);
					int totalValue = Mathf.CeilToInt(total);
					
					if(!charStoreMan.bHasUnlockedAllGatchaCars)
					{
						gatchaBarController.CalculateBarPercentage(totalValue);
					}
					
					m_tCounterText.text = i.ToString();

					bStillToAdd = true;
					
					// targetValue stays -1 on this screen, so the run counter falls toward -1 and
					// this test fires near the end of the count.
					if( i < 1 )
                    {
                        Debug.Log("Hiding coin counter because of the coincounter loop");
						
						coinCounter.HideScreen(true);

                        bStillToAdd = false;
						
						if( gatchaBarController.bGatchaTriggered == true )
						{
							gatchaBarController.bGatchaCounting = true;
						}
						else
						{
							charStoreMan.bHasUnlockedAllGatchaCars = false;
							CheckForDialogsAndShowButtons();
						}
					}
				}
				
				m_fTimer += Time.deltaTime;
			}
		}
		else
		{
			// After CollectReward, the counter holds for m_fTime (the coin flight time), then the
			// timer restarts from zero for the counting phase.
			if(m_fTimer >= m_fTime)
			{
				m_bFreeze = false;
				m_fTimer = 0.0f;
			}
			
			m_fTimer += Time.deltaTime;
		}

        base.DoUpdate();
	}
	
	/// <summary>
	/// Moves the timer to the old count time and then zeroes the count time. The counting test
	/// timer &lt; count time is false afterwards, so any running count stops.
	/// </summary>
	public void ClearTimer()
	{
		m_fTimer = m_fCountTime;
		m_fCountTime = 0.0f;
	}
	
	
	/// <summary>
	/// Places a free coin at the source's x and y, keeping its own z, and sends it to the
	/// destination after the given delay.
	/// </summary>
	private void AddCoin(Vector3 i_vSource, float i_fDelay, bool i_bSound, RectTransform i_tDestination)
	{
		GameObject gameObject = FindAvailableCoin();
		
		RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
		UI_HomingCoin homingCoin = gameObject.GetComponent<UI_HomingCoin>();
		
		Vector3 position = rectTransform.position;
		position.x = i_vSource.x;
		position.y = i_vSource.y;
		
		rectTransform.position = position;
		
		// Moves the coin last among its siblings so it draws above the other UI under the same
		// parent.
		rectTransform.SetAsLastSibling();
		
		homingCoin.Init(i_tDestination, m_fTime, i_fDelay, i_bSound);
	}
	
    public void SetInGameSoftCurrencyText(int number)
    {
        inGameCurrentSoftCurrency = number;
        inGameCurrentSoftCurrencyText.text = inGameCurrentSoftCurrency.ToString();

        inGameTotalSoftCurrencyText.text = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins).ToString();
    }
	
	/// <summary>
	/// Stagger is m_fDelay times the coin's index, so with a delay of 0.1 the third coin leaves at
	/// 0.2 s. With zero coins nothing flies and the count time becomes zero.
	/// </summary>
	public void CollectReward(Vector3 i_vSource, int i_iReward, int i_iCoins, bool i_bSound, UI_ActivateScreens type)
	{
		RectTransform target;

        if (type == gameOverScreen)
        {
            target = resultsScreenTarget;
        }
        else
        {
            target = m_tCoinTarget;
        }
		
		for(int i = 0; i < i_iCoins ; ++i)
		{
			AddCoin(i_vSource, m_fDelay * i, i_bSound, target);
		}

        if (type == inGameScreen)
        {
            inGameCurrentSoftCurrencyText.text = inGameCurrentSoftCurrency.ToString();
            m_iStartingCount = inGameCurrentSoftCurrency;
            inGameCurrentSoftCurrency += i_iReward;
        }
        else if (type == gameOverScreen)
        {
            m_iStartingCount = inGameCurrentSoftCurrency;
			
			// Snapshot taken before the increment, so DoUpdate can ease the total from the old
			// saved value to the new one.
			startTotalSoftCurrency = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins);
			
			if(!charStoreMan.bHasUnlockedAllGatchaCars)
			{
				SaveData.Instance.IncrementInt(ESaveDataKeyInt.Coins, i_iReward);
			}
        }
        // For example, 8 coins at a delay of 0.1 gives a 0.8 s count, which starts after the
        // m_fTime freeze.
        m_fCountTime = i_iCoins * m_fDelay;
        m_bFreeze = true;
        m_fTimer = 0.0f;
	}
	
	/// <summary>
	/// Returns the first inactive pooled coin; a new one is spawned only when every coin is in use.
	/// </summary>
	private GameObject FindAvailableCoin()
	{
		for(int i = 0; i < m_tCoins.Count ; ++i)
		{
			if(!m_tCoins[i].activeSelf)
			{
				return m_tCoins[i];
			}
		}
		
		return SpawnCoin();
	}
	
	private GameObject SpawnCoin()
	{
		GameObject gameObject = Instantiate(m_tHomingCoin.gameObject);
		
		RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
		
		// Parented under the coin target without keeping world position, then centred on it.
		rectTransform.SetParent(m_tCoinTarget, false);
		
		rectTransform.localPosition = Vector3.zero;
		
		m_tCoins.Add(gameObject);
		
		return gameObject;
	}
	
	public void ChangeResultsButtonDisplay(bool bShow)
	{
		if(bShow)
		{
			resultsButtons.ShowScreen(false);
			resultsPromoCont.CheckToShowRewardBar();
		}
		else
		{
			resultsButtons.HideScreen(false);
			resultsPromoCont.HideAllPromos();
		}
	}
	
	/// <summary>
	/// Asks for push notifications first, then a rating; the results buttons appear only when
	/// neither dialog was shown.
	/// </summary>
	public void CheckForDialogsAndShowButtons()
	{
		if(popUpChoiceCont.CheckToShowPushNotifsAsk() == true)
			return;
		if(popUpRateUsCont.CheckToShowRateUsDialog() == true)
			return;

		ChangeResultsButtonDisplay(true);
	}
}

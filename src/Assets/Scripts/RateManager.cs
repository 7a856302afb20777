/*
 * Opens the rate URL from Settings after enough calls have been skipped, and records it under a
 * save-data unlock key so it opens only once unless forced.
 */
using UnityEngine;

public class RateManager : MonoBehaviour 
{
	private const string m_sAskedToRateString = "_Asked_To_Rate_";

	public static RateManager Instance { get; private set; }


	private int m_iSkipped;


	private void Awake()
	{
		Instance = this;
	}


	public void AskToRate(bool i_bForce)
	{
		int tRateTimesToSkip = Settings.Instance.GetSetting(EIntSetting.RateTimesToSkip);

		if((!SaveData.Instance.IsUnlocked(m_sAskedToRateString) && m_iSkipped >= tRateTimesToSkip) || i_bForce)
		{
			SaveData.Instance.Unlock(m_sAskedToRateString);
			AskToRate();
		}

		// Every call is counted, so with RateTimesToSkip 2 the third call opens the page.
		m_iSkipped++;
	}


	private void AskToRate(string i_sRateUrl)
	{
		Application.OpenURL(i_sRateUrl);
	}


	private void AskToRate()
	{
		string tRateUrl = Settings.Instance.GetSetting(EStringSetting.AndroidRateUrl);
		
		AskToRate(tRateUrl);
	}
}

/*
 * Refreshes the button on each enable: it hides itself when no cars remain to unlock, and
 * otherwise is clickable only if saved coins reach the current price, which it displays.
 */
using UnityEngine;
using UnityEngine.UI;

public class GatchaButton : MonoBehaviour
{
	private GatchaManager GatchaMan;
	public  Text          GatchCostText;

	void Awake()
	{
		// Awake runs before OnEnable, so the lookup is ready for the first refresh.
		GatchaMan = FindObjectOfType<GatchaManager>();
	}

	void OnEnable()
	{
		if( !GatchaMan.StillCarsToUnlock() )
		{
			this.gameObject.SetActive( false );
			return;
		}

		int iCurrentCoins = SaveData.Instance.GetInt( ESaveDataKeyInt.Coins );

		if( iCurrentCoins >= GatchaMan.GetCurrentGatchaPrice() )
		{
			this.transform.GetComponent<Button>().interactable = true;
		}
		else
		{
			this.transform.GetComponent<Button>().interactable = false;
		}

		GatchCostText.text = GatchaMan.GetCurrentGatchaPrice().ToString();
	}
}

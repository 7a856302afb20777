/*
 * Deactivates its own object once the saved NoAds flag reads true.
 */
using UnityEngine;

public class UI_NoAdButton : MonoBehaviour 
{
	void Update () 
	{
		if (SaveData.Instance.GetBool(ESaveDataKeyBool.NoAds))
        {
            this.gameObject.SetActive(false);
        }
	}
}

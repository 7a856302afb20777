/*
 * Unity component whose only state is one EDailyRewardItem value.
 */
using UnityEngine;

public class UI_DailyRewardItem : MonoBehaviour
{
	/// <summary>
	/// Public, so Unity serializes it and the Inspector can set it.
	/// </summary>
	public EDailyRewardItem			m_eDailyRewardItem;
}

using System.Collections.Generic;

using UnityShared.Analytics;

// A car unlocked in the store: bought for cash ("Csh"), for coins ("Cns") or by debug ("Dbg").
public class CarUnlockedEvent : AnalyticEvent
{
	private string m_sCarId;
	private string m_sUnlockType;
	private int m_iCollectionSize;

	public CarUnlockedEvent(string i_sCarId, string i_sUnlockType, int i_iCollectionSize)
	{
		m_eventName = "Car Unlocked";
		m_sCarId = i_sCarId;
		m_sUnlockType = i_sUnlockType;
		m_iCollectionSize = i_iCollectionSize;
	}

	public override Dictionary<string, object> GetAnalyticsPayload()
	{
		return new Dictionary<string, object> { { "car_id", m_sCarId }, { "unlock_type", m_sUnlockType }, { "collection_size", m_iCollectionSize } };
	}
}

// Int keys of SaveData.
public enum ESaveDataKeyInt
{
	/// <summary>
	/// Values count from 0 in this order: BestScore 0 to IncentivisedAdsWatched 11.
	/// </summary>
	BestScore,
	Coins,
	Games,
	CurrentCar,
	Trials,
	Mission,
	CurrentRivalScore,
	CurrentGatchaIndex,
	ConsecutiveResultsDoublerPromoShows,
	RateUsAttempts,
	RateUsTimeStamp,
	IncentivisedAdsWatched
}

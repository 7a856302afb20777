// String keys of SaveData.
public enum ESaveDataKeyString
{
	Player,
	Offer,
	DailyRewardDay,
	XmlDownloaderTime,
	RateUsVersion,
	CurrentRivalName
}

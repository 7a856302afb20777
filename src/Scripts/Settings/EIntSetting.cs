// Int settings read through Settings.GetSetting.
public enum EIntSetting
{
	AdvertGamesUntilFirstAd,
	AdvertGamesBetweenAd,
	RateTimesToSkip
}

// Bool settings read through Settings.GetSetting.
public enum EBoolSetting
{
	AdvertsInterstitials,
	DailyRewardRewardFirstDay,
	DailyRewardResetIfMoreThanADay
}

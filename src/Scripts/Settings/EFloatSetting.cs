// Float settings read through Settings.GetSetting.
public enum EFloatSetting
{
	DailyRewardTime
}

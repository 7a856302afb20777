// String settings read through Settings.GetSetting.
public enum EStringSetting
{
	AndroidShareUrl,
	AndroidRateUrl
}

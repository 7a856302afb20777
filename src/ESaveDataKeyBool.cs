// Bool keys of SaveData.
public enum ESaveDataKeyBool
{
	/// <summary>
	/// Values run from 0 in order: Music is 0, Rated3StarsOrLess 11.
	/// </summary>
	Music,
	Sfx,
	Vibrates,
	Notifications,
	NoAds,
	OwnsDoubler,
	FTUEset,
	IAPWarningDisplayed,
	OtherIAPPopupDisplayed,
	AskedForPushNotifications,
	RatedThisVersion,
	Rated3StarsOrLess
}

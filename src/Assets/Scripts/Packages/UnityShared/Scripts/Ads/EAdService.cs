namespace UnityShared.Ads
{
	// Ad services; Noof means no preference (the first enabled service).
	public enum EAdService
	{
		UnityAds,
		GoogleAdMob,
		Noof
	}
}

/*
 * Which analytics services can be chosen; None selects no service.
 */
namespace UnityShared.Analytics
{
	public enum AnalyticsServiceTypeID
	{
		None,
		UnityAnalytics,
		Flurry
	}
}

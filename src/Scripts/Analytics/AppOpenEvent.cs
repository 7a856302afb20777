/*
 * An analytics event named "App Open" that adds no fields.
 */
using UnityShared.Analytics;

public class AppOpenEvent : GenericEvent
{
	public AppOpenEvent() : base("App Open")
	{
	}
}

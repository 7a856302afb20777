/*
 * An analytics event named "App Suspend" that adds no fields.
 */
using UnityShared.Analytics;

public class AppSuspendEvent : GenericEvent
{
	public AppSuspendEvent() : base("App Suspend")
	{
	}
}

/*
 * An analytics event named "App Open Part 2" that adds no fields.
 */
using UnityShared.Analytics;

public class AppOpenEventPart2 : GenericEvent
{
	public AppOpenEventPart2() : base("App Open Part 2")
	{
	}
}

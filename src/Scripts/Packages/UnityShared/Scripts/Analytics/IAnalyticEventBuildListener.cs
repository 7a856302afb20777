/*
 * A receiver handed each AnalyticEvent through AnalyticEventWasBuilt.
 */
namespace UnityShared.Analytics
{
	public interface IAnalyticEventBuildListener
	{
		void AnalyticEventWasBuilt(AnalyticEvent i_eventData);
	}
}

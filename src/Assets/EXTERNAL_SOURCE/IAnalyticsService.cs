/*
 * Contract for one analytics service: name, init, per-frame update, shutdown and sending named
 * events.
 */
namespace UnityShared.Analytics
{
	public interface IAnalyticsService
	{
		string GetAnalyticsServiceName();
		void Analytics_Init();
		void Analytics_Update();
		void Analytics_Shutdown();
		bool Analytics_SendEvent(string i_eventTypeStringID, AnalyticEvent i_eventData);
	}
}

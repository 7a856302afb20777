namespace UnityShared.Analytics
{
	// An event that carries only its name and the base measures.
	public class GenericEvent : AnalyticEvent
	{
		public GenericEvent(string i_eventName)
		{
			m_eventName = i_eventName;
		}
	}
}

/*
 * Registers a build listener under an id string chosen by the caller.
 */
namespace UnityShared.Analytics
{
	public interface IAnalyticEventBuildNotifier
	{
		void Register_AnalyticEventBuildListener(string i_listenerUID, IAnalyticEventBuildListener i_listenerToRegister);
	}
}

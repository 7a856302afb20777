/// <summary>
/// Round states carried in NetworkSyncPlayer and passed to NetworkController.DoGameEvent.
/// </summary>
public enum ENetworkGameState
{
	Connecting,
	Waiting,
	Ready,
	Playing,
	End
}

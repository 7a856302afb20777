/// <summary>
/// Network connection states, from not connected through single player to connected.
/// </summary>
public enum ENetworkConnectionState
{
	NotConnected = 0,
	SinglePlayer,
	Broadcasting,
	Listening,
	Connecting,
	Connected
}

/// <summary>
/// Player states in order; unforced changes in NetworkSyncPlayer only move later.
/// </summary>
public enum ENetworkPlayerState
{
	Connecting,
	Waiting,
	Ready,
	Spawning,
	Alive,
	Dead
}

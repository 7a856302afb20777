// What a finished run reports in the "Game End" event.
public struct GameEndEventData
{
	public int m_iDonutsCollected;
	public int m_iCaravansSmashed;
	public string m_sGameEndReason;
	public float m_fCoreLoopPlaytime;
	public int m_iUserTouchDurationDuringCoreLoop;
}

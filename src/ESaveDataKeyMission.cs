// Mission counters of SaveData; UI_MissionManager loops over the values 0..12 (10..12 have no name) and hashes the names into saved missions.
public enum ESaveDataKeyMission
{
	Unlocks,
	Shared,
	Rated,
	DonutsHit,
	TotalDonutsHit,
	DonutsDone,
	TotalDonutsDone,
	CaravansHit,
	GameCoins,
	TotalGameCoins
}

using UnityEngine;

namespace Host
{
	// The Game scene's leaderboards and achievements buttons, on the tap-to-start screen (the services themselves
	// are made in GameSceneServices).
	public static partial class GameScene
	{
		static partial void AddAccountServices()
		{
			Transform tTapToStart = Find("TapToStart").transform;
			Press("LeaderboardsButton", tTapToStart, s_tUi.ShowLeaderboards);
			Press("AchievementsButton", tTapToStart, s_tUi.ShowAchievements);
		}
	}
}

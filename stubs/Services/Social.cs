// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms (Game Center too): signs in the
// machine's user and accepts achievement and score reports, keeping them in memory; the UIs show nothing.
// Answers come on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievementDescription
	{
		string id { get; }
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		void Authenticate(Action<bool> callback);
	}

	internal sealed class Achievement : IAchievement, IAchievementDescription
	{
		public string id { get; internal set; }
		public double percentCompleted { get; internal set; }
	}

	internal sealed class LocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }
		/// <summary>
		/// Gives the machine's account name once signed in, where Unity gives the platform's user
		/// name.
		/// </summary>
		public string userName { get { return authenticated ? Environment.UserName : string.Empty; } }

		/// <summary>
		/// Always succeeds in this stub, unlike Unity, where sign-in can fail.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			ServiceCallbacks.Later(() =>
			{
				authenticated = true;
				callback(true);
			});
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		/// <summary>
		/// Only logs the value here; on iOS, Unity uses it to show or hide Game Center's own banner
		/// when an achievement completes.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value) { Debug.Log("GameCenterPlatform.ShowDefaultAchievementCompletionBanner: " + value); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		// reports kept: achievement id -> percent completed; leaderboard id -> scores in the order reported
		public static readonly Dictionary<string, double> m_tAchievements = new Dictionary<string, double>();
		public static readonly Dictionary<string, List<long>> m_tScores = new Dictionary<string, List<long>>();

		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social.ReportProgress: " + achievementID + " " + progress);
			if (achievementID != null)
			{
				m_tAchievements[achievementID] = progress;
			}
			ServiceCallbacks.Later(() => callback(achievementID != null));
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social.ReportScore: " + board + " " + score);
			if (board != null)
			{
				if (!m_tScores.ContainsKey(board))
				{
					m_tScores[board] = new List<long>();
				}
				m_tScores[board].Add(score);
			}
			ServiceCallbacks.Later(() => callback(board != null));
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] tFound = Known();
			ServiceCallbacks.Later(() => callback(tFound));
		}

		// the stand-in knows an achievement once it has been reported
		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			IAchievementDescription[] tFound = Known();
			ServiceCallbacks.Later(() => callback(tFound));
		}

		private static Achievement[] Known()
		{
			return m_tAchievements.Select(t => new Achievement { id = t.Key, percentCompleted = t.Value }).ToArray();
		}

		public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI: " + m_tAchievements.Count + " achievements"); }

		public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI: " + m_tScores.Count + " leaderboards"); }
	}
}
